using System.Collections.Generic;
using UnityEngine;

/// <summary>The start's boot with its kept game manager, and a local match started on the start's map MP_1.</summary>
internal static class MatchScene
{
	/// <summary>The map's name.</summary>
	internal const string MAP = MatchScenes.MAP;

	/// <summary>The mission the local match setup starts.</summary>
	internal const string MISSION = MatchScenes.MISSION;

	/// <summary>A keep launcher's reach.</summary>
	internal const float RANGE = MatchPrefabs.RANGE;

	/// <summary>The damage of the keep's shot (index 0).</summary>
	internal const float DAMAGE = MatchPrefabs.DAMAGE;

	/// <summary>Where each player's keep stands.</summary>
	internal static readonly Vector3[] SPAWNS = MatchScenes.SPAWNS;

	/// <summary>
	/// A fresh world booted as the start boots it (the first scene with its kept objects, then the menu levels), run
	/// until the signed-in menu shows; the kept game manager's rules then set as a match setup page sets them.
	/// </summary>
	internal static GameManager Boot(bool a_TurnBased, GameConditions.GameModeType a_Mode)
	{
		MenuKit.Boot(new List<string>());
		GameManager l_Manager = GameManager.GetInstance();
		l_Manager.m_GameRules.m_TurnBased = a_TurnBased;
		l_Manager.m_GameRules.m_GameMode = a_Mode;
		return l_Manager;
	}

	/// <summary>Two local hot-seat or split-screen players, as the local match setup hands them to StartGame.</summary>
	internal static List<PlayerModel> Players()
	{
		List<PlayerModel> l_Models = new List<PlayerModel>();
		for (int i = 0; i < 2; i++)
		{
			List<Controller> l_Controls = new List<Controller>();
			l_Controls.Add(MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetKeyboardMouseController());
			l_Models.Add(new PlayerModel(i.ToString(), "Player " + (i + 1), string.Empty, true, false, i + 1, l_Controls, CommanderInfoHelper.GenerateBaseCommander(i == 0 ? CommanderCharacter.HUMAN_KNIGHT : CommanderCharacter.LIZARD_KNIGHT)));
		}
		return l_Models;
	}

	/// <summary>Starts a local match on the map (fog of war as a_FogOfWar), runs frames until the game manager reports it running, then past the 3 s lead-in of the first turn.</summary>
	internal static GameManager Start(bool a_TurnBased, GameConditions.GameModeType a_Mode = GameConditions.GameModeType.Local_Hotseat, bool a_FogOfWar = true)
	{
		GameManager l_Manager = Boot(a_TurnBased, a_Mode);
		l_Manager.m_GameRules.m_FogOfWar = a_FogOfWar;
		EngineHost.RunFrame();
		l_Manager.StartGame(MAP, MISSION, Players());
		EngineHost.RunUntil(() => l_Manager.m_CurrentState == GameManager.GameState.Running, 2000);
		EngineHost.RunFrames(200);
		return l_Manager;
	}

	/// <summary>
	/// Fires a player's shot from their keep at a point, as the build menu does once aimed (angle from +z towards +x,
	/// power as the share of the launcher's reach).
	/// </summary>
	internal static void FireAt(GameManager a_Manager, Player a_Player, int a_Projectile, Vector3 a_Target)
	{
		TowerNode_Building l_Keep = a_Player.m_Towers[0];
		Vector3 l_Offset = a_Target - l_Keep.transform.position;
		float l_Angle = Mathf.Atan2(l_Offset.x, l_Offset.z) * Mathf.Rad2Deg;
		if (l_Angle < 0f)
		{
			l_Angle += 360f;
		}
		a_Manager.FireProjectile(new SCCAction_FireProjectile(a_Player.m_PlayerID, l_Keep.m_TowerID, a_Projectile, l_Angle, l_Offset.magnitude / RANGE, a_Manager.GetTrackedID()));
	}

	/// <summary>Runs frames until the given turn (1-based) is under way and its player's screen takes input again.</summary>
	internal static bool RunToTurn(GameManager a_Manager, int a_Turn)
	{
		return EngineHost.RunUntil(() => a_Manager.m_Turn == a_Turn && a_Manager.m_CurrentState == GameManager.GameState.Running && a_Manager.m_WaitEvents == 0 && !ScreenManager.m_Instance.m_Screens[0].m_InputLocked, 1200);
	}

	/// <summary>A new child of a_Parent.</summary>
	internal static GameObject Child(GameObject a_Parent, string a_Name)
	{
		GameObject l_Child = new GameObject(a_Name);
		l_Child.transform.SetParent(a_Parent.transform, false);
		return l_Child;
	}
}
