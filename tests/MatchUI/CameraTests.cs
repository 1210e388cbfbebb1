using UnityEngine;
using Xunit;
using static MatchUIKit;

/// <summary>The per-screen camera (CameraControl) driven by its player's input through PlayerUIManager: tracking, highlight, pan, rotate, zoom, stick selection.</summary>
public class CameraTests
{
	/// <summary>Player 1's live screen in a running match, attached and laid out as ConfigureSingleScreen does, with two towers.</summary>
	static PlayerUIManager NewScreen(out TowerNode_Building a_First, out TowerNode_Building a_Second)
	{
		PlayerUIManager l_Screen = Match(out GameManager l_Game);
		a_First = Tower(l_Game, 1, Vector3.zero, Shot("Boulder", 1f));
		a_Second = Tower(l_Game, 1, new Vector3(12f, 0f, 0f), Shot("Boulder", 1f));
		l_Screen.gameObject.SetActive(true);
		l_Screen.AttachPlayer(l_Game.m_PlayerList[0]);
		l_Screen.Initialize(1, 1, 0);
		EngineHost.RunFrames(30);
		Assert.True(EngineHost.RunUntil(() => !l_Screen.m_LocalCamera.m_Tracking && CameraControl.s_ControlActive, 300));
		return l_Screen;
	}

	[Fact]
	public void KeysPanRotateAndZoomTheCameraAndTheNearestTowerFillsTheInfoPanel()
	{
		PlayerUIManager l_Screen = NewScreen(out TowerNode_Building l_First, out TowerNode_Building l_Second);
		CameraControl l_Camera = l_Screen.m_LocalCamera;
		InfoPanel l_Info = l_Screen.m_GUIScreen.m_InfoPanel;
		Assert.Same(l_First.m_TowerNodeFlinger, l_Camera.m_CurrentlyHighlightedNode);
		Assert.Same(l_First.transform, l_Info.m_CurrentNearest);
		Assert.Equal("Tower 0", l_Info.m_DescriptionName.text);
		Assert.Equal(new[] { 1f, 1f, 0f }, System.Array.ConvertAll(l_Info.m_HealthBarInfo.m_Hearts, h => h.fillAmount));
		Assert.Equal(new Rect(0f, 0f, 1f, 1f), l_Camera.ScreenCamera.rect);

		InputDevice.SetKey(KeyCode.D, true);
		EngineHost.RunFrames(30);
		InputDevice.Clear();
		Assert.InRange(l_Camera.transform.position.x, 10f, 100f);
		Assert.Equal(0f, l_Camera.transform.position.z, 2);
		InputDevice.SetKey(KeyCode.RightArrow, true);
		EngineHost.RunFrames(10);
		InputDevice.Clear();
		Assert.NotEqual(0f, l_Camera.transform.eulerAngles.y, 1);
		Assert.Equal(50f, l_Camera.transform.eulerAngles.x, 1);
		InputDevice.SetKey(KeyCode.UpArrow, true);
		EngineHost.RunFrames(200);
		InputDevice.Clear();
		EngineHost.RunFrames(200);
		Assert.Equal(15f, l_Camera.GetCurrZoom());
		Assert.InRange(Vector3.Distance(l_Camera.ScreenCamera.transform.position, l_Camera.transform.position), 13f, 17f);
	}

	[Fact]
	public void HoldingTheEasyButtonWithTheStickSelectsTheTowerThatWay()
	{
		PlayerUIManager l_Screen = NewScreen(out TowerNode_Building l_First, out TowerNode_Building l_Second);
		CameraControl l_Camera = l_Screen.m_LocalCamera;

		InputDevice.SetKey(KeyCode.Q, true);
		InputDevice.SetKey(KeyCode.D, true);
		EngineHost.RunFrame();
		InputDevice.Clear();
		Assert.Same(l_Second.transform, l_Camera.m_TrackBackTarget);
		Assert.True(EngineHost.RunUntil(() => l_Camera.m_CurrentlyHighlightedNode == l_Second.m_TowerNodeFlinger, 120));
		Assert.True(EngineHost.RunUntil(() => !l_Camera.m_Tracking, 120));
		Assert.Equal(12f, l_Camera.transform.position.x, 0);
		Assert.True(CameraControl.s_ControlActive);
	}

	[Fact]
	public void ResetBlendsTheRigToTheSavedTopDownViewAndKeepsItThere()
	{
		CameraControl l_Camera = NewScreen(out TowerNode_Building l_First, out TowerNode_Building l_Second).m_LocalCamera;

		l_Camera.m_CameraResetPosition = CameraControl.CameraResetPosition.TopDown;
		EngineHost.RunFrames(30);
		Assert.InRange(Quaternion.Angle(l_Camera.transform.rotation, l_Camera.m_TopResetThisRotation), 1f, 90f);
		EngineHost.RunFrames(40);
		Assert.Equal(CameraControl.CameraResetPosition.TopDown, l_Camera.m_CameraResetPosition);
		Assert.True(Quaternion.Angle(l_Camera.transform.rotation, l_Camera.m_TopResetThisRotation) < 0.1f);
		Assert.Equal(1f, l_Camera.transform.position.x, 3);
		Assert.Equal(0f, l_Camera.transform.position.z, 3);
		InputDevice.SetKey(KeyCode.D, true);
		EngineHost.RunFrames(30);
		InputDevice.Clear();
		EngineHost.RunFrames(60);
		Assert.Equal(1f, l_Camera.transform.position.x, 1);
		l_Camera.m_CameraResetPosition = CameraControl.CameraResetPosition.Isometric;
	}

	[Fact]
	public void EndingACinematicEasesTheCameraBackToItsGameplayAngle()
	{
		CameraControl l_Camera = NewScreen(out TowerNode_Building l_First, out TowerNode_Building l_Second).m_LocalCamera;
		Transform l_View = l_Camera.ScreenCamera.transform;
		l_Camera.m_DoingCinematic = true;
		l_View.localRotation = Quaternion.Euler(0f, 40f, 0f);

		l_Camera.EndCinematic();
		EngineHost.RunFrames(200);

		Assert.False(l_Camera.m_DoingCinematic);
		Assert.True(Quaternion.Angle(l_View.localRotation, Quaternion.identity) < 1f);
		Assert.Equal(60f, l_Camera.ScreenCamera.fieldOfView);
	}

	[Fact]
	public void InHotseatOnlyTheTowersOfThePlayerWhoseTurnItIsAreHighlighted()
	{
		PlayerUIManager l_Screen = NewScreen(out TowerNode_Building l_First, out TowerNode_Building l_Second);
		CameraControl l_Camera = l_Screen.m_LocalCamera;
		GameManager.Instance.m_Turn = 2;

		InputDevice.SetKey(KeyCode.D, true);
		EngineHost.RunFrame();
		InputDevice.Clear();
		EngineHost.RunFrame();

		Assert.Null(l_Camera.m_CurrentlyHighlightedNode);
		Assert.Null(l_Screen.m_GUIScreen.m_InfoPanel.m_CurrentNearest);
		Assert.False(l_Screen.m_GUIScreen.m_InfoPanel.m_CameraHasNode);
	}
}
