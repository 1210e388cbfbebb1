using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static MatchUIKit;

/// <summary>Split-screen viewports (ScreenManager, PlayerUIManager) and the online turn clock.</summary>
public class ScreenLayoutTests
{
	[Fact]
	public void ThreeLocalPlayersGetTheTopRowAndTwoBottomQuartersEachSeeingOnlyItsOwnLayer()
	{
		PlayerUIManager l_First = Match(out GameManager l_Game);
		l_Game.m_GameRules.m_GameMode = GameConditions.GameModeType.Local_Splitscreen;
		ScreenManager l_Screens = ScreenManager.m_Instance;
		l_First.gameObject.SetActive(true);
		l_Screens.m_PlayerScreen_Prefab = EngineHost.CreatePrefab("PlayerScreen");
		ScreenRig(l_Screens.m_PlayerScreen_Prefab);
		GlobalGuiManager l_Hud = l_Screens.m_GlobalScreenGUI;
		l_Hud.m_SplitScreenResource = Child(l_Hud.gameObject, "SplitResources").transform;
		l_Hud.m_HorizontalSplitter = Child<UISprite>(l_Hud.gameObject, "Horizontal");
		l_Hud.m_HalfHorizontalSplitter = Child<UISprite>(l_Hud.gameObject, "HalfHorizontal");
		l_Hud.m_VerticalSplitter = Child<UISprite>(l_Hud.gameObject, "Vertical");
		l_Hud.m_SplitScreenBoxes = new MiniPlayerBox[0];
		l_Hud.m_SplitScreen_TurnBased = Child(l_Hud.gameObject, "TurnBased").transform;
		l_Hud.m_ScoreAttack_Timer = Child(l_Hud.gameObject, "ScoreTimer").transform;
		l_Hud.m_GameTimeGroup = Child(l_Hud.gameObject, "GameTime").transform;
		GameObject l_Third = new GameObject("Player3");
		l_Third.SetActive(false);
		l_Game.m_PlayerList.Add(l_Third.AddComponent<Player>());
		l_Game.m_PlayerList[2].m_PlayerID = 2;
		for (int i = 0; i < 3; i++)
		{
			l_Game.m_PlayerList[i].m_ControllerList = new List<Controller> { ControllerManager.Instance.GetXboxController(i + 1) };
		}

		l_Screens.ConfigureSplitScreen(l_Game.m_PlayerList);
		EngineHost.RunFrame();

		Assert.Equal(3, l_Screens.m_Screens.Count);
		Rect[] l_Expected = { new Rect(0f, 0.5f, 1f, 0.5f), new Rect(0f, 0f, 0.5f, 0.5f), new Rect(0.5f, 0f, 0.5f, 0.5f) };
		for (int i = 0; i < 3; i++)
		{
			PlayerUIManager l_Screen = l_Screens.m_Screens[i];
			Assert.Same(l_Game.m_PlayerList[i], l_Screen.m_Player);
			Assert.Equal(i, l_Game.m_PlayerList[i].m_ScreenID);
			Assert.Same(l_Game.m_PlayerList[i].m_ControllerList, l_Screen.m_Controllers);
			Assert.Equal(l_Expected[i], l_Screen.m_LocalCamera.ScreenCamera.rect);
			Assert.Equal(l_Expected[i], l_Screen.m_GUIScreen.m_GUICamera.rect);
			Assert.Equal(i, l_Screen.m_LocalCamera.m_CameraID);
			Assert.Equal(40f, l_Screen.m_LocalCamera.maxRadius);
			int l_Mask = l_Screen.m_LocalCamera.ScreenCamera.cullingMask;
			for (int j = 0; j < 4; j++)
			{
				Assert.Equal(i == j, (l_Mask & (1 << LayerMask.NameToLayer("SIEGECOM_PLAYER_" + (j + 1)))) != 0);
			}
			Assert.Same(l_Screen.m_GUIScreen.m_InfoPanel_SSVersion, l_Screen.m_GUIScreen.m_InfoPanel);
		}
		Assert.False(l_Hud.m_HorizontalSplitter.gameObject.activeSelf);
		Assert.True(l_Hud.m_VerticalSplitter.gameObject.activeSelf && l_Hud.m_HalfHorizontalSplitter.gameObject.activeSelf);

		PlayerUIManager l_Second = l_Screens.m_Screens[1];
		l_Second.Enlarge();
		EngineHost.RunFrames(30);
		Assert.Equal(new Rect(0f, 0f, 1f, 1f), l_Second.m_LocalCamera.ScreenCamera.rect);
		Assert.Equal(20f, l_Second.m_LocalCamera.ScreenCamera.depth);
		l_Second.Shrink();
		EngineHost.RunFrames(90);
		Assert.Equal(l_Expected[1], l_Second.m_LocalCamera.ScreenCamera.rect);
		Assert.Equal(0f, l_Second.m_LocalCamera.ScreenCamera.depth);
	}

