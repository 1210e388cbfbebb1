using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Special shots: the cluster shot splitting at its peak into a spread of bomblets; a landmine going off.</summary>
public class ShotTests
{
	/// <summary>A hotseat match over flat ground at height 0 (a 200 by 200 map) with a statistics manager.</summary>
	private static GameManager FlatMatch()
	{
		GameManager l_Game = GameDMatch.Make(false);
		new GameObject("Statistics").AddComponent<GameStatisticsManager>();
		EnvironmentHelper.m_WorldBounds = new Rect(-100f, -100f, 200f, 200f);
		GameObject l_EnvironmentObject = new GameObject("Environment");
		l_EnvironmentObject.SetActive(false);
		EnvironmentManager l_Environment = EnvironmentManager.m_Instance = l_EnvironmentObject.AddComponent<EnvironmentManager>();
		UnitsKit.FlatTerrain(l_Environment);
		return l_Game;
	}

	[Fact]
	public void ClusterShotSplitsAtItsPeakIntoASpreadOfBomblets()
	{
		GameManager l_Game = FlatMatch();
		GameObject l_Bomblet = EngineHost.CreatePrefab("Bomblet");
		l_Bomblet.AddComponent<Projectile>();
		l_Bomblet.AddComponent<Projectile_Base>().m_ShakeOnLand = false;
		GameObject l_Object = new GameObject("Cluster");
		l_Object.SetActive(false);
		Projectile l_Shot = l_Object.AddComponent<Projectile>();
		l_Shot.m_OwnerID = 1;
		l_Shot.m_Creator = GameDMatch.Tower(l_Game, 1, new Vector3(0f, 0f, -2f));
		ClusterEffect l_Cluster = l_Object.AddComponent<ClusterEffect>();
		l_Cluster.m_ClusterChild = l_Bomblet;
		l_Cluster.m_NumberOfClusters = 3;
		l_Cluster.m_ShakeOnLand = false;
		l_Cluster.m_ClusterChildDamage = 0.5f;
		l_Cluster.m_PreClusterSplitGO = new GameObject("Whole");
		l_Cluster.m_PostClusterSplitGO = new GameObject("Split");
		l_Cluster.m_PostClusterSplitGO.SetActive(false);
		l_Object.SetActive(true);
		EngineHost.RunFrame();
		List<Vector3> l_Landings = new List<Vector3>();

		l_Shot.CalculateFlightArcFromTarget(40f, 20f, false, new Vector3(0f, 3f, 0f), new Vector3(0f, 0f, 12f), "shot-1");
		Assert.True(l_Shot.FireShot());
		Assert.True(EngineHost.RunUntil(() => l_Cluster.m_PostClusterSplitGO.activeSelf, 600));
		List<Projectile_Base> l_Children = new List<Projectile_Base>();
		foreach (Projectile_Base l_Child in Object.FindObjectsOfType<Projectile_Base>())
		{
			if (l_Child.m_ClusterParent == l_Cluster)
			{
				l_Children.Add(l_Child);
				l_Child.GetComponent<Projectile>().ProjectileFinishedFlight += (a_Position, a_Success, a_Rotation, a_ShotID) => l_Landings.Add(a_Position);
			}
		}
		Assert.True(EngineHost.RunUntil(() => l_Landings.Count == 3, 900));

		Assert.Equal(3, l_Children.Count);
		Assert.All(l_Children, a_Child => Assert.Equal(0.5f, a_Child.m_Damage));
		Assert.False(l_Cluster.m_PreClusterSplitGO.activeSelf);
		Assert.True(l_Landings[0].x > 0.5f);
		Assert.True(l_Landings[1].x < -0.5f);
		Assert.True(Mathf.Abs(l_Landings[2].x) > Mathf.Abs(l_Landings[0].x));
	}

	/// <summary>A tower of a player with 10 of 10 HP at a place (GameDMatch.Tower).</summary>
	private static TowerNode_Building Target(GameManager a_Game, int a_PlayerID, Vector3 a_Position)
	{
		TowerNode_Building l_Tower = GameDMatch.Tower(a_Game, a_PlayerID, a_Position);
		l_Tower.m_HitPoints.m_MaximumHP = l_Tower.m_HitPoints.m_CurrentHP = 10f;
		return l_Tower;
	}

	[Fact]
	public void LandmineWaitsForAnEnemyInTriggerRangeThenBlastsEverythingInItsRadius()
	{
		GameManager l_Game = UnitsKit.Match(false);
		TowerNode_Building l_Mine = UnitsKit.Building(l_Game, 1, Vector3.zero);
		l_Mine.gameObject.AddComponent<LandmineBehaviour>().m_ExplodePrefab = EngineHost.CreatePrefab("Blast");
		l_Mine.gameObject.SetActive(true);
		TowerNode_Building l_Own = Target(l_Game, 1, new Vector3(0f, 0f, 2f));
		TowerNode_Building l_Edge = Target(l_Game, 2, new Vector3(0f, 0f, -3.9f));
		TowerNode_Building l_Outside = Target(l_Game, 2, new Vector3(0f, 0f, -4.1f));

		EngineHost.RunFrames(60);
		bool l_Waiting = l_Mine != null;
		TowerNode_Building l_Intruder = Target(l_Game, 2, new Vector3(2.9f, 0f, 0f));
		EngineHost.RunFrames(30);

		Assert.True(l_Waiting);
		Assert.True(l_Mine == null);
		Assert.Equal(7f, l_Intruder.m_HitPoints.m_CurrentHP);
		Assert.Equal(7f, l_Own.m_HitPoints.m_CurrentHP);
		Assert.Equal(7f, l_Edge.m_HitPoints.m_CurrentHP);
		Assert.Equal(10f, l_Outside.m_HitPoints.m_CurrentHP);
		Assert.Equal(0, l_Intruder.m_HitPoints.m_LastAttackerID);
	}
}
