using UnityEngine;
using Xunit;
using static MatchUIKit;

/// <summary>The radial build menu (BuildMenu) on a tower, driven by the keyboard through GUIManager: open, hover, choose, aim, fire.</summary>
public class BuildMenuTests
{
	/// <summary>Player 1's screen in a running turn-based match, with a tower of two projectiles highlighted.</summary>
	static PlayerUIManager NewScreen(out GameManager a_Game, out TowerNode_Building a_Tower)
	{
		PlayerUIManager l_Screen = Match(out a_Game);
		a_Tower = Tower(a_Game, 1, Vector3.zero, Shot("Boulder", 2f), Shot("Spike", 1f));
		l_Screen.gameObject.SetActive(true);
		l_Screen.AttachPlayer(a_Game.m_PlayerList[0]);
		l_Screen.Initialize(1, 1, 0);
		EngineHost.RunFrames(30);
		TowerNode_Flinger l_Flinger = a_Tower.m_TowerNodeFlinger;
		Assert.True(EngineHost.RunUntil(() => !l_Screen.m_LocalCamera.m_Tracking && l_Screen.m_LocalCamera.m_CurrentlyHighlightedNode == l_Flinger, 300));
		return l_Screen;
	}

	/// <summary>Holds keys for some frames, then releases them and runs one more frame.</summary>
	static void Hold(int a_Frames, params KeyCode[] a_Keys)
	{
		foreach (KeyCode l_Key in a_Keys)
		{
			InputDevice.SetKey(l_Key, true);
		}
		EngineHost.RunFrames(a_Frames);
		InputDevice.Clear();
		EngineHost.RunFrame();
	}

	[Fact]
	public void KeysOpenTheMenuChooseAProjectileAimAndFireItThroughTheGameManager()
	{
		PlayerUIManager l_Screen = NewScreen(out GameManager l_Game, out TowerNode_Building l_Tower);
		BuildMenu l_Menu = l_Screen.m_GUIScreen.m_BuildMenu;

		Tap(KeyCode.K);
		Assert.True(l_Menu.m_BuildMenuActive && l_Screen.m_GUIScreen.m_ScreenHasFocus);
		Assert.Same(l_Tower.m_TowerNodeFlinger, l_Menu.m_MenuTarget);
		Assert.Equal(new[] { "Boulder", "Spike" }, new[] { l_Menu.m_MenuItemIcons[0].m_NameLabel.text, l_Menu.m_MenuItemIcons[1].m_NameLabel.text });
		Assert.False(l_Menu.m_MenuItemIcons[2].m_NameLabel.gameObject.activeSelf);

		Hold(1, KeyCode.W, KeyCode.D);
		Assert.Equal("Spike description", l_Menu.m_ProjectileDescription.text);
		Tap(KeyCode.Space);
		Assert.True(l_Menu.m_isAiming);
		Assert.Equal("Spike description", l_Screen.m_GUIScreen.m_InfoPanel.m_DescriptionInfo.text);
		EngineHost.RunFrames(20);
		float l_Angle = l_Menu.m_PowerBar.m_Angle;
		float l_Power = l_Menu.m_PowerBar.m_Power;
		Hold(10, KeyCode.A, KeyCode.S);
		Assert.NotEqual(l_Angle, l_Menu.m_PowerBar.m_Angle);
		Assert.True(l_Menu.m_PowerBar.m_Power > l_Power);
		Tap(KeyCode.Space);

		SCCAction_FireProjectile l_Shot = Assert.Single(l_Game.m_FireLog.m_ProjectileShots) as SCCAction_FireProjectile;
		Assert.Equal(new object[] { 0, "T0", 1 }, new object[] { l_Shot.m_PlayerID, l_Shot.m_TowerID, l_Shot.m_ProjectileID });
		Assert.Equal(l_Menu.m_PowerBar.m_Angle, l_Shot.m_Angle);
		Assert.Equal(l_Menu.m_PowerBar.m_Power, l_Shot.m_Force);
		Assert.Equal(0, l_Game.m_ShotsRemaining);
		Assert.False(l_Menu.m_BuildMenuActive || l_Menu.m_isAiming || l_Screen.m_GUIScreen.m_ScreenHasFocus);
	}

	[Fact]
	public void AnItemThePlayerCannotPayForClosesTheMenuAndCancellingAnAimReopensIt()
	{
		PlayerUIManager l_Screen = NewScreen(out GameManager l_Game, out TowerNode_Building l_Tower);
		BuildMenu l_Menu = l_Screen.m_GUIScreen.m_BuildMenu;
		l_Tower.m_TowerNodeFlinger.m_ThingsToFling[0].m_RequiresGold = true;
		l_Tower.m_TowerNodeFlinger.ResetCameras();

		Tap(KeyCode.K);
		Assert.Equal("Need Gold", l_Menu.m_MenuItemIcons[0].m_NoBuildLabel.text);
		Hold(1, KeyCode.W);
		Tap(KeyCode.Space);
		Assert.False(l_Menu.m_isAiming || l_Menu.m_BuildMenuActive);

		l_Game.m_PlayerList[0].m_GoldCount = 5;
		EngineHost.RunFrames(30);
		Tap(KeyCode.K);
		Assert.Equal(string.Empty, l_Menu.m_MenuItemIcons[0].m_NoBuildLabel.text);
		Hold(1, KeyCode.W);
		Tap(KeyCode.Space);
		Assert.True(l_Menu.m_isAiming);
		EngineHost.RunFrames(20);
		Tap(KeyCode.Escape);
		Assert.False(l_Menu.m_isAiming);
		Assert.True(l_Menu.m_BuildMenuActive);
		Assert.Empty(l_Game.m_FireLog.m_ProjectileShots);
	}

	[Fact]
	public void PadStickPicksAnItemAimsOppositeTheStickAndAFires()
	{
		PlayerUIManager l_Screen = NewScreen(out GameManager l_Game, out TowerNode_Building l_Tower);
		BuildMenu l_Menu = l_Screen.m_GUIScreen.m_BuildMenu;
		Controller l_Pad = ControllerManager.Instance.GetXboxController(1);
		l_Screen.m_Controllers = l_Game.m_PlayerList[0].m_ControllerList = new System.Collections.Generic.List<Controller> { l_Pad };
		l_Screen.m_GUIScreen.ActivateBuildMenu(l_Tower.m_TowerNodeFlinger);

		InputDevice.SetAxis("Joy1 Axis 2", -1f);
		EngineHost.RunFrame();
		InputDevice.Clear();
		Assert.Equal("Boulder description", l_Menu.m_ProjectileDescription.text);
		Tap(KeyCode.Joystick1Button0);
		Assert.True(l_Menu.m_isAiming);
		EngineHost.RunFrames(20);
		InputDevice.SetAxis("Joy1 Axis 1", 1f);
		EngineHost.RunFrames(120);
		Tap(KeyCode.Joystick1Button0);
		SCCAction_FireProjectile l_Shot = Assert.Single(l_Game.m_FireLog.m_ProjectileShots) as SCCAction_FireProjectile;
		Assert.Equal(0, l_Shot.m_ProjectileID);
		Assert.Equal(270f, l_Shot.m_Angle, 0);
		Assert.True(l_Shot.m_Force > 0.99f);
	}
}
