using System.Collections.Generic;
using System.IO;
using Fungus;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>The player's steps through the start's menu into a campaign level, and the level's state read back.</summary>
internal static class CampaignKit
{
	/// <summary>
	/// The start's boot in a fresh world with the given saved progress (-1: none) for both races, run until the signed-in
	/// menu shows; a_Loaded gets each level's name as it loads.
	/// </summary>
	internal static void Boot(int a_Progress, List<string> a_Loaded)
	{
		MenuKit.Relaunch();
		LocalPlayerPrefs.DeleteKey("CURRENT_HUMAN_LEVEL");
		LocalPlayerPrefs.DeleteKey("SP_LIZARD_LEVEL");
		if (a_Progress >= 0)
		{
			LocalPlayerPrefs.SetInt("CURRENT_HUMAN_LEVEL", a_Progress);
			LocalPlayerPrefs.SetInt("SP_LIZARD_LEVEL", a_Progress);
		}
		foreach (string l_File in new[] { "Characters.csv", "Dialogues.csv" })
		{
			Directory.CreateDirectory(Path.Combine(Application.dataPath, "Resources"));
			File.Copy(Path.Combine(System.AppContext.BaseDirectory, "Resources", l_File), Path.Combine(Application.dataPath, "Resources", l_File), true);
		}
		Launch(a_Loaded);
	}

	/// <summary>The start launched again on this machine (its saved data kept), run until the signed-in menu shows.</summary>
	internal static void Launch(List<string> a_Loaded)
	{
		Scenes.RegisterAll();
		SceneManager.sceneLoaded += (a_Scene, a_Mode) => a_Loaded.Add(a_Scene.name);
		Scenes.LoadFirstScene();
		EngineHost.RunUntil(() => MainMenuManager.Instance != null && MainMenuManager.Instance.m_MainMenuParent.activeSelf, 1200);
	}

	/// <summary>Runs the player's steps (Start/Steps.cs), one a line.</summary>
	internal static void Play(string a_Steps)
	{
		Steps.Run(new StringReader(a_Steps), TextWriter.Null, 100000);
	}

	/// <summary>
	/// From the menu: opens the campaign page, clicks the level's button, and runs frames until its quest is active.
	/// </summary>
	internal static bool PlayLevel(string a_Level)
	{
		Play("click CampaignButton\nframes 2\nclick " + a_Level);
		return EngineHost.RunUntil(() => JALVIBEXApplication.loadedLevelName == a_Level && CampaignQuest.CampaignActive && GameManager.Instance.m_CurrentState == GameManager.GameState.Running, 3000);
	}

	/// <summary>
	/// With the AI's keep shot asleep, the player's two keep shots (choose, aim and fire by keys) at the enemy's target tower.
	/// </summary>
	internal static void FireTwiceAtTheTarget()
	{
		GameManager.Instance.m_PlayerList[1].m_Towers[0].m_TowerNodeFlinger.m_AIShots[0].Active = false;
		for (int i = 0; i < 2; i++)
		{
			Xunit.Assert.True(MatchKeys.FireAt(GameManager.Instance.m_PlayerList[0], 0, CampaignScenes.TARGET));
			EngineHost.RunFrames(200);
		}
	}

	/// <summary>Runs frames until the quest is at a_Step with its line waiting for the player, then reads on (Space).</summary>
	internal static void Continue(int a_Step)
	{
		Xunit.Assert.True(EngineHost.RunUntil(() => CampaignQuest.Instance.QuestStepIndex == a_Step && Object.FindObjectOfType<SayDialog>().m_WaitingForInput, 1200));
		Play("frames 60\npress Space\nframes 60");
	}

	/// <summary>
	/// With the camera back on the player's keep (Q twice), its a_Trebuchet builder shot (choose, aim and fire by keys) onto
	/// the quest's first waypoint, where the capture zone stands.
	/// </summary>
	internal static void BuildOnTheZone(TowerType a_Trebuchet)
	{
		Play("press Q\npress Q");
		Player l_Player = GameManager.Instance.m_PlayerList[0];
		Xunit.Assert.True(MatchKeys.FireAt(l_Player, MatchKeys.Icon(l_Player, a_Trebuchet), CampaignQuest.Instance.m_WayPointTransforms[0].position));
	}

	/// <summary>
	/// Plays the human level a_Level by keys to its outro line at step a_OutroStep and reads on: the opening line, the
	/// keep's two shots that destroy the target, its line, a trebuchet onto the capture zone.
	/// </summary>
	internal static void WinHumanLevel(string a_Level, int a_OutroStep)
	{
		Xunit.Assert.True(PlayLevel(a_Level));
		Continue(0);
		FireTwiceAtTheTarget();
		Continue(1);
		BuildOnTheZone(TowerType.eHuman_Building_Trebuchet);
		Continue(a_OutroStep);
	}

	/// <summary>Runs frames until the level's say dialog shows the line of a_Message.</summary>
	internal static bool WaitForMessage(string a_Message)
	{
		return EngineHost.RunUntil(() => Object.FindObjectOfType<SCC_SayDialog>() != null && Object.FindObjectOfType<SCC_SayDialog>().m_StoryText == a_Message, 600);
	}

	/// <summary>The object with that name under a_Root, shown or hidden.</summary>
	internal static GameObject Find(GameObject a_Root, string a_Name)
	{
		foreach (Transform l_Transform in a_Root.GetComponentsInChildren<Transform>(true))
		{
			if (l_Transform.name == a_Name)
			{
				return l_Transform.gameObject;
			}
		}
		return null;
	}
}
