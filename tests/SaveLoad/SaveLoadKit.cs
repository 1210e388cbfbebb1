using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>A match on the map scene with the save manager the game keeps across loads, and the map's wall pool that a rebuilt tower link draws from.</summary>
internal static class SaveLoadKit
{
	/// <summary>
	/// Starts a local match as MatchScene.Start does, with the wall pool added to each load of the map; then the save
	/// manager, holding the map's keep and builder-tower prefabs (each given its race, which picks its wall pieces), the
	/// shot and a soldier as its inspector lists.
	/// </summary>
	internal static GameManager Start(bool a_TurnBased, GameConditions.GameModeType a_Mode, out SaveLoadManager a_Saves)
	{
		SaveLoadManager.m_LoadingGame = false;
		GameManager l_Manager = MatchScene.Boot(a_TurnBased, a_Mode);
		SceneManager.sceneLoaded += (a_Scene, a_LoadMode) =>
		{
			if (a_Scene.name == MatchScene.MAP)
			{
				WallPool();
			}
		};
		EngineHost.RunFrame();
		l_Manager.StartGame(MatchScene.MAP, MatchScene.MISSION, MatchScene.Players());
		EngineHost.RunUntil(() => l_Manager.m_CurrentState == GameManager.GameState.Running, 2000);
		EngineHost.RunFrames(200);
		a_Saves = new GameObject("Saves").AddComponent<SaveLoadManager>();
		Waypoint l_Spawn = Object.FindObjectOfType<Waypoint>();
		TowerNode_Flinger l_Human = l_Spawn.m_HumanMainBasePrefab.GetComponent<TowerNode_Flinger>();
		TowerNode_Flinger l_Lizard = l_Spawn.m_LizardMainBasePrefab.GetComponent<TowerNode_Flinger>();
		TowerNode_Building[] l_Towers = { l_Human.ThisBuilding, l_Human.m_ThingsToFling[1].m_BuilderEffect.m_TowerToBuildPrefab, l_Lizard.ThisBuilding, l_Lizard.m_ThingsToFling[1].m_BuilderEffect.m_TowerToBuildPrefab };
		for (int i = 0; i < l_Towers.Length; i++)
		{
			l_Towers[i].m_RaceType = i < 2 ? Race.RaceType.Human : Race.RaceType.Lizardmen;
		}
		GameDKit.Set(a_Saves, "m_TowerList", l_Towers);
		GameDKit.Set(a_Saves, "m_ProjectileList", new Projectile[] { l_Human.m_ThingsToFling[0] });
		GameDKit.Set(a_Saves, "m_UnitList", new UnitAI[] { UnitsKit.Prefab<CombatAI>("Soldier").GetComponent<UnitAI>() });
		return l_Manager;
	}

	/// <summary>Loads the save through the manager's entry point and runs frames until the match runs again and the game manager has finished setting it up.</summary>
	internal static bool Load(GameManager a_Manager, SaveLoadManager a_Saves)
	{
		a_Saves.LoadGameState();
		return EngineHost.RunUntil(() => a_Manager.m_CurrentState == GameManager.GameState.Running && !SaveLoadManager.m_LoadingGame && GameDKit.Get<bool>(a_Manager, "m_HasFinishedInitialising"), 3000);
	}

	/// <summary>The pool of human (0) and lizard (1) wall pieces: each a drop wall with its landed wall (a tower piece with hit points) and falling copy.</summary>
	static void WallPool()
	{
		GameObject l_Root = new GameObject("Pool");
		l_Root.SetActive(false);
		E3CrappyPoolManager l_Pool = l_Root.AddComponent<E3CrappyPoolManager>();
		l_Pool.m_InitialPoolSize = 4;
		l_Pool.m_TargetPoolSize = 8;
		l_Pool.m_PoolPrefabs = new GameObject[] { Wall("HumanWall"), Wall("LizardWall") };
		l_Root.SetActive(true);
	}

	/// <summary>A wall piece prefab.</summary>
	static GameObject Wall(string a_Name)
	{
		GameObject l_Prefab = EngineHost.CreatePrefab(a_Name);
		l_Prefab.SetActive(false);
		DropWallManager l_Wall = l_Prefab.AddComponent<DropWallManager>();
		GameObject l_Landed = MatchScene.Child(l_Prefab, "Landed");
		l_Landed.SetActive(false);
		MatchScene.Child(l_Landed, "Mesh");
		l_Wall.m_Wall = l_Landed.AddComponent<TowerNode_Building>();
		l_Wall.m_Wall.m_HitPoints = l_Landed.AddComponent<Hitpoints>();
		l_Wall.m_Wall.m_HitPoints.m_NoHealthPlate = true;
		l_Wall.m_WallFaller = MatchScene.Child(l_Prefab, "Faller");
		l_Wall.m_WallFaller.AddComponent<TweenScale>();
		l_Wall.m_WallFaller.SetActive(false);
		l_Prefab.SetActive(true);
		return l_Prefab;
	}
}
