/*
 * Spawner subclass for workers with two modes. A repair beacon spawner places workers next to
 * damaged towers in range of its RepairNode and gives each one a repair job; a normal spawner
 * places them beside a random tower of the owning player. Spawn looks for a vacant grid slot and
 * returns without spawning if none is found, while MeetsSpawnConditions caps the worker count.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorkerSpawner : Spawner
{
	public bool m_RepairBeaconSpawner = false;

	RepairNode m_RepairNode;
	TowerNode_Building m_TowerToRepair;

	protected override void Start ( )
	{
		if (m_RepairBeaconSpawner) {
			m_RepairNode = GetComponent<RepairNode>();
		}
		else if (WorkerManager.m_Instance == null) {
			enabled = false;
			return;
		}
		base.Start();
	}

	public override void Spawn ( string aTrackedId )
	{
		if (!enabled) return;
		
		// Vector3.zero stands for no position found, so the loop runs until a slot is chosen or
		// the tower list runs out.
		m_SpawnPosition = Vector3.zero;
		List<TowerNode_Building> towers = (m_RepairBeaconSpawner)? m_RepairNode.GetTowersInRange() : new List<TowerNode_Building>(GameManager.GetInstance().m_PlayerList[m_MyBuilding.m_HitPoints.PlayerID - 1].m_Towers);
		while (m_SpawnPosition == Vector3.zero) {
			if (towers.Count <= 0) break;
			
			if (m_RepairBeaconSpawner) {
				// Uses the first damaged tower with a vacant slot; the list is then cleared, so
				// the beacon makes one pass only.
				for (int i = 0; i < towers.Count; i++) {
					if (towers[i].m_HitPoints.m_CurrentHP != towers[i].m_HitPoints.m_MaximumHP) {
						Point tempPoint = towers[i].getRandomVacantPosition();
						
						if (tempPoint == null) {
							continue;
						}
						
						m_SpawnPosition = EnvironmentHelper.ConvertMatrixPointToWorldPoint(tempPoint);
						m_SpawnPoint = tempPoint;
						
						// Pushes the spawn one unit further out from the tower's centre.
						m_SpawnPosition += (m_SpawnPosition - towers[i].transform.position).normalized;

						m_TowerToRepair = towers[i];
						
						break;
					}
				}
				towers.Clear();
			}
			else {
				int targetIndex = Random.Range(0, towers.Count);
				TowerNode_Building targetTower = towers[targetIndex];
				// Removing the tried tower ensures each tower is tried at most once and the loop
				// ends.
				towers.RemoveAt(targetIndex);
				if (targetTower != null && targetTower.m_SurroundingPathSlots.Count != 0) {
					Point tempPoint = targetTower.getRandomVacantPosition();
					
					if (tempPoint == null) {
						continue;
					}
					
					
					m_SpawnPosition = EnvironmentHelper.ConvertMatrixPointToWorldPoint(tempPoint);
					m_SpawnPoint = tempPoint;
					m_SpawnPosition += (m_SpawnPosition - targetTower.transform.position).normalized;
				}
			}
		}
		
		if (m_SpawnPosition == Vector3.zero) return;
		
		base.Spawn(aTrackedId);

		// Binds the new worker to the tower being repaired and counts it on the repair node.
		if (m_RepairBeaconSpawner && m_LastSpawnedUnit != null && m_LastSpawnedUnit is WorkerAI) {
			(m_LastSpawnedUnit as WorkerAI).RepairTower( m_TowerToRepair, m_RepairNode );

			m_RepairNode.AddWorker( (m_LastSpawnedUnit as WorkerAI) );
		}
	}

	protected override bool MeetsSpawnConditions ( )
	{
		if (m_RepairBeaconSpawner) {
			// A repair beacon allows up to three workers at once.
			return m_RepairNode.WorkerCount < 3;
		}

		if (null != m_MyBuilding) {
			// Cap is min(10, 1 + towers/3); for example, 7 towers allow 1 + 2 = 3 workers.
			if (GameManager.Instance.m_PlayerList[m_MyBuilding.m_HitPoints.PlayerID - 1].m_WorkerList.Count < Mathf.Min( 10, 1 + Mathf.FloorToInt( GameManager.GetInstance().m_PlayerList[ gameObject.GetComponent<Hitpoints>().PlayerID - 1 ].m_Towers.Count / 3 ) ) ) {
				return true;
			}

			return false;
		}

		return false;
	}
}
