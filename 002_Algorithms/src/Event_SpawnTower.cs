/*
 * Spawns a tower at this object's position for a chosen player when triggered. It marks the ground
 * the tower occupies, colours it, wires its death to the owner, registers it with the game
 * manager, activates its AI shots, and hands it to an optional destroy trigger and to the quest.
 */
using UnityEngine;
using System.Collections.Generic;

public class Event_SpawnTower : CampaignCustomEvent
{
	public TowerNode_Building m_TowerToSpawn;
	public int m_PlayerID;
	public int m_ClusterGroup;
	public Event_OnTargetDestroyed m_RegisterToDestroyEvent;

	public override void TriggerEvent()
	{
		// Keeps x and z and takes y from the terrain height there.
		Vector3 _Position = new Vector3(transform.position.x, EnvironmentManager.Instance.GetHeightPosition(transform.position.x, transform.position.z, true), transform.position.z);
		TowerNode_Building _NewTower = (Instantiate(m_TowerToSpawn.gameObject, _Position, transform.rotation) as GameObject).GetComponent<TowerNode_Building>();
		List<Point> _Collisions = null;
		// When a collision is already flagged, no check runs and the tower gets a null point list.
		if (EnvironmentManager.Instance != null && ! EnvironmentManager.Instance.m_CollisionFound)
		{
			// The half lengths give the tower's footprint around its centre.
			_Collisions = EnvironmentManager.Instance.CheckCollision(_NewTower.transform.position.x, _NewTower.transform.position.z, new Vector2(_NewTower.m_xLength / 2, _NewTower.m_zLength / 2), 0, new List<Point>(), true);
		}

		_NewTower.m_CollisionMapPoints = _Collisions;
		_NewTower.PaintCollisionMap();
		// m_PlayerID is 1-based: player 2 reads index 1 of the player list.
		_NewTower.SetColor(GameManager.Instance.m_PlayerList[m_PlayerID- 1].m_PlayerColor, true);
		_NewTower.m_HitPoints.PlayerID = m_PlayerID;
		_NewTower.TowerDestroyed += GameManager.Instance.m_PlayerList[m_PlayerID - 1].TowerDestroyed;

		_NewTower.m_TowerNodeFlinger.m_AIClusterGroup = m_ClusterGroup;

		GameManager.Instance.RegisterNewTower(_NewTower, GameManager.Instance.GetTrackedID(true));

		// Activates every AI shot so the new tower starts firing at once.
		for (int i = 0; i < _NewTower.m_TowerNodeFlinger.m_AIShots.Count; i++)
		{
			_NewTower.m_TowerNodeFlinger.m_AIShots[i].Active = true;
		}

		if (m_RegisterToDestroyEvent != null)
		{
			// The new tower then counts toward that trigger's targets.
			m_RegisterToDestroyEvent.RegisterNewTower(_NewTower.m_HitPoints);
		}

		if (CampaignQuest.Instance != null)
		{
			CampaignQuest.Instance.NewTowerBuilt(_NewTower);
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.DrawWireCube(transform.position, Vector3.one * 2);
	}
}
