/*
 * Holds a team name and the player models that Lobby_Team.PopulateTeam turns into slot widgets.
 */
using System.Collections.Generic;

public class Lobby_TeamModel
{
	public string m_TeamName;
	public List<Lobby_PlayerModel> m_PlayerModels;
	//---------------------------------------------------------------------------------------------------------------
	public Lobby_TeamModel(string a_TeamName, List<Lobby_PlayerModel> a_PlayerModels)
	{
		m_TeamName = a_TeamName;
		m_PlayerModels = a_PlayerModels;
	}
}
