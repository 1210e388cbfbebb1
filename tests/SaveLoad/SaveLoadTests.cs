/*
 * Starts a local match, changes its state, saves it with SaveGameState, loads it back through
 * SaveLoadKit.Load, and checks that the state returns. Towers turns the towers into strings, so
 * the lists before and after can be compared in one assert. Several tests go through two cycles,
 * or run frames after the load, to check that loaded objects behave as they do in play.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>A running local match saved through SaveLoadManager.SaveGameState and rebuilt through its LoadGameState.</summary>
public class SaveLoadTests
{
	/// <summary>Each tower of the match as type, ID, owner, hit points and ground position (in tenths: a rebuilt tower shakes a little as it grows).</summary>
	static List<string> Towers(GameManager a_Manager)
	{
		// Rounding tenths hides small shakes: x = -19.96 gives RoundToInt(-199.6) = -200, and so
		// does -20.01.
		return a_Manager.m_TowerList.ConvertAll(t => t.m_eTechType + " " + t.m_TowerID + " " + t.m_HitPoints.PlayerID + " " + t.m_HitPoints.m_CurrentHP + " " + Mathf.RoundToInt(t.transform.position.x * 10f) + " " + Mathf.RoundToInt(t.transform.position.z * 10f));
	}

	[Fact]
	public void AHotseatMatchSavedMidShotLoadsBackItsPlayersTowersLinkCameraAndShot()
	{
		GameManager l_Manager = MatchScene.Start(true);
		l_Manager.m_PlayerList[0].m_GoldCount = 1;
		// Each player fires in turn. The third shot is fired 20 frames before the save, so it is
		// saved while still in the air.
		MatchScene.FireAt(l_Manager, l_Manager.m_PlayerList[0], 2, new Vector3(-20f, 0f, 15f));
		Assert.True(MatchScene.RunToTurn(l_Manager, 2));
		MatchScene.FireAt(l_Manager, l_Manager.m_PlayerList[1], 0, MatchScene.SPAWNS[0]);
		Assert.True(MatchScene.RunToTurn(l_Manager, 1));
		MatchScene.FireAt(l_Manager, l_Manager.m_PlayerList[0], 0, MatchScene.SPAWNS[1]);
		EngineHost.RunFrames(20);
		// Puts the camera at (3, 0, -4) with yaw 30, values that are checked after the load.
		ScreenManager.m_Instance.m_Screens[0].m_LocalCamera.LoadSettings(new Vector3(3f, 0f, -4f), 20f, 30f);
		// The barracks' warrior, spawned as the player's turn began.
		UnitAI l_Soldier = (UnitAI)Assert.Single(l_Manager.m_PlayerList[0].m_UnitList.Values);
		// An odd hit point value shows that the saved value comes back, not a fresh full one.
		l_Soldier.TowerNode_Building.m_HitPoints.m_CurrentHP = 0.5f;
		Vector3 l_SoldierAt = l_Soldier.transform.position;
		string l_SoldierID = l_Soldier.TowerNode_Building.m_TowerID;
		List<string> l_Towers = Towers(l_Manager);
		Assert.Equal(3, l_Towers.Count);

		// Everything set up above has to be in place before this save.
		SaveLoadManager.Instance.SaveGameState();
		Assert.True(SaveLoadKit.Load(l_Manager));

		Assert.Equal(MatchScene.MAP, JALVIBEXApplication.loadedLevelName);
		// Names, races and colours come back in the players' original order.
		Assert.Equal(new[] { "Player 1", "Player 2" }, l_Manager.m_PlayerList.ConvertAll(p => p.m_PlayerName));
		Assert.Equal(new[] { Race.RaceType.Human, Race.RaceType.Lizardmen }, l_Manager.m_PlayerList.ConvertAll(p => p.m_Race.m_PlayerRace));
		Assert.Equal(new[] { 1, 2 }, l_Manager.m_PlayerList.ConvertAll(p => p.m_PlayerColor));
		Assert.Equal(l_Towers, Towers(l_Manager));
		TowerNode_Building l_Keep = l_Manager.m_PlayerList[0].m_Towers[0];
		Assert.Same(l_Manager.m_PlayerList[0].m_Towers[1], Assert.Single(l_Keep.m_LinkedChildrenTowers));
		// Cows are left out. The loaded soldier is a new object, placed at the old ground point
		// with y = 0 and carrying the old ID and hit points.
		UnitAI l_Unit = Assert.Single(l_Manager.m_UnitList, a_Unit => !(a_Unit is CowAI));
		Assert.NotSame(l_Soldier, l_Unit);
		Assert.Equal(new Vector3(l_SoldierAt.x, 0f, l_SoldierAt.z), l_Unit.transform.position);
		Assert.Equal(0.5f, l_Unit.TowerNode_Building.m_HitPoints.m_CurrentHP);
		Assert.Equal(l_SoldierID, l_Unit.TowerNode_Building.m_TowerID);
		Assert.Contains(l_Unit.transform, l_Manager.m_PlayerList[0].m_UnitList.Keys);
		// The keep is stunned after the load, but its linked tower is not.
		Assert.True(l_Keep.isStunned);
		Assert.False(l_Manager.m_PlayerList[0].m_Towers[1].isStunned);
		Assert.Contains(MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetKeyboardMouseController(), l_Manager.m_PlayerList[0].m_ControllerList);
		CameraControl l_Camera = ScreenManager.m_Instance.m_Screens[0].m_LocalCamera;
		Assert.Equal(new Vector3(3f, 0f, -4f), l_Camera.transform.position);
		Assert.Equal(30f, l_Camera.transform.eulerAngles.y, 3);

		Hitpoints l_Target = l_Manager.m_PlayerList[1].m_Towers[0].m_HitPoints;
		// The saved shot flies on and lands after the load, taking exactly one DAMAGE off a target
		// that started at 10.
		Assert.True(EngineHost.RunUntil(() => l_Target.m_CurrentHP < 10f, 300));
		Assert.Equal(10f - MatchScene.DAMAGE, l_Target.m_CurrentHP);
		// The match is still running 180 frames later, so landing the loaded shot did not end or
		// stall it.
		EngineHost.RunFrames(180);
		Assert.Equal(GameManager.GameState.Running, l_Manager.m_CurrentState);
	}

	[Fact]
	public void ASplitScreenMatchLoadsBackEachPlayersOwnControllersAndEachScreensCamera()
	{
		GameManager l_Manager = MatchScene.Start(false, GameConditions.GameModeType.Local_Splitscreen);
		ControllerManager l_Pads = MonoBehaviourSingletonPersistent<ControllerManager>.Instance;
		// The second player is given a different pad, and screen 1's camera gets a different pose,
		// so each value can be told apart after the load.
		l_Manager.m_PlayerList[1].m_ControllerList = new List<Controller> { l_Pads.GetXboxController(2) };
		ScreenManager.m_Instance.m_Screens[1].m_LocalCamera.LoadSettings(new Vector3(10f, 0f, 5f), 20f, 90f);

		SaveLoadManager.Instance.SaveGameState();
		Assert.True(SaveLoadKit.Load(l_Manager));

		Assert.Equal(new Controller[] { l_Pads.GetKeyboardMouseController() }, l_Manager.m_PlayerList[0].m_ControllerList);
		Assert.Equal(new Controller[] { l_Pads.GetXboxController(2) }, l_Manager.m_PlayerList[1].m_ControllerList);
		Assert.Equal(2, ScreenManager.m_Instance.m_Screens.Count);
		Assert.Same(l_Manager.m_PlayerList[1], ScreenManager.m_Instance.m_Screens[1].m_Player);
		Assert.Equal(new Controller[] { l_Pads.GetXboxController(2) }, ScreenManager.m_Instance.m_Screens[1].m_Controllers);
		Assert.Equal(new Vector3(10f, 0f, 5f), ScreenManager.m_Instance.m_Screens[1].m_LocalCamera.transform.position);
		Assert.Equal(90f, ScreenManager.m_Instance.m_Screens[1].m_LocalCamera.transform.eulerAngles.y, 3);
		// Screen 0's camera is not at x = 10, so screen 1's camera was not applied to both
		// screens.
		Assert.NotEqual(10f, ScreenManager.m_Instance.m_Screens[0].m_LocalCamera.transform.position.x);
	}

	[Fact]
	public void ASaveTakenWhileAWallLinkFallsWritesOnlyItsAnchoredPiecesAndLoadsBackWithTheLinkFallingAsInPlay()
	{
		GameManager l_Manager = MatchScene.Start(true);
		MatchScene.FireAt(l_Manager, l_Manager.m_PlayerList[0], 1, new Vector3(-20f, 0f, 15f));
		Assert.True(MatchScene.RunToTurn(l_Manager, 2));
		SaveLoadManager.Instance.SaveGameState();
		Assert.True(SaveLoadKit.Load(l_Manager));
		EngineHost.RunFrames(200);
		// Picks the middle piece of the wall: a root DropWallManager with a previous node and
		// another DropWallManager after it.
		DropWallManager l_Middle = System.Array.Find(Object.FindObjectsOfType<DropWallManager>(), w => w.transform.parent == null && w.m_Prev != null && w.m_NextNodes[0] is DropWallManager);
		l_Middle.DestroySelf(null);
		EngineHost.RunFrames(2);
		// Two objects are being destroyed, and only one of them can be serialized, so the save
		// writes just that one.
		Assert.Equal(2, TowerNode_Building.m_ThingsBeingDestroyed.Count);
		Assert.Single(TowerNode_Building.m_ThingsBeingDestroyed, d => d.CanSerialize());
		List<string> l_Towers = Towers(l_Manager);

		SaveLoadManager.Instance.SaveGameState();
		Assert.True(SaveLoadKit.Load(l_Manager));
		EngineHost.RunFrames(200);

		// As in play, the falling link takes the tower at its far end with it.
		Assert.Equal(l_Towers.GetRange(0, 2), Towers(l_Manager));
		// No wall pieces are left once the link has fallen.
		Assert.Empty(Object.FindObjectsOfType<DropWallManager>());
		Assert.Equal(GameManager.GameState.Running, l_Manager.m_CurrentState);
	}

	[Fact]
	public void AnUnlinkedKeepsSleepingAIShotStaysAsleepAfterALoad()
	{
		GameManager l_Manager = MatchScene.Start(true);
		// Puts the second player's first AI shot to sleep before the save.
		l_Manager.m_PlayerList[1].m_Towers[0].m_TowerNodeFlinger.m_AIShots[0].Active = false;

		SaveLoadManager.Instance.SaveGameState();
		Assert.True(SaveLoadKit.Load(l_Manager));

		// There is still exactly one AI shot after the load, and it is still inactive.
		Assert.False(Assert.Single(l_Manager.m_PlayerList[1].m_Towers[0].m_TowerNodeFlinger.m_AIShots).Active);
	}

	[Fact]
	public void ABuffZoneComesBackOnceThroughTwoSavesAndLoads()
	{
		GameManager l_Manager = MatchScene.Start(true);
		// Fires the buff tower close to the first spawn, 6 units off in x and z.
		Assert.True(MatchKeys.FireAt(l_Manager.m_PlayerList[0], MatchTowers.BUFF, MatchScene.SPAWNS[0] + new Vector3(6f, 0f, 6f)));
		Assert.True(MatchScene.RunToTurn(l_Manager, 2));
		Vector3 l_At = Assert.Single(l_Manager.m_BuffNodes).transform.position;

		SaveLoadManager.Instance.SaveGameState();
		Assert.True(SaveLoadKit.Load(l_Manager));
		// A second cycle catches a buff node written twice or left behind by the first load.
		SaveLoadManager.Instance.SaveGameState();
		Assert.True(SaveLoadKit.Load(l_Manager));

		// There is exactly one buff node in the scene. The manager's list and the keep's flinger
		// both point to it, and it sits at the old x and z to 3 places.
		BaseBuffNode l_Loaded = Assert.Single(Object.FindObjectsOfType<BaseBuffNode>());
		Assert.Same(l_Loaded, Assert.Single(l_Manager.m_BuffNodes));
		Assert.Equal(l_At.x, l_Loaded.transform.position.x, 3);
		Assert.Equal(l_At.z, l_Loaded.transform.position.z, 3);
		Assert.Same(l_Loaded, l_Manager.m_PlayerList[0].m_Towers[0].m_TowerNodeFlinger.AttachedBuffNode);
	}

	[Fact]
	public void AnAirshipInFlightComesBackAfterALoad()
	{
		GameManager l_Manager = MatchScene.Start(true);
		Player l_Player = l_Manager.m_PlayerList[0];
		Assert.True(MatchKeys.FireAt(l_Player, MatchKeys.Icon(l_Player, TowerType.eHuman_Unit_Airship), new Vector3(-20f, 0f, 12f)));
		Assert.True(MatchScene.RunToTurn(l_Manager, 2));
		// The airship is in flight at the save.
		Assert.Single(l_Manager.m_FlyingList);

		SaveLoadManager.Instance.SaveGameState();
		Assert.True(SaveLoadKit.Load(l_Manager));

		FlyerBehaviour l_Flyer = Assert.Single(l_Manager.m_FlyingList);
		// The loaded flyer is an airship again.
		Assert.Equal(TowerType.eHuman_Unit_Airship, l_Flyer.TN_Building.m_eTechType);
	}
}
