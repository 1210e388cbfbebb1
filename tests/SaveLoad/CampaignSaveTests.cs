/*
 * Plays a campaign level, saves it from the pause panel by scripted key and click steps, and loads
 * it back the same way. Each test waits for the load to finish, with the match running, the load
 * flag cleared and the campaign active, before it checks what the quest kept. The first test
 * checks the damage done, the home building and the quest's progress; the theory checks that the
 * quest step starts over on many levels.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>A campaign mission saved mid-quest from the pause panel, loaded back with its quest state.</summary>
public class CampaignSaveTests
{
	[Fact]
	public void ASaveBeforeTheTargetFallsLoadsBackTheHitTargetItsTriggerAndTheHomeKeepAndTheQuestRunsAgain()
	{
		CampaignKit.Boot(2, new List<string>());
		Assert.True(CampaignKit.PlayLevel("SP_Knight_1_2"));
		CampaignKit.Continue(0);
		GameManager l_Manager = GameManager.Instance;
		string l_Keep = l_Manager.m_PlayerList[0].m_Towers[0].m_TowerID;
		// Switches off the first AI shot of the second player's keep so that it stays out of the
		// test.
		l_Manager.m_PlayerList[1].m_Towers[0].m_TowerNodeFlinger.m_AIShots[0].Active = false;
		// This hit lands before the save, so the saved target holds exactly one hit's damage.
		Assert.True(MatchKeys.FireAt(l_Manager.m_PlayerList[0], 0, CampaignScenes.TARGET));
		// Waits 200 frames so the hit can land, then opens the pause panel with Escape, saves, and
		// resumes.
		CampaignKit.Play("frames 200\npress Escape\nframes 60\nclick SaveButton\nframes 2\nclick ResumeButton\nframes 60");
		// This second shot comes after the save, so it is not part of the saved state.
		Assert.True(MatchKeys.FireAt(l_Manager.m_PlayerList[0], 0, CampaignScenes.TARGET));
		Assert.True(CampaignKit.WaitForMessage("02Main_2"));

		CampaignKit.Play("frames 60\npress Space\nframes 200\npress Escape\nframes 60\nclick LoadButton");
		Assert.True(EngineHost.RunUntil(() => l_Manager.m_CurrentState == GameManager.GameState.Running && !SaveLoadManager.m_LoadingGame && CampaignQuest.CampaignActive, 3000));
		EngineHost.RunFrames(200);

		Event_OnTargetDestroyed l_Trigger = Object.FindObjectOfType<Event_OnTargetDestroyed>();
		// One hit, not two: for example, HITPOINTS 10 and DAMAGE 3 would give 7 here.
		Assert.Equal(MatchPrefabs.HITPOINTS - MatchPrefabs.DAMAGE, l_Trigger.m_ObjectsToTrack[0].m_CurrentHP);
		// The quest's home building is tied to the loaded first tower itself, not to a copy, and
		// it keeps the ID it had before the save.
		Assert.Same(l_Manager.m_PlayerList[0].m_Towers[0], CampaignQuest.Instance.m_PlayerHomeBuilding);
		Assert.Equal(l_Keep, CampaignQuest.Instance.m_PlayerHomeBuilding.m_TowerID);
		// The quest's step is not saved: the loaded quest waits at its start, and the target's fall moves it on. The
		// camera loads where it looked (the target): the keys pan it back to the keep.
		CampaignKit.Play("hold A\nhold S\nframes 5\nrelease A\nrelease S\nframes 30");
		Assert.True(MatchKeys.FireAt(l_Manager.m_PlayerList[0], 0, CampaignScenes.TARGET));
		Assert.True(CampaignKit.WaitForMessage("02Main_1"));
	}

	[Theory]
	[InlineData("SP_Knight_1_5")]
	[InlineData("SP_Knight_1_6")]
	[InlineData("SP_Knight_1_7")]
	[InlineData("SP_Lizard_1_1")]
	[InlineData("SP_Lizard_1_2")]
	[InlineData("SP_Lizard_1_3")]
	[InlineData("SP_Lizard_1_4")]
	[InlineData("SP_Lizard_1_5")]
	[InlineData("SP_Lizard_1_6")]
	[InlineData("SP_Lizard_1_8")]
	public void ALoadedQuestWaitsAtItsStartAndDoesNotReplayItsOpening(string a_Level)
	{
		CampaignKit.Boot(9, new List<string>());
		Assert.True(CampaignKit.PlayLevel(a_Level));
		CampaignKit.Continue(0);
		CampaignKit.Play("frames 200\npress Escape\nframes 60\nclick SaveButton\nframes 2\nclick ResumeButton\nframes 60");

		CampaignKit.Play("press Escape\nframes 60\nclick LoadButton");
		Assert.True(EngineHost.RunUntil(() => GameManager.Instance.m_CurrentState == GameManager.GameState.Running && !SaveLoadManager.m_LoadingGame && CampaignQuest.CampaignActive, 3000));
		EngineHost.RunFrames(300);

		// A step index of -1 after 300 frames means the loaded quest has not begun any step.
		Assert.Equal(-1, CampaignQuest.Instance.QuestStepIndex);
	}
}
