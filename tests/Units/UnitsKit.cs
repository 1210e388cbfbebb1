using UnityEngine;

/// <summary>Terrain reading set for the older component tests, and the start's unit prefabs spawned as a spawner spawns them.</summary>
internal static class UnitsKit
{
	/// <summary>A 64x64 collision map and flat height maps (every height 15/35) on the environment.</summary>
	internal static void FlatTerrain(EnvironmentManager a_Environment)
	{
		a_Environment.m_CollisionMap = new Texture2D(64, 64);
		a_Environment.m_HeightMapData = new float[64, 64];
		a_Environment.m_TowerHeightMapData = new float[64, 64];
		for (int x = 0; x < 64; x++)
		{
			for (int y = 0; y < 64; y++)
			{
				a_Environment.m_HeightMapData[x, y] = 15f / 35f;
			}
		}
	}

	/// <summary>An initialised environment over 100x100 world units and an open 256x256 pathing grid.</summary>
	internal static void OpenGrid()
	{
		EnvironmentHelper.m_WorldBounds = new Rect(-50f, -50f, 100f, 100f);
		GameObject l_EnvironmentObject = new GameObject("Environment");
		l_EnvironmentObject.SetActive(false);
		EnvironmentManager.m_Instance = l_EnvironmentObject.AddComponent<EnvironmentManager>();
		GameDKit.Set(EnvironmentManager.m_Instance, "m_IsInitialised", true);
		byte[,] l_Grid = new byte[256, 256];
		for (int x = 0; x < 256; x++)
		{
			for (int y = 0; y < 256; y++)
			{
				l_Grid[x, y] = 1;
			}
		}
		new GameObject("Pathing").AddComponent<PathingManager>().Initialize(l_Grid);
	}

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
