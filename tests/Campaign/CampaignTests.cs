/*
 * Drives the campaign through its menu with CampaignKit: each test boots with a starting level
 * number (-1 where only the first levels should be open), plays scripted clicks, keys and frame
 * waits, then polls engine state through EngineHost.RunUntil with a frame cap so a stuck load
 * fails instead of hanging. Saved progress is read back from LocalPlayerPrefs, with separate keys
 * for the human and lizard lines, and one test relaunches to show that it persists. The tests
 * cover the page's lock state, the load path through the blank level, intro and dialogue input
 * locking, level wins, the defeat screen and each level's quest type and opening line.
 */
using System.Collections.Generic;
using Fungus;
using UnityEngine;
using Xunit;

/// <summary>The campaign played from the start's menu: its page, its levels, their quests, dialogue, book and end screen.</summary>
public class CampaignTests
{
	/// <summary>
	/// A level button counts as open when its collider is enabled; locked ones also show "LOCKED"
	/// as their title.
	/// </summary>
	[Fact]
	public void ThePageOpensTheFirstLevelsAndThePadSequenceUnlocksTheRest()
	{
		// With -1 only the first knight and first lizard levels are open, as the asserts below
		// check.
		CampaignKit.Boot(-1, new List<string>());
		// The two frames let the campaign page activate before it is searched.
		CampaignKit.Play("click CampaignButton\nframes 2");
		GameObject l_Page = CampaignKit.Find(MainMenuManager.Instance.gameObject, "Campaign");
		Assert.True(l_Page.activeInHierarchy);
		Assert.True(CampaignKit.Find(l_Page, "SP_Knight_1_1").GetComponent<Collider>().enabled);
		Assert.True(CampaignKit.Find(l_Page, "SP_Lizard_1_1").GetComponent<Collider>().enabled);
		Assert.False(CampaignKit.Find(l_Page, "SP_Knight_1_2").GetComponent<Collider>().enabled);
		Assert.Equal("LOCKED", CampaignKit.Find(l_Page, "SP_Lizard_1_8").GetComponent<CampaignEnablerHelper>().m_LevelTitleLabel.text);

		// The pad buttons bound to the game's inputs 4, 5 and 3 (bumpers and face button): hold 4, add 5, let go of 4, then 3.
		CampaignKit.Play("hold Joystick1Button6\nframes 2\nhold Joystick1Button3\nframes 2\nrelease Joystick1Button6\nframes 2\npress Joystick1Button1\nrelease Joystick1Button3");

		// The sequence writes 9, one past the last human level, which is the same value the last
		// human win leaves behind.
		Assert.Equal(9, LocalPlayerPrefs.GetInt("CURRENT_HUMAN_LEVEL"));
		// At 9 even the last lizard level is open and its label switches from "LOCKED" to its
		// title.
		Assert.True(CampaignKit.Find(l_Page, "SP_Lizard_1_8").GetComponent<Collider>().enabled);
		Assert.Equal("Lizard 08", CampaignKit.Find(l_Page, "SP_Lizard_1_8").GetComponent<CampaignEnablerHelper>().m_LevelTitleLabel.text);
	}

	[Fact]
	public void TheFirstHumanLevelLoadsThroughTheBlankLevelPlaysItsIntroAndOpeningDialogueInTheBook()
	{
		List<string> l_Loaded = new List<string>();
		// Boot fills l_Loaded with the name of each scene it loads, so the load order can be
		// checked.
		CampaignKit.Boot(-1, l_Loaded);
		Assert.True(CampaignKit.PlayLevel("SP_Knight_1_1"));
		// Only the last two loads are compared, which shows the blank level loading just before
		// the campaign level.
		Assert.Equal(new[] { JALVIBEXApplication.BLANK_LEVEL_NAME, "SP_Knight_1_1" }, l_Loaded.GetRange(l_Loaded.Count - 2, 2));
		// The first human level runs the tutorial quest rather than a numbered campaign quest.
		Assert.IsType<TutorialHelpers>(CampaignQuest.Instance);
		EngineHost.RunFrames(30);
		Assert.True(CutsceneHelper.m_InIntroCinematic);
		Assert.True(BookManager.Instance.IsActive);

		// After 200 frames of intro, two Escape presses 10 frames apart end the intro cinematic.
		CampaignKit.Play("frames 200\npress Escape\nframes 10\npress Escape");
		Assert.False(CutsceneHelper.m_InIntroCinematic);
		Assert.True(CampaignKit.WaitForMessage("Speech01"));
		SCC_SayDialog l_Say = Object.FindObjectOfType<SCC_SayDialog>();
		// While the opening line waits for input, the first player screen stays input-locked.
		Assert.True(l_Say.m_WaitingForInput);
		Assert.True(ScreenManager.m_Instance.m_Screens[0].m_InputLocked);
		EngineHost.RunFrames(60);

		// Space answers the dialogue, and within 120 frames the lock, the wait and the book's
		// dialogue state are all cleared.
		CampaignKit.Play("press Space\nframes 120");
		Assert.False(l_Say.m_WaitingForInput);
		Assert.False(ScreenManager.m_Instance.m_Screens[0].m_InputLocked);
		Assert.False(BookManager.Instance.IsInDialog);
	}

