/*
 * Drives the first player screen's camera on a freshly started match by pressing keys through
 * InputDevice and stepping EngineHost frames, then reads the rig's transform, zoom, highlighted
 * node and info panel. Resting waits for the camera to settle on the keep of whoever's turn it is,
 * so each check starts from a known pose. Hold presses one key for some frames and then releases
 * every key. Each fact starts its own match. Any turn change through MatchScene or MatchKeys
 * happens before Resting is called.
 */
using UnityEngine;
using Xunit;

/// <summary>The player screen's camera (CameraControl) on MP_1, driven by keys: highlight, pan, rotate, zoom, stick selection, cinematics.</summary>
public class CameraTests
{
	/// <summary>The first screen's camera once it rests on the current player's keep.</summary>
	static CameraControl Resting(GameManager a_Game)
	{
		CameraControl l_Camera = ScreenManager.m_Instance.m_Screens[0].m_LocalCamera;
		// m_Turn counts from 1, so turn 1 reads player index 0 and turn 2 reads index 1; tower 0
		// is the keep.
		TowerNode_Flinger l_Keep = a_Game.m_PlayerList[a_Game.m_Turn - 1].m_Towers[0].m_TowerNodeFlinger;
		// All three conditions must hold on the same frame within 600 frames, so no later check
		// runs against a camera still moving.
		Assert.True(EngineHost.RunUntil(() => !l_Camera.m_Tracking && CameraControl.s_ControlActive && l_Camera.m_CurrentlyHighlightedNode == l_Keep, 600));
		return l_Camera;
	}

	/// <summary>Holds a key for some frames, then releases it.</summary>
	static void Hold(KeyCode a_Key, int a_Frames)
	{
		InputDevice.SetKey(a_Key, true);
		EngineHost.RunFrames(a_Frames);
		InputDevice.Clear();
		// One more frame lets the camera see the release before the caller measures.
		EngineHost.RunFrame();
	}

	[Fact]
	public void KeysPanRotateAndZoomTheCameraAndTheNearestTowerFillsTheInfoPanel()
	{
		GameManager l_Game = MatchScene.Start(true);
		CameraControl l_Camera = Resting(l_Game);
		TowerNode_Building l_Keep = l_Game.m_PlayerList[0].m_Towers[0];
		InfoPanel l_Info = ScreenManager.m_Instance.m_Screens[0].m_GUIScreen.m_InfoPanel;
		EngineHost.RunFrames(10);
		Assert.Same(l_Keep.transform, l_Info.m_CurrentNearest);
		Assert.Equal(l_Keep.m_TowerNodeFlinger.m_DisplayName, l_Info.m_DescriptionName.text);
		// An undamaged keep shows three hearts, each full.
		Assert.Equal(new[] { 1f, 1f, 1f }, System.Array.ConvertAll(l_Info.m_HealthBarInfo.m_Hearts, h => h.fillAmount));

		Hold(KeyCode.D, 30);
		// Thirty frames of D must carry the rig at least 10 units right of the keep, with 100 as
		// the upper bound.
		Assert.InRange(l_Camera.transform.position.x, l_Keep.transform.position.x + 10f, 100f);
		// Precision 1 keeps z within a tenth, so D pans along x only.
		Assert.Equal(l_Keep.transform.position.z, l_Camera.transform.position.z, 1);
		Hold(KeyCode.RightArrow, 10);
		// The arrow yaws the rig while the pitch stays at 50 degrees.
		Assert.NotEqual(0f, l_Camera.transform.eulerAngles.y, 1);
		Assert.Equal(50f, l_Camera.transform.eulerAngles.x, 1);
		// After a long UpArrow hold and 200 settling frames, the zoom is expected to stop at 15,
		// with the lens 13 to 17 units from the rig.
		Hold(KeyCode.UpArrow, 200);
		EngineHost.RunFrames(200);
		Assert.Equal(15f, l_Camera.GetCurrZoom());
		Assert.InRange(Vector3.Distance(l_Camera.ScreenCamera.transform.position, l_Camera.transform.position), 13f, 17f);
	}

