using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The start's boot, run through the game's own classes: from the first scene to the menu levels its code loads.
/// </summary>
public class BootTests
{
	[Fact]
	public void BootReachesTheMenuLevels()
	{
		EngineHost.Reset();
		List<string> l_Loaded = new List<string>();
		SceneManager.sceneLoaded += (a_Scene, a_Mode) => l_Loaded.Add(a_Scene.name);
		Scenes.RegisterAll();
		AssetBundleKit.Relaunch();
		Scenes.LoadFirstScene();

		EngineHost.RunUntil(() => JALVIBEXApplication.loadedLevelName == Scenes.MAIN_MENU_SCENE, 1200);

		Assert.Equal(new[] { Scenes.FIRST_SCENE, Scenes.PRE_MAIN_MENU_SCENE, Scenes.MAIN_MENU_SCENE }, l_Loaded);
		Assert.Equal(Scenes.MAIN_MENU_SCENE, JALVIBEXApplication.loadedLevelName);
	}
}
