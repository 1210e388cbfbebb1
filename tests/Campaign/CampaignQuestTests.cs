using System.Collections.Generic;
using Fungus;
using UnityEngine;
using Xunit;

/// <summary>Campaign quests: activation, numbered steps and their dialogue, failure and the end screen, run through the game's own classes.</summary>
public class CampaignQuestTests
{
	/// <summary>A campaign level: screen, book, dialogue flowchart, and the quest T on its mission, initialised as GameManager does.</summary>
	static T NewLevel<T>(string a_MissionTag, out List<string> a_Messages) where T : CampaignQuest
	{
		EngineHost.Reset();
		CampaignKit.MakeScreen();
		CampaignKit.MakeBook();
		a_Messages = new GameObject("Flowchart").AddComponent<Flowchart>().m_ReceivedMessages;
		T l_Quest = CampaignKit.MakeQuest<T>(a_MissionTag);
		l_Quest.m_PlayerHomeBuilding = CampaignKit.MakeKeep();
		Assert.True(l_Quest.InitialiseQuest());
		return l_Quest;
	}

	[Fact]
	public void ActivatedQuestStartsAtStepZeroAndEachStepPlaysItsDialogue()
	{
		List<string> l_Messages;
		Campaign_Human02 l_Quest = NewLevel<Campaign_Human02>("Campaign Human 02", out l_Messages);
		// Two of the three shield towers are already destroyed (null), so step 3 picks the "two broken" line.
		GameDKit.Set(l_Quest, "m_ShieldsToDamage", new AAShield[] { null, null, CampaignKit.MakeKeep().gameObject.AddComponent<AAShield>() });
		BuildMenu l_Menu = ScreenManager.m_Instance.m_Screens[0].m_GUIScreen.m_BuildMenu;

		l_Quest.ActivateQuest();
		Assert.False(l_Menu.m_BuildMenuEnabled);
		EngineHost.RunFrames(110);
		Assert.Empty(l_Messages);
		EngineHost.RunFrames(20);
		Assert.True(CampaignQuest.CampaignActive);
		Assert.Equal(0, l_Quest.QuestStepIndex);
		Assert.True(CampaignQuest.m_IntroCutsceneFinished);
		Assert.True(l_Menu.m_BuildMenuEnabled);

		l_Quest.ProceedToNextStep();
		EngineHost.RunFrames(130);
		l_Quest.ProceedToStep(3);
		EngineHost.RunFrames(130);

		Assert.Equal(new[] { "02Main_1", "02Main_2", "02Side_1b" }, l_Messages);
		Assert.False(l_Quest.CampaignFailed);
	}

	[Fact]
	public void MissionTagNotInTheSceneLeavesTheQuestUninitialised()
	{
		EngineHost.Reset();
		CampaignKit.MakeScreen();
		Campaign_Human02 l_Quest = CampaignKit.MakeQuest<Campaign_Human02>("Campaign Human 02");
		l_Quest.m_MissionTag = "Campaign Human 09";

		Assert.False(l_Quest.InitialiseQuest());
		Assert.Null(l_Quest.m_PlayerCamera);
	}

	[Fact]
	public void DialogueWaitsWhileTheBookIsOpening()
	{
		List<string> l_Messages;
		Campaign_Lizard06 l_Quest = NewLevel<Campaign_Lizard06>("Lizard 06", out l_Messages);
		l_Quest.ActivateQuest();
		EngineHost.RunFrames(119);
		BookManager.Instance.ShowBook(true, false);

		EngineHost.RunFrames(20);
		Assert.Empty(l_Messages);
		EngineHost.RunFrames(20);

		Assert.Equal(new[] { "Intro1_6" }, l_Messages);
	}

	[Fact]
	public void FallenKeepFailsTheMissionOnceAndShowsTheEndScreen()
	{
		List<string> l_Messages;
		Campaign_Human02 l_Quest = NewLevel<Campaign_Human02>("Campaign Human 02", out l_Messages);
		CampaignEndscreen l_End = CampaignKit.MakeEndscreen();
		l_Quest.ActivateQuest();
		EngineHost.RunFrames(5);
		Assert.False(l_Quest.CampaignFailed);

		l_Quest.m_PlayerHomeBuilding.m_HitPoints.m_CurrentHP = 0f;
		EngineHost.RunFrames(2);
		Assert.True(l_Quest.CampaignFailed);
		Assert.Equal("MISSION FAILED", l_End.m_TitleLabel.text);
		Assert.True(ScreenManager.m_Instance.m_Screens[0].m_MovementLock.Locked);
		EngineHost.RunFrames(120);

		Assert.True(l_End.m_refRootWidget.gameObject.activeSelf);
		Assert.Equal(1f, l_End.m_arrFadeInWidgets[0].m_arrWidgets[0].alpha);
		Assert.True(BookManager.Instance.IsActive);
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void TowerLandingInTheCaptureZonePlaysTheOutro()
	{
		List<string> l_Messages;
		Campaign_Lizard06 l_Quest = NewLevel<Campaign_Lizard06>("Lizard 06", out l_Messages);
		GameObject l_Zone = new GameObject("CaptureZone");
		l_Zone.SetActive(false);
		l_Zone.transform.position = new Vector3(20f, 0f, 20f);
		l_Zone.AddComponent<BoxCollider>().size = new Vector3(10f, 2f, 10f);
		l_Quest.GetComponent<Mission>().m_OccupyObjectiveWaypoints.Add(l_Zone.AddComponent<OccupyWaypoint>());
		l_Quest.ActivateQuest();
		EngineHost.RunFrames(130);

		l_Quest.OnProjectileLanded(LandedTower(new Vector3(27f, 0f, 20f)));
		EngineHost.RunFrames(130);
		Assert.Equal(new[] { "Intro1_6" }, l_Messages);
		l_Quest.OnProjectileLanded(LandedTower(new Vector3(23f, 9f, 16f)));
		EngineHost.RunFrames(130);

		Assert.Equal(new[] { "Intro1_6", "Outro1_6" }, l_Messages);
		Assert.Equal(2, l_Quest.QuestStepIndex);
		Assert.False(l_Quest.CampaignFailed);
	}

	[Fact]
	public void LoadedQuestResumesWithItsSavedKeepAndNoIntro()
	{
		List<string> l_Messages;
		Campaign_Human02 l_Quest = NewLevel<Campaign_Human02>("Campaign Human 02", out l_Messages);
		GameManager l_Manager = new GameObject("GameManager").AddComponent<GameManager>();
		TowerNode_Building l_Saved = CampaignKit.MakeKeep();
		l_Manager.m_TowerReferences[0] = new Dictionary<string, TowerNode_Building> { { "7", l_Saved } };

		l_Quest.LoadQuestState("7");
		l_Quest.ActivateQuest();
		EngineHost.RunFrames(130);

		Assert.Same(l_Saved, l_Quest.m_PlayerHomeBuilding);
		Assert.True(CampaignQuest.m_IntroCutsceneFinished);
		Assert.Equal(-1, l_Quest.QuestStepIndex);
		Assert.Empty(l_Messages);
	}

	static TowerNode_Building LandedTower(Vector3 a_Position)
	{
		TowerNode_Building l_Tower = CampaignKit.MakeKeep();
		l_Tower.transform.position = a_Position;
		return l_Tower;
	}
}
