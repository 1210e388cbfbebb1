/*
 * Describes an objective to capture a given OccupyWaypoint and hold it for that waypoint's
 * required number of turns. The text is in Japanese when the locale is "ja" and in English
 * otherwise.
 */
using UnityEngine;

public class OccupyObjective : GameObjective
{
    private OccupyWaypoint m_OccupyWaypoint;

    public OccupyObjective(OccupyWaypoint a_OccupyWaypoint)
    {
        m_OccupyWaypoint = a_OccupyWaypoint;
        // Read once at construction, so later changes to the waypoint's m_RequiredDuration do not
        // reach this objective.
        m_Duration = a_OccupyWaypoint.m_RequiredDuration;
    }

    public override string GetDescription()
    {
        if (I18nManager.StaticLanguage.m_Locale == "ja")
        {
            string _Return = "目的地を捕獲し";
            if (m_Duration > 0)
            {
                // A duration of zero or less drops the hold clause, which leaves only the capture
                // text.
                _Return += string.Format(" {0} ターン守り続け", m_Duration);
            }
            string _ReturnStatus = string.Empty;
            if (m_IsComplete)
            {
                _ReturnStatus = "[s]";
            }
            return _ReturnStatus + _Return;

        }

        string _Return2 = "Capture the objective";
        if (m_Duration > 0)
        {
            _Return2 += string.Format(" and hold for {0} turns", m_Duration);
        }
        string _ReturnStatus2 = string.Empty;
        if (m_IsComplete)
        {
            _ReturnStatus2 = "[s]";
        }
        return _ReturnStatus2 + _Return2;
    }

    public OccupyWaypoint getWayPoint()
    {
        return m_OccupyWaypoint;
    }

}
