#if UNITY_ANDROID && DEVICE_BUILD
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The Android device build's boot (run by `dotnet test Game.sln -p:AndroidDevice=true --filter Category=AndroidDevice`):
/// from the OBB scene to the menu, with the player signed in through Google Play.
/// </summary>
public class AndroidBootTests
{
	[Fact]
	[Trait("Category", "AndroidDevice")]
	public void BootGoesThroughTheObbSceneToTheMenuSignedInThroughGooglePlay()
	{
		EngineHost.Reset();
		List<string> l_Loaded = new List<string>();
		SceneManager.sceneLoaded += (a_Scene, a_Mode) => l_Loaded.Add(a_Scene.name);
		Scenes.RegisterAll();
		Scenes.LoadFirstScene();

		EngineHost.RunUntil(() => MainMenuManager.Instance != null && MainMenuManager.Instance.m_MainMenuParent.activeSelf, 1200);

		Assert.Equal(new[] { AndroidScenes.LOAD_OBB_SCENE, Scenes.FIRST_SCENE, Scenes.PRE_MAIN_MENU_SCENE, Scenes.MAIN_MENU_SCENE }, l_Loaded);
		IConsoleUser l_User = ConsoleUserManager.Instance.PrimaryUser;
		Assert.IsType<GooglePlayUser>(l_User);
		Assert.Equal(Social.localUser.userName, l_User.UserDisplayName);
	}
}
#endif
