using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Ground units: a remote unit walks the grid path the server syncs.</summary>
public class UnitTests
{
	/// <summary>A running match on an open 256x256 grid with one ground unit of player 1 at the centre tile.</summary>
	private static UnitAI MakeUnit(GameManager a_Game)
	{
		a_Game.m_CurrentState = GameManager.GameState.Running;
		UnitsKit.OpenGrid();

		GameObject l_Object = new GameObject("Warrior");
		l_Object.SetActive(false);
		Hitpoints l_Health = l_Object.AddComponent<Hitpoints>();
		l_Health.PlayerID = 1;
		l_Health.m_isGroundUnit = true;
		l_Health.m_NoHealthPlate = true;
		TowerNode_Building l_Body = l_Object.AddComponent<TowerNode_Building>();
		l_Body.m_HitPoints = l_Health;
		l_Body.m_SkipGrowingMeshes = true;
		// As the prefab holds them: the engine's serializer gives serialized arrays and Points an instance.
		l_Body.m_E3TempRenderersListOverride = new Renderer[0];
		UnitAI l_Unit = l_Object.AddComponent<UnitAI>();
		l_Unit.m_Animator = l_Object.AddComponent<UnitAnimator>();
		l_Unit.m_PlayerID = 1;
		l_Unit.m_CurrentPoint = new Point(0, 0);
		l_Body.m_TowerID = "W1";
		l_Object.SetActive(true);
		GameObject l_Keep = new GameObject("EnemyKeep");
		l_Keep.SetActive(false);
		TowerNode_Building l_KeepBody = l_Keep.AddComponent<TowerNode_Building>();
		l_KeepBody.m_HitPoints = l_Keep.AddComponent<Hitpoints>();
		l_KeepBody.m_HitPoints.PlayerID = 2;
		a_Game.RegisterNewTower(l_KeepBody, "K2");
		l_Unit.Initialize(false);
		EngineHost.RunFrames(40);
		return l_Unit;
	}

	[Fact]
	public void RemoteUnitFollowsThePathTheServerSyncs()
	{
		GameManager l_Game = GameDMatch.Make(true, GameConditions.GameModeType.Online_Skirmish);
		NetworkManager.m_UnitSyncingEnabled = true;
		UnitAI l_Unit = MakeUnit(l_Game);
		GameObject l_Net = new GameObject("Network");
		l_Net.SetActive(false);
		NetworkManager l_Router = l_Net.AddComponent<NetworkManager>();
		l_Router.InitializeNetworkCallbacks();
		List<Point> l_Path = new List<Point>();
		for (int i = 0; i <= 6; i++)
		{
			l_Path.Add(new Point(128, 128 + i));
		}
		string l_PathString = PathingManager.m_Instance.ConvertPathToPathString(l_Path);

		GameDKit.Set(l_Unit, "m_TargetPoint", new Point(128, 148));
		l_Unit.AddMovePoints(4);
		EngineHost.RunFrames(100);
		Point l_BeforeSync = l_Unit.m_CurrentPoint;
		l_Router.HandleInput(ServerRole.Game_Server, NetworkCodes.SYNC_UNIT.GenerateNetworkString("W1", 0, l_PathString, Vector3.zero, FrameManager.FrameCounter).ToString());
		l_Unit.AddMovePoints(4);
		EngineHost.RunFrames(300);

		Assert.Equal(new Point(128, 128), l_BeforeSync);
		Assert.Equal(new Point(128, 132), l_Unit.m_CurrentPoint);
	}
}
