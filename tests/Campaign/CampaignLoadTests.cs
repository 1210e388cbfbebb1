using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The campaign's levels loaded one after another in one run, each from the menu and quit back to it.</summary>
public class CampaignLoadTests
{
	/// <summary>The engine's object count: the scenes', the kept ones and the prefabs.</summary>
	static int Objects()
	{
		return ((ICollection)typeof(GameObject).Assembly.GetType("UnityEngine.EngineLoop").GetField("s_Objects", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Count;
	}

	[Fact]
	public void TheSixteenLevelsPlayedTwiceInOneRunLeaveNoObjectsBehindTheSecondTime()
	{
		CampaignKit.Boot(9, new List<string>());
		List<string> l_Levels = new List<string>(CampaignScenes.HUMAN_LEVELS);
		l_Levels.AddRange(CampaignScenes.LIZARD_LEVELS);
		l_Levels.AddRange(l_Levels);
		List<int> l_Counts = new List<int>();
		foreach (string l_Level in l_Levels)
		{
			Assert.True(CampaignKit.PlayLevel(l_Level));
			// Escape skips the intro and Space the dialogue until Escape pauses; Quit and Yes go back to the menu.
			for (int i = 0; i < 20 && !PauseGamePanel_TEMP.IsPaused; i++)
			{
				CampaignKit.Play(i % 2 == 0 ? "press Escape\nframes 60" : "press Space\nframes 120");
			}
			CampaignKit.Play("click QuitButton\nframes 2\nclick Yes");
			Assert.True(EngineHost.RunUntil(() => JALVIBEXApplication.loadedLevelName == Scenes.MAIN_MENU_SCENE && MainMenuManager.Instance != null && MainMenuManager.Instance.m_MainMenuParent.activeSelf, 1200));
			Assert.False(CutsceneHelper.m_InIntroCinematic);
			l_Counts.Add(Objects());
		}

		// The first round builds the prefabs that the levels link; the second builds none.
		Assert.All(l_Counts.GetRange(16, 16), a_Count => Assert.Equal(l_Counts[15], a_Count));
	}
}
