/*
 * Syncs a two-choice option widget on the same object with the shot-guide user setting: index 0
 * means enabled, 1 disabled, both when shown and when changed.
 */
using UnityEngine;

//Script to control the change in shot guide
public class ShotGuideSwitcher : MonoBehaviour {

	private MultiplayerOptionGUI m_GuideOption;
	
	void OnEnable()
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
			m_GuideOption.m_CurrSelectedIndex = UserSettings.ShotGuideEnabled ? 0 : 1;
			m_GuideOption.DisplayValue();
			// Removing before adding keeps one subscription however often the object is
			// re-enabled.
			m_GuideOption.ChoiceChangedEvent -= HandleChoiceChangedEvent;
			m_GuideOption.ChoiceChangedEvent += HandleChoiceChangedEvent;
		}
	}
	
	void OnDestroy()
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
		// Any index other than 0 disables the guide.
		UserSettings.ShotGuideEnabled = a_NewIndex == 0 ? true : false;
	}
}