	[Fact]
	public void HoldingTheEasyButtonWithTheStickSelectsTheOwnTowerThatWayAndTheShoulderKeyMovesToItsOnlySibling()
	{
		GameManager l_Game = MatchScene.Start(true);
		Player l_Player = l_Game.m_PlayerList[0];
		foreach (float l_X in new[] { 12f, -12f })
		{
			int l_Towers = l_Player.m_Towers.Count;
			// The first pass aims 12 units right of the first spawn and the second 12 units left,
			// giving towers 1 and 2 beside the keep.
			MatchScene.FireAt(l_Game, l_Player, 1, MatchScene.SPAWNS[0] + new Vector3(l_X, 0f, 0f));
			Assert.True(EngineHost.RunUntil(() => l_Player.m_Towers.Count == l_Towers + 1, 600));
			Assert.True(MatchScene.RunToTurn(l_Game, 2));
			// Player 2's shot ends its turn, so the loop comes back to player 1.
			Assert.True(MatchKeys.EndTurn(l_Game, new Vector3(20f, 0f, 30f)));
		}
		CameraControl l_Camera = Resting(l_Game);
		TowerNode_Building l_Second = l_Player.m_Towers[1];

		// Q and D are pressed on the same frame, and one frame is enough for the track target to
		// be set before any movement.
		InputDevice.SetKey(KeyCode.Q, true);
		InputDevice.SetKey(KeyCode.D, true);
		EngineHost.RunFrame();
		InputDevice.Clear();

		Assert.Same(l_Second.transform, l_Camera.m_TrackBackTarget);
		// Tracking onto tower 1 must finish within 300 frames and stop over its x to the nearest
		// unit.
		Assert.True(EngineHost.RunUntil(() => !l_Camera.m_Tracking && l_Camera.m_CurrentlyHighlightedNode == l_Second.m_TowerNodeFlinger, 300));
		Assert.Equal(l_Second.transform.position.x, l_Camera.transform.position.x, 0);

		MatchKeys.Tap(KeyCode.L);
		Assert.Same(l_Player.m_Towers[2].transform, l_Camera.m_TrackBackTarget);
	}

	[Fact]
	public void EndingACinematicEasesTheCameraBackToItsGameplayAngle()
	{
		CameraControl l_Camera = Resting(MatchScene.Start(true));
		Transform l_View = l_Camera.ScreenCamera.transform;
		// The cinematic flag and a 40 degree yaw on the lens are set by hand as the state
		// EndCinematic eases back from.
		l_Camera.m_DoingCinematic = true;
		l_View.localRotation = Quaternion.Euler(0f, 40f, 0f);

		l_Camera.EndCinematic();
		// Two hundred frames give the ease time to finish; the lens must end up less than 1 degree
		// from identity.
		EngineHost.RunFrames(200);

		Assert.False(l_Camera.m_DoingCinematic);
		Assert.True(Quaternion.Angle(l_View.localRotation, Quaternion.identity) < 1f);
		Assert.Equal(60f, l_Camera.ScreenCamera.fieldOfView);
	}

	[Fact]
	public void InHotseatTheOtherPlayersKeepIsNotHighlightedWhenTheCameraPansOntoIt()
	{
		GameManager l_Game = MatchScene.Start(true);
		// Player 1 ends the turn, so Resting now waits for player 2's keep.
		Assert.True(MatchKeys.EndTurn(l_Game, new Vector3(-20f, 0f, 30f)));
		CameraControl l_Camera = Resting(l_Game);
		Transform l_Other = l_Game.m_PlayerList[0].m_Towers[0].transform;

		InputDevice.SetKey(KeyCode.A, true);
		// A is held until the rig reaches player 1's keep or 600 frames pass; the position check
		// below catches a rig that never arrives.
		EngineHost.RunUntil(() => l_Camera.transform.position.x <= l_Other.position.x, 600);
		InputDevice.Clear();
		EngineHost.RunFrames(2);

		// Up to 3 units of overshoot past the keep is allowed for the frames after release.
		Assert.InRange(l_Camera.transform.position.x, l_Other.position.x - 3f, l_Other.position.x);
		Assert.Null(l_Camera.m_CurrentlyHighlightedNode);
		Assert.NotSame(l_Other, ScreenManager.m_Instance.m_Screens[0].m_GUIScreen.m_InfoPanel.m_CurrentNearest);
	}

	[Fact]
	public void AfterTheCameraResetsTheKeysTurnItFromTheResetAngleAndStillPanIt()
	{
		CameraControl l_Camera = Resting(MatchScene.Start(true));
		l_Camera.m_CameraResetPosition = CameraControl.CameraResetPosition.Isometric;
		EngineHost.RunFrames(90);
		Vector3 l_Reset = l_Camera.transform.position;
		Quaternion l_ResetRotation = l_Camera.transform.rotation;

		Hold(KeyCode.RightArrow, 2);
		// Two frames of RightArrow must turn the rig between 1 and 30 degrees away from the reset
		// rotation.
		Assert.InRange(Quaternion.Angle(l_ResetRotation, l_Camera.transform.rotation), 1f, 30f);
		Hold(KeyCode.D, 30);
		EngineHost.RunFrames(30);

		Assert.True(Vector3.Distance(l_Reset, l_Camera.transform.position) > 10f);
	}

	[Fact]
	public void ATimedLerpLookAtZoomsInFromTheCurrentZoom()
	{
		GameManager l_Game = MatchScene.Start(true);
		CameraControl l_Camera = Resting(l_Game);
		Assert.Equal(50f, l_Camera.GetCurrZoom());

		// After two frames the zoom must be between 45 and 50, so the lerp begins at the resting
		// 50 rather than jumping.
		l_Camera.LerpLookAt(l_Game.m_PlayerList[1].m_Towers[0].transform, Vector3.zero, false, true);
		EngineHost.RunFrames(2);

		Assert.InRange(l_Camera.GetCurrZoom(), 45f, 50f);
	}
}
