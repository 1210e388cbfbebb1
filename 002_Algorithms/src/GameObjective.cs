/*
 * Base for mission objectives: completion lives in m_IsComplete, and ToggleObjectiveState sets it
 * and raises ObjectiveChanged with the new value when anyone has subscribed. GetDescription
 * returns an empty string unless overridden.
 */
using UnityEngine;

public class GameObjective
{
    public int m_Duration;
    public int m_TimeStarted;
    public DialogEvent m_Event;
    public bool m_IsComplete;
    public delegate void Completed_State_Changed_Event( bool a_IsComplete );
    public event Completed_State_Changed_Event ObjectiveChanged;

    public virtual bool isComplete()
    {
        return m_IsComplete;
    }

    public virtual string GetDescription()
    {
        return string.Empty;
    }

    public void ToggleObjectiveState( bool a_IsComplete )
    {
        m_IsComplete = a_IsComplete;

        if( ObjectiveChanged != null )
        {
            ObjectiveChanged(m_IsComplete);
        }
    }
}
