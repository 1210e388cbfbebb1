/*
 * Keeps a pool of inactive instances for each prefab, which GetObject hands out already placed,
 * rotated and activated. Awake fills each prefab's pool with m_InitialPoolSize instances. After
 * that, the Repopulate coroutine adds one instance per pool every frame until a pool holds
 * m_TargetPoolSize - 1. Each pool works as a stack: GetObject takes the last filled slot and
 * lowers the count, or creates a fresh instance when the pool is empty. Nothing in this class
 * takes an object back into a pool. GetWallFlinger and GetWall map Human to pool 0 and Lizardmen
 * to pool 1.
 */
using System.Collections;
using UnityEngine;

#pragma warning disable 168
#pragma warning disable 219
public class E3CrappyPoolManager : MonoBehaviour
{
    /// <summary>
    /// Human IDs equal pool 0 and Lizardmen IDs equal pool 1, the same indices that GetWallFlinger
    /// and GetWall pass as literals.
    /// </summary>
    public const int HUMAN_FLING_ID = 0;

    public const int HUMAN_WALL_ID = 0;

    public const int LIZARD_FLING_ID = 1;

    public const int LIZARD_WALL_ID = 1;

    /// <summary>
    /// Pool slots named by what they hold; the wall explosion is slot 3, as DropWallManager uses it.
    /// </summary>
    public enum EE3PoolObjectTypes
    {
        WALL_EXPLODE = 3
    }

    /// <summary>
    /// The single instance, set in Awake. Every static accessor goes through it, so GetObject needs
    /// Awake to have run first.
    /// </summary>
    protected static E3CrappyPoolManager instance;

    public GameObject[] m_PoolPrefabs;

    protected int m_PrefabCount;

    /// <summary>
    /// Rows are prefab indices and columns are pool slots; slots 0 to m_PoolCounts - 1 of a row
    /// hold the available inactive objects.
    /// </summary>
    protected GameObject[,] m_Pools;

    protected int[] m_PoolCounts;

    public int m_InitialPoolSize = 50;

    public int m_TargetPoolSize = 264;

    protected Transform m_Transform;

    protected void Awake()
    {
        E3CrappyPoolManager.instance = this;
        this.m_PrefabCount = this.m_PoolPrefabs.Length;
        // Each row is sized to m_TargetPoolSize, so m_InitialPoolSize must not exceed it, or the
        // fill loop throws an index exception.
        this.m_Pools = new GameObject[this.m_PrefabCount, this.m_TargetPoolSize];
        this.m_PoolCounts = new int[this.m_PrefabCount];
        this.m_Transform = base.transform;
        for (int i = 0; i < this.m_PrefabCount; i++)
        {
            for (int j = 0; j < this.m_InitialPoolSize; j++)
            {
                this.InstantiatePoolItem(i, j);
            }
            this.m_PoolCounts[i] = this.m_InitialPoolSize;
        }
        base.StartCoroutine(this.Repopulate());
    }

    protected IEnumerator Repopulate()
    {
        while (true)
        {
            // Yields first, so refilling starts the frame after Awake and adds at most one
            // instance per pool per frame.
            yield return null;
            for (int pool = 0; pool < this.m_PrefabCount; pool++)
            {
                // Stops one short of the row size: with 264 slots, a pool tops out at 263 items.
                if (this.m_PoolCounts[pool] < this.m_TargetPoolSize - 1)
                {
                    this.InstantiatePoolItem(pool, this.m_PoolCounts[pool]);
                    this.m_PoolCounts[pool]++;
                }
            }
        }
    }

    protected void InstantiatePoolItem(int a_Pool, int a_IndexInPool)
    {
        GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.m_PoolPrefabs[a_Pool]);
        gameObject.SetActive(false);
        // Parenting spare instances under the manager keeps them together until GetObject detaches
        // them.
        gameObject.transform.parent = this.m_Transform;
        this.m_Pools[a_Pool, a_IndexInPool] = gameObject;
    }

    public static GameObject GetObject(int a_PoolIndex, Vector3 a_Position, Quaternion a_Rotation)
    {
        GameObject gameObject;
        if (E3CrappyPoolManager.instance.m_PoolCounts[a_PoolIndex] > 0)
        {
            // Takes the top of the stack. For example, with a count of 50 it returns slot 49 and
            // leaves the count at 49.
            gameObject = E3CrappyPoolManager.instance.m_Pools[a_PoolIndex, E3CrappyPoolManager.instance.m_PoolCounts[a_PoolIndex] - 1];
            E3CrappyPoolManager.instance.m_PoolCounts[a_PoolIndex]--;
        }
        else
        {
            // An empty pool still returns an object, built on demand rather than failing.
            gameObject = UnityEngine.Object.Instantiate<GameObject>(E3CrappyPoolManager.instance.m_PoolPrefabs[a_PoolIndex]);
        }
        Transform transform = gameObject.transform;
        // The object is detached from the manager before placement, so position and rotation apply
        // in world space.
        transform.parent = null;
        transform.position = a_Position;
        transform.rotation = a_Rotation;
        gameObject.SetActive(true);
        return gameObject;
    }

    public static GameObject GetWallFlinger(Race.RaceType a_Race, Vector3 a_Position, Quaternion a_Rotation)
    {
        Race.RaceType raceType = a_Race;
        // Any race other than Human or Lizardmen gets null.
        if (raceType != Race.RaceType.Human)
        {
            if (raceType != Race.RaceType.Lizardmen)
            {
                return null;
            }
            return E3CrappyPoolManager.GetObject(1, a_Position, a_Rotation);
        }
        else
        {
            return E3CrappyPoolManager.GetObject(0, a_Position, a_Rotation);
        }
    }

    public static GameObject GetWall(Race.RaceType a_Race, Vector3 a_Position, Quaternion a_Rotation)
    {
        Race.RaceType raceType = a_Race;
        if (raceType != Race.RaceType.Human)
        {
            if (raceType != Race.RaceType.Lizardmen)
            {
                return null;
            }
            return E3CrappyPoolManager.GetObject(1, a_Position, a_Rotation);
        }
        else
        {
            return E3CrappyPoolManager.GetObject(0, a_Position, a_Rotation);
        }
    }
}
#pragma warning restore 168
#pragma warning restore 219
