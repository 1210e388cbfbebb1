using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The loading screen's stages, faded level changes and leaving a match, run through the game's own classes.</summary>
public class LoadingAndExitTests
{
	const string MAP = "scTestMap";

	/// <summary>The blank level with its PreGameplay, and two empty levels, in build order.</summary>
	static void RegisterLevels()
	{
		EngineHost.RegisterScene(JALVIBEXApplication.BLANK_LEVEL_NAME, () =>
		{
			GameObject l_Blank = new GameObject("PreGameplay");
			l_Blank.AddComponent<PreGameplay>().m_Bars = new UISprite[] { l_Blank.AddComponent<UISprite>() };
		});
		EngineHost.RegisterScene("scMainMenu", () => { });
		EngineHost.RegisterScene(MAP, () => { });
	}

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
		EngineHost.RunFrames(70);
		Assert.False(l_Screen.m_LoadingScreen.activeSelf);

		int l_First = LoadingScreen.ShowStandardLoadingScreen(LoadingScreen.LoadingStage.LoadingResources, l_Stages.Add);
		int l_Second = LoadingScreen.ShowStandardLoadingScreen(LoadingScreen.LoadingStage.LoadingResources);
		Assert.True(l_Screen.m_LoadingScreen.activeSelf);
		LoadingScreen.NotifyLoadingComplete(l_First);
		Assert.Empty(l_Stages);
		LoadingScreen.NotifyLoadingComplete(l_Second);
		Assert.Equal(new[] { LoadingScreen.LoadingStage.LoadingResources }, l_Stages);
		int l_Setup = LoadingScreen.ShowStandardLoadingScreen(LoadingScreen.LoadingStage.LoadingGameSetup, null, () => l_Fully++);
		LoadingScreen.NotifyLoadingComplete(l_Setup);
		Assert.True(l_Screen.m_LoadingScreen.activeSelf);
		EngineHost.RunFrames(70);

		Assert.False(l_Screen.m_LoadingScreen.activeSelf);
		Assert.False(l_Screen.m_SmallSpinner.activeSelf);
		Assert.Equal(1, l_Fully);
		Assert.False(LoadingScreen.IsActive);
	}

	[Fact]
	public void FadedLevelChangeGoesThroughTheBlankLevelThenCallsBack()
	{
		EngineHost.Reset();
		RegisterLevels();
		JALVIBEXApplicationHelper l_Helper = new GameObject("AppHelper").AddComponent<JALVIBEXApplicationHelper>();
		Object.DontDestroyOnLoad(l_Helper.gameObject);
		UIWidget l_Blocker = new GameObject("Blocker").AddComponent<UISprite>();
		Object.DontDestroyOnLoad(l_Blocker.gameObject);
		List<string> l_Calls = new List<string>();

		l_Helper.FadeScreenAndLoadLevelThroughBlank(MAP, () => l_Calls.Add("post:" + JALVIBEXApplication.loadedLevelName), () => l_Calls.Add("pre"), l_Blocker);
		EngineHost.RunFrames(30);
		Assert.InRange(l_Blocker.alpha, 0.2f, 0.8f);
		Assert.Empty(l_Calls);
		EngineHost.RunUntil(() => l_Calls.Count == 2, 200);

		Assert.Equal(new[] { "pre", "post:" + MAP }, l_Calls);
		Assert.Equal(1f, l_Blocker.alpha);
		Assert.False(JALVIBEXApplication.isLoadingLevel);
	}

	[Fact]
	public void LeavingTheMatchClearsItAndLoadsTheMainMenu()
	{
		EngineHost.Reset();
		RegisterLevels();
		LoadingScreen l_Screen = NewLoadingScreen();
		GameObject l_Object = new GameObject("GameManager");
		GameManager l_Manager = l_Object.AddComponent<GameManager>();
		l_Manager.m_GameRules = l_Object.AddComponent<GameConditions>();
		l_Manager.m_PlayerControllers = new List<PlayerController>();
		l_Manager.m_CurrentState = GameManager.GameState.Running;
		l_Manager.m_PlayerList.Add(new GameObject("P1").AddComponent<Player>());
		GameManager.PauseGame();

		EndScreenGUI_MatchStats.ExitToMainMenu();
		EngineHost.RunUntil(() => JALVIBEXApplication.loadedLevelName == "scMainMenu", 20);

		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(l_Manager.m_PlayerList);
		Assert.Equal(GameManager.GameState.Inactive, l_Manager.m_CurrentState);
		Assert.True(l_Screen.m_LoadingScreen.activeSelf);
		Assert.Equal("scMainMenu", JALVIBEXApplication.loadedLevelName);
	}

	[Fact]
	public void StartGameLoadsTheMapAndSeatsTheDefaultLocalPlayers()
	{
		EngineHost.Reset();
		RegisterLevels();
		LoadingScreen l_Screen = NewLoadingScreen();
		GameManager l_Manager = KeptManagers();

		l_Manager.StartGame(MAP, "Skirmish", null);
		l_Manager.StartGame("scMainMenu", "Skirmish", null);
		Assert.True(l_Screen.m_LoadingScreen.activeSelf);
		Assert.True(EngineHost.RunUntil(() => l_Manager.m_Teams.Count == 2, 300));

		Assert.Equal(MAP, JALVIBEXApplication.loadedLevelName);
		Assert.Equal(GameManager.GameState.Initializing, l_Manager.m_CurrentState);
		Player l_Second = l_Manager.m_Teams[1].m_Players[0];
		Assert.Equal("Player 2", l_Second.m_PlayerName);
		Assert.True(l_Second.m_IsLocalPlayer);
		Assert.Equal(CommanderCharacter.HUMAN_PEON, l_Second.m_Commander.CommanderID);
		Assert.Same(ControllerManager.Instance.GetXboxController(2), l_Second.m_ControllerList[0]);
		Assert.Same(l_Manager.transform, l_Manager.m_Teams[0].transform.parent);
	}

	/// <summary>The kept managers alone: game manager (local hot-seat) with team and player prefabs, scene-change helper, statistics.</summary>
	static GameManager KeptManagers()
	{
		GameObject l_Managers = new GameObject("Managers");
		Object.DontDestroyOnLoad(l_Managers);
		l_Managers.AddComponent<JALVIBEXApplicationHelper>();
		l_Managers.AddComponent<GameStatisticsManager>();
		GameManager l_Manager = l_Managers.AddComponent<GameManager>();
		l_Manager.m_GameRules = l_Managers.AddComponent<GameConditions>();
		l_Manager.m_GameRules.m_GameMode = GameConditions.GameModeType.Local_Hotseat;
		l_Manager.m_PlayerControllers = new System.Collections.Generic.List<PlayerController>();
		l_Manager.m_Team_Prefab = EngineHost.CreatePrefab("Team");
		l_Manager.m_Team_Prefab.AddComponent<Team>();
		l_Manager.m_Player_Prefab = EngineHost.CreatePrefab("Player");
		l_Manager.m_Player_Prefab.AddComponent<Player>();
		return l_Manager;
	}
}
