/*
 * Boots the menu with MenuKit and plays input through the start's step reader to set up local
 * matches, then follows them into the loaded map and checks GameManager's mode, teams, mission
 * name and controllers. The list passed to Boot collects each loaded scene's name, so its last two
 * entries show that the map loads after the blank level.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Local matches set up in the booted menu: the custom match page and its couch player selection, and the create-game page on the shipped maps.</summary>
public class LocalMatchTests
{
	/// <summary>Plays the player's steps through the start's step reader.</summary>
	private static void Play(string a_Steps)
	{
		// The step reader's output is discarded.
		Steps.Run(new System.IO.StringReader(a_Steps), System.IO.TextWriter.Null, 5000);
	}

	[Fact]
	public void KeyboardAndPadJoinReadyUpAndTheCountdownLoadsTheMapThroughTheBlankLevel()
	{
		List<string> l_Loaded = new List<string>();
		MenuKit.Boot(l_Loaded);
		Play("click CustomMatchButton\nframes 2\nclick StartButton");
		LocalPlayerSelectionManager l_Selection = CustomMatchUIManager.Instance.LocalSelectionWindow;

		// Three rounds of Space and pad 1's A take both the keyboard and pad 1 to ready, which
		// starts the countdown.
		for (int i = 0; i < 3; i++)
		{
			Play("press Space\npress Joystick1Button0");
		}
		Assert.Equal(2, l_Selection.ReadyPlayers);
		Assert.True(l_Selection.IsCountingDownToStart);
		// Waits up to 2000 frames for the map; if it never loads, the checks below fail.
		EngineHost.RunUntil(() => JALVIBEXApplication.loadedLevelName == MenuKit.MAP, 2000);

		GameManager l_Game = GameManager.GetInstance();
		Assert.Equal(new[] { JALVIBEXApplication.BLANK_LEVEL_NAME, MenuKit.MAP }, l_Loaded.GetRange(l_Loaded.Count - 2, 2));
		Assert.Equal("Deathmatch Demo", GameDKit.Get<string>(l_Game, "m_MissionName"));
		Assert.Equal(GameConditions.GameModeType.Local_Splitscreen, l_Game.m_GameRules.m_GameMode);
		Assert.Equal(2, l_Game.m_Teams.Count);
		// Team 1 must hold the keyboard and team 2 pad 1, in the order they joined.
		Assert.Same(ControllerManager.Instance.GetKeyboardMouseController(), l_Game.m_Teams[0].m_Players[0].m_ControllerList[0]);
		Assert.Same(ControllerManager.Instance.GetXboxController(1), l_Game.m_Teams[1].m_Players[0].m_ControllerList[0]);
	}

	[Fact]
	public void APadJoiningDuringTheCountdownStopsIt()
	{
		MenuKit.Boot(new List<string>());
		Play("click CustomMatchButton\nframes 2\nclick StartButton");
		LocalPlayerSelectionManager l_Selection = CustomMatchUIManager.Instance.LocalSelectionWindow;
		for (int i = 0; i < 3; i++)
		{
			Play("press Space\npress Joystick1Button0");
		}
		Assert.True(l_Selection.IsCountingDownToStart);

		// A second pad joining during the countdown must stop it.
		Play("press Joystick2Button0");
		Assert.False(l_Selection.IsCountingDownToStart);
	}

	[Fact]
	public void CreateGamePageStartsTheShippedMapsMissionWithTheChosenTurnRules()
	{
		List<string> l_Loaded = new List<string>();
		MenuKit.Boot(l_Loaded);
		// UNITY_RESOURCES_PATH points at the output folder's Resources only while the page reads
		// its maps, and it is restored even if the click throws.
		string l_Resources = System.Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
		System.Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources"));
		try
		{
			Play("click CreateGameButton");
		}
		finally
		{
			System.Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", l_Resources);
		}
		CreateGameMenuManager l_Page = CreateGameMenuManager.m_Instance;
		Assert.Equal(new[] { "Crater's Valley" }, l_Page.m_Map_GUI.m_Choices);
		Assert.Equal("Deathmatch Demo", l_Page.m_Mission_GUI.m_ChoiceLabel.text);

		// One step right on turn time gives 30, then Hotseat and Create.
		Play("click MainMenu/Menu/CreateGame/m_TurnTime_GUI/Right\nclick HotseatButton\nclick CreateButton");
		EngineHost.RunUntil(() => JALVIBEXApplication.loadedLevelName == MenuKit.MAP, 2000);

		GameManager l_Game = GameManager.GetInstance();
		Assert.Equal(new[] { JALVIBEXApplication.BLANK_LEVEL_NAME, MenuKit.MAP }, l_Loaded.GetRange(l_Loaded.Count - 2, 2));
		Assert.Equal("Deathmatch Demo", GameDKit.Get<string>(l_Game, "m_MissionName"));
		Assert.Equal(GameConditions.GameModeType.Local_Hotseat, l_Game.m_GameRules.m_GameMode);
		Assert.True(l_Game.m_GameRules.m_TurnBased && l_Game.m_GameRules.m_TurnTimeLimits);
		Assert.Equal(30, l_Game.m_GameRules.m_TurnDuration);
		Assert.Equal(new[] { "Player 1", "Player 2" }, l_Game.m_Teams.ConvertAll(a_Team => a_Team.m_Players[0].m_PlayerName));
	}

	[Theory]
	[InlineData(2)]
	[InlineData(1)]
	public void OneKeyboardFillsTheHotseatSlotsInTurnAndStartsWithTwoReady(int a_Players)
	{
		MenuKit.Boot(new List<string>());
		Play("click CustomMatchButton\nframes 2\nclick TurnTypeButton\nclick StartButton");
		LocalPlayerSelectionManager l_Selection = CustomMatchUIManager.Instance.LocalSelectionWindow;
		// A leading Return comes before the slot keys, so two players give 1 + 3 + 3 + 2 + 2 = 11
		// presses and one player gives 1 + 3 + 2 + 2 + 2 = 10.
		List<KeyCode> l_Keys = new List<KeyCode> { KeyCode.Return };
		for (int i = 0; i < 4; i++)
		{
			// A player's slot: join, pick traits, ready; a slot past the players is switched to empty and confirmed.
			l_Keys.AddRange(i < a_Players ? new[] { KeyCode.Return, KeyCode.Return, KeyCode.Return } : new[] { KeyCode.RightArrow, KeyCode.Return });
		}

		Play(string.Join("\n", l_Keys.ConvertAll(a_Key => "press " + a_Key)) + "\nframes 10");

		// Two ready players start the countdown; one player gets the Need More Players notice
		// instead.
		Assert.Equal(a_Players == 2, l_Selection.IsCountingDownToStart);
		if (a_Players == 1)
		{
			Assert.Equal("Need More Players", NotificationWindow.m_Instance.m_Title.text);
			return;
		}
		EngineHost.RunUntil(() => JALVIBEXApplication.loadedLevelName == MenuKit.MAP, 2000);
		GameManager l_Game = GameManager.GetInstance();
		Assert.Equal(GameConditions.GameModeType.Local_Hotseat, l_Game.m_GameRules.m_GameMode);
		Assert.Equal(2, l_Game.m_Teams.Count);
		// Both teams must hold the single keyboard.
		Assert.All(l_Game.m_Teams, a_Team => Assert.Contains(ControllerManager.Instance.GetKeyboardMouseController(), a_Team.m_Players[0].m_ControllerList));
	}

	[Fact]
	public void EscapeStepsTheKeyboardsSlotBackThenLeavesToTheCustomMatchPage()
	{
		MenuKit.Boot(new List<string>());
		Play("click CustomMatchButton\nframes 2");
		GameObject l_Page = CustomMatchUIManager.Instance.gameObject;
		Play("click StartButton");
		LocalPlayerSelectionManager l_Selection = CustomMatchUIManager.Instance.LocalSelectionWindow;
		// Slot 0 is read from a private field through GameDKit.
		LocalPlayerMenuUI l_Slot = GameDKit.Get<LocalPlayerMenuUI[]>(l_Selection, "m_CharacterSlots")[0];
		// Two Spaces take slot 0 into trait selection and hide the custom match page.
		Play("press Space\npress Space");
		Assert.True(l_Slot.SelectingTraits);
		Assert.False(l_Page.activeSelf);

		// Each Escape steps back once: out of traits, then off the controller, then off the page,
		// which brings back the custom match page and the current menu model.
		Play("press Escape");
		Assert.False(l_Slot.SelectingTraits);
		Assert.NotNull(l_Slot.CurrentController);
		Play("press Escape");
		Assert.Null(l_Slot.CurrentController);
		Play("press Escape");

		Assert.True(l_Page.activeSelf);
		Assert.False(GameDKit.Get<GameObject>(l_Selection, "m_ParentGO").activeSelf);
		Assert.True(CommanderUIManager.Instance.m_CurrentMenuModel.gameObject.activeSelf);
	}
}
