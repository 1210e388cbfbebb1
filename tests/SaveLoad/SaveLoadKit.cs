using UnityEngine;

/// <summary>A save loaded back on the start's map.</summary>
internal static class SaveLoadKit
{
	/// <summary>Loads the save through the kept save manager's entry point and runs frames until the match runs again and the game manager has finished setting it up.</summary>
	internal static bool Load(GameManager a_Manager)
	{
		SaveLoadManager.Instance.LoadGameState();
		return EngineHost.RunUntil(() => a_Manager.m_CurrentState == GameManager.GameState.Running && !SaveLoadManager.m_LoadingGame && GameDKit.Get<bool>(a_Manager, "m_HasFinishedInitialising"), 3000);
	}
}
