/*
 * Instantiates one Lobby_Player prefab per model in a Lobby_TeamModel, parents it under
 * m_PlayerContainer and fills it through AddPlayer.
 */
using System.Collections.Generic;
using UnityEngine;

public class Lobby_Team : MonoBehaviour
{
	public List<Lobby_Player> m_Players;
	public UIWidget m_PlayerContainer;
	public GameObject m_PlayerPrefab;

	public void PopulateTeam(Lobby_TeamModel a_TeamModel)
	{
		for(int i = 0; i < a_TeamModel.m_PlayerModels.Count; ++i)
		{
			Lobby_Player newPlayer = GameObject.Instantiate(m_PlayerPrefab).GetComponent<Lobby_Player>();
			// Setting transform.parent keeps the world transform, so scale and local position are
			// reset right after to sit cleanly in the container.
			newPlayer.transform.parent = m_PlayerContainer.transform;
			newPlayer.transform.localScale = Vector3.one;
			newPlayer.transform.localPosition = Vector3.zero;
			// Entries are only appended and never cleared here, so calling PopulateTeam again adds
			// a second set of players.
			m_Players.Add(newPlayer);
			newPlayer.AddPlayer(a_TeamModel.m_PlayerModels[i]);
		}
	}
}
