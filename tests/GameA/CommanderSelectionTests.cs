using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The commander screen: the remembered commander is shown on start, a new pick is shown and saved, server data rebinds it.</summary>
public class CommanderSelectionTests
{
	private static CommanderDataUI MakeScreen(out CommanderUIManager a_Commanders)
	{
		EngineHost.Reset();
		GameObject l_TraitsGo = new GameObject("Traits");
		l_TraitsGo.SetActive(false);
		TraitManager l_Traits = l_TraitsGo.AddComponent<TraitManager>();
		GameAScene.Set(l_Traits, "m_LeftBranch", new TraitUI[0]);
		GameAScene.Set(l_Traits, "m_RightBranch", new TraitUI[0]);
		GameAScene.Set(l_Traits, "m_FreeTraitPoints", l_TraitsGo.AddComponent<UILabel>());

		GameObject l_Go = new GameObject("CommanderData");
		l_Go.SetActive(false);
		CommanderDataUI l_Data = l_Go.AddComponent<CommanderDataUI>();
		foreach (string l_Field in new[] { "m_CommanderTitle", "m_CommanderDescription", "m_RaceLabel", "m_WinLossLabel", "m_TowersDestroyedLabel", "m_UnitsKilledLabel", "m_TowersBuiltLabel", "m_LevelLabel" })
		{
			GameAScene.Set(l_Data, l_Field, new GameObject(l_Field).AddComponent<UILabel>());
		}
		GameAScene.Set(l_Data, "m_ExperienceBar", l_Go.AddComponent<UIProgressBar>());
		GameAScene.Set(l_Data, "m_TraitUIManager", l_Traits);

		a_Commanders = new GameObject("CommanderUI").AddComponent<CommanderUIManager>();
		a_Commanders.m_CommanderSelectionWindow = new GameObject("Selection");
		a_Commanders.m_TraitWindow = new GameObject("TraitWindow");
		a_Commanders.m_HideWhenSelectingCommander = new GameObject[0];
		a_Commanders.m_CommanderDataManager = l_Data;
		a_Commanders.m_MenuModels = new CommanderMenuModel[4];
		for (int i = 0; i < 4; i++)
		{
			a_Commanders.m_MenuModels[i] = new GameObject("Model" + i).AddComponent<CommanderMenuModel>();
			a_Commanders.m_MenuModels[i].m_CommanderIdentity = (CommanderCharacter)i;
		}
		a_Commanders.m_CurrentMenuModel = a_Commanders.m_MenuModels[0];
		l_Go.SetActive(true);
		return l_Data;
	}

	private static string Label(CommanderDataUI a_Data, string a_Field)
	{
		return GameAScene.Get<UILabel>(a_Data, a_Field).text;
	}

	[Fact]
	public void TheSavedCommanderIsShownAndANewPickIsShownAndSaved()
	{
		LocalPlayerPrefs.SetInt("SavedCommander", (int)CommanderCharacter.LIZARD_KNIGHT);
		CommanderDataUI l_Data = MakeScreen(out CommanderUIManager l_Commanders);

		EngineHost.RunFrame();
		Assert.Equal(CommanderCharacter.LIZARD_KNIGHT, l_Data.Commander.CommanderID);
		Assert.Equal("Skink", Label(l_Data, "m_CommanderTitle"));
		Assert.Equal("Lizardmen", Label(l_Data, "m_RaceLabel"));
		Assert.True(l_Commanders.m_MenuModels[2].gameObject.activeSelf);

		l_Commanders.SelectCommander(CommanderCharacter.HUMAN_PEON);

		Assert.Equal("Serf", Label(l_Data, "m_CommanderTitle"));
		Assert.Equal((int)CommanderCharacter.HUMAN_PEON, LocalPlayerPrefs.GetInt("SavedCommander"));
		Assert.False(l_Commanders.m_MenuModels[2].gameObject.activeSelf);
		Assert.True(l_Commanders.m_MenuModels[1].gameObject.activeSelf);
		Assert.False(l_Commanders.m_CommanderSelectionWindow.activeSelf);
		LocalPlayerPrefs.DeleteKey("SavedCommander");
	}

	[Fact]
	public void ServerDataRebindsTheShownCommanderWithoutChangingTheSavedPick()
	{
		LocalPlayerPrefs.SetInt("SavedCommander", (int)CommanderCharacter.HUMAN_KNIGHT);
		CommanderDataUI l_Data = MakeScreen(out CommanderUIManager l_Commanders);
		EngineHost.RunFrame();
		TraitTree l_Tree = CommanderInfoHelper.GenerateBaseTraitTree(CommanderCharacter.HUMAN_KNIGHT);
		l_Tree.SetTraitLevel(TraitID.Hastey_Tactics, 2);
		l_Tree.SetTraitLevel(TraitID.Trebuchet_Master, 2);

		CommanderDataUI.AllocateCommanderDat(new List<CommanderData>
		{
			new CommanderData(CommanderCharacter.HUMAN_KNIGHT, 7310, 3, 1, 5, 6, 7, l_Tree, Race.RaceType.Human),
			new CommanderData((CommanderCharacter)9, 0, 0, 0, 0, 0, 0, l_Tree, Race.RaceType.Human),
		});

		Assert.Equal(4, l_Data.Commander.Level);
		Assert.Equal("Level - 5", Label(l_Data, "m_LevelLabel"));
		Assert.Equal("KO's: 3 / Defeats: 1", Label(l_Data, "m_WinLossLabel"));
		Assert.Equal("Knight", Label(l_Data, "m_CommanderTitle"));
		Assert.Equal((int)CommanderCharacter.HUMAN_KNIGHT, LocalPlayerPrefs.GetInt("SavedCommander"));
		LocalPlayerPrefs.DeleteKey("SavedCommander");
	}
}
