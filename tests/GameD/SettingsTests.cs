using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Player settings kept in LocalPlayerPrefs, their change events, and LoadSettings.</summary>
public class SettingsTests
{
	[Fact]
	public void SettingsAreStoredRaisedAndReloaded()
	{
		EngineHost.Reset();
		List<ControlTypes> l_Controls = new List<ControlTypes>();
		List<float> l_Volumes = new List<float>();
		System.Action<ControlTypes> l_OnControl = a_Type => l_Controls.Add(a_Type);
		System.Action<float, float> l_OnVolume = (a_Current, a_Previous) => { l_Volumes.Add(a_Current); l_Volumes.Add(a_Previous); };
		UserSettings.OnControlTypeChanged += l_OnControl;
		UserSettings.OnSoundVolumeChanged += l_OnVolume;
		UserSettings.SoundVolume = 0.2f;

		UserSettings.ControlType = ControlTypes.IPRECISION;
		UserSettings.MasterVolume = 0.5f;
		UserSettings.SoundVolume = 0.8f;
		UserSettings.OpenMicThreshold = 1.5f;
		UserSettings.GammaValue = 2f;
		UserSettings.OnControlTypeChanged -= l_OnControl;
		UserSettings.OnSoundVolumeChanged -= l_OnVolume;

		Assert.Equal(new[] { ControlTypes.IPRECISION }, l_Controls);
		Assert.True(UserSettings.IsInvertedControlType && UserSettings.IsTriggerControlType);
		Assert.Equal(new[] { 0.8f, 0.2f }, l_Volumes.GetRange(2, 2));
		Assert.Equal(1f, Fungus.WriterAudio.userVOVolume, 4);
		Assert.Equal(1f, UserSettings.OpenMicThreshold);
		Assert.Equal(1f, VoiceChatManager.Instance.m_OpenMicMinimumPercentage);
		Assert.Equal(1.5f, Gamma.GlobalGamma);

		LocalPlayerPrefs.SetInt("CtrlType", (int)ControlTypes.SLINGSHOT);
		LocalPlayerPrefs.SetFloat("SoundVol", 0.4f);
		UserSettings.LoadSettings();

		Assert.Equal(ControlTypes.SLINGSHOT, UserSettings.ControlType);
		Assert.False(UserSettings.IsInvertedControlType || UserSettings.IsTriggerControlType);
		Assert.Equal(0.5f, Fungus.WriterAudio.userVOVolume, 4);
	}
}