	[Fact]
	public void OnlineTurnClockCountsDownOnlyOnTheLocalPlayersTurn()
	{
		Match(out GameManager l_Game);
		l_Game.m_GameRules.m_GameMode = GameConditions.GameModeType.Online_Skirmish;
		GlobalGuiManager l_Hud = ScreenManager.m_Instance.m_GlobalScreenGUI;
		l_Hud.m_TimeLeft = Child<UILabel>(l_Hud.gameObject, "TimeLeft");
		l_Hud.m_RoundNum = Child<UILabel>(l_Hud.gameObject, "Round");
		l_Hud.m_MyTurnParent = Child(l_Hud.gameObject, "MyTurn");
		l_Hud.m_OthersTurnParent = Child(l_Hud.gameObject, "OthersTurn");
		l_Hud.m_TurnBasedSlider = Child<TurnBasedSlider>(l_Hud.gameObject, "TurnBars");
		l_Hud.m_TurnBasedSlider.m_PlayerSliders = new PlayerSlider[4];
		for (int i = 0; i < 4; i++)
		{
			PlayerSlider l_Slider = Child<PlayerSlider>(l_Hud.gameObject, "Slider" + i);
			l_Slider.m_Widget = l_Slider.gameObject.AddComponent<UIWidget>();
			l_Slider.m_Label = Child<UILabel>(l_Slider.gameObject, "Label");
			l_Slider.m_SlidingSprite = Child<UISprite>(l_Slider.gameObject, "Fill");
			l_Slider.m_ShadowSprite = Child<UISprite>(l_Slider.gameObject, "Shadow");
			l_Hud.m_TurnBasedSlider.m_PlayerSliders[i] = l_Slider;
		}
		ScreenManager l_Screens = ScreenManager.m_Instance;

		l_Screens.SetupTimer(30);
		Assert.Equal("0:00", l_Hud.m_TimeLeft.text);
		l_Screens.StartNewTurn(2, l_Game.m_PlayerList[0], 0);
		EngineHost.RunFrames(5 * 60 + 10);
		Assert.Equal(new[] { "2", "0:25" }, new[] { l_Hud.m_RoundNum.text, l_Hud.m_TimeLeft.text });
		Assert.True(l_Hud.m_MyTurnParent.activeSelf);
		Assert.False(l_Hud.m_OthersTurnParent.activeSelf);

		l_Screens.StartNewTurn(2, l_Game.m_PlayerList[1], 1);
		EngineHost.RunFrames(2 * 60);
		Assert.Equal("0:25", l_Hud.m_TimeLeft.text);
		Assert.True(l_Hud.m_OthersTurnParent.activeSelf);
		l_Screens.SetupTimer(-1);
		l_Screens.StartNewTurn(3, l_Game.m_PlayerList[0], 0);
		EngineHost.RunFrames(2 * 60);
		Assert.Equal("N/A", l_Hud.m_TimeLeft.text);
	}

	[Fact]
	public void InputPauseOutlastsAnEnlargeAndCountsDownOnlyWhileTheGameRuns()
	{
		PlayerUIManager l_Screen = Match(out GameManager l_Game);
		l_Screen.gameObject.SetActive(true);
		l_Screen.Initialize(1, 1, 0);
		EngineHost.RunFrames(30);
		Transform l_Rig = l_Screen.m_LocalCamera.transform;

		l_Screen.PauseInputForInterval(1f);
		l_Screen.Enlarge();
		InputDevice.SetKey(KeyCode.D, true);
		EngineHost.RunFrames(30);
		Assert.Equal(0f, l_Rig.position.x);
		l_Game.m_CurrentState = GameManager.GameState.Changing_Turns;
		EngineHost.RunFrames(60);
		Assert.Equal(0f, l_Rig.position.x);
		l_Game.m_CurrentState = GameManager.GameState.Running;
		EngineHost.RunFrames(25);
		Assert.Equal(0f, l_Rig.position.x);
		EngineHost.RunFrames(30);
		Assert.True(l_Rig.position.x > 1f);
	}

	[Fact]
	public void EachHotseatTurnReattachesTheScreenWithOneShootCursor()
	{
		PlayerUIManager l_Screen = Match(out GameManager l_Game);
		l_Screen.gameObject.SetActive(true);
		l_Screen.AttachPlayer(l_Game.m_PlayerList[0]);
		l_Screen.Initialize(1, 1, 0);

		l_Screen.AttachPlayer(l_Game.m_PlayerList[1]);
		l_Screen.AttachPlayer(l_Game.m_PlayerList[0]);
		EngineHost.RunFrame();

		Assert.Same(l_Game.m_PlayerList[0], l_Screen.m_Player);
		Transform[] l_Cursors = System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("ShootCursor"));
		Assert.Equal(new[] { l_Screen.m_ShootCursorController.m_MyCursor.transform }, l_Cursors);
	}
}
