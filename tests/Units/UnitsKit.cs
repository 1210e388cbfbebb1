using UnityEngine;

/// <summary>What a match scene holds for the unit tests: an open pathing grid and ground units, on top of GameDMatch.</summary>
internal static class UnitsKit
{
	/// <summary>A match (GameDMatch) in the Running state: initialised environment, open 256x256 grid, one player screen (camera, GUI, pips; kept inactive), match statistics.</summary>
	internal static GameManager Match(bool a_TurnBased)
	{
		GameManager l_Game = GameDMatch.Make(a_TurnBased);
		l_Game.m_CurrentState = GameManager.GameState.Running;
		OpenGrid();
		GameObject l_Screens = new GameObject("Screens");
		l_Screens.SetActive(false);
		ScreenManager.m_Instance = l_Screens.AddComponent<ScreenManager>();
		PlayerUIManager l_Screen = l_Screens.AddComponent<PlayerUIManager>();
		l_Screen.m_LocalCamera = l_Screens.AddComponent<CameraControl>();
		l_Screen.m_GUIScreen = l_Screens.AddComponent<GUIManager>();
		l_Screen.m_GUIScreen.m_PipManager = l_Screens.AddComponent<PipManager>();
		ScreenManager.m_Instance.m_Screens.Add(l_Screen);
		new GameObject("Statistics").AddComponent<GameStatisticsManager>();
		return l_Game;
	}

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

	/// <summary>The body of a ground unit of a player (1-based) at a grid cell, inactive: a prefab or a unit to finish.</summary>
	internal static GameObject Body(string a_Name, int a_PlayerID, Point a_Cell)
	{
		GameObject l_Object = new GameObject(a_Name);
		l_Object.SetActive(false);
		l_Object.transform.position = EnvironmentHelper.ConvertMatrixPointToWorldPoint(a_Cell);
		GameObject l_Model = new GameObject("Model");
		l_Model.transform.SetParent(l_Object.transform, false);
		l_Model.AddComponent<Animation>();
		Hitpoints l_Health = l_Object.AddComponent<Hitpoints>();
		l_Health.PlayerID = a_PlayerID;
		l_Health.m_isGroundUnit = true;
		l_Health.m_NoHealthPlate = true;
		l_Health.m_MaximumHP = 1f;
		l_Health.m_CurrentHP = 1f;
		TowerNode_Building l_Building = l_Object.AddComponent<TowerNode_Building>();
		l_Building.m_HitPoints = l_Health;
		l_Building.m_SkipGrowingMeshes = true;
		l_Building.m_E3TempRenderersListOverride = new Renderer[0];
		l_Object.AddComponent<UnitAnimator>().m_AttackAnimation = new string[0];
		return l_Object;
	}

	/// <summary>A live unit of type T (CombatAI, WorkerAI...) of a player at a grid cell, started as a spawner starts it.</summary>
	internal static T Unit<T>(string a_Name, int a_PlayerID, Point a_Cell) where T : UnitAI
	{
		GameObject l_Object = Body(a_Name, a_PlayerID, a_Cell);
		T l_Unit = l_Object.AddComponent<T>();
		l_Unit.m_Animator = l_Object.GetComponent<UnitAnimator>();
		l_Unit.m_PlayerID = a_PlayerID;
		l_Unit.m_CurrentPoint = a_Cell;
		l_Object.GetComponent<TowerNode_Building>().m_TowerID = a_Name;
		l_Object.SetActive(true);
		l_Unit.Initialize(false);
		return l_Unit;
	}

	/// <summary>A registered tower of a player (GameDMatch.Tower) whose path slots are the given cells.</summary>
	internal static TowerNode_Building Tower(GameManager a_Game, int a_PlayerID, params Point[] a_Slots)
	{
		TowerNode_Building l_Tower = GameDMatch.Tower(a_Game, a_PlayerID, EnvironmentHelper.ConvertMatrixPointToWorldPoint(a_Slots[0]));
		l_Tower.m_HitPoints.m_MaximumHP = 100f;
		l_Tower.m_SurroundingPathSlots.AddRange(a_Slots);
		return l_Tower;
	}

	/// <summary>A unit prefab of type T (its first child is the model), as a spawner's m_UnitToSpawn holds it.</summary>
	internal static GameObject Prefab<T>(string a_Name) where T : UnitAI
	{
		GameObject l_Prefab = EngineHost.CreatePrefab(a_Name);
		GameObject l_Model = new GameObject("Model");
		l_Model.transform.SetParent(l_Prefab.transform, false);
		l_Model.AddComponent<Animation>();
		Hitpoints l_Health = l_Prefab.AddComponent<Hitpoints>();
		l_Health.m_isGroundUnit = true;
		l_Health.m_NoHealthPlate = true;
		l_Health.m_MaximumHP = 1f;
		l_Health.m_CurrentHP = 1f;
		TowerNode_Building l_Building = l_Prefab.AddComponent<TowerNode_Building>();
		l_Building.m_HitPoints = l_Health;
		l_Building.m_SkipGrowingMeshes = true;
		UnitAnimator l_Animator = l_Prefab.AddComponent<UnitAnimator>();
		T l_Unit = l_Prefab.AddComponent<T>();
		l_Unit.m_Animator = l_Animator;
		l_Unit.m_CurrentPoint = new Point(0, 0);
		return l_Prefab;
	}

	/// <summary>
	/// A landed building of a player at a place, registered with the match, inactive for the caller to add its parts and
	/// activate. Its TowerNode_Building is disabled: it has landed and does not grow again.
	/// </summary>
	internal static TowerNode_Building Building(GameManager a_Game, int a_PlayerID, Vector3 a_Position)
	{
		GameObject l_Object = new GameObject("Building" + a_Game.m_TowerList.Count);
		l_Object.SetActive(false);
		l_Object.transform.position = a_Position;
		Hitpoints l_Health = l_Object.AddComponent<Hitpoints>();
		l_Health.PlayerID = a_PlayerID;
		l_Health.m_NoHealthPlate = true;
		l_Health.m_MaximumHP = l_Health.m_CurrentHP = 10f;
		TowerNode_Building l_Building = l_Object.AddComponent<TowerNode_Building>();
		l_Building.m_HitPoints = l_Health;
		l_Building.m_SkipSafeLandingCheck = true;
		l_Building.enabled = false;
		a_Game.m_TowerList.Add(l_Building);
		a_Game.m_PlayerList[a_PlayerID - 1].m_Towers.Add(l_Building);
		return l_Building;
	}

	/// <summary>A landed barracks (Building) with a spawner of type T (UnitSpawner, WorkerSpawner) whose path slots are the given cells.</summary>
	internal static T Spawner<T>(GameManager a_Game, int a_PlayerID, GameObject a_UnitPrefab, params Point[] a_Slots) where T : Spawner
	{
		TowerNode_Building l_Building = Building(a_Game, a_PlayerID, EnvironmentHelper.ConvertMatrixPointToWorldPoint(a_Slots[0]));
		l_Building.m_eTechType = TowerType.eHuman_Building_Barracks;
		l_Building.m_SurroundingPathSlots.AddRange(a_Slots);
		T l_Spawner = l_Building.gameObject.AddComponent<T>();
		l_Spawner.m_UnitToSpawn = a_UnitPrefab;
		l_Building.gameObject.SetActive(true);
		return l_Spawner;
	}
}
