using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Match plumbing in GameManager, the statistics tracker and the server frame clock, run through the game's own classes.</summary>
public class MatchFlowTests
{
	/// <summary>Records when the frame clock runs it.</summary>
	class RecordingRequest : IRequestExecutor
	{
		public List<int> m_RunAt = new List<int>();

		public void ExecuteRequest()
		{
			m_RunAt.Add(FrameManager.FrameCounter);
		}
	}

	/// <summary>A scene's GameManager with its rules object, as the game scenes hold it.</summary>
	static GameManager NewGameManager(GameConditions.GameModeType a_Mode = GameConditions.GameModeType.Local_Hotseat)
	{
		GameObject l_Object = new GameObject("GameManager");
		GameManager l_Manager = l_Object.AddComponent<GameManager>();
		l_Manager.m_GameRules = l_Object.AddComponent<GameConditions>();
		l_Manager.m_GameRules.m_GameMode = a_Mode;
		return l_Manager;
	}

	static Player NewPlayer(int a_ID)
	{
		Player l_Player = new GameObject("Player" + a_ID).AddComponent<Player>();
		l_Player.m_PlayerID = a_ID;
		return l_Player;
	}

	[Fact]
	public void StatisticsCountEachPlayersDeedsAndTheMatchClock()
	{
		EngineHost.Reset();
		NewGameManager();
		ScreenManager l_Screens = new GameObject("ScreenManager").AddComponent<ScreenManager>();
		GlobalGuiManager l_Hud = new GameObject("GlobalGUI").AddComponent<GlobalGuiManager>();
		l_Hud.m_TotalTimeLabel = new GameObject("Total").AddComponent<UILabel>();
		l_Hud.m_RemainingTimeLabel = new GameObject("Remaining").AddComponent<UILabel>();
		l_Screens.m_GlobalScreenGUI = l_Hud;
		GameStatisticsManager l_Stats = new GameObject("Stats").AddComponent<GameStatisticsManager>();
		l_Stats.AddPlayer(NewPlayer(1));
		l_Stats.AddPlayer(NewPlayer(2));
		EngineHost.RunFrame();

		l_Stats.StartGameTracking();
		l_Stats.TowerBuilt(1);
		l_Stats.ShotFired(1, TowerType.eHuman_Building_Keep, true);
		l_Stats.ShotFired(1, TowerType.eHuman_Building_Keep, false);
		l_Stats.TowerDestroyed(1);
		l_Stats.TowerLost(2);
		l_Stats.TowerBuilt(9);
		EngineHost.RunFrames(150);
		l_Stats.SetTimePlayed(2, Time.time);
		EngineHost.RunFrames(60);
		l_Stats.SetRemainingPlayersTime();
		float l_Final = l_Stats.GetFinalTime();
		EngineHost.RunFrames(120);

		PlayerStats l_One = l_Stats.GetPlayerStats(1);
		Assert.Equal(2, l_One.GetTowersBuilt());
		Assert.Equal(1, l_One.GetTowersDestroyed());
		Assert.Equal("50%", l_One.GetAccuracyString());
		Assert.Equal(1, l_Stats.GetPlayerStats(2).GetTowersLost());
		Assert.Equal(2.5f, l_Stats.GetPlayerStats(2).GetTimePlayed(true), 1);
		Assert.Equal(2.5f, l_One.GetTimePlayed(true), 1);
		Assert.Equal(3.5f, l_Final, 1);
		Assert.Equal("0:03", l_Hud.m_TotalTimeLabel.text);
	}

	[Fact]
	public void PauseFreezesGameTimeUntilUnpaused()
	{
		EngineHost.Reset();
		EngineHost.RunFrames(10);
		float l_Before = Time.time;

		GameManager.PauseGame();
		EngineHost.RunFrames(30);
		float l_Paused = Time.time;
		GameManager.UnpauseGame();
		EngineHost.RunFrames(30);

		Assert.Equal(l_Before, l_Paused);
		Assert.False(GameManager.IsGamePaused());
		Assert.Equal(l_Before + 0.5f, Time.time, 3);
	}

	[Fact]
	public void TrackedIdsAreUniqueRecycledOnceAndResetByALoadedGame()
	{
		EngineHost.Reset();
		GameManager l_Manager = NewGameManager();

		string l_First = l_Manager.GetTrackedID();
		string l_Second = l_Manager.GetTrackedID();
		l_Manager.RecycleTrackedID(l_First);
		l_Manager.RecycleTrackedID(l_First);
		l_Manager.RecycleTrackedID("");
		string l_Reused = l_Manager.GetTrackedID();
		string l_Fresh = l_Manager.GetTrackedID();
		l_Manager.RecycleTrackedID(l_Second);
		l_Manager.LoadGameState(0);

		Assert.NotEqual(l_First, l_Second);
		Assert.Equal(l_First, l_Reused);
		Assert.NotEqual(l_Second, l_Fresh);
		Assert.NotEqual(l_First, l_Fresh);
		Assert.Equal(l_First, l_Manager.GetTrackedID());
	}

	[Fact]
	public void GameStateSavesInTheOrderTheLoaderReads()
	{
		EngineHost.Reset();
		GameManager l_Manager = NewGameManager(GameConditions.GameModeType.Single_Story);
		l_Manager.LoadGameState(41);
		l_Manager.GetTrackedID();
		l_Manager.m_GameRules.m_TurnBased = false;
		UnitySerializer l_Out = new UnitySerializer();

		l_Manager.SaveGameState(l_Out);

		UnitySerializer l_In = new UnitySerializer(l_Out.ByteArray);
		Assert.Equal(42, l_In.DeserializeInt());
		Assert.Equal((int)GameConditions.GameModeType.Single_Story, l_In.DeserializeInt());
		l_In.DeserializeString();
		Assert.False(l_In.DeserializeBool());
	}

	[Fact]
	public void FrameClockRunsEachRequestOnItsFrame()
	{
		EngineHost.Reset();
		new GameObject("Frames").AddComponent<FrameManager>();
		RecordingRequest l_Request = new RecordingRequest();
		FrameManager.FrameCallbacksData l_Data = new FrameManager.FrameCallbacksData();
		l_Data.AddRequestExecutor(l_Request);
		FrameManager.InitializeTimer(0, 10, 100, 99);
		FrameManager.FrameCallbackList[13] = l_Data;

		EngineHost.RunFrames(17);
		Assert.Empty(l_Request.m_RunAt);
		EngineHost.RunFrames(60);

		Assert.Equal(new[] { 13 }, l_Request.m_RunAt);
		Assert.True(FrameManager.FrameCounter >= 17);
	}

	[Fact]
	public void FrameClockWrapsAtItsCap()
	{
		EngineHost.Reset();
		new GameObject("Frames").AddComponent<FrameManager>();
		FrameManager.InitializeTimer(0, 98, 100, 99);

		EngineHost.RunFrames(25);

		Assert.Equal(2, FrameManager.FrameCounter);
	}
}
