/*
 * Binds a MultiplayerOptionGUI choice to the follow-shots user setting: on enable it shows the
 * current setting, and on change it writes the new one back.
 */
using UnityEngine;

public class FollowShotSwitcher : MonoBehaviour
{
    private MultiplayerOptionGUI m_GuideOption;

    private void OnEnable()
    {
        SetupInitialValues();
    }

    private void SetupInitialValues()
    {
        if (m_GuideOption == null)
        {
            m_GuideOption = GetComponent<MultiplayerOptionGUI>();
        }

        if (m_GuideOption != null)
        {
            // Index 0 means follow shots on, index 1 means off.
            m_GuideOption.m_CurrSelectedIndex = UserSettings.FollowShotsEnabled ? 0 : 1;
            m_GuideOption.DisplayValue();

            // Removing before adding keeps a single subscription when OnEnable runs more than
            // once.
            m_GuideOption.ChoiceChangedEvent -= HandleChoiceChangedEvent;
            m_GuideOption.ChoiceChangedEvent += HandleChoiceChangedEvent;
        }
    }

    private void OnDestroy()
    {
        if (m_GuideOption != null)
        {
            m_GuideOption.ChoiceChangedEvent -= HandleChoiceChangedEvent;
        }
    }

    private void HandleChoiceChangedEvent(MultiplayerOptionGUI m_OptionGUI)
    {
        OnChoiceChanged(m_OptionGUI.m_CurrSelectedIndex);
    }

    public void OnChoiceChanged(int a_NewIndex)
    {
        // Any index other than 0 turns follow shots off.
        UserSettings.FollowShotsEnabled = (a_NewIndex == 0) ? true : false;
    }
}
