/*
 * Spawns units from its building toward the nearest enemy target. ReassessTarget picks that target
 * from enemy towers and enemy units by straight-line distance. In turn-based games, Spawn first
 * checks MeetsSpawnConditions, which re-picks the target and applies unit caps. A spawn then needs
 * a vacant, pathable point next to the building, which becomes the spawn position passed to the
 * base Spawner.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitSpawner : Spawner
{
	private TowerNode_Building m_Target;
	private TowerNode_Building m_OldTarget;
	private List<Point> m_Path;
	
	protected override void Start ()
	{
		base.Start();
		ReassessTarget();
	}
	
	public override void Spawn (string aTrackedId)
	{
		// Outside turn-based rules the caps and target check are skipped entirely.
		if (GameManager.GetInstance().m_GameRules.m_TurnBased && !MeetsSpawnConditions())
		{
			return;
		}
		
		TowerNode_Building myBuilding = base.GetComponent<TowerNode_Building>();
		if (myBuilding != null)
		{
			Point spawnPoint = myBuilding.getVacantPosition();
			if (spawnPoint != null && PathingManager.m_Instance.VerifyPathableState(spawnPoint) == true)
			{
				m_SpawnPosition = EnvironmentHelper.ConvertMatrixPointToWorldPoint(spawnPoint);
				m_SpawnPoint = spawnPoint;
				base.Spawn (aTrackedId);
			}			
		}
	}
	
	protected override bool MeetsSpawnConditions()
	{		
		ReassessTarget();
		// Hitpoints player IDs are 1-based, hence the -1 when indexing the player list.
		Player buildingOwner = GameManager.Instance.m_PlayerList[m_MyBuilding.m_HitPoints.PlayerID-1];
		if (m_Target == null || buildingOwner.NumSpawnerUnitsRemaining(this) >= 5 )
		{
			return false;
		}

		// Human players count queued spawns toward the cap of 15 but AI players do not. For
		// example, 12 warriors plus 3 queued gives 15, so a human is refused while an AI with 12
		// may still spawn.
		if (buildingOwner.WarriorsCount + (buildingOwner.m_isAIController == false ? buildingOwner.m_NumInSpawnQueue : 0) < 15)
		{
			return true;
		}
		
		return false;
	}
	
	private void ReassessTarget()
	{
		float dist = -1;
		foreach (TowerNode_Building b in GameManager.Instance.m_TowerList)
		{
			if (b != null && b.m_SurroundingPathSlots.Count > 0)
			{
				// Planar distance from the spawner to the tower's first path slot; for example,
				// position (3,4) to slot (0,0) gives 5.
				float tempDist = Mathf.Sqrt(Mathf.Pow(base.transform.position.x - b.m_SurroundingPathSlots[0].X, 2) + Mathf.Pow(base.transform.position.y - b.m_SurroundingPathSlots[0].Y, 2));
				if (m_Target == null && b.m_HitPoints.PlayerID != m_MyBuilding.m_HitPoints.PlayerID)
				{
					m_Target = b;
					dist = tempDist;
				}
				else if (b.m_HitPoints.PlayerID != m_MyBuilding.m_HitPoints.PlayerID && dist > tempDist)
				{
					m_Target = b;
					dist = tempDist;
				}	
			}
		}
		
		for (int i = 0; i < GameManager.Instance.m_PlayerList.Count; i++)
		{
			// Player list IDs are 0-based, so +1 lines them up with the building's 1-based owner
			// ID.
			if (GameManager.Instance.m_PlayerList[i].m_PlayerID+1 != m_MyBuilding.m_HitPoints.PlayerID)
			{
				foreach (IMoveable go in GameManager.Instance.m_PlayerList[i].m_UnitList.Values)
				{
					var ai = go as UnitAI;
					if( ai != null)
					{
						if (ai.m_CurrentPoint == null)
						{
							continue;
						}
						
						float tempDist = Mathf.Sqrt(Mathf.Pow(base.transform.position.x - ai.m_CurrentPoint.X, 2) + Mathf.Pow(base.transform.position.y - ai.m_CurrentPoint.Y, 2));
						if (m_Target == null)
						{
							// The target taken from a unit is the TowerNode_Building component on
							// that unit's object.
							m_Target = ai.GetComponent<TowerNode_Building>();
							dist = tempDist;
						}
						
						if (dist > tempDist)
						{
							m_Target = ai.GetComponent<TowerNode_Building>();
							dist = tempDist;
						}	
					}
				}
			}
		}
	}
	
	private void OnRecievePath (List<Point> aPath)
	{
		// Stores a received path; nothing else here reads m_Path.
		m_Path = aPath;
	}
}//end of class.
