using UnityEngine;

/// <summary>
/// Lets an event or script change an NGUI panel's draw depth.
/// </summary>
public class NGUI_DynamicPanelDepth : MonoBehaviour {

    public UIPanel m_UIPanel;

	void Start () {
	
	}

    public void ChangePanelDepth(int a_NewDepth)
    {
        // Does nothing when no panel is assigned.
        if(m_UIPanel != null)
        {
            m_UIPanel.depth = a_NewDepth;
        }
    }
}
