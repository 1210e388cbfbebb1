using UnityEngine;

/// <summary>What a match scene holds for the GameD tower and unit tests: game manager, rules, book, players.</summary>
internal static class GameDMatch
{
	/// <summary>A fresh two-player match; the players stay inactive, the tests drive them.</summary>
	internal static GameManager Make(bool a_TurnBased, GameConditions.GameModeType a_Mode = GameConditions.GameModeType.Local_Hotseat)
	{
		EngineHost.Reset();
		GameObject l_Game = new GameObject("GameManager");
		GameManager l_Manager = l_Game.AddComponent<GameManager>();
		l_Manager.m_GameRules = l_Game.AddComponent<GameConditions>();
		l_Manager.m_GameRules.m_TurnBased = a_TurnBased;
		l_Manager.m_GameRules.m_GameMode = a_Mode;
		GameObject l_Book = new GameObject("Book");
		l_Book.SetActive(false);
		BookManager l_BookManager = l_Book.AddComponent<BookManager>();
		l_BookManager.m_RenderTextureSwitchers = new RenderCameraSwitcher[0];
		GameDKit.Set(l_BookManager, "m_BookParent", new GameObject("BookParent"));
		l_Book.SetActive(true);
		for (int i = 1; i <= 2; i++)
		{
			GameObject l_PlayerObject = new GameObject("Player" + i);
			l_PlayerObject.SetActive(false);
			Player l_Player = l_PlayerObject.AddComponent<Player>();
			l_Player.m_PlayerID = i - 1;
			l_Manager.m_PlayerList.Add(l_Player);
		}
		return l_Manager;
	}

	/// <summary>A registered tower of a player (1-based id) at a place, inactive so only the parts under test run.</summary>
	internal static TowerNode_Building Tower(GameManager a_Manager, int a_PlayerID, Vector3 a_Position, TowerType a_Type = TowerType.eHuman_Building_Trebuchet)
	{
		GameObject l_Object = new GameObject("Tower" + a_Manager.m_TowerList.Count);
		l_Object.SetActive(false);
		l_Object.transform.position = a_Position;
		TowerNode_Building l_Tower = l_Object.AddComponent<TowerNode_Building>();
		l_Tower.m_eTechType = a_Type;
		l_Tower.m_HitPoints = l_Object.AddComponent<Hitpoints>();
		l_Tower.m_HitPoints.PlayerID = a_PlayerID;
		l_Tower.m_HitPoints.m_CurrentHP = 100f;
		l_Tower.m_TowerNodeFlinger = l_Object.AddComponent<TowerNode_Flinger>();
		l_Tower.m_TowerNodeFlinger.m_ThingsToFling = new Projectile[1];
		l_Tower.SetupTowerNode();
		a_Manager.m_TowerList.Add(l_Tower);
		a_Manager.m_PlayerList[a_PlayerID - 1].m_Towers.Add(l_Tower);
		return l_Tower;
	}
}
