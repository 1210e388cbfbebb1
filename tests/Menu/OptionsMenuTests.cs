using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The booted menu's options page driven by the player's input: graphics, volumes and language, kept across launches.</summary>
public class OptionsMenuTests
{
	[Fact]
	public void AppliedGraphicsAreReadBackAfterASecondLaunch()
	{
		GraphicSettings.OverallQuality l_Before = UserSettings.VideoQuality;
		UserSettings.VideoQuality = GraphicSettings.OverallQuality.ULTRA;
		try
		{
			MenuKit.Boot(new List<string>());
			MenuKit.Play("click OptionsButton\nclick QualityButton\nclick ApplyButton\nclick Yes");
			Assert.Equal(GraphicSettings.OverallQuality.LOW, UserSettings.VideoQuality);

			MenuKit.Boot(new List<string>());
			MenuKit.Play("click OptionsButton");

			Assert.Equal("LOW", MenuKit.Find("Options").GetComponent<GraphicSettings>().m_LblOverallQuality.text);
			Assert.Equal(0, QualitySettings.pixelLightCount);
			Assert.False(MenuKit.Find("ApplyButton").GetComponent<UIButton>().isEnabled);
		}
		finally
		{
			UserSettings.VideoQuality = l_Before;
		}
	}

	[Fact]
	public void VolumeSlidersChangeTheVolumesAndAreKept()
	{
		float l_Before = UserSettings.MusicVolume;
		try
		{
			MenuKit.Boot(new List<string>());
			MenuKit.Play("click OptionsButton");
			UISlider l_Music = MenuKit.Find("MUSICVolume").GetComponent<UISlider>();
			float l_Start = l_Music.value;
			UICamera.selectedObject = l_Music.gameObject;
			MenuKit.Play("press RightArrow");

			Assert.Equal(l_Start + 0.125f, UserSettings.MusicVolume, 4);
			Assert.Equal(l_Start + 0.125f, LocalPlayerPrefs.GetFloat("MusicVol"), 4);
		}
		finally
		{
			UserSettings.MusicVolume = l_Before;
		}
	}

	[Fact]
	public void SwitchingToJapaneseLoadsTheJaFileAndBackRestoresEnglish()
	{
		string l_Resources = System.Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
		System.Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources"));
		try
		{
			MenuKit.Boot(new List<string>());
			UILabel l_PressStart = MenuKit.Find("PressAnyKey").GetComponent<UILabel>();

			MenuKit.Play("click OptionsButton\nclick LanguageRight\nclick PageBackButton\nclick ChangeUserButton");
			Assert.Equal("ja", I18nManager.StaticLanguage.m_Locale);
			Assert.Equal("TapToStart", l_PressStart.text);
			MenuKit.Play("press Joystick1Button0\nframes 30\nclick OptionsButton\nclick LanguageLeft\nclick PageBackButton\nclick ChangeUserButton");

			Assert.Equal("en_US", I18nManager.StaticLanguage.m_Locale);
			Assert.Equal("Tap to start", l_PressStart.text);
		}
		finally
		{
			System.Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", l_Resources);
		}
	}
}
