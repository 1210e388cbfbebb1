/*
 * Holds one new game's lobby settings (host, rules, game ID, map, mission and player cap) plus
 * each player's Waiting or Ready state, keyed by name. The constructor puts the host in the player
 * dictionary as Waiting, so it is the first entry.
 */
using System.Collections.Generic;

class NewGameLobby
{
    public string m_Host;
    public GameConditions m_GameRules;
    public string m_NewGameID;
    public string m_MapName;
    public string m_Mission;
    public int m_MaxPlayers;
    public Dictionary<string, LobbyState> m_Players = new Dictionary<string, LobbyState>();

    public NewGameLobby(string a_Host, string a_NewGameID, string a_MapName, string a_Mission, int a_MaxPlayers, GameConditions a_GameRules)
    {
        m_Host = a_Host;
        m_GameRules = a_GameRules;
        m_NewGameID = a_NewGameID;
        m_MapName = a_MapName;
        m_MaxPlayers = a_MaxPlayers;
        m_Mission = a_Mission;

        m_Players.Add(a_Host, LobbyState.Waiting);
    }

    public enum LobbyState
    {
        Waiting,
        Ready
    }
}
