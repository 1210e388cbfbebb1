/*
 * Checks the keep's build menu on the first screen while aiming. It covers the power bar's labels,
 * compass and position, the info panel rising by 20 and returning on Escape, power capped at 100%,
 * firing with a pad, and retaking the shot right after Escape. Keys and axes are set through
 * InputDevice and take effect over EngineHost frames.
 */
using UnityEngine;
using Xunit;

/// <summary>The radial build menu (BuildMenu) on the keep of MP_1: the power bar and info panel while aiming, Escape, the pad.</summary>
public class BuildMenuTests
{
	[Fact]
	public void AimingOnTheKeepShowsItsReachAndShotClampsThePowerAndEscapeReturnsToTheMenu()
	{
		GameManager l_Game = MatchScene.Start(true);
		TowerNode_Building l_Keep = l_Game.m_PlayerList[0].m_Towers[0];
		BuildMenu l_Menu = MatchKeys.Menu();
		PowerBar l_Bar = l_Menu.m_PowerBar;
		InfoPanel l_Info = ScreenManager.m_Instance.m_Screens[0].m_GUIScreen.m_InfoPanel;
		// The panel's resting height, compared while aiming and again after Escape.
		float l_Rest = l_Info.transform.localPosition.y;

		Assert.True(MatchKeys.Choose(l_Keep, 0));
		EngineHost.RunFrames(40);
		Assert.Equal(new[] { "5", "50" }, new[] { l_Bar.m_MinPowerLabel.text, l_Bar.m_MaxPowerLabel.text });
		Assert.True(l_Bar.m_CompassRose.activeSelf);
		Assert.Equal(l_Keep.transform.position.x, l_Bar.transform.position.x, 2);
		Assert.Equal(l_Keep.m_TowerNodeFlinger.m_ThingsToFling[0].m_ProjectileDescription, l_Info.m_DescriptionInfo.text);
		Assert.Equal(l_Rest + 20f, l_Info.transform.localPosition.y, 2);
		// S raises the power; holding it for 300 frames pushes past the top, and the label must
		// stop at 100%.
		InputDevice.SetKey(KeyCode.S, true);
		EngineHost.RunFrames(300);
		InputDevice.Clear();
		EngineHost.RunFrame();
		Assert.Equal("100%", l_Bar.m_PercentageLabel.text);

		MatchKeys.Tap(KeyCode.Escape);
		EngineHost.RunFrames(40);
		Assert.False(l_Menu.m_isAiming || l_Bar.m_CompassRose.activeSelf);
		Assert.True(l_Menu.m_BuildMenuActive);
		Assert.Equal(l_Rest, l_Info.transform.localPosition.y, 2);
		// Escape cancels without firing, so the fire log holds no shot.
		Assert.Empty(l_Game.m_FireLog.m_ProjectileShots);
	}

	[Fact]
	public void APadOpensTheMenuPicksAShotWithTheStickAimsOppositeItAndFires()
	{
		GameManager l_Game = MatchScene.Start(true);
		Player l_Player = l_Game.m_PlayerList[0];
		PlayerUIManager l_Screen = ScreenManager.m_Instance.m_Screens[0];
		// Screen and player get a single pad, so its input drives the menu.
		l_Screen.m_Controllers = l_Player.m_ControllerList = new System.Collections.Generic.List<Controller> { ControllerManager.Instance.GetXboxController(1) };
		CameraControl l_Camera = l_Screen.m_LocalCamera;
		Assert.True(EngineHost.RunUntil(() => !l_Camera.m_Tracking && l_Camera.m_CurrentlyHighlightedNode == l_Player.m_Towers[0].m_TowerNodeFlinger, 600));
		EngineHost.RunFrames(30);

		// Axis 8 at -1 opens the menu, axis 2 at -1 points it, and button 0 takes the shot.
		InputDevice.SetAxis("Joy1 Axis 8", -1f);
		EngineHost.RunFrame();
		InputDevice.Clear();
		EngineHost.RunFrame();
		Assert.True(MatchKeys.Menu().m_BuildMenuActive);
		InputDevice.SetAxis("Joy1 Axis 2", -1f);
		EngineHost.RunFrame();
		InputDevice.Clear();
		MatchKeys.Tap(KeyCode.Joystick1Button0);
		Assert.True(MatchKeys.Menu().m_isAiming);
		EngineHost.RunFrames(20);
		// Axis 1 held at 1 for 120 frames steers the aim; the logged shot has ID 0, angle 270 and
		// near-full force.
		InputDevice.SetAxis("Joy1 Axis 1", 1f);
		EngineHost.RunFrames(120);
		MatchKeys.Tap(KeyCode.Joystick1Button0);

		SCCAction_FireProjectile l_Shot = Assert.Single(l_Game.m_FireLog.m_ProjectileShots) as SCCAction_FireProjectile;
		Assert.Equal(0, l_Shot.m_ProjectileID);
		Assert.Equal(270f, l_Shot.m_Angle, 0);
		Assert.True(l_Shot.m_Force > 0.99f);
	}

	[Fact]
	public void TakingTheShotAgainRightAfterEscapeKeepsThePowerBarShown()
	{
		GameManager l_Game = MatchScene.Start(true);
		TowerNode_Building l_Keep = l_Game.m_PlayerList[0].m_Towers[0];
		BuildMenu l_Menu = MatchKeys.Menu();
		PowerBar l_Bar = l_Menu.m_PowerBar;

		Assert.True(MatchKeys.Choose(l_Keep, 0));
		EngineHost.RunFrames(40);
		MatchKeys.Tap(KeyCode.Escape);
		// Point and Space follow Escape's tap with no waiting frames between them.
		MatchKeys.Point(0);
		MatchKeys.Tap(KeyCode.Space);
		bool l_Aiming = l_Menu.m_isAiming;
		EngineHost.RunFrames(40);

		Assert.True(l_Aiming);
		// The bar must be fully shown again, with the compass rose and aiming complex active and
		// scale one.
		Assert.True(l_Bar.m_CompassRose.activeSelf && l_Bar.m_AimingComplex.activeSelf);
		Assert.Equal(Vector3.one, l_Bar.transform.localScale);
	}
}
