using UnityEngine;
using Xunit;

/// <summary>Scene pieces: cutscene cameras handing over to each other, the commander walking on and off the board.</summary>
public class SceneryTests
{
	private static cutCamera MakeShot(string a_Name, bool a_On, GameObject a_Preview)
	{
		GameObject l_Object = new GameObject(a_Name);
		l_Object.SetActive(false);
		Camera l_Camera = l_Object.AddComponent<Camera>();
		l_Camera.enabled = a_On;
		cutCamera l_Shot = l_Object.AddComponent<cutCamera>();
		l_Shot.cameraAnchorGroup = new GameObject(a_Name + "Anchor");
		l_Shot.thingsToEnableWhileActive = new[] { a_Preview };
		l_Object.SetActive(true);
		return l_Shot;
	}

	[Fact]
	public void SwitchingOnACutsceneCameraSwitchesOffThePreviousOne()
	{
		EngineHost.Reset();
		Color l_Tint = new Color(0.5f, 0.5f, 0.5f, 1f);
		RenderSettings.skybox.SetColor("_Tint", l_Tint);
		GameObject l_FirstProp = new GameObject("FirstProp");
		GameObject l_SecondProp = new GameObject("SecondProp");
		cutCamera l_First = MakeShot("First", true, l_FirstProp);
		cutCamera l_Second = MakeShot("Second", false, l_SecondProp);
		l_Second.shouldSkyboxTint = true;
		l_Second.skyboxTint = Color.red;
		l_Second.fadeInTime = 0.5f;
		Assert.False(l_FirstProp.activeSelf);

		EngineHost.RunFrame();
		Assert.Same(l_First, cutCamera.currentCutsceneCamera);
		Assert.True(l_FirstProp.activeSelf && l_First.cameraAnchorGroup.activeSelf);
		l_Second.thisCamera.enabled = true;
		EngineHost.RunFrames(2);

		Assert.Same(l_Second, cutCamera.currentCutsceneCamera);
		Assert.False(l_First.thisCamera.enabled);
		Assert.False(l_First.cameraAnchorGroup.activeSelf);
		Assert.True(l_SecondProp.activeSelf);
		Assert.Equal(Color.red, RenderSettings.skybox.GetColor("_Tint"));
		l_Second.thisCamera.enabled = false;
		EngineHost.RunFrame();
		Assert.Equal(l_Tint, RenderSettings.skybox.GetColor("_Tint"));
	}

	[Fact]
	public void CommanderWalksOntoTheBoardAndBackOff()
	{
		MatchScene.Start(true);
		TeamSpecification l_Team = Object.FindObjectOfType<Mission>().m_TeamRules[0];
		l_Team.m_CommanderModel = GameDKit.Make<Animation>("Commander");
		l_Team.m_CommanderModel.wrapMode = WrapMode.Loop;
		l_Team.m_CommanderModel.AddClip(new AnimationClip { name = "Walk" }, "Walk");
		l_Team.m_CommanderModel.AddClip(new AnimationClip { name = "Idle" }, "Idle");
		l_Team.m_InPlayPosition = new GameObject("InPlay").transform;
		l_Team.m_InPlayPosition.position = new Vector3(10f, 0f, 0f);
		l_Team.m_ExitPosition = new GameObject("Exit").transform;
		l_Team.m_ExitPosition.position = new Vector3(-10f, 0f, 0f);

		l_Team.ShowCommander();
		EngineHost.RunFrame();
		bool l_Walking = l_Team.m_CommanderModel.IsPlaying("Walk");
		EngineHost.RunFrames(150);
		Vector3 l_OnBoard = l_Team.m_CommanderModel.transform.position;
		bool l_IdleOnBoard = l_Team.m_CommanderModel.IsPlaying("Idle");
		l_Team.HideCommander();
		EngineHost.RunFrames(150);

		Assert.True(l_Walking && l_IdleOnBoard);
		Assert.True((l_OnBoard - l_Team.m_InPlayPosition.position).sqrMagnitude <= 0.5f);
		Assert.True((l_Team.m_CommanderModel.transform.position - l_Team.m_ExitPosition.position).sqrMagnitude <= 0.5f);
		Assert.True(l_Team.m_CommanderModel.IsPlaying("Idle"));
	}
}
