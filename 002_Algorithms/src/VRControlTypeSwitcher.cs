/*
 * Syncs an option widget on the same object with the VR control-type user setting, loading it as
 * the enum's integer value and saving the chosen index through an explicit mapping.
 */
using UnityEngine;

//Script to control the change in control type for VR mode
public class VRControlTypeSwitcher : MonoBehaviour
{
	private MultiplayerOptionGUI m_ControlOption;
	
	void OnEnable()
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
			m_ControlOption.m_CurrSelectedIndex = (int)UserSettings.VRControlType;
			m_ControlOption.DisplayValue();
			// Remove-then-add leaves a single handler after repeated enables.
			m_ControlOption.ChoiceChangedEvent -= HandleChoiceChangedEvent;
			m_ControlOption.ChoiceChangedEvent += HandleChoiceChangedEvent;
		}
	}
	
	void OnDestroy()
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
		VR_Circle.VRShootMode _VRShootMode = VR_Circle.VRShootMode.MODE_DEFAULT;
		// Indexes 0, 1 and 2 map to MODE_DEFAULT, MODE_2 and MODE_3; any other index keeps
		// MODE_DEFAULT.
		switch (a_NewIndex) 
		{
			case 0:
				_VRShootMode = VR_Circle.VRShootMode.MODE_DEFAULT;
				break;
			
			case 1:
				_VRShootMode = VR_Circle.VRShootMode.MODE_2;
				break;
				
			case 2:
				_VRShootMode = VR_Circle.VRShootMode.MODE_3;
				break;
		}
		
		UserSettings.VRControlType = _VRShootMode;
	}
}
