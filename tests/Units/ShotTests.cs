/*
 * Builds special shots by hand on MP_1 in split-screen mode. The cluster test puts a Projectile
 * with a ClusterEffect on an inactive object, fires it along a computed arc, and follows the split
 * and its bomblets' landings. The landmine test puts a mine on a disabled building, lets it idle,
 * then drops an enemy unit beside it and checks what the blast removed and damaged.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Special shots on MP_1: the cluster shot splitting at its peak into a spread of bomblets; a landmine going off.</summary>
public class ShotTests
{
	[Fact]
	public void ClusterShotSplitsAtItsPeakIntoASpreadOfBomblets()
	{
		GameManager l_Game = MatchScene.Start(false, GameConditions.GameModeType.Local_Splitscreen);
		GameObject l_Object = new GameObject("Cluster");
		// Inactive while its parts are set; in Unity a component's Awake and OnEnable wait for
		// activation, so they run with the fields already filled.
		l_Object.SetActive(false);
		Projectile l_Shot = l_Object.AddComponent<Projectile>();
		l_Shot.m_OwnerID = 1;
		l_Shot.m_Creator = l_Game.m_PlayerList[0].m_Towers[0];
		ClusterEffect l_Cluster = l_Object.AddComponent<ClusterEffect>();
		// Each bomblet copies the first thing the creator's flinger throws.
		l_Cluster.m_ClusterChild = l_Shot.m_Creator.m_TowerNodeFlinger.m_ThingsToFling[0].gameObject;
		l_Cluster.m_NumberOfClusters = 3;
		l_Cluster.m_ShakeOnLand = false;
		l_Cluster.m_ClusterChildDamage = 0.5f;
		l_Cluster.m_PreClusterSplitGO = new GameObject("Whole");
		l_Cluster.m_PostClusterSplitGO = new GameObject("Split");
		l_Cluster.m_PostClusterSplitGO.SetActive(false);
		l_Object.SetActive(true);
		EngineHost.RunFrame();
		List<Vector3> l_Landings = new List<Vector3>();

		// The arc runs from (0, 3, 0) to (0, 0, 12) along +z only, so any x in a landing comes
		// from the split's spread.
		l_Shot.CalculateFlightArcFromTarget(40f, 20f, false, new Vector3(0f, 3f, 0f), new Vector3(0f, 0f, 12f), "shot-1");
		Assert.True(l_Shot.FireShot());
		Assert.True(EngineHost.RunUntil(() => l_Cluster.m_PostClusterSplitGO.activeSelf, 600));
		List<Projectile_Base> l_Children = new List<Projectile_Base>();
		// Children are found by their cluster parent. Each gets a handler that records its landing
		// position in the order they land.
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
		// In landing order: the first bomblet lands on +x, the second on -x, and the third further
		// sideways than the first.
		Assert.True(l_Landings[0].x > 0.5f);
		Assert.True(l_Landings[1].x < -0.5f);
		Assert.True(Mathf.Abs(l_Landings[2].x) > Mathf.Abs(l_Landings[0].x));
	}

	[Fact]
	public void LandmineWaitsForAnEnemyInTriggerRangeThenBlastsEverythingInItsRadius()
	{
		GameManager l_Game = MatchScene.Start(false, GameConditions.GameModeType.Local_Splitscreen);
		Hitpoints l_Own = l_Game.m_PlayerList[0].m_Towers[0].m_HitPoints;
		Hitpoints l_Far = l_Game.m_PlayerList[1].m_Towers[0].m_HitPoints;
		GameObject l_Mine = new GameObject("Mine");
		l_Mine.SetActive(false);
		// The mine sits 2 to +x of player 1's keep and belongs to player 1. Its building part
		// stays disabled, and only its hit points are linked.
		l_Mine.transform.position = l_Own.transform.position + new Vector3(2f, 0f, 0f);
		Hitpoints l_Health = l_Mine.AddComponent<Hitpoints>();
		l_Health.PlayerID = 1;
		l_Health.m_NoHealthPlate = true;
		l_Mine.AddComponent<TowerNode_Building>().m_HitPoints = l_Health;
		l_Mine.GetComponent<TowerNode_Building>().enabled = false;
		l_Mine.AddComponent<LandmineBehaviour>().m_ExplodePrefab = EngineHost.CreatePrefab("Blast");
		l_Mine.SetActive(true);

		EngineHost.RunFrames(60);
		// Unity's == reports a destroyed object as null, so this records that the mine was still
		// there after 60 idle frames.
		bool l_Waiting = l_Mine != null;
		// The intruder belongs to player 2 and stands 2.9 from the mine.
		UnitAI l_Intruder = UnitsKit.Spawn(2, l_Mine.transform.position + new Vector3(2.9f, 0f, 0f));
		EngineHost.RunFrames(30);

		Assert.True(l_Waiting);
		Assert.True(l_Mine == null);
		Assert.True(l_Intruder == null);
		// The blast also takes 3 from player 1's own keep 2 away and records attacker 0. The far
		// keep keeps full hit points.
		Assert.Equal(MatchPrefabs.HITPOINTS - 3f, l_Own.m_CurrentHP);
		Assert.Equal(0, l_Own.m_LastAttackerID);
		Assert.Equal(MatchPrefabs.HITPOINTS, l_Far.m_CurrentHP);
	}
}
