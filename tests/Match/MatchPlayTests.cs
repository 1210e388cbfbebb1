/*
 * Plays local matches end to end as a player would. The start is booted to its menu, the match is
 * set up through clicks and key presses fed to Steps.Run, and shots are aimed with MatchKeys.
 * StartFromMenu leaves the engine on MP_1 at turn 1 with the first screen taking input. The tests
 * then cover a full turn-based match to its results, split-screen cameras, a builder wall, pause
 * with save, load and quit, and unplugging a pad.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Local matches on MP_1 set up from the start's menu and played with keys, pads and clicks alone.</summary>
public class MatchPlayTests
{
	/// <summary>Plays the player's steps through the start's step reader.</summary>
	static void Play(string a_Steps)
	{
		// Script output is discarded through TextWriter.Null.
		Steps.Run(new StringReader(a_Steps), TextWriter.Null, 5000);
	}

	/// <summary>
	/// Boots the start and sets up a match for two players on the custom match page: turn-based hot seat on one
	/// keyboard, or real-time split screen for the keyboard and pad 1; runs until the first turn takes input.
	/// </summary>
	static GameManager StartFromMenu(bool a_Hotseat)
	{
		MenuKit.Boot(new List<string>());
		if (a_Hotseat)
		{
			// Hot seat path: the custom match page, the turn type toggle, then start and a Return.
			// The three Return presses that follow repeat once per player.
			Play("click CustomMatchButton\nframes 2\nclick TurnTypeButton\nclick StartButton\npress Return");
			for (int i = 0; i < 2; i++)
			{
				Play("press Return\npress Return\npress Return");
			}
			Play("press RightArrow\npress Return\npress RightArrow\npress Return");
		}
		else
		{
			// The real-time path answers each setup step from both devices, Space for the keyboard
			// player and button 0 for pad 1.
			Play("click CustomMatchButton\nframes 2\nclick StartButton");
			for (int i = 0; i < 3; i++)
			{
				Play("press Space\npress Joystick1Button0");
			}
		}
		GameManager l_Game = GameManager.GetInstance();
		// Setup ends in a level load, so the test waits for MP_1 and then for turn 1 to take
		// input.
		Assert.True(EngineHost.RunUntil(() => JALVIBEXApplication.loadedLevelName == MatchScene.MAP, 3000));
		Assert.True(MatchScene.RunToTurn(l_Game, 1));
		return l_Game;
	}

	[Fact]
	public void ShotsAimedWithKeysLandOnTheOtherKeepUntilItFallsAndTheResultsShow()
	{
		GameManager l_Game = StartFromMenu(true);
		Hitpoints l_Second = l_Game.m_PlayerList[1].m_Towers[0].m_HitPoints;
		Hitpoints l_First = l_Game.m_PlayerList[0].m_Towers[0].m_HitPoints;

		Assert.True(MatchKeys.FireAt(l_Game.m_PlayerList[0], 0, MatchScene.SPAWNS[1]));
		Assert.True(EngineHost.RunUntil(() => l_Second.m_CurrentHP < MatchPrefabs.HITPOINTS, 600));
		// One keep shot takes exactly DAMAGE off HITPOINTS.
		Assert.Equal(MatchPrefabs.HITPOINTS - MatchPrefabs.DAMAGE, l_Second.m_CurrentHP);
		Assert.True(MatchScene.RunToTurn(l_Game, 2));
		Assert.True(MatchKeys.FireAt(l_Game.m_PlayerList[1], 0, MatchScene.SPAWNS[0]));
		Assert.True(EngineHost.RunUntil(() => l_First.m_CurrentHP < MatchPrefabs.HITPOINTS, 600));
		Assert.True(MatchScene.RunToTurn(l_Game, 1));
		// With both players having fired, turn 1 returns as round 2. Player 1's next shot is the
		// second hit on player 2's keep and brings up the results.
		Assert.Equal(2, l_Game.m_Round);
		Assert.True(MatchKeys.FireAt(l_Game.m_PlayerList[0], 0, MatchScene.SPAWNS[1]));

		EndScreenGUI_MatchStats l_End = EndScreenGUI_MatchStats.Instance;
		Assert.True(EngineHost.RunUntil(() => l_End.m_Parent.activeSelf, 1200));
		EndScreenGUI_PlayerBox[] l_Boxes = l_End.m_Grid.GetComponentsInChildren<EndScreenGUI_PlayerBox>();
		// Player 1 ranks first with 100% accuracy after hitting with both shots.
		Assert.Equal(new[] { "Player 1", "1st", "100%" }, new[] { l_Boxes[0].m_PlayerName.text, l_Boxes[0].m_RankLabel.text, l_Boxes[0].m_Accuracy.text });
		Assert.Equal(new[] { "Player 2", "2nd" }, new[] { l_Boxes[1].m_PlayerName.text, l_Boxes[1].m_RankLabel.text });
		Play("press Escape");
		Assert.True(EngineHost.RunUntil(() => JALVIBEXApplication.loadedLevelName == Scenes.MAIN_MENU_SCENE, 600));
	}

	[Fact]
	public void SplitScreenGivesEachPlayerAScreenWhoseCameraRestsOnTheirOwnKeep()
	{
		GameManager l_Game = StartFromMenu(false);
		List<PlayerUIManager> l_Screens = ScreenManager.m_Instance.m_Screens;

		Assert.Equal(2, l_Screens.Count);
		for (int i = 0; i < 2; i++)
		{
			CameraControl l_Camera = l_Screens[i].m_LocalCamera;
			Transform l_Keep = l_Screens[i].m_Player.m_Towers[0].transform;
			// Each camera must stop tracking and rest within 1 unit of its own keep, measured with
			// the camera's own height so only ground position counts.
			Assert.True(EngineHost.RunUntil(() => !l_Camera.m_Tracking && Vector3.Distance(l_Camera.transform.position, new Vector3(l_Keep.position.x, l_Camera.transform.position.y, l_Keep.position.z)) < 1f, 600));
		}
		Assert.NotSame(l_Screens[0].m_Player, l_Screens[1].m_Player);
	}

	[Fact]
	public void ABuilderShotRaisesATowerJoinedToTheKeepByAWall()
	{
		GameManager l_Game = StartFromMenu(true);
		Player l_Player = l_Game.m_PlayerList[0];

		// A builder shot 15 units along +z from the keep adds a second tower, whose parent node is
		// a wall segment.
		Assert.True(MatchKeys.FireAt(l_Player, 1, l_Player.m_Towers[0].transform.position + new Vector3(0f, 0f, 15f)));
		Assert.True(EngineHost.RunUntil(() => l_Player.m_Towers.Count == 2, 600));
		TowerNode l_Wall = l_Player.m_Towers[1].m_ThisTowerNode.m_ParentNode;
		Assert.True(l_Wall.m_isWallSegment);
	}

	[Fact]
	public void EscapePausesSaveThenLoadRestoresTheKeepsAndQuitStoresThePrefsAndReturnsToTheMenu()
	{
		GameManager l_Game = StartFromMenu(true);
		Hitpoints l_Second = l_Game.m_PlayerList[1].m_Towers[0].m_HitPoints;
		Assert.True(MatchKeys.FireAt(l_Game.m_PlayerList[0], 0, MatchScene.SPAWNS[1]));
		Assert.True(MatchScene.RunToTurn(l_Game, 2));

		// Frames after Escape let the pause panel open before its buttons are clicked.
		Play("press Escape\nframes 60");
		Assert.True(PauseGamePanel_TEMP.IsPaused);
		Play("click SaveButton\nclick ResumeButton\nframes 60");
		Assert.False(PauseGamePanel_TEMP.IsPaused);
		Assert.True(MatchKeys.FireAt(l_Game.m_PlayerList[1], 0, MatchScene.SPAWNS[0]));
		Assert.True(EngineHost.RunUntil(() => l_Game.m_PlayerList[0].m_Towers[0].m_HitPoints.m_CurrentHP < MatchPrefabs.HITPOINTS, 600));

		// Loading the save made on turn 2 brings player 1's keep back to full while keeping the
		// earlier damage to player 2's keep. The wait first sees m_LoadingGame set, then cleared
		// with the game running and m_HasFinishedInitialising read by name.
		Play("press Escape\nclick LoadButton");
		Assert.True(EngineHost.RunUntil(() => SaveLoadManager.m_LoadingGame, 300));
		Assert.True(EngineHost.RunUntil(() => l_Game.m_CurrentState == GameManager.GameState.Running && !SaveLoadManager.m_LoadingGame && GameDKit.Get<bool>(l_Game, "m_HasFinishedInitialising"), 3000));
		Assert.Equal(new[] { MatchPrefabs.HITPOINTS, MatchPrefabs.HITPOINTS - MatchPrefabs.DAMAGE }, l_Game.m_PlayerList.ConvertAll(a_Player => a_Player.m_Towers[0].m_HitPoints.m_CurrentHP));

		List<byte[]> l_Stored = new List<byte[]>();
		// Every block of bytes saved for a user is recorded. Quitting must save exactly once, and
		// the bytes must equal the serialised prefs.
		StorageManager.Instance.OnStorageSavedForUser += (a_User, a_Success, a_Data) => l_Stored.Add(a_Data);
		Play("press Escape\nframes 60\nclick QuitButton\nframes 2\nclick Yes");
		Assert.True(EngineHost.RunUntil(() => JALVIBEXApplication.loadedLevelName == Scenes.MAIN_MENU_SCENE, 600));
		Assert.Equal(GameManager.GameState.Inactive, l_Game.m_CurrentState);
		Assert.Equal(LocalPlayerPrefs.SerializePlayerPrefsToBytes(), Assert.Single(l_Stored));
	}

	[Fact]
	public void UnpluggingAPlayersPadPausesWithItsMessageAndReplugginItResumes()
	{
		// "pads Pad" plugs in one pad named Pad, and "pads " with nothing after it unplugs all
		// pads.
		Play("pads Pad");
		try
		{
			StartFromMenu(false);
			// The message belongs to screen 1, the second player's, who plays on the pad.
			GameObject l_Message = ScreenManager.m_Instance.m_Screens[1].m_GUIScreen.m_ControllerDisconnectedMessage;
			Play("pads \nframes 2");
			Assert.True(l_Message.activeSelf);
			Assert.True(GameManager.IsGamePaused());
			Play("pads Pad\nframes 2");

			Assert.False(l_Message.activeSelf);
			Assert.False(GameManager.IsGamePaused());
		}
		finally
		{
			// Pad names are reset in finally so later tests do not inherit this pad's state.
			InputDevice.SetJoystickNames(null);
		}
	}

	[Fact]
	public void APadUnpluggedWhenTheMatchIsQuitStillPausesTheNextMatchWhenUnplugged()
	{
		Play("pads Pad");
		try
		{
			StartFromMenu(false);
			// The pad is unplugged before quitting, so this match ends with it missing. The next
			// match must still pause when the replugged pad is unplugged again.
			Play("pads \nframes 2\npress Escape\nframes 60\nclick QuitButton\nframes 2\nclick Yes");
			// The test waits for the menu to be shown, not just loaded, before clicking through
			// setup again.
			Assert.True(EngineHost.RunUntil(() => JALVIBEXApplication.loadedLevelName == Scenes.MAIN_MENU_SCENE && MainMenuManager.Instance != null && MainMenuManager.Instance.m_MainMenuParent.activeSelf, 1200));
			Play("pads Pad\nframes 2\nclick CustomMatchButton\nframes 2\nclick StartButton");
			for (int i = 0; i < 3; i++)
			{
				Play("press Space\npress Joystick1Button0");
			}
			GameManager l_Game = GameManager.GetInstance();
			Assert.True(EngineHost.RunUntil(() => JALVIBEXApplication.loadedLevelName == MatchScene.MAP, 3000));
			Assert.True(MatchScene.RunToTurn(l_Game, 1));
			Play("pads \nframes 2");

			Assert.True(ScreenManager.m_Instance.m_Screens[1].m_GUIScreen.m_ControllerDisconnectedMessage.activeSelf);
			Assert.True(GameManager.IsGamePaused());
		}
		finally
		{
			InputDevice.SetJoystickNames(null);
		}
	}
}
