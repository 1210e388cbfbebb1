using UnityEngine;
using Xunit;

/// <summary>Commander profiles (experience, trait points) and the campaign level-select unlocks, through the game's own classes.</summary>
public class CommanderCampaignTests
{
	private static CampaignEnablerHelper MakeButton(string a_Title)
	{
		GameObject l_Go = new GameObject(a_Title);
		l_Go.AddComponent<BoxCollider>();
		CampaignEnablerHelper l_Helper = l_Go.AddComponent<CampaignEnablerHelper>();
		l_Helper.m_Cover = new GameObject("Cover");
		l_Helper.m_LevelTitleLabel = l_Go.AddComponent<UILabel>();
		l_Helper.m_LevelTitleLabel.text = a_Title;
		return l_Helper;
	}

	private static CampaignEnabler MakeEnabler(CampaignEnablerHelper[] a_Human, CampaignEnablerHelper[] a_Lizard)
	{
		CampaignEnabler l_Enabler = new GameObject("Enabler").AddComponent<CampaignEnabler>();
		GameAScene.Set(l_Enabler, "m_HumanCampaignButtons", a_Human);
		GameAScene.Set(l_Enabler, "m_LizardCampaignButtons", a_Lizard);
		return l_Enabler;
	}

	[Fact]
	public void SavedHumanLevelUnlocksThatManyButtons()
	{
		EngineHost.Reset();
		LocalPlayerPrefs.SetInt("CURRENT_HUMAN_LEVEL", 2);
		CampaignEnablerHelper[] l_Buttons = { MakeButton("One"), MakeButton("Two"), MakeButton("Three") };
		CampaignEnabler l_Enabler = MakeEnabler(l_Buttons, new CampaignEnablerHelper[0]);

		l_Enabler.CheckHumanCampaignProgress();

		Assert.True(l_Buttons[1].GetComponent<Collider>().enabled);
		Assert.False(l_Buttons[2].GetComponent<Collider>().enabled);
		Assert.True(l_Buttons[2].m_Cover.activeSelf);
		Assert.Equal("LOCKED", l_Buttons[2].m_LevelTitleLabel.text);
		LocalPlayerPrefs.DeleteKey("CURRENT_HUMAN_LEVEL");
	}

	[Fact]
	public void NoSavedLizardLevelLeavesOnlyTheFirstButtonAndUnlockAllRestoresTitles()
	{
		EngineHost.Reset();
		LocalPlayerPrefs.DeleteKey("SP_LIZARD_LEVEL");
		CampaignEnablerHelper[] l_Buttons = { MakeButton("One"), MakeButton("Two") };
		CampaignEnabler l_Enabler = MakeEnabler(new CampaignEnablerHelper[0], l_Buttons);

		l_Enabler.CheckLizardCampaignProgress();
		Assert.True(l_Buttons[0].GetComponent<Collider>().enabled);
		Assert.Equal("LOCKED", l_Buttons[1].m_LevelTitleLabel.text);

		l_Enabler.UnlockAll();
		Assert.Equal(9, LocalPlayerPrefs.GetInt("SP_LIZARD_LEVEL"));
		Assert.True(l_Buttons[1].GetComponent<Collider>().enabled);
		Assert.Equal("Two", l_Buttons[1].m_LevelTitleLabel.text);
		LocalPlayerPrefs.DeleteKey("SP_LIZARD_LEVEL");
		LocalPlayerPrefs.DeleteKey("CURRENT_HUMAN_LEVEL");
	}

	[Fact]
	public void CommanderGainsLevelsAndSpendsAndRefundsTraitPoints()
	{
		CommanderData l_Commander = CommanderInfoHelper.GenerateBaseCommander(CommanderCharacter.HUMAN_KNIGHT);
		Assert.Equal(Race.RaceType.Human, l_Commander.Race);
		Assert.Equal(1, l_Commander.FreeTraitPoints);

		l_Commander.AddExperience(5000);
		Assert.Equal(3, l_Commander.Level);
		Assert.Equal(4, l_Commander.FreeTraitPoints);

		l_Commander.LevelUpTrait(0, 0, 3);
		Assert.Equal(1, l_Commander.FreeTraitPoints);
		Assert.Equal(3, l_Commander.TraitList.GetTrait(TraitID.Hastey_Tactics).Level);

		l_Commander.ResetTraits();
		Assert.Equal(4, l_Commander.FreeTraitPoints);
		Assert.Equal(0, l_Commander.TraitList.GetTrait(TraitID.Hastey_Tactics).Level);
	}

	[Theory]
	[InlineData(16130, 1, 1)]
	[InlineData(16130, 0, 6)]
	[InlineData(0, 0, 2)]
	public void TraitLevelUpIsRefusedWhenLockedOverCapOrShortOfPoints(int a_Experience, int a_Depth, int a_Levels)
	{
		// Depth 1 stays locked until its parent reaches 5; more than the cap (5) is refused; level 0 has one point.
		CommanderData l_Commander = CommanderInfoHelper.GenerateBaseCommander(CommanderCharacter.LIZARD_SHAMAN);
		l_Commander.AddExperience(a_Experience);
		int l_Before = l_Commander.FreeTraitPoints;

		l_Commander.LevelUpTrait(0, a_Depth, a_Levels);

		Assert.Equal(l_Before, l_Commander.FreeTraitPoints);
		Assert.Equal(0, l_Commander.TraitList.DefensiveBranch.BranchLevelSum);
	}
}
