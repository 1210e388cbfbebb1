/*
 * Tracks one tower that must be destroyed. The constructor caches the target's team colour as a
 * hex string and its tower name, then subscribes to the tower's destruction event so completion is
 * flagged automatically. GetDescription builds a label in Japanese or English by locale, prefixed
 * with "[s]" once complete.
 */
using UnityEngine;

public class DestroyObjective : GameObjective
{
    public TowerNode_Building m_ObjectiveTarget;
    public string m_TowerName;
    public string m_ColorHex;
    public Transform m_Transform;

	// Use this for initialization
    public DestroyObjective(TowerNode_Building a_ObjectiveTarget)
    {
        m_ObjectiveTarget = a_ObjectiveTarget;
        Color32 targetColor = TeamColorPicker.GetPlayerColor(m_ObjectiveTarget.m_PieceColor, m_ObjectiveTarget.m_RaceType);
        // Each channel becomes two uppercase hex digits, so a colour of 255,0,0 gives "FF0000",
        // which the description wraps in square brackets.
        m_ColorHex = targetColor.r.ToString("X2") + targetColor.g.ToString("X2") + targetColor.b.ToString("X2");
        m_TowerName = m_ObjectiveTarget.GetComponent<TowerNode_Flinger>().m_TowerName;
        m_Transform = m_ObjectiveTarget.transform;

        m_ObjectiveTarget.TowerDestroyed += TowerDestroyed;
    }
	
	public override string GetDescription()
	{
        if (I18nManager.StaticLanguage.m_Locale == "ja")
        {
            string strikeout = string.Empty;
            if (m_IsComplete)
            {
                strikeout = "[s]";
            }

            return strikeout + "[" + m_ColorHex + "]" + HelperFunctions.TranslateTowerName(m_TowerName, string.Empty) + "[-]を破壊";
        }
        else
        {
            string strikeout = string.Empty;
            if (m_IsComplete)
            {
                strikeout = "[s]";
            }

            string preface = "Destroy Enemy ";
            return strikeout + preface + "[" + m_ColorHex + "]" + m_TowerName;
        }
	}

    public void TowerDestroyed(TowerNode_Building a_Tower)
    {
        ToggleObjectiveState(true);
    }
}
