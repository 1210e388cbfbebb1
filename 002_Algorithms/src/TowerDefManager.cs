/*
 * Keeps a singleton lookup from tower type to tower prefab, built in Awake from the serialized
 * prefab list; GetTowerPrefab returns null for a type that has no prefab.
 */
using System.Collections.Generic;
using UnityEngine;

public class TowerDefManager : MonoBehaviourSingleton<TowerDefManager>
{
    [SerializeField]
    List<TowerNode_Building> m_TowerPrefabs = null;

    Dictionary<TowerType, TowerNode_Building> m_TowerLookup = new Dictionary<TowerType, TowerNode_Building>();


    public TowerNode_Building GetTowerPrefab(TowerType a_TowerType)
    {
        if (m_TowerLookup.ContainsKey(a_TowerType))
            return m_TowerLookup[a_TowerType]; 
        return null;
    }


    protected override void Awake()
    {
        for (int i = 0; i < m_TowerPrefabs.Count; i++)
        {
            if (m_TowerPrefabs[i] != null)
            {
                // Null entries are skipped, and a later prefab of the same type replaces an
                // earlier one.
                m_TowerLookup[m_TowerPrefabs[i].m_eTechType] = m_TowerPrefabs[i];
            }
        }
    }
}
