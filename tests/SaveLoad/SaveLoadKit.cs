using UnityEngine;

/// <summary>A match on the start's map with the save manager the game keeps across loads.</summary>
internal static class SaveLoadKit
{
	/// <summary>
	/// Starts a local match on the start's MP_1 as MatchScene.Start does; a_Saves is the kept save manager, whose unit
	/// list also gets a soldier.
	/// </summary>
	internal static GameManager Start(bool a_TurnBased, GameConditions.GameModeType a_Mode, out SaveLoadManager a_Saves)
	{
		SaveLoadManager.m_LoadingGame = false;
		GameManager l_Manager = MatchScene.Boot(a_TurnBased, a_Mode);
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
}