	[Fact]
	public void AHumanAndALizardLevelWonByPlayUnlockAndLoadTheNextKeptAfterARelaunch()
	{
		CampaignKit.Boot(2, new List<string>());
		CampaignKit.WinHumanLevel("SP_Knight_1_2", 5);

		// A win loads the next level straight away; 3000 frames is the cap for the end of the
		// level plus the new load.
		Assert.True(EngineHost.RunUntil(() => JALVIBEXApplication.loadedLevelName == "SP_Knight_1_3" && CampaignQuest.CampaignActive, 3000));
		Assert.IsType<Campaign_Human03>(CampaignQuest.Instance);
		Assert.Equal(3, LocalPlayerPrefs.GetInt("CURRENT_HUMAN_LEVEL"));
		// After the relaunch, level 3 is still open and level 4 still locked, so the progress came
		// from saved prefs.
		MenuKit.Relaunch();
		CampaignKit.Launch(new List<string>());
		CampaignKit.Play("click CampaignButton\nframes 2");
		Assert.True(CampaignKit.Find(MainMenuManager.Instance.gameObject, "SP_Knight_1_3").GetComponent<Collider>().enabled);
		Assert.False(CampaignKit.Find(MainMenuManager.Instance.gameObject, "SP_Knight_1_4").GetComponent<Collider>().enabled);

		// The lizard level is driven by Continue calls around building a trebuchet on the zone,
		// and its win moves the separate SP_LIZARD_LEVEL key to 3.
		Assert.True(CampaignKit.PlayLevel("SP_Lizard_1_2"));
		CampaignKit.Continue(0);
		CampaignKit.BuildOnTheZone(TowerType.eLizardmen_Building_Trebuchet);
		CampaignKit.Continue(3);
		Assert.True(EngineHost.RunUntil(() => JALVIBEXApplication.loadedLevelName == "SP_Lizard_1_3" && CampaignQuest.CampaignActive, 3000));
		Assert.Equal(3, LocalPlayerPrefs.GetInt("SP_LIZARD_LEVEL"));
	}

	[Fact]
	public void WinningTheLastHumanLevelByPlayReturnsToTheMenu()
	{
		CampaignKit.Boot(8, new List<string>());
		// After the last human level the game goes back to the menu instead of loading a next
		// level, and the saved progress ends one past it at 9.
		CampaignKit.WinHumanLevel("SP_Knight_1_8", 3);

		Assert.True(EngineHost.RunUntil(() => JALVIBEXApplication.loadedLevelName == Scenes.MAIN_MENU_SCENE, 3000));
		Assert.Equal(9, LocalPlayerPrefs.GetInt("CURRENT_HUMAN_LEVEL"));
	}

	[Fact]
	public void RepairingTheDamagedKeepWithItsRepairShotMovesLizardThreesQuestToTheRepairedStep()
	{
		CampaignKit.Boot(3, new List<string>());
		Assert.True(CampaignKit.PlayLevel("SP_Lizard_1_3"));
		CampaignKit.Continue(0);
		Player l_Player = GameManager.Instance.m_PlayerList[0];
		GameManager.Instance.m_PlayerList[1].m_Towers[0].m_TowerNodeFlinger.m_AIShots[0].Active = false;
		Hitpoints l_Keep = GameObject.Find("RuinedKeep").GetComponent<Hitpoints>();
		// The keep has to start damaged, or a full-health result would not show that the repair
		// took place.
		Assert.True(l_Keep.m_CurrentHP < l_Keep.m_MaximumHP);
		// The index of the repair projectile among the keep's flingable shots is what FireAt takes
		// as the shot to fire.
		int l_Repair = System.Array.FindIndex(l_Player.m_Towers[0].m_TowerNodeFlinger.m_ThingsToFling, a_Shot => a_Shot.GetComponent<Projectile_Repair>() != null);

		Assert.True(MatchKeys.FireAt(l_Player, l_Repair, CampaignScenes.RUIN));

		Assert.True(CampaignKit.WaitForMessage("Keep_Repaired"));
		Assert.Equal(l_Keep.m_MaximumHP, l_Keep.m_CurrentHP);
		// Reaching Keep_Repaired moves the quest to step 2.
		Assert.Equal(2, CampaignQuest.Instance.QuestStepIndex);
	}

