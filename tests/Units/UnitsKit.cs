using UnityEngine;

/// <summary>The start's unit prefabs spawned as a spawner spawns them.</summary>
internal static class UnitsKit
{
	/// <summary>
	/// A unit of the start's unit prefab a_Index (MatchPrefabs.m_Units: 0 human warrior, 1 lizard warrior, 2 lizard
	/// worker) for a player (1-based) at a world point of the running match, started as a barracks' Spawner.Spawn starts it.
	/// </summary>
	internal static UnitAI Spawn(int a_Index, int a_PlayerID, Vector3 a_At)
	{
		GameObject l_Object = Object.Instantiate(MatchPrefabs.m_Units[a_Index].gameObject, a_At, Quaternion.identity);
		UnitAI l_Unit = l_Object.GetComponent<UnitAI>();
		l_Object.GetComponent<Hitpoints>().PlayerID = l_Unit.m_PlayerID = a_PlayerID;
		l_Unit.m_CurrentPoint = EnvironmentHelper.ConvertWorldPointToMatrix(a_At);
		l_Object.GetComponent<TowerNode_Building>().m_TowerID = GameManager.Instance.GetTrackedID(true);
		l_Unit.Initialize(true);
		return l_Unit;
	}
}
