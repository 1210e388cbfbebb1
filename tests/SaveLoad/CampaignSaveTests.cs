using UnityEngine;
using Xunit;

/// <summary>A save that carries campaign quest state (home tower, scene triggers and effects) and the loads around it.</summary>
public class CampaignSaveTests
{
	/// <summary>A match whose map holds the quest, made active, with the trigger tracking player 2's keep and the effect firing from a_Flinger's keep.</summary>
	static GameManager QuestMatch(bool a_Flinger, out SaveLoadManager a_Saves)
	{
		GameManager l_Manager = SaveLoadKit.Start(true, GameConditions.GameModeType.Local_Hotseat, out a_Saves, true);
		GameDKit.Set(CampaignQuest.Instance, "m_CampaignActive", true);
		Object.FindObjectOfType<Event_OnTargetDestroyed>().m_ObjectsToTrack = new[] { l_Manager.m_PlayerList[1].m_Towers[0].m_HitPoints };
		Object.FindObjectOfType<Event_FireProjectile>().m_Flinger = a_Flinger ? l_Manager.m_PlayerList[0].m_Towers[0].m_TowerNodeFlinger : null;
		return l_Manager;
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ACampaignSaveLoadsBackTheHomeTowerAndTheTriggersTargetsAndStaysInStepForTheTowers(bool a_Flinger)
	{
		GameManager l_Manager = QuestMatch(a_Flinger, out SaveLoadManager l_Saves);
		string[] l_Keeps = { l_Manager.m_PlayerList[0].m_Towers[0].m_TowerID, l_Manager.m_PlayerList[1].m_Towers[0].m_TowerID };

		l_Saves.SaveGameState();
		Assert.True(SaveLoadKit.Load(l_Manager, l_Saves));

		Assert.Equal(l_Keeps, new[] { l_Manager.m_PlayerList[0].m_Towers[0].m_TowerID, l_Manager.m_PlayerList[1].m_Towers[0].m_TowerID });
		Assert.Same(l_Manager.m_PlayerList[0].m_Towers[0], CampaignQuest.Instance.m_PlayerHomeBuilding);
		Assert.Same(l_Manager.m_PlayerList[1].m_Towers[0].m_HitPoints, Assert.Single(Object.FindObjectOfType<Event_OnTargetDestroyed>().m_ObjectsToTrack));
		Assert.Equal(10f, l_Manager.m_PlayerList[1].m_Towers[0].m_HitPoints.m_CurrentHP);
	}

	[Fact]
	public void AMatchSaveLoadedAfterACampaignSaveRestoresNoQuest()
	{
		GameManager l_Manager = QuestMatch(true, out SaveLoadManager l_Saves);
		l_Saves.SaveGameState();
		Assert.True(SaveLoadKit.Load(l_Manager, l_Saves));
		SaveLoadKit.s_WithQuest = false;
		GameDKit.Set(CampaignQuest.Instance, "m_CampaignActive", false);
		l_Saves.SaveGameState();

		Assert.True(SaveLoadKit.Load(l_Manager, l_Saves));

		Assert.Null(CampaignQuest.Instance);
		Assert.Equal(2, l_Manager.m_TowerList.Count);
	}
}
