using System.Collections.Generic;
using UnityEngine;

/// <summary>Warriors spawned by the game's barracks spawner in a running real-time match on the start's map, and the map's cows.</summary>
internal static class UnitsKit
{
	/// <summary>The keep's barracks builder shot (its icon, MatchPrefabs).</summary>
	const int BARRACKS = 2;

	/// <summary>
	/// A warrior of a player (1-based), spawned by the spawner of the player's barracks and set down at a world point
	/// a_At. The first call raises each player's barracks behind their keep with the keep's barracks builder shot, its
	/// own timed spawns held back.
	/// </summary>
	internal static UnitAI Spawn(int a_PlayerID, Vector3 a_At)
	{
		List<Player> l_Players = GameManager.Instance.m_PlayerList;
		if (Barracks(l_Players[a_PlayerID - 1]) == null)
		{
			foreach (Player l_Owner in l_Players)
			{
				l_Owner.m_GoldCount = 1;
				MatchScene.FireAt(GameManager.Instance, l_Owner, BARRACKS, new Vector3(l_Owner.m_Towers[0].transform.position.x * 1.6f, 0f, 10f));
			}
			Xunit.Assert.True(EngineHost.RunUntil(() => l_Players.TrueForAll(a_Owner => Barracks(a_Owner) != null && Ready(Barracks(a_Owner).GetComponent<TowerNode_Building>())), 600));
			l_Players.ForEach(a_Owner => Barracks(a_Owner).m_RealTimeSpawnCooldown = float.MaxValue);
		}
		Player l_Player = l_Players[a_PlayerID - 1];
		UnitSpawner l_Barracks = Barracks(l_Player);
		List<Transform> l_Before = new List<Transform>(l_Player.m_UnitList.Keys);
		l_Barracks.Spawn(string.Empty);
		foreach (KeyValuePair<Transform, IMoveable> l_Unit in l_Player.m_UnitList)
		{
			if (!l_Before.Contains(l_Unit.Key))
			{
				l_Unit.Key.position = a_At;
				((UnitAI)l_Unit.Value).m_CurrentPoint = EnvironmentHelper.ConvertWorldPointToMatrix(a_At);
				return (UnitAI)l_Unit.Value;
			}
		}
		return null;
	}

	/// <summary>
	/// The map's cow a_Index (a neutral ground unit), its walk and the step under way stopped, held at a_At.
	/// </summary>
	internal static Hitpoints Cow(int a_Index, Vector3 a_At)
	{
		CowAI l_Cow = GameManager.Instance.m_CowList[a_Index];
		l_Cow.enabled = false;
		l_Cow.StopAllCoroutines();
		Object.DestroyImmediate(l_Cow.GetComponent<TweenPosition>());
		l_Cow.transform.position = a_At;
		return l_Cow.GetComponent<Hitpoints>();
	}

	/// <summary>Whether the building is in place for its spawner (landed, or placed without the landing check) and not stunned.</summary>
	static bool Ready(TowerNode_Building a_Building)
	{
		return (a_Building.m_LandedSafely || a_Building.m_SkipSafeLandingCheck) && !a_Building.isStunned;
	}

	/// <summary>The spawner of the player's first barracks, or null.</summary>
	static UnitSpawner Barracks(Player a_Player)
	{
		foreach (TowerNode_Building l_Tower in a_Player.m_Towers)
		{
			if (l_Tower != null && l_Tower.GetComponent<UnitSpawner>() != null)
			{
				return l_Tower.GetComponent<UnitSpawner>();
			}
		}
		return null;
	}
}
