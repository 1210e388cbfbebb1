/*
 * Shows which single-player campaign levels can be chosen for two sides by reading a saved level
 * number for each side and enabling that many level buttons. CheckHumanCampaignProgress and
 * CheckLizardCampaignProgress do the same work against different saved keys and button arrays.
 * UnlockAll and ClearProgress write both keys, save, and then rerun both checks so the buttons
 * match the new values at once. In debug builds, Update also watches for a timed controller button
 * sequence that ends in UnlockAll.
 */
using UnityEngine;

public class CampaignEnabler : MonoBehaviour 
{
	[SerializeField]
	CampaignEnablerHelper[] m_HumanCampaignButtons;
    [SerializeField]
    CampaignEnablerHelper[] m_LizardCampaignButtons;

    /// <summary>
    /// Step of the button sequence reached so far: 0 means not started and 1 to 3 are partial
    /// steps. Completing the last step sets it back to 0.
    /// </summary>
    int m_CheatUnlockProgress;
    /// <summary>
    /// Time.time when the last step was reached, compared against m_DetectTimeLimit to expire a
    /// half-finished sequence.
    /// </summary>
    float m_LastDetectTime;
    const float m_DetectTimeLimit = 0.5f;

    /// <summary>
    /// Button i is enabled when the saved level is greater than i, and button 0 is enabled either
    /// way. Example: a saved value of 3 enables indices 0, 1 and 2 and locks the rest, while a
    /// value of 0 still leaves index 0 enabled.
    /// </summary>
    public void CheckHumanCampaignProgress()
    {
        if (LocalPlayerPrefs.HasKey("CURRENT_HUMAN_LEVEL"))
        {
            int levels = LocalPlayerPrefs.GetInt("CURRENT_HUMAN_LEVEL");
            UnityEngine.Debug.LogError("Unlocking to Level : " + levels);
            for (int i = 0; i < m_HumanCampaignButtons.Length; i++)
            {
                if (m_HumanCampaignButtons[i] != null)
                {
                    if (levels > i || i == 0)
                    {
                        m_HumanCampaignButtons[i].SetCampaignActive(true);
                    }
                    else
                    {
                        m_HumanCampaignButtons[i].SetCampaignActive(false);
                    }
                }
            }
        }
        else
        {
            // With no saved key, every button is locked first and then only the first one is
            // unlocked.
            for (int i = 0; i < m_HumanCampaignButtons.Length; i++)
            {
                m_HumanCampaignButtons[i].SetCampaignActive(false);
            }
            m_HumanCampaignButtons[0].SetCampaignActive(true);
        }
    }
	
	/// <summary>
	/// Same rule as the human check, but read from the lizard key and applied to the lizard
	/// buttons.
	/// </summary>
	public void CheckLizardCampaignProgress()
    {
        if (LocalPlayerPrefs.HasKey("SP_LIZARD_LEVEL"))
        {
            int levels = LocalPlayerPrefs.GetInt("SP_LIZARD_LEVEL");
            UnityEngine.Debug.LogError("Unlocking to Level (Lizard) : " + levels);
            for (int i = 0; i < m_LizardCampaignButtons.Length; i++)
            {
                if (m_LizardCampaignButtons[i] != null)
                {
                    if (levels > i || i == 0)
                    {
                        m_LizardCampaignButtons[i].SetCampaignActive(true);
                    }
                    else
                    {
                        m_LizardCampaignButtons[i].SetCampaignActive(false);
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < m_LizardCampaignButtons.Length; i++)
            {
                m_LizardCampaignButtons[i].SetCampaignActive(false);
            }
            m_LizardCampaignButtons[0].SetCampaignActive(true);
        }
    }

    void Update()
    {
        // The sequence is only watched in debug builds.
        if (UnityEngine.Debug.isDebugBuild)
        {
            // The timeout is checked before any step. If more than 0.5 seconds have passed since
            // the last step, the sequence starts over, so each step must follow the previous one
            // within that window.
            if(m_CheatUnlockProgress > 0 && Time.time - m_LastDetectTime > m_DetectTimeLimit)
            {
                Debug.LogError("HADOUKEN Incomplete: too slow!");
                m_CheatUnlockProgress = 0;
            }

            // Steps in order: L1 pressed down, then L1 and R1 held together, then R1 held with L1
            // released, then Y. The branches are chained with else, so at most one step can
            // advance per frame.
            if(m_CheatUnlockProgress == 0 && MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetAnyButtonDown((int)ClientMessages.XBOX360_BUTTON.Button_L1))
            {
                m_LastDetectTime = Time.time;
                m_CheatUnlockProgress = 1;
            }
            else if(m_CheatUnlockProgress == 1 && 
                    MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetAnyButton((int)ClientMessages.XBOX360_BUTTON.Button_L1) && 
                    MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetAnyButton((int)ClientMessages.XBOX360_BUTTON.Button_R1))
            {
                m_LastDetectTime = Time.time;
                m_CheatUnlockProgress = 2;
            }
            else if(m_CheatUnlockProgress == 2 &&
                    !MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetAnyButton((int)ClientMessages.XBOX360_BUTTON.Button_L1) &&
                    MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetAnyButton((int)ClientMessages.XBOX360_BUTTON.Button_R1))
            {
                m_LastDetectTime = Time.time;
                m_CheatUnlockProgress = 3;
            }
            else if (m_CheatUnlockProgress == 3 &&
                    MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetAnyButton((int)ClientMessages.XBOX360_BUTTON.Button_Y))
            {
                // The step is reset to 0 before unlocking, so the sequence can be entered again.
                m_LastDetectTime = Time.time;
                m_CheatUnlockProgress = 0;
                UnlockAll();
                Debug.LogError("HADOUKEN COMPLETE! All campaign levels unlocked!");
            }
        }
    }

    /// <summary>
    /// The attribute also makes this method runnable from the component's context menu in the Unity
    /// editor.
    /// </summary>
    [ContextMenu("Unlock All Levels")]
    public void UnlockAll()
    {
        // A value of 9 makes levels > i true for i from 0 through 8, so the first nine buttons of
        // each array unlock and any buttons beyond that stay locked.
        LocalPlayerPrefs.SetInt("CURRENT_HUMAN_LEVEL", 9);
        LocalPlayerPrefs.SetInt("SP_LIZARD_LEVEL", 9);
        LocalPlayerPrefs.Save();
        CheckHumanCampaignProgress();
        CheckLizardCampaignProgress();
    }

    [ContextMenu("Clear Progress")]
    public void ClearProgress()
    {
        // A value of 1 leaves only index 0 unlocked, which is the same result as having no saved
        // key.
        LocalPlayerPrefs.SetInt("CURRENT_HUMAN_LEVEL", 1);
        LocalPlayerPrefs.SetInt("SP_LIZARD_LEVEL", 1);
        LocalPlayerPrefs.Save();
        CheckHumanCampaignProgress();
        CheckLizardCampaignProgress();
    }
}
