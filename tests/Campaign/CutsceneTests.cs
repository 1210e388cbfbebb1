using UnityEngine;
using Xunit;

/// <summary>The level's intro cutscene: hidden UI, camera animations in the book, and the skip, run through the game's own classes.</summary>
public class CutsceneTests
{
	[Fact]
	public void IntroCutsceneHidesTheUiAndCanBeSkippedOnlyAfterItsDelay()
	{
		EngineHost.Reset();
		InputDevice.Clear();
		ControllerManager l_Controllers = new GameObject("ControllerManager").AddComponent<ControllerManager>();
		PlayerUIManager l_Screen = CampaignKit.MakeScreen();
		l_Screen.m_GUIScreen.m_PlayerUIManager = l_Screen;
		l_Screen.m_Controllers.Add(l_Controllers.GetKeyboardMouseController());
		BookManager l_Book = CampaignKit.MakeBook();
		UILabel l_SkipPrompt = CampaignKit.MakeBookGui().m_SkipCutsceneLabel;
		LevelMusicManager l_Music = new GameObject("Music").AddComponent<LevelMusicManager>();
		l_Music.m_Clips = new[] { new AudioClip() };
		GameObject l_Hud = new GameObject("Hud");
		GameObject l_IntroProp = new GameObject("IntroProp");
		CutsceneHelper l_Cutscene = new GameObject("Cutscene").AddComponent<CutsceneHelper>();
		l_Cutscene.m_CameraController = l_Screen.m_LocalCamera;
		l_Cutscene.m_DisableDuringCutscene = new[] { l_Hud };
		l_Cutscene.m_MusicInvokeMethodOnEnd = "PlayClip";
		l_Cutscene.m_MusicClipIndexOnEnd = 0;
		CutsceneHelper.CutsceneCameraAnimation l_Shot = new CutsceneHelper.CutsceneCameraAnimation();
		l_Shot.m_Camera = new GameObject("ShotCamera").AddComponent<Camera>();
		l_Shot.m_Animation = l_Shot.m_Camera.gameObject.AddComponent<Animation>();
		l_Shot.m_Animation.clip = new AnimationClip();
		l_Shot.m_Animation.clip.length = 10f;
		l_Cutscene.m_CutsceneCameraAnimations = new[] { null, l_Shot };
		int[] l_Done = new int[1];
		EngineHost.RunFrame();

		l_Cutscene.StartCinematic(() => l_Done[0]++, new[] { l_IntroProp });
		Assert.True(CutsceneHelper.m_InIntroCinematic);
		Assert.False(l_Hud.activeSelf);
		Assert.False(ScreenManager.m_Instance.m_GlobalScreenGUI.m_InGameUIParent.activeSelf);
		Assert.True(l_Book.IsActive);
		EngineHost.RunFrames(60);
		Assert.False(l_Screen.m_LocalCamera.gameObject.activeSelf);
		Assert.Equal(35f, l_Shot.m_Camera.fieldOfView);
		InputDevice.SetKey(KeyCode.Escape, true);
		EngineHost.RunFrame();
		InputDevice.SetKey(KeyCode.Escape, false);
		EngineHost.RunFrames(130);
		Assert.Equal(0, l_Done[0]);

		Assert.InRange(l_SkipPrompt.alpha, 0.7f, 0.9f);
		InputDevice.SetKey(KeyCode.Escape, true);
		EngineHost.RunFrame();
		InputDevice.SetKey(KeyCode.Escape, false);
		Assert.Equal(1, l_Done[0]);
		Assert.False(CutsceneHelper.m_InIntroCinematic);
		Assert.True(l_Hud.activeSelf);
		Assert.True(l_Screen.m_LocalCamera.gameObject.activeSelf);
		Assert.True(ScreenManager.m_Instance.m_GlobalScreenGUI.m_InGameUIParent.activeSelf);
		EngineHost.RunFrames(70);

		Assert.True(l_IntroProp == null);
		Assert.Equal(0f, l_SkipPrompt.alpha);
		Assert.False(l_Book.IsActive);
		Assert.Same(l_Music.m_Clips[0], l_Music.GetComponent<AudioSource>().clip);
		Assert.Equal(1, l_Done[0]);
	}
}
