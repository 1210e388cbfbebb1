using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>A match on the start's map with the save manager the game keeps across loads.</summary>
internal static class SaveLoadKit
{
	/// <summary>Whether each load of the map holds a campaign quest with a trigger (ID 1) and a fire effect (ID 2).</summary>
	internal static bool s_WithQuest;

	/// <summary>
	/// Starts a local match on the start's MP_1 as MatchScene.Start does (with the quest when a_WithQuest added to
	/// each load of the map); a_Saves is the kept save manager, whose unit list also gets a soldier.
	/// </summary>
	internal static GameManager Start(bool a_TurnBased, GameConditions.GameModeType a_Mode, out SaveLoadManager a_Saves, bool a_WithQuest = false)
	{
		s_WithQuest = a_WithQuest;
		SaveLoadManager.m_LoadingGame = false;
		GameManager l_Manager = MatchScene.Boot(a_TurnBased, a_Mode);
		SceneManager.sceneLoaded += (a_Scene, a_LoadMode) =>
		{
			if (a_Scene.name == MatchScene.MAP && s_WithQuest)
			{
				Quest();
			}
		};
		l_Manager.StartGame(MatchScene.MAP, MatchScene.MISSION, MatchScene.Players());
		EngineHost.RunUntil(() => l_Manager.m_CurrentState == GameManager.GameState.Running, 2000);
		EngineHost.RunFrames(200);
		a_Saves = SaveLoadManager.Instance;
		GameDKit.Set(a_Saves, "m_UnitList", new UnitAI[] { UnitsKit.Prefab<CombatAI>("Soldier").GetComponent<UnitAI>() });
		return l_Manager;
	}

	/// <summary>Loads the save through the manager's entry point and runs frames until the match runs again and the game manager has finished setting it up.</summary>
	internal static bool Load(GameManager a_Manager, SaveLoadManager a_Saves)
	{
		a_Saves.LoadGameState();
		return EngineHost.RunUntil(() => a_Manager.m_CurrentState == GameManager.GameState.Running && !SaveLoadManager.m_LoadingGame && GameDKit.Get<bool>(a_Manager, "m_HasFinishedInitialising"), 3000);
	}

	/// <summary>A quest, a trigger that fires when a tracked target dies (ID 1) and an effect that fires a flinger (ID 2), as a mission scene holds them.</summary>
	static void Quest()
	{
		new GameObject("Quest").AddComponent<BlankCampaign>();
		new GameObject("OnTargetDestroyed").AddComponent<Event_OnTargetDestroyed>().TriggerID = 1;
		new GameObject("FireProjectile").AddComponent<Event_FireProjectile>().EventID = 2;
	}
}
