using System.Reflection;
using UnityEngine;

/// <summary>Builds what a match scene would hold for the GameA tests: game manager, rules, flat terrain, players and towers.</summary>
internal static class GameAScene
{
	private static FieldInfo Field(object a_Target, string a_Field)
	{
		FieldInfo l_Field = null;
		for (System.Type t = a_Target.GetType(); l_Field == null && t != null; t = t.BaseType)
		{
			l_Field = t.GetField(a_Field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		}
		return l_Field;
	}

	/// <summary>Sets a field (inspector-serialized, possibly private or inherited) by name.</summary>
	internal static void Set(object a_Target, string a_Field, object a_Value) { Field(a_Target, a_Field).SetValue(a_Target, a_Value); }

	/// <summary>Reads a field by name.</summary>
	internal static T Get<T>(object a_Target, string a_Field) { return (T)Field(a_Target, a_Field).GetValue(a_Target); }

	/// <summary>Writes a data file under the Resources folder the game reads.</summary>
	internal static void WriteResource(string a_File, string a_Text)
	{
		string l_Folder = System.IO.Path.Combine(Application.dataPath, "Resources");
		System.IO.Directory.CreateDirectory(l_Folder);
		System.IO.File.WriteAllText(System.IO.Path.Combine(l_Folder, a_File), a_Text);
	}

	/// <summary>Removes a data file written by WriteResource (once the game has read it), so later tests see the folder as before.</summary>
	internal static void DeleteResource(string a_File)
	{
		System.IO.File.Delete(System.IO.Path.Combine(Application.dataPath, "Resources", a_File));
	}

	/// <summary>A screen manager (kept inactive) holding one player screen with its GUI manager.</summary>
	internal static GUIManager MakeScreen()
	{
		GameObject l_Screens = new GameObject("Screens");
		l_Screens.SetActive(false);
		ScreenManager.m_Instance = l_Screens.AddComponent<ScreenManager>();
		PlayerUIManager l_Screen = l_Screens.AddComponent<PlayerUIManager>();
		l_Screen.m_GUIScreen = l_Screens.AddComponent<GUIManager>();
		ScreenManager.m_Instance.m_Screens.Add(l_Screen);
		return l_Screen.m_GUIScreen;
	}

	/// <summary>
	/// A fresh match of two players: game manager, rules, flat terrain at height -15. Players are kept inactive:
	/// the tests drive them by hand.
	/// </summary>
	internal static GameManager MakeMatch(bool a_TurnBased)
	{
		EngineHost.Reset();
		GameObject l_Game = new GameObject("GameManager");
		GameManager l_Manager = l_Game.AddComponent<GameManager>();
		l_Manager.m_GameRules = l_Game.AddComponent<GameConditions>();
		l_Manager.m_GameRules.m_TurnBased = a_TurnBased;
		EnvironmentHelper.m_WorldBounds = new Rect(-100f, -100f, 200f, 200f);
		EnvironmentManager l_Environment = new GameObject("Environment").AddComponent<EnvironmentManager>();
		l_Environment.m_CollisionMap = new Texture2D(4, 4);
		l_Environment.m_HeightMapData = new float[4, 4];
		l_Environment.m_TowerHeightMapData = new float[4, 4];
		for (int i = 1; i <= 2; i++)
		{
			GameObject l_PlayerGo = new GameObject("Player" + i);
			l_PlayerGo.SetActive(false);
			Player l_Player = l_PlayerGo.AddComponent<Player>();
			l_Player.m_PlayerID = i;
			l_Manager.m_PlayerList.Add(l_Player);
		}
		return l_Manager;
	}

	/// <summary>A tower of a player (1-based id), inactive so that only the parts under test run.</summary>
	internal static TowerNode_Building MakeTower(GameManager a_Manager, int a_PlayerID, Vector3 a_Position)
	{
		GameObject l_Go = new GameObject("Tower");
		l_Go.SetActive(false);
		l_Go.transform.position = a_Position;
		TowerNode_Building l_Tower = l_Go.AddComponent<TowerNode_Building>();
		l_Tower.m_HitPoints = l_Go.AddComponent<Hitpoints>();
		l_Tower.m_HitPoints.PlayerID = a_PlayerID;
		l_Tower.m_TowerNodeFlinger = l_Go.AddComponent<TowerNode_Flinger>();
		a_Manager.m_PlayerList[a_PlayerID - 1].m_Towers.Add(l_Tower);
		return l_Tower;
	}
}
