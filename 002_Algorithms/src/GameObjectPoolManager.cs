/*
 * Keeps a fixed array of inactive copies of a prefab and hands them out in round-robin order,
 * parking each one at offscreenPosition under a parent transform. Awake may shrink the pool on
 * lower quality levels and then builds it if a prefab is assigned or can be found by name. Update
 * keeps retrying that name lookup until it succeeds. GetFreeGameObject activates and returns a
 * slot, and FreeObject deactivates and parks it again. numFreeObjects is a running counter changed
 * by these calls, not a count taken from the array.
 */
using UnityEngine;

public class GameObjectPoolManager : MonoBehaviour
{
	public GameObject[] m_Pool;
	public GameObject m_Prefab;
	public int m_PoolSize;
	public Transform m_ParentTransform;
	public string m_prefabName = string.Empty;

	protected int m_FreeObjectIndex;
	protected bool m_PopulatedSpawnPool = false;
	
	public bool m_IsPrefabInScene = false;
	
	/// <summary>
	/// -1 keeps m_PoolSize. Any value of 0 or more replaces it when the quality level is neither
	/// High nor Ultra, so 5 gives a pool of 5.
	/// </summary>
	public int m_CrapDevicePoolSize = -1;
	
	public int numFreeObjects = 0;
	
	public bool m_BuildPool = true;
	
	/// <summary>
	/// This is used as a localPosition, so it is relative to m_ParentTransform rather than to world
	/// space.
	/// </summary>
	private Vector3 offscreenPosition = new Vector3(0,-1000,0);
	
	void FindPrefab()
	{
		// An empty name leaves m_Prefab as it is. GameObject.Find only returns active objects, and
		// a match is a scene object that becomes the template itself.
		if (m_prefabName == string.Empty) { return; }
		m_Prefab = GameObject.Find(m_prefabName);
	}
	
	void Awake()
	{
		if (JALVIBEXQuality.CurrentQualityLevel != JALVIBEXQualityLevel.High && JALVIBEXQuality.CurrentQualityLevel != JALVIBEXQualityLevel.Ultra)
		{
			if (m_CrapDevicePoolSize > -1)
			{
				m_PoolSize = m_CrapDevicePoolSize;
			}
		}

		if (m_BuildPool)
		{
			if (m_Prefab != null)
			{
				PopulateSpawnPool();
			}
			else
			{
				FindPrefab();
				
				if (m_Prefab != null)
				{
					PopulateSpawnPool();
				}
			}
		}
	}
	
	/// <summary>
	/// Once a prefab exists this does nothing more, and PopulateSpawnPool's own flag stops it from
	/// building the pool twice.
	/// </summary>
	void Update()
	{
		if (m_BuildPool)
		{
			// ugly wait until it gets instantiated..
			if (m_Prefab == null)
			{
				FindPrefab();
				
				if (m_Prefab != null)
				{
					PopulateSpawnPool();
				}
			}
		}
	}
	
	public void DePopulateSpawnPool()
	{
		if (m_PopulatedSpawnPool && m_Pool.Length > 0)
		{
			// The loop stops one short because the last slot may hold the scene prefab itself,
			// which is deactivated but not destroyed.
			for (int i = 0; i < m_Pool.Length - 1; ++i)
			{
				m_Pool[i].SetActive(false);
				Destroy(m_Pool[i]);
			}
			m_Pool[m_Pool.Length - 1].SetActive(false);
			if (!m_IsPrefabInScene)
			{
				Destroy(m_Pool[m_Pool.Length - 1]);
			}
			m_Pool = null;
			
			m_FreeObjectIndex = 0;
			numFreeObjects = 0;
			m_PopulatedSpawnPool = false;
		}
	}

	
	protected virtual void AboutToPopulateSpawnPool()
	{
		
	}
	
	public void PopulateSpawnPool()
	{
		// Calls are ignored until DePopulateSpawnPool clears the flag, and a pool size of 0 or
		// less builds nothing.
		if (!m_PopulatedSpawnPool && m_PoolSize > 0)
		{			
			AboutToPopulateSpawnPool();
			
			if (m_ParentTransform == null)
			{
				m_ParentTransform = this.transform;
			}
		
			m_Pool = new GameObject[m_PoolSize];
			
			for (int i = 0; i < m_PoolSize - 1; ++i)
			{
				m_Pool[i] = (GameObject)GameObject.Instantiate(m_Prefab);
				m_Pool[i].transform.parent = m_ParentTransform;
				m_Pool[i].transform.localPosition = offscreenPosition;
				m_Pool[i].SetActive(false);
			}
			
			// With a scene prefab, the pool is m_PoolSize-1 clones plus the original object in the
			// last slot.
			if (m_IsPrefabInScene)
			{
				m_Pool[m_PoolSize - 1] = m_Prefab;
				m_Pool[m_PoolSize - 1].transform.parent = m_ParentTransform;
				m_Pool[m_PoolSize - 1].SetActive(true);
				m_Pool[m_PoolSize - 1].transform.localPosition = offscreenPosition;
				m_Pool[m_PoolSize - 1].SetActive(false);
			}
			else
			{
				m_Pool[m_PoolSize - 1] = (GameObject)GameObject.Instantiate(m_Prefab);
				m_Pool[m_PoolSize - 1].transform.parent = m_ParentTransform;
				m_Pool[m_PoolSize - 1].transform.localPosition = offscreenPosition;
				m_Pool[m_PoolSize-1].SetActive(false);
			}
			
			m_FreeObjectIndex = 0;
			numFreeObjects = m_PoolSize;
			m_PopulatedSpawnPool = true;
		}
	}
	
	public void DeactivateAll()
	{
		foreach (GameObject go in m_Pool)
		{
			go.transform.localPosition = offscreenPosition;
			go.SetActive(false);
		}
		numFreeObjects = m_PoolSize;
		m_FreeObjectIndex = 0;
	}
	
	public GameObject GetFreeGameObject()
	{
		return GetFreeGameObject(false);
	}
	
	public GameObject GetFreeGameObject(bool mustReturn)
	{
		int freeIndex = m_FreeObjectIndex;
		
		if (m_Prefab == null || m_Pool == null)
		{
			Debug.LogError("asking for a game object & havent found our prefab yet", this.gameObject);
		}

		if (!mustReturn)
		{
			// If the slot at the cursor is active, the other slots are scanned in ring order. With
			// length 4 and cursor 2, slots 3, 0 and 1 are checked. If none is free, null is
			// returned and the cursor stays where it was.
			if (m_Pool[freeIndex].activeInHierarchy)
			{
				
				for (int i = 1; i < m_Pool.Length; ++i)
				{
					int offset = (m_FreeObjectIndex + i) % m_Pool.Length;
			
					if (!m_Pool[offset].activeInHierarchy)
					{
						freeIndex = offset;
						break;
					}
				}
				
				if (freeIndex == m_FreeObjectIndex)
				{
					return null;
				}
			}
		}

		// The cursor moves past the chosen slot. With mustReturn the slot at the cursor is taken
		// even if it is active.
		m_FreeObjectIndex = (freeIndex + 1) % m_Pool.Length;
		
		GameObject obj = m_Pool[freeIndex];
		
		if (obj != null)
		{
			obj.SetActive(true);
		}
		
		numFreeObjects--;
		
		return obj;
	}

	public void FreeObject(GameObject oldObj)
	{
		// There is no check that the object belongs to this pool or was active, so each call adds
		// one to the counter.
		numFreeObjects++;
		oldObj.transform.localPosition = offscreenPosition;
		oldObj.SetActive(false);
	}
}
