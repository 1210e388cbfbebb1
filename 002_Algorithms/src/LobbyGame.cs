/*
 * Holds a lobby game's player count, map and mission names and rules, all set by the constructor;
 * m_PlayerList starts empty for callers to fill.
 */
using System.Collections.Generic;

public class LobbyGame 
{
	#region MEMBERS DECLARATION
	public int m_NumberOfPlayers;
	public string m_MapName;
	public string m_MissionName;
	public GameConditions m_GameRules;
	public List<PlayerModel> m_PlayerList = new List<PlayerModel>();
	#endregion
	
	public LobbyGame(int a_NumberOfPlayers, string a_MapName, string a_MissionName, GameConditions a_GameRules)
	{
		m_NumberOfPlayers = a_NumberOfPlayers;
		m_MapName = a_MapName;
		m_MissionName = a_MissionName;
		m_GameRules = a_GameRules;
	}
}
