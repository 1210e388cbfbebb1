using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Commander traits: spending points in the trait window, the server string, the branch focus.</summary>
public class TraitTests
{
	[Fact]
	public void ClickingATraitSpendsAPointAndClosingSyncs()
	{
		const string FRAME = "click MainMenu/Menu/Commanders/TraitWindow/Traits/Trait00/Frame";
		using (new LocalGameServer(NetworkInstance.SERVER_PORT_TO_USE))
		{
			try
			{
				OnlineKit.BootToAccountLogin();
				OnlineKit.Play("frames 60", "click CommandersButton", "frames 5", FRAME, FRAME);
				CommanderDataUI l_Data = CommanderDataUI.Instance;

				Assert.Equal(1, l_Data.Commander.TraitList.DefensiveBranch.Level);
				Assert.Equal(0, l_Data.Commander.FreeTraitPoints);
				Assert.Equal("Trait Points: 0", GameObject.Find("FreePoints").GetComponent<UILabel>().text);
				Assert.True(l_Data.m_TraitsChanged);
				OnlineKit.Play("press Escape");
				Assert.False(l_Data.m_TraitsChanged);
			}
			finally
			{
				EngineHost.Reset();
			}
		}
	}

	[Fact]
	public void TreeStringDecodesBackIntoTheSameLevels()
	{
		EngineHost.Reset();
		CommanderData l_Sent = CommanderInfoHelper.GenerateBaseCommander(CommanderCharacter.HUMAN_PEON);
		l_Sent.TraitList.LevelUpTrait(0, 0, 5);
		l_Sent.TraitList.LevelUpTrait(0, 1, 1);
		l_Sent.TraitList.LevelUpTrait(1, 0, 2);
		string l_Tree = l_Sent.TraitList.SeralizeTree();
		string l_Message = NetworkCodes.CHARACTER_DATA.GenerateNetworkString((int)CommanderCharacter.HUMAN_PEON, 0, 0, 0, 0, 0, 0, l_Tree).ToString()
			+ NetworkCodes.CHARACTER_DATA.GenerateNetworkString((int)CommanderCharacter.LIZARD_KNIGHT, 0, 0, 0, 0, 0, 0, "0,0,1,0!0,0,1,0").ToString();

		List<CommanderData> l_Got = TranslationBase.decodeAttrib<List<CommanderData>>(ref l_Message);

		Assert.Equal("0,5,1,1!0,2,1,0", l_Tree);
		Assert.Equal(2, l_Got.Count);
		Assert.Equal(CommanderCharacter.HUMAN_PEON, l_Got[0].CommanderID);
		Assert.Equal(l_Tree, l_Got[0].TraitList.SeralizeTree());
		Assert.Equal(TraitFocus.LeftBranch, l_Got[0].TraitList.GetFocusType());
		Assert.True(l_Got[0].TraitList.OffensiveBranch.ChildTrait.IsUnlocked == false);
		Assert.Equal(TraitFocus.Unskilled, l_Got[1].TraitList.GetFocusType());
	}

	[Fact]
	public void ResetRefundsEveryLevelAndRelocksChildren()
	{
		CommanderData l_Commander = CommanderInfoHelper.GenerateBaseCommander(CommanderCharacter.HUMAN_KNIGHT);
		l_Commander.AddExperience(16130);
		int l_Free = l_Commander.FreeTraitPoints;
		l_Commander.LevelUpTrait(0, 0, 5);
		l_Commander.LevelUpTrait(0, 1, 1);
		l_Commander.LevelUpTrait(1, 0, 1);

		l_Commander.ResetTraits();

		Assert.Equal(l_Free, l_Commander.FreeTraitPoints);
		Assert.False(l_Commander.TraitList.DefensiveBranch.ChildTrait.IsUnlocked);
		Assert.True(l_Commander.TraitList.DefensiveBranch.IsUnlocked);
		Assert.Equal(TraitFocus.Unskilled, l_Commander.TraitList.GetFocusType());
	}
}
