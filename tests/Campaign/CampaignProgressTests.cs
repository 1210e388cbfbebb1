using System.Collections.Generic;
using Fungus;
using UnityEngine;
using Xunit;

/// <summary>Completing a campaign mission: saved progress, then the next mission's level or the main menu, run through the game's own classes.</summary>
public class CampaignProgressTests
{
	[Theory]
	[InlineData("SP_Knight_1_2", "CURRENT_HUMAN_LEVEL", -1, 3, "SP_Knight_1_3")]
	[InlineData("SP_Knight_1_2", "CURRENT_HUMAN_LEVEL", 5, 5, "SP_Knight_1_3")]
	[InlineData("SP_Lizard_1_8", "SP_LIZARD_LEVEL", 2, 9, "scMainMenu")]
	public void FinalStepSavesProgressAndLoadsTheNextMission(string a_Level, string a_Key, int a_Saved, int a_Expected, string a_Next)
	{
		EngineHost.Reset();
		GameManager l_Manager = CampaignKit.MakeManagers();
		CampaignKit.Seat(l_Manager, "Knight");
		CampaignKit.Seat(l_Manager, "Enemy");
		EngineHost.RegisterScene("scMainMenu", () => { });
		EngineHost.RegisterScene(a_Next, () => { });
		EngineHost.RegisterScene(a_Level, () =>
		{
			CampaignKit.MakeScreen();
			CampaignKit.MakeBook();
			new GameObject("Flowchart").AddComponent<Flowchart>();
			CampaignKit.MakeQuest<Campaign_Human02>("Campaign Human 02").m_PlayerHomeBuilding = CampaignKit.MakeKeep();
		});
		LocalPlayerPrefs.DeleteKey(a_Key);
		if (a_Saved >= 0)
		{
			LocalPlayerPrefs.SetInt(a_Key, a_Saved);
		}
		JALVIBEXApplication.LoadLevel(a_Level);
		EngineHost.RunFrames(2);
		CampaignQuest l_Quest = CampaignQuest.Instance;
		l_Quest.InitialiseQuest();
		l_Quest.ActivateQuest();

		l_Quest.ProceedToStep(6);
		Assert.True(EngineHost.RunUntil(() => JALVIBEXApplication.loadedLevelName == a_Next, 600));
		EngineHost.RunFrames(5);

		Assert.Equal(a_Expected, LocalPlayerPrefs.GetInt(a_Key));
		Assert.False(CampaignQuest.CampaignActive);
		List<string> l_Seated = new List<string>();
		foreach (Team l_Team in l_Manager.m_Teams)
		{
			l_Seated.Add(l_Team.name + ":" + l_Team.m_Players[0].m_PlayerName);
		}
		// StartGame seats the same players in new teams; the way back to the menu leaves the old ones.
		Assert.Equal(a_Next == "scMainMenu" ? new[] { "Team - Knight:Knight", "Team - Enemy:Enemy" } : new[] { "Team - 1:Knight", "Team - 2:Enemy" }, l_Seated);
		LocalPlayerPrefs.DeleteKey(a_Key);
	}
}
