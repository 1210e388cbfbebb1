using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Commander traits: spending points in the trait window, the server string, the branch focus.</summary>
public class TraitTests
{
	private static TraitUI MakeSlot(int a_Branch, int a_Depth)
	{
		TraitUI l_Slot = GameDKit.Make<TraitUI>("Trait" + a_Branch + a_Depth);
		GameDKit.Set(l_Slot, "m_Branch", a_Branch);
		GameDKit.Set(l_Slot, "m_Depth", a_Depth);
		l_Slot.m_TraitImage = GameDKit.Make<UISprite>("Image");
		l_Slot.m_TraitLevel = GameDKit.Make<UILabel>("Level");
		l_Slot.m_TraitFrame = GameDKit.Make<UISprite>("Frame");
		l_Slot.m_TraitFrame.gameObject.AddComponent<UIButton>();
		l_Slot.m_TraitInfo = GameDKit.Make<UILabel>("Info");
		l_Slot.m_TraitTitle = GameDKit.Make<UILabel>("Title");
		return l_Slot;
	}

	[Fact]
	public void ClickingATraitSpendsAPointAndClosingSyncs()
	{
		EngineHost.Reset();
		GameObject l_Net = new GameObject("Net");
		l_Net.SetActive(false);
		NetworkManager.m_Instance = l_Net.AddComponent<NetworkManager>();
		NetworkManager.OutboundAccountMessages.Clear();
		TraitManager l_Window = GameDKit.Make<TraitManager>("TraitWindow");
		TraitUI[] l_Left = { MakeSlot(0, 0), MakeSlot(0, 1) };
		GameDKit.Set(l_Window, "m_LeftBranch", l_Left);
		GameDKit.Set(l_Window, "m_RightBranch", new[] { MakeSlot(1, 0), MakeSlot(1, 1) });
		GameDKit.Set(l_Window, "m_FreeTraitPoints", GameDKit.Make<UILabel>("Points"));
		CommanderDataUI l_Data = GameDKit.Make<CommanderDataUI>("CommanderData");
		foreach (string l_Label in new[] { "m_CommanderTitle", "m_CommanderDescription", "m_RaceLabel", "m_WinLossLabel", "m_TowersDestroyedLabel", "m_UnitsKilledLabel", "m_TowersBuiltLabel", "m_LevelLabel" })
		{
			GameDKit.Set(l_Data, l_Label, GameDKit.Make<UILabel>(l_Label));
		}
		GameDKit.Set(l_Data, "m_ExperienceBar", GameDKit.Make<UIProgressBar>("Xp"));
		GameDKit.Set(l_Data, "m_TraitUIManager", l_Window);
		GameDKit.Make<CommanderUIManager>("CommanderUI").m_CommanderDataManager = l_Data;

		l_Data.Commander = CommanderInfoHelper.GenerateBaseCommander(CommanderCharacter.HUMAN_KNIGHT);
		l_Left[0].OnClick_Trait();
		l_Left[0].OnClick_Trait();

		Assert.Equal(1, l_Data.Commander.TraitList.DefensiveBranch.Level);
		Assert.Equal(0, l_Data.Commander.FreeTraitPoints);
		Assert.Equal("1/5", l_Left[0].m_TraitLevel.text);
		Assert.Equal("Trait Points: 0", GameDKit.Get<UILabel>(l_Window, "m_FreeTraitPoints").text);
		Assert.True(l_Data.m_TraitsChanged);
		l_Window.gameObject.SetActive(false);
		Assert.False(l_Data.m_TraitsChanged);
		Assert.Contains("0,1,1,0!0,0,1,0", Assert.Single(NetworkManager.OutboundAccountMessages).ToString());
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
