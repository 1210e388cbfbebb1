/*
 * Runs the menu against a LocalGameServer on the game's server port and clicks through the
 * commanders page, reading private labels and bars through GameDKit and the SavedCommander key
 * through LocalPlayerPrefs. Each fact boots to the account login and opens the page after 60
 * frames. In finally it deletes SavedCommander and resets the engine, so the pick does not carry
 * over into later facts.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The booted menu's commanders page, opened once the account server (the servers' stand-in) is connected.</summary>
public class CommandersPageTests
{
	[Fact]
	public void TheCommandersPageShowsLevelXpAndTraitsAndAPickIsKeptForTheNextLaunch()
	{
		const string TRAIT = "MainMenu/Menu/Commanders/TraitWindow/Traits/Trait00";
		using (new LocalGameServer(NetworkInstance.SERVER_PORT_TO_USE))
		{
			try
			{
				OnlineKit.BootToAccountLogin();
				OnlineKit.Play("frames 60", "click CommandersButton", "frames 5", "click " + TRAIT + "/Frame");
				CommanderDataUI l_Data = CommanderDataUI.Instance;
				Assert.True(l_Data.gameObject.activeInHierarchy);
				Assert.Equal("Level - 1", GameDKit.Get<UILabel>(l_Data, "m_LevelLabel").text);
				Assert.Equal(0f, GameDKit.Get<UIProgressBar>(l_Data, "m_ExperienceBar").value);
				// The first trait's level label must start at 1/.
				Assert.StartsWith("1/", GameObject.Find(TRAIT).GetComponent<TraitUI>().m_TraitLevel.text);
				Assert.Equal("Trait Points: " + l_Data.Commander.FreeTraitPoints, GameObject.Find("FreePoints").GetComponent<UILabel>().text);

				OnlineKit.Play("click ChangeCommanderButton", "click PickButton1");
				Assert.Equal(CommanderCharacter.HUMAN_PEON, l_Data.Commander.CommanderID);
				// A second boot must read the pick back: the peon is still selected, titled Serf,
				// and menu model 1 is shown.
				OnlineKit.BootToAccountLogin();
				OnlineKit.Play("frames 60", "click CommandersButton", "frames 5");

				Assert.Equal(CommanderCharacter.HUMAN_PEON, CommanderDataUI.Instance.Commander.CommanderID);
				Assert.Equal("Serf", GameDKit.Get<UILabel>(CommanderDataUI.Instance, "m_CommanderTitle").text);
				Assert.True(CommanderUIManager.Instance.m_MenuModels[1].gameObject.activeSelf);
			}
			finally
			{
				LocalPlayerPrefs.DeleteKey("SavedCommander");
				EngineHost.Reset();
			}
		}
	}

	[Fact]
	public void ServerDataRebindsTheShownCommanderWithoutChangingTheSavedPick()
	{
		using (new LocalGameServer(NetworkInstance.SERVER_PORT_TO_USE))
		{
			try
			{
				// A knight pick is saved before boot, so the page opens on it.
				LocalPlayerPrefs.SetInt("SavedCommander", (int)CommanderCharacter.HUMAN_KNIGHT);
				OnlineKit.BootToAccountLogin();
				OnlineKit.Play("frames 60", "click CommandersButton", "frames 5");
				TraitTree l_Tree = CommanderInfoHelper.GenerateBaseTraitTree(CommanderCharacter.HUMAN_KNIGHT);
				l_Tree.SetTraitLevel(TraitID.Hastey_Tactics, 2);

				// The server data arrives after the page is open. The level label is expected to
				// read one above Commander.Level, and the saved pick must stay the knight.
				CommanderDataUI.AllocateCommanderDat(new List<CommanderData>
				{
					new CommanderData(CommanderCharacter.HUMAN_KNIGHT, 7310, 3, 1, 5, 6, 7, l_Tree, Race.RaceType.Human),
					new CommanderData((CommanderCharacter)9, 0, 0, 0, 0, 0, 0, l_Tree, Race.RaceType.Human),
				});

				CommanderDataUI l_Data = CommanderDataUI.Instance;
				Assert.Equal(4, l_Data.Commander.Level);
				Assert.Equal("Level - 5", GameDKit.Get<UILabel>(l_Data, "m_LevelLabel").text);
				Assert.Equal("KO's: 3 / Defeats: 1", GameDKit.Get<UILabel>(l_Data, "m_WinLossLabel").text);
				Assert.Equal((int)CommanderCharacter.HUMAN_KNIGHT, LocalPlayerPrefs.GetInt("SavedCommander"));
			}
			finally
			{
				LocalPlayerPrefs.DeleteKey("SavedCommander");
				EngineHost.Reset();
			}
		}
	}
}
