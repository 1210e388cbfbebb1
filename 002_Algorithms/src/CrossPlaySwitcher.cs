/*
 * Binds a two-choice option widget on the same object to the cross-play setting. Index 0 means
 * enabled and any other index means disabled; the value is read on enable and saved on each
 * change.
 */
using UnityEngine;

public class CrossPlaySwitcher : MonoBehaviour
{

	private MultiplayerOptionGUI m_ControlOption;

	private void OnEnable()
	{
		SetupInitialValues();
	}

    private void SetupInitialValues()
	{
		if (m_ControlOption == null)
		{
			m_ControlOption = GetComponent<MultiplayerOptionGUI>();
		}

        if (m_ControlOption != null)
        {
			m_ControlOption.m_CurrSelectedIndex = (UserSettings.CrossPlayEnabled ? 0 : 1);
			m_ControlOption.DisplayValue();

			// Removing the handler before adding it leaves one handler even after repeated
			// enables.
			m_ControlOption.ChoiceChangedEvent -= HandleChoiceChangedEvent;
			m_ControlOption.ChoiceChangedEvent += HandleChoiceChangedEvent;
		}
	}

	private void OnDestroy()
	{
        if (m_ControlOption != null)
        {
			m_ControlOption.ChoiceChangedEvent -= HandleChoiceChangedEvent;
		}
	}

    private void HandleChoiceChangedEvent(MultiplayerOptionGUI m_OptionGUI)
    {
		OnChoiceChanged(m_OptionGUI.m_CurrSelectedIndex);
    }

    public void OnChoiceChanged(int a_NewIndex)
    {
		UserSettings.CrossPlayEnabled = (a_NewIndex == 0);
    }
}
