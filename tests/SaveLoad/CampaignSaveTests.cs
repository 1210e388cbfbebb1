using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>A campaign mission saved mid-quest from the pause panel, loaded back with its quest state.</summary>
public class CampaignSaveTests
{
	[Fact]
	public void AMissionSavedMidQuestLoadsBackItsHomeKeepAndItsFiredTrigger()
	{
		CampaignKit.Boot(2, new List<string>());
		Assert.True(CampaignKit.PlayLevel("SP_Knight_1_2"));
		Assert.True(CampaignKit.WaitForMessage("02Main_1"));
		CampaignKit.Play("frames 60\npress Space\nframes 60");
		CampaignKit.FireTwiceAtTheTarget();
		Assert.True(CampaignKit.WaitForMessage("02Main_2"));
		CampaignKit.Play("frames 60\npress Space\nframes 60");
		GameManager l_Manager = GameManager.Instance;
		string l_Keep = l_Manager.m_PlayerList[0].m_Towers[0].m_TowerID;

		CampaignKit.Play("frames 200\npress Escape\nframes 60\nclick SaveButton\nframes 2\nclick LoadButton");
		Assert.True(EngineHost.RunUntil(() => l_Manager.m_CurrentState == GameManager.GameState.Running && !SaveLoadManager.m_LoadingGame && CampaignQuest.CampaignActive, 3000));
		EngineHost.RunFrames(200);

		CampaignQuest l_Quest = CampaignQuest.Instance;
		Assert.Equal("SP_Knight_1_2", JALVIBEXApplication.loadedLevelName);
		Assert.Equal(l_Keep, l_Quest.m_PlayerHomeBuilding.m_TowerID);
		Assert.Same(l_Manager.m_PlayerList[0].m_Towers[0], l_Quest.m_PlayerHomeBuilding);
		Assert.Null(Object.FindObjectOfType<Event_OnTargetDestroyed>());
		Assert.True(CampaignQuest.m_IntroCutsceneFinished);
		Assert.False(l_Quest.CampaignFailed);
	}
}
