/*
 * Spawns a copy of m_UnitToSpawn at m_SpawnPosition under the shared units parent, but only while
 * fewer than 10 cows exist.
 */
using UnityEngine;

public class CowSpawner : Spawner
{
	public override void Spawn( string aTrackedId )
	{
		GameObject _SpawnedObject = (Instantiate(m_UnitToSpawn, m_SpawnPosition, Quaternion.identity) as GameObject);
        _SpawnedObject.transform.parent = UnitMovementTurnDemo.m_UnitsParent;

	}

    protected override bool MeetsSpawnConditions()
    {
        if (GameManager.GetInstance().CowCount < 10)
            return true;
        else
            return false;
    }
}
