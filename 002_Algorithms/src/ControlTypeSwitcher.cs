/*
 * Keeps a multiplayer option widget on the same object in step with the stored control type. It
 * shows the current setting when enabled and writes each new choice back to UserSettings.
 */
using UnityEngine;

public class ControlTypeSwitcher : MonoBehaviour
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
			// The starting index is the numeric value of the stored enum, while OnChoiceChanged
			// maps indices to types explicitly.
			m_ControlOption.m_CurrSelectedIndex = (int)UserSettings.ControlType;
			m_ControlOption.DisplayValue();

			// Removing the handler before adding it keeps a single subscription when OnEnable runs
			// more than once.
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
		// An index outside 0 to 3 matches no case and stores SLINGSHOT.
		ControlTypes NewControlType = ControlTypes.SLINGSHOT;

		switch (a_NewIndex)
		{
			case 0:
				NewControlType = ControlTypes.SLINGSHOT;
				break;
			case 1:
				NewControlType = ControlTypes.ISLINGSHOT;
				break;
			case 2:
				NewControlType = ControlTypes.PRECISION;
				break;
			case 3:
				NewControlType = ControlTypes.IPRECISION;
				break;
		}

		UserSettings.ControlType = NewControlType;
    }
}