	[Fact]
	public void TheAIOpponentsKeepFiresAtThePlayerOnItsClock()
	{
		CampaignKit.Boot(2, new List<string>());
		Assert.True(CampaignKit.PlayLevel("SP_Knight_1_2"));
		// The opening line is dismissed with Space before counting begins, so the enemy's shots
		// come without player input.
		Assert.True(CampaignKit.WaitForMessage("02Main_1"));
		CampaignKit.Play("frames 60\npress Space");
		PlayerStats l_Enemy = MonoBehaviourSingleton<GameStatisticsManager>.Instance.GetAllPlayersStats()[1];
		Assert.True(GameManager.Instance.m_PlayerList[1].m_isAIController);
		Assert.Equal(0, l_Enemy.ShotCount);

		// Two enemy shots within 1200 frames show the AI keep firing by itself on a timer.
		Assert.True(EngineHost.RunUntil(() => l_Enemy.ShotCount == 2, 1200));
	}

	[Fact]
	public void AFallenKeepShowsTheDefeatAndExitReturnsToTheMenu()
	{
		CampaignKit.Boot(-1, new List<string>());
		Assert.True(CampaignKit.PlayLevel("SP_Lizard_1_1"));
		Assert.True(CampaignKit.WaitForMessage("Intro1_1"));
		CampaignQuest l_Quest = CampaignQuest.Instance;
		// The home building's hit points are zeroed directly; two frames later the quest has still
		// not failed.
		l_Quest.m_PlayerHomeBuilding.m_HitPoints.m_CurrentHP = 0f;
		EngineHost.RunFrames(2);
		Assert.False(l_Quest.CampaignFailed);
		// Failure follows only once the quest is moved on to step 9.
		l_Quest.ProceedToStep(9);
		Assert.True(EngineHost.RunUntil(() => l_Quest.CampaignFailed, 300));

		CampaignEndscreen l_End = CampaignEndscreen.Instance;
		Assert.Equal("MISSION FAILED", l_End.m_TitleLabel.text);
		// The end screen's root widget shows up some frames after the title is set, so the test
		// waits for it.
		Assert.True(EngineHost.RunUntil(() => l_End.m_refRootWidget.gameObject.activeSelf, 300));
		CampaignKit.Play("click ExitButton");
		Assert.True(EngineHost.RunUntil(() => JALVIBEXApplication.loadedLevelName == "scMainMenu", 600));
	}

	[Theory]
	[InlineData("SP_Knight_1_2", "02Main_1")]
	[InlineData("SP_Knight_1_3", "03Main_1")]
	[InlineData("SP_Knight_1_4", "04Main_1")]
	[InlineData("SP_Knight_1_5", "05Main_1")]
	[InlineData("SP_Knight_1_6", "06Main_1")]
	[InlineData("SP_Knight_1_7", "07Main_1")]
	[InlineData("SP_Knight_1_8", "08Main_1")]
	[InlineData("SP_Lizard_1_1", "Intro1_1")]
	[InlineData("SP_Lizard_1_2", null)]
	[InlineData("SP_Lizard_1_3", null)]
	[InlineData("SP_Lizard_1_4", null)]
	[InlineData("SP_Lizard_1_5", null)]
	[InlineData("SP_Lizard_1_6", "Intro1_6")]
	[InlineData("SP_Lizard_1_7", null)]
	[InlineData("SP_Lizard_1_8", null)]
	public void EachLevelLoadsFromItsButtonAndItsQuestStartsWithItsOpening(string a_Level, string a_Opening)
	{
		// Boot level 9 opens every button on the page, as the pad test shows for the last lizard
		// level.
		CampaignKit.Boot(9, new List<string>());

		Assert.True(CampaignKit.PlayLevel(a_Level));

		Assert.Equal(CampaignScenes.QuestType(a_Level), CampaignQuest.Instance.GetType());
		Assert.Equal(CampaignScenes.MissionTag(a_Level), GameManager.Instance.m_Mission.m_MissionName);
		// Waits up to 600 frames for the say dialog to show any text; a null opening checks only
		// that some text appears.
		Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<SCC_SayDialog>().m_StoryText != string.Empty, 600));
		if (a_Opening != null)
		{
			Assert.Equal(a_Opening, Object.FindObjectOfType<SCC_SayDialog>().m_StoryText);
		}
	}
}
