using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The booted menu's graphics options: a change applied at once, then kept into the user settings or reverted.</summary>
public class OptionsMenuTests
{
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void AppliedQualityIsKeptOrRevertedFromTheConfirmWindow(bool a_Keep)
	{
		MainMenuManager l_Menu = MenuKit.Boot(new List<string>());
		GraphicSettings.OverallQuality l_Before = UserSettings.VideoQuality;
		UserSettings.VideoQuality = GraphicSettings.OverallQuality.ULTRA;
		try
		{
			MenuKit.Find("OptionsButton").GetComponent<NavigateTo>().OnClick();
			GraphicSettings l_Options = MenuKit.Find("Options").GetComponent<GraphicSettings>();
			Assert.Equal("ULTRA", l_Options.m_LblOverallQuality.text);
			Assert.False(l_Options.m_ApplyButton.isEnabled);

			l_Options.NextQuality();
			l_Options.ApplyChanges();
			EngineHost.RunFrame();

			Assert.Equal("LOW", l_Options.m_LblOverallQuality.text);
			Assert.Equal(0, QualitySettings.pixelLightCount);
			Assert.True(NotificationWindow.m_Instance.IsVisible);
			if (a_Keep)
			{
				NotificationWindow.m_Instance.On_Yes_Clicked();
			}
			else
			{
				NotificationWindow.m_Instance.On_No_Clicked();
			}
			l_Menu.ReturnToRoot();

			Assert.Equal(a_Keep ? GraphicSettings.OverallQuality.LOW : GraphicSettings.OverallQuality.ULTRA, UserSettings.VideoQuality);
			Assert.Equal(a_Keep ? 0 : 4, QualitySettings.pixelLightCount);
			Assert.Equal(a_Keep ? "LOW" : "ULTRA", l_Options.m_LblOverallQuality.text);
			Assert.False(l_Options.m_ApplyButton.isEnabled);
		}
		finally
		{
			UserSettings.VideoQuality = l_Before;
		}
	}
}
