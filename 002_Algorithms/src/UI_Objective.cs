/*
 * One objective row in the UI, made of a status icon and a description. Completion changes swap
 * the icon and, when completed, strike the text through; LookAtObjective points the first camera
 * at the objective's target.
 */
using UnityEngine;

public class UI_Objective : MonoBehaviour 
{
	string COMPLETE_ICON = "radial-gem";
	string INCOMPLETE_ICON = "radial-number";
	public UISprite m_StatusIcon;
    public UILabel m_Description;
    private bool isComplete;
    public Transform m_Target;

    /// <summary>
    /// Destroying just this component also destroys its GameObject, which lets UI_ObjectiveManager
    /// remove a whole row by destroying the component.
    /// </summary>
    private void OnDestroy()
    {
        Destroy(gameObject);
    }

    public void SetDescription(string a_Description)
    {
        m_Description.text = a_Description;
    }
    
    public void SetComplete()
    {
        if (!isComplete)
        {
            isComplete = true;
            // [s] is NGUI strikethrough markup. The isComplete guard stops the prefix from being
            // added twice.
            m_Description.text = "[s]" + m_Description.text;
            m_StatusIcon.spriteName = COMPLETE_ICON;
        }
    }

    public void SetIncomplete()
    {
        if (isComplete)
        {
            isComplete = false;
            // Only the icon is reset here; the description text is left unchanged.
            m_StatusIcon.spriteName = INCOMPLETE_ICON;
        }
    }

    public void LookAtObjective()
    {
        if (GameManager.GetInstance().m_CurrentState == GameManager.GameState.Running)
        {
            if (m_Target != null)
            {
                // Camera 0 is used whichever screen shows this row.
                ScreenManager.m_Instance.getCameraControl(0).TrackBackToTower(m_Target, 2);
            }
        }
    }

    public void ObjectiveChanged(bool a_IsComplete)
    {
        if (a_IsComplete)
        {
            SetComplete();
        }
        else
        {
            SetIncomplete();
        }
    }
}
