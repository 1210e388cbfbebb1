/*
 * Drives the static LoadingScreen through show, hide and per-stage completion. It also boots a
 * hotseat match to check that StartGame loads the map and seats two default local players. The
 * loading test relies on a stage's callback firing only once every request for that stage is
 * complete. It also relies on the overlay staying up until its fade has run over frames.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The loading screen's stages, and a match started on the start's map with no players handed over.</summary>
public class LoadingAndExitTests
{
	const string MAP = MatchScene.MAP;

	/// <summary>The persistent loading screen overlay with its fader, as the first scene holds it.</summary>
	static LoadingScreen NewLoadingScreen()
	{
		return KeptObjects.LoadingOverlay();
	}

	[Fact]
	public void LoadingScreenHidesAfterEveryStageRequestCompletes()
	{
		EngineHost.Reset();
		LoadingScreen l_Screen = NewLoadingScreen();
		List<LoadingScreen.LoadingStage> l_Stages = new List<LoadingScreen.LoadingStage>();
		int l_Fully = 0;
		LoadingScreen.ShowGenericLoadingScreen();
		LoadingScreen.ForciblyHideLoadingScreen();
		// 70 frames give the fade time to finish before the overlay is checked.
		EngineHost.RunFrames(70);
		Assert.False(l_Screen.m_LoadingScreen.activeSelf);

		int l_First = LoadingScreen.ShowStandardLoadingScreen(LoadingScreen.LoadingStage.LoadingResources, l_Stages.Add);
		int l_Second = LoadingScreen.ShowStandardLoadingScreen(LoadingScreen.LoadingStage.LoadingResources);
		Assert.True(l_Screen.m_LoadingScreen.activeSelf);
		// Two requests share LoadingResources, so completing only the first must not call the
		// stage callback yet.
		LoadingScreen.NotifyLoadingComplete(l_First);
		Assert.Empty(l_Stages);
		LoadingScreen.NotifyLoadingComplete(l_Second);
		Assert.Equal(new[] { LoadingScreen.LoadingStage.LoadingResources }, l_Stages);
		int l_Setup = LoadingScreen.ShowStandardLoadingScreen(LoadingScreen.LoadingStage.LoadingGameSetup, null, () => l_Fully++);
		// Completion starts the fade; hiding and the fully-hidden callback wait for the 70 frames
		// below.
		LoadingScreen.NotifyLoadingComplete(l_Setup);
		Assert.True(l_Screen.m_LoadingScreen.activeSelf);
		EngineHost.RunFrames(70);

		Assert.False(l_Screen.m_LoadingScreen.activeSelf);
		Assert.False(l_Screen.m_SmallSpinner.activeSelf);
		Assert.Equal(1, l_Fully);
		Assert.False(LoadingScreen.IsActive);
	}

	[Fact]
	public void StartGameLoadsTheMapAndSeatsTheDefaultLocalPlayers()
	{
		GameManager l_Manager = MatchScene.Boot(true, GameConditions.GameModeType.Local_Hotseat);
		LoadingScreen l_Screen = Object.FindObjectOfType<LoadingScreen>();

		l_Manager.StartGame(MAP, MatchScene.MISSION, null);
		// A second start toward the main menu is made while loading is under way; the test expects
		// the map from the first call to be the one loaded.
		l_Manager.StartGame(Scenes.MAIN_MENU_SCENE, MatchScene.MISSION, null);
		Assert.True(l_Screen.m_LoadingScreen.activeSelf);
		// Waits up to 300 frames for both teams to exist.
		Assert.True(EngineHost.RunUntil(() => l_Manager.m_Teams.Count == 2, 300));

		Assert.Equal(MAP, JALVIBEXApplication.loadedLevelName);
		Assert.Equal(GameManager.GameState.Initializing, l_Manager.m_CurrentState);
		Player l_Second = l_Manager.m_Teams[1].m_Players[0];
		Assert.Equal("Player 2", l_Second.m_PlayerName);
		Assert.True(l_Second.m_IsLocalPlayer);
		Assert.Equal(CommanderCharacter.HUMAN_PEON, l_Second.m_Commander.CommanderID);
		// The second seat is expected to use Xbox controller 2.
		Assert.Same(ControllerManager.Instance.GetXboxController(2), l_Second.m_ControllerList[0]);
		Assert.Same(l_Manager.transform, l_Manager.m_Teams[0].transform.parent);
	}
}
