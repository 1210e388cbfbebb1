/*
 * Checks how ScreenManager lays out and drives the player screens of a started match: per-player
 * viewports and culling layers in split screen, the HUD turn clock in online mode, the input pause
 * timer, and the shoot cursor after turn changes. Game mode and local-player flags are edited
 * directly on GameManager before the screens are called.
 */
using UnityEngine;
using Xunit;

/// <summary>The player screens of MP_1 (ScreenManager, PlayerUIManager): split-screen viewports, input pauses, the online turn clock, the shot cursor.</summary>
public class ScreenLayoutTests
{
	[Fact]
	public void TurnBasedSplitScreenGivesEachPlayerAHalfOnItsOwnLayerAndTheShooterTheWholeScreenForTheShot()
	{
		GameManager l_Game = MatchScene.Start(true, GameConditions.GameModeType.Local_Splitscreen);
		ScreenManager l_Screens = ScreenManager.m_Instance;
		// Screen 0 takes the left half and screen 1 the right half, and each GUI camera must match
		// its screen camera.
		Rect[] l_Expected = { new Rect(0f, 0f, 0.5f, 1f), new Rect(0.5f, 0f, 0.5f, 1f) };

		Assert.Equal(2, l_Screens.m_Screens.Count);
		for (int i = 0; i < 2; i++)
		{
			PlayerUIManager l_Screen = l_Screens.m_Screens[i];
			Assert.Same(l_Game.m_PlayerList[i], l_Screen.m_Player);
			Assert.Equal(i, l_Game.m_PlayerList[i].m_ScreenID);
			Assert.Equal(l_Expected[i], l_Screen.m_LocalCamera.ScreenCamera.rect);
			Assert.Equal(l_Expected[i], l_Screen.m_GUIScreen.m_GUICamera.rect);
			int l_Mask = l_Screen.m_LocalCamera.ScreenCamera.cullingMask;
			for (int j = 0; j < 4; j++)
			{
				// The bit for layer SIEGECOM_PLAYER_(j+1) must be set only when j equals the
				// screen index, so screen 0 sees layer 1 alone.
				Assert.Equal(i == j, (l_Mask & (1 << LayerMask.NameToLayer("SIEGECOM_PLAYER_" + (j + 1)))) != 0);
			}
			Assert.Same(l_Screen.m_GUIScreen.m_InfoPanel_SSVersion, l_Screen.m_GUIScreen.m_InfoPanel);
		}

		Camera l_View = l_Screens.m_Screens[0].m_LocalCamera.ScreenCamera;
		MatchScene.FireAt(l_Game, l_Game.m_PlayerList[0], 0, new Vector3(-20f, 0f, 30f));
		// Within 120 frames of the shot, the shooter's view must widen to the full screen from x =
		// 0 and draw at depth 20.
		Assert.True(EngineHost.RunUntil(() => l_View.rect.width > 0.999f && l_View.rect.x == 0f, 120));
		Assert.Equal(20f, l_View.depth);
	}

	[Fact]
	public void OnlineTurnClockCountsDownOnlyOnTheLocalPlayersTurn()
	{
		GameManager l_Game = MatchScene.Start(true);
		l_Game.m_GameRules.m_GameMode = GameConditions.GameModeType.Online_Skirmish;
		l_Game.m_PlayerList[1].m_IsLocalPlayer = false;
		ScreenManager l_Screens = ScreenManager.m_Instance;
		GlobalGuiManager l_Hud = l_Screens.m_GlobalScreenGUI;

		l_Screens.SetupTimer(30);
		Assert.Equal("0:00", l_Hud.m_TimeLeft.text);
		l_Screens.StartNewTurn(2, l_Game.m_PlayerList[0], 0);
		// At 60 frames a second, 310 frames are just over 5 s, so the 30 s clock reads 0:25.
		EngineHost.RunFrames(5 * 60 + 10);
		Assert.Equal(new[] { "2", "0:25" }, new[] { l_Hud.m_RoundNum.text, l_Hud.m_TimeLeft.text });
		Assert.True(l_Hud.m_MyTurnParent.activeSelf);
		Assert.False(l_Hud.m_OthersTurnParent.activeSelf);

		l_Screens.StartNewTurn(2, l_Game.m_PlayerList[1], 1);
		// On the remote player's turn two seconds pass, but the clock holds at 0:25.
		EngineHost.RunFrames(2 * 60);
		Assert.Equal("0:25", l_Hud.m_TimeLeft.text);
		Assert.True(l_Hud.m_OthersTurnParent.activeSelf);
		// With -1 the clock reads N/A instead of counting.
		l_Screens.SetupTimer(-1);
		l_Screens.StartNewTurn(3, l_Game.m_PlayerList[0], 0);
		EngineHost.RunFrames(2 * 60);
		Assert.Equal("N/A", l_Hud.m_TimeLeft.text);
	}

	[Fact]
	public void InputPauseOutlastsAnEnlargeAndCountsDownOnlyWhileTheGameRuns()
	{
		GameManager l_Game = MatchScene.Start(true);
		PlayerUIManager l_Screen = ScreenManager.m_Instance.m_Screens[0];
		Transform l_Rig = l_Screen.m_LocalCamera.transform;
		Assert.True(EngineHost.RunUntil(() => !l_Screen.m_LocalCamera.m_Tracking, 600));
		float l_X = l_Rig.position.x;

		// D stays held from here on. The 1 s pause needs 60 running frames: 30 before
		// Changing_Turns, none during its 60 frames, then 25 more makes 55 and the rig is still
		// held; 30 more makes 85 and the rig moves.
		l_Screen.PauseInputForInterval(1f);
		l_Screen.Enlarge();
		InputDevice.SetKey(KeyCode.D, true);
		EngineHost.RunFrames(30);
		Assert.Equal(l_X, l_Rig.position.x);
		l_Game.m_CurrentState = GameManager.GameState.Changing_Turns;
		EngineHost.RunFrames(60);
		Assert.Equal(l_X, l_Rig.position.x);
		l_Game.m_CurrentState = GameManager.GameState.Running;
		EngineHost.RunFrames(25);
		Assert.Equal(l_X, l_Rig.position.x);
		EngineHost.RunFrames(30);
		Assert.True(l_Rig.position.x > l_X + 1f);
	}

	[Fact]
	public void EachHotseatTurnReattachesTheScreenWithOneShootCursor()
	{
		GameManager l_Game = MatchScene.Start(true);
		PlayerUIManager l_Screen = ScreenManager.m_Instance.m_Screens[0];

		// Two turn ends bring screen 0 back to player 1, and exactly one CursorPrefab object may
		// exist, the screen's own.
		Assert.True(MatchKeys.EndTurn(l_Game, new Vector3(-20f, 0f, 30f)));
		Assert.True(MatchKeys.EndTurn(l_Game, new Vector3(20f, 0f, 30f)));

		Assert.Same(l_Game.m_PlayerList[0], l_Screen.m_Player);
		Transform[] l_Cursors = System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("CursorPrefab"));
		Assert.Equal(new[] { l_Screen.m_ShootCursorController.m_MyCursor.transform }, l_Cursors);
	}
}
