/*
 * Exercises the kept GameManager's pause, tracked-ID pool and save order, and the static
 * FrameManager clock. RecordingRequest notes FrameCounter each time the clock runs it, so the
 * frame test can see both whether and when a queued request ran. Each match test boots its own
 * scene. The frame tests boot the menu with MenuKit before initialising the timer.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Match plumbing in the start's kept GameManager, the pause, and the server frame clock (the start's kept FrameManager).</summary>
public class MatchFlowTests
{
	/// <summary>Records when the frame clock runs it.</summary>
	class RecordingRequest : IRequestExecutor
	{
		public List<int> m_RunAt = new List<int>();

		public void ExecuteRequest()
		{
			// Reads the static counter at the moment of execution.
			m_RunAt.Add(FrameManager.FrameCounter);
		}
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
		// 30 frames add 0.5 s, so each engine frame steps 1/60 s, while the 30 paused frames added
		// none.
		Assert.Equal(l_Before + 0.5f, Time.time, 3);
	}

	[Fact]
	public void TrackedIdsAreUniqueRecycledOnceAndResetByALoadedGame()
	{
		GameManager l_Manager = MatchScene.Boot(true, GameConditions.GameModeType.Local_Hotseat);

		string l_First = l_Manager.GetTrackedID();
		string l_Second = l_Manager.GetTrackedID();
		l_Manager.RecycleTrackedID(l_First);
		// Recycling l_First twice and an empty ID must queue l_First once; l_Fresh differing from
		// l_First shows no second copy came back.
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
		// After LoadGameState(0) the first ID issued is l_First again, ahead of the recycled
		// l_Second.
		Assert.Equal(l_First, l_Manager.GetTrackedID());
	}

	[Fact]
	public void GameStateSavesInTheOrderTheLoaderReads()
	{
		GameManager l_Manager = MatchScene.Boot(true, GameConditions.GameModeType.Single_Story);
		l_Manager.LoadGameState(41);
		l_Manager.GetTrackedID();
		l_Manager.m_GameRules.m_TurnBased = false;
		UnitySerializer l_Out = new UnitySerializer();

		l_Manager.SaveGameState(l_Out);

		UnitySerializer l_In = new UnitySerializer(l_Out.ByteArray);
		// The counter was loaded as 41 and one ID was issued, so 42 is saved first; the string
		// after the mode is skipped to reach the turn-based flag.
		Assert.Equal(42, l_In.DeserializeInt());
		Assert.Equal((int)GameConditions.GameModeType.Single_Story, l_In.DeserializeInt());
		l_In.DeserializeString();
		Assert.False(l_In.DeserializeBool());
	}

	[Fact]
	public void FrameClockRunsEachRequestOnItsFrame()
	{
		MenuKit.Boot(new List<string>());
		RecordingRequest l_Request = new RecordingRequest();
		FrameManager.FrameCallbacksData l_Data = new FrameManager.FrameCallbacksData();
		l_Data.AddRequestExecutor(l_Request);
		FrameManager.InitializeTimer(0, 10, 100, 99);
		// Slot 13 of the callback list holds the request, which must run once, on frame 13.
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
		MenuKit.Boot(new List<string>());
		FrameManager.InitializeTimer(0, 98, 100, 99);

		EngineHost.RunFrames(25);

		// With these timer arguments, 25 engine frames carry the counter past its cap and round to
		// 2.
		Assert.Equal(2, FrameManager.FrameCounter);
	}
}
