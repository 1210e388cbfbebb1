/*
 * A repair beacon on a building. At start it records its grid point, starts its worker coroutine,
 * checks the owner's commander for the medic trait outside campaign play, and plays its idle
 * animation. It tracks assigned workers, capped at three when filled by range. It can list the
 * owner's towers in world range, and it can pick the closest damaged tower from a cache measured
 * in grid cells. Every five seconds it may apply a negative 0.1 hit to each of the owner's units.
 * In real-time games it destroys its own tower node once its lifetime runs out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RepairNode : MonoBehaviour
{
    /// <summary>
    /// Seconds between unit heal ticks in Update.
    /// </summary>
    private const float TIME_TO_TICK = 5;

    /// <summary>
    /// Workers tied to this beacon. AddWorker and GetWorkersInRange both check for duplicates
    /// before adding.
    /// </summary>
    private List<WorkerAI> m_AssignedWorkers = new List<WorkerAI>();
    public float m_RepairRadius;
    private TowerNode_Building m_TowerNodeBuilding;

    public List<TowerNode_Building> m_ClosestTowers;
    public Point m_CurrentPoint;

    [SerializeField]
    private Animation m_BeaconAnimator;
    [SerializeField]
    private string m_IdleAnimation;

    [SerializeField]
    private int m_Realtime_Becaon_Life = 120;
    [SerializeField]
    private int m_TurnBased_Beacon_Life = 10;
    /// <summary>
    /// Elapsed seconds, advanced only in real-time games and compared against the real-time beacon
    /// life.
    /// </summary>
    private float m_LifeTimer;

    private bool m_HealUnits = false;
    /// <summary>
    /// Frame time gathered toward the next heal tick. It is reset to zero on each tick, so any
    /// overshoot is dropped.
    /// </summary>
    private float m_Heal_Tick_Time;


    //PROPERTIES///////////////////
    public int WorkerCount
    {
        get
        {
            return m_AssignedWorkers.Count;
        }
    }
    public int RealtimeBeaconLife
    {
        get
        {
            return this.m_Realtime_Becaon_Life;
        }
    }
    public int TurnBasedBeaconLife
    {
        get
        {
            return this.m_TurnBased_Beacon_Life;
        }
    }
    ///////////////////////////////

    void Start()
    {
        // Other methods read the owner's player ID through this building, and only VerifyTraits
        // checks it for null.
        m_TowerNodeBuilding = GetComponent<TowerNode_Building>();
        // Grid point that FindTowersInRange and GetTowerToRepair measure from, in matrix cells
        // rather than world units.
        m_CurrentPoint = EnvironmentHelper.ConvertWorldPointToMatrix(this.transform.position);
        StartCoroutine(StockWorkers());

        if (CampaignQuest.CampaignActive == false)
        {
            VerifyTraits();
        }

        m_BeaconAnimator.Play(m_IdleAnimation);
    }

    public void VerifyTraits()
    {
        // Player IDs start at 1, hence the minus one when indexing the player list.
        if (m_TowerNodeBuilding != null && GameManager.Instance.m_PlayerList[m_TowerNodeBuilding.m_HitPoints.PlayerID - 1].m_Commander != null)
        {
            TraitData medicKit = GameManager.Instance.m_PlayerList[m_TowerNodeBuilding.m_HitPoints.PlayerID - 1].m_Commander.TraitList.GetTrait(TraitID.Peon_Medics);

            if (medicKit != null && medicKit.Level > 0)
            {
                m_HealUnits = true;
            }
        }
    }

    private void GetWorkersInRange()
    {
        List<WorkerAI> workers = GameManager.GetInstance().m_PlayerList[m_TowerNodeBuilding.m_HitPoints.PlayerID - 1].m_WorkerList;

        for (int i = 0; i < workers.Count; ++i)
        {
            // Filling stops at three workers, counting any already assigned. AddWorker has no such
            // cap.
            if (m_AssignedWorkers.Count >= 3)
            {
                break;
            }

            // The comparison is strict, so a worker exactly at the repair radius is not taken.
            if ((Vector3.Distance(workers[i].transform.position, this.transform.position) < m_RepairRadius) && (m_AssignedWorkers.Contains(workers[i]) == false))
            {
                // The worker is given this node before it is recorded here.
                workers[i].SetupRepairNode(this);
                m_AssignedWorkers.Add(workers[i]);
            }
        }
    }

    public void RemoveWorker(WorkerAI a_Worker)
    {
        if (m_AssignedWorkers.Contains(a_Worker))
        {
            m_AssignedWorkers.Remove(a_Worker);
        }
    }

    public List<TowerNode_Building> GetTowersInRange()
    {
        List<TowerNode_Building> towers = GameManager.GetInstance().m_PlayerList[m_TowerNodeBuilding.m_HitPoints.PlayerID - 1].m_Towers;
        List<TowerNode_Building> retValue = new List<TowerNode_Building>();

        for (int i = 0; i < towers.Count; ++i)
        {
            if (towers[i] == null)
            {
                continue;
            }

            // Null entries and the beacon's own building are skipped. The distance is in world
            // space, unlike FindTowersInRange, which uses grid cells.
            if ((Vector3.Distance(towers[i].transform.position, this.transform.position) < m_RepairRadius) && towers[i] != m_TowerNodeBuilding)
            {
                retValue.Add(towers[i]);
            }
        }

        return retValue;
    }

   

    public void AddWorker(WorkerAI a_Worker)
    {
        if (m_AssignedWorkers.Contains(a_Worker) == false)
        {
            m_AssignedWorkers.Add(a_Worker);
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(this.transform.position, m_RepairRadius);
    }

    IEnumerator StockWorkers()
    {
        while (enabled == true)
        {
            yield return null;
            yield return new WaitForSeconds(1.5f);
        }
    }

    void FindTowersInRange()
    {
        // The cache is rebuilt from scratch. GetTowerToRepair reads only this cache, so this must
        // run first for up-to-date results.
        m_ClosestTowers.Clear();
        foreach(TowerNode_Building tower in GameManager.Instance.m_TowerList)
        {
            // Only towers of the same player with at least one surrounding path slot are measured,
            // and the first slot stands in for the tower's position.
            if (tower != null && tower.m_HitPoints.PlayerID == m_TowerNodeBuilding.m_HitPoints.PlayerID && tower.m_SurroundingPathSlots.Count > 0)
            {

                float dist = Mathf.Sqrt(Mathf.Pow(((float)m_CurrentPoint.X) - ((float)tower.m_SurroundingPathSlots[0].X), 2) + Mathf.Pow(((float)m_CurrentPoint.Y) - ((float)tower.m_SurroundingPathSlots[0].Y), 2));
                // Towers at full health are left out, so the cache holds only damaged towers
                // within the radius.
                if (m_RepairRadius > dist && tower.m_HitPoints.m_MaximumHP != tower.m_HitPoints.m_CurrentHP)
                {
                    m_ClosestTowers.Add(tower);
                }
            }
        }
    }

    public TowerNode_Building GetTowerToRepair()
    {
        float closestDistance = 0;
        TowerNode_Building closestTower = null;

        for (int i = 0; i < m_ClosestTowers.Count; ++i)
        {
            float dist = Mathf.Sqrt(Mathf.Pow(((float)m_CurrentPoint.X) - ((float)m_ClosestTowers[i].m_SurroundingPathSlots[0].X), 2) + Mathf.Pow(((float)m_CurrentPoint.Y) - ((float)m_ClosestTowers[i].m_SurroundingPathSlots[0].Y), 2));
            // Keeps the smallest distance seen. For example, distances 5, 3, 4 pick the tower at
            // 3. An empty cache returns null.
            if ( (closestDistance == 0) || (closestDistance > dist))
            {
                closestDistance = dist;
                closestTower = m_ClosestTowers[i];
            }
        }

        return closestTower;
    }

	void Update()
	{
        if (m_HealUnits == true)
        {
            m_Heal_Tick_Time += Time.deltaTime;

            if (m_Heal_Tick_Time >= TIME_TO_TICK)
            {
                m_Heal_Tick_Time = 0.0f;

                // Each key in the owner's unit list is expected to carry a TowerNode_Building,
                // whose tower ID or TakeHit is used below.
                Dictionary<Transform, IMoveable> players = GameManager.Instance.m_PlayerList[m_TowerNodeBuilding.m_HitPoints.PlayerID - 1].m_UnitList;

                foreach (Transform player in players.Keys)
                {
                    // Online skirmish sends the change through the network manager by tower ID,
                    // while other modes call TakeHit directly. Both pass a negative amount of 0.1.
                    if (GameManager.Instance.m_GameRules.m_GameMode == GameConditions.GameModeType.Online_Skirmish)
                    {
                        NetworkManager.DamageEntity(m_TowerNodeBuilding.m_HitPoints.PlayerID - 1, m_TowerNodeBuilding.m_HitPoints.PlayerID - 1, player.GetComponent<TowerNode_Building>().m_TowerID, -0.1f);
                    }
                    else
                    {
                        player.GetComponent<TowerNode_Building>().TakeHit(m_TowerNodeBuilding.m_HitPoints.PlayerID - 1, -0.1f, DamageType.EXPLOSIVE);
                    }
                }
            }
        }

        // Turn-based games never advance the lifetime timer here.
        if (GameManager.Instance.m_GameRules.m_TurnBased == false)
        {
            m_LifeTimer += Time.deltaTime;

            // With a life of 120, the node is destroyed on the first frame after 120 seconds have
            // passed. The check repeats on later frames until the object is gone.
            if (m_LifeTimer > m_Realtime_Becaon_Life)
            {
                m_TowerNodeBuilding.m_ThisTowerNode.DestroyThisNode();
            }
        }
	}
}
