/*
 * Keeps a grid of 16 by 16 tile zones over the 256 by 256 map and runs two coroutines that spread
 * work across frames. Changed tiles queue their zone through DirtyZone, and SlowRecalculate
 * updates one queued zone at a time. Clusters are joined through shared Connection keys in
 * m_Clusters. RequestTarget queues searches that SlowFindTarget runs as a breadth-first walk over
 * those links, looking for an occupant that belongs to another player. Occupants are added, moved
 * and removed through the zone that holds their tile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ZoneManager
{

    /// <summary>
    /// Set in the constructor, so the most recently constructed manager is the one reached here.
    /// </summary>
    public static ZoneManager m_Instnace;

    public NewAbstractZone[,] m_Zones;

    /// <summary>
    /// Each Connection key lists the clusters it joins; GetNeighbourCluster reads only the first
    /// two entries.
    /// </summary>
    public Dictionary<Connection, List<NodeCluster>> m_Clusters = new Dictionary<Connection, List<NodeCluster>>();

    /// <summary>
    /// Same pattern keyed by an int, filled by AddConnectionTest and read by the int overload of
    /// GetNeighbourCluster.
    /// </summary>
    public Dictionary<int, List<NodeCluster>> m_HashConnections = new Dictionary<int, List<NodeCluster>>();

    public HashSet<ExitNodeNew> m_ExistingNodesTest = new HashSet<ExitNodeNew>();

    Queue<NewAbstractZone> m_DirtyZones;

    public static readonly int m_GridDivision = 16;

    /// <summary>
    /// The divisibility check only logs and construction continues. Each zone receives its tile
    /// origin, so zone [2, 3] gets (32, 48).
    /// </summary>
    void GenerateZones()
    {
        if (256 % m_GridDivision != 0)
        {
            Debug.LogError("Not Valid Division");
        }
        m_Zones = new NewAbstractZone[256 / m_GridDivision, 256 / m_GridDivision];
        for (int x = 0; x < 256 / m_GridDivision; x++)
        {
            for (int y = 0; y < 256 / m_GridDivision; y++)
            {
                m_Zones[x, y] = new NewAbstractZone(x * m_GridDivision, y * m_GridDivision);
            }
        }

        EnvironmentManager.Instance.ApplyStuffYo();
    }

    /// <summary>
    /// The queues are created before the coroutines start because both coroutines read them on
    /// every pass. StaticMonoBehaviourEvents hosts the coroutines because this class does not
    /// derive from MonoBehaviour.
    /// </summary>
    public ZoneManager()
    {
        m_Instnace = this;
        GenerateZones();
        m_DirtyZones = new Queue<NewAbstractZone>();

        m_TargetSearchQue = new Queue<TargetRequest>();

        MonoBehaviourSingletonPersistent<StaticMonoBehaviourEvents>.Instance.StartCoroutine(SlowRecalculate());
        MonoBehaviourSingletonPersistent<StaticMonoBehaviourEvents>.Instance.StartCoroutine(SlowFindTarget());
    }

    float m_RecalculateTimer;

    /// <summary>
    /// Polls once per frame. After each update it waits 0.2 s of accumulated frame time before
    /// taking the next queued zone.
    /// </summary>
    public IEnumerator SlowRecalculate()
    {
        while (true)
        {
            yield return null;
            if (m_DirtyZones.Count > 0)
            {
                if (m_RecalculateTimer > 0)
                {
                    m_RecalculateTimer -= Time.deltaTime;
                }
                else
                {
                    m_DirtyZones.Dequeue().UpdateSurrounding();
                    m_RecalculateTimer = 0.2f;
                }
            }
        }
    }

    Queue<TargetRequest> m_TargetSearchQue;

    internal struct TargetRequest
    {
        public Point m_Point;
        public int m_PlayerID;
        public Action<TowerNode_Building> m_Callback;

        public TargetRequest(Point a_Point, int a_PlayerID , Action<TowerNode_Building> a_Callback)
        {
            m_Point = a_Point;
            m_PlayerID = a_PlayerID;
            m_Callback = a_Callback;
        }
    }

    /// <summary>
    /// Handles at most one queued request every 0.05 s, and the search and its callback run within
    /// that step.
    /// </summary>
    public IEnumerator SlowFindTarget()
    {
        while(true)
        {
            yield return new WaitForSeconds(0.05f);
            if (m_TargetSearchQue.Count > 0)
            {
                TargetRequest _Request = m_TargetSearchQue.Dequeue();
                FindTargetFromPoint(_Request.m_Point , _Request.m_PlayerID , _Request.m_Callback);
            }
        }
    }

    /// <summary>
    /// The zone index is the tile divided by 16, so (37, 5) falls in zone [2, 0]. A zone already
    /// marked dirty is not queued again; the 0.2 s timer restarts instead, which delays the next
    /// update.
    /// </summary>
    public void DirtyZone(Point a_Point)
    {
        NewAbstractZone zone = m_Zones[(a_Point.X / m_GridDivision), (a_Point.Y / m_GridDivision)];
        if (!zone.m_Dirty)
        {
            zone.m_Dirty = true;
            m_DirtyZones.Enqueue(zone);
        }
        else
        {
            m_RecalculateTimer = 0.2f;
        }
    }

    public void CurrentZone(Point a_Point)
    {
        // Updates the zone immediately, bypassing the dirty queue and its timer.
        m_Zones[(a_Point.X / m_GridDivision), (a_Point.Y / m_GridDivision)].UpdateSurrounding();
    }

    public void AddConnection(Connection a_Connection, NodeCluster a_Cluster)
    {
        // The list is created with the first cluster for a key; duplicates are not filtered.
        if (m_Clusters.ContainsKey(a_Connection))
        {
            m_Clusters[a_Connection].Add(a_Cluster);
        }
        else
        {
            m_Clusters.Add(a_Connection, new List<NodeCluster>() { a_Cluster });
        }
    }

    public void AddConnectionTest(int a_Connection , NodeCluster a_Cluster)
    {
        if (m_HashConnections.ContainsKey(a_Connection))
        {
            m_HashConnections[a_Connection].Add(a_Cluster);
        }
        else
        {
            m_HashConnections.Add(a_Connection, new List<NodeCluster>() { a_Cluster });
        }
    }

    public void RemoveConnection(Connection a_Connection, NodeCluster a_Cluster)
    {
        if (m_Clusters.ContainsKey(a_Connection))
        {
            m_Clusters[a_Connection].Remove(a_Cluster);
        }
    }

    public NodeCluster GetClusterAtPoint(Point a_Point)
    {
       return m_Zones[(a_Point.X/ m_GridDivision), (a_Point.Y / m_GridDivision)].GetClusterFromPoint(a_Point);
    }

    /// <summary>
    /// Returns the other of the first two clusters: with [A, B], asking with A gives B and asking
    /// with anything else gives A. An unknown key or fewer than two clusters gives null.
    /// </summary>
    public NodeCluster GetNeighbourCluster(Connection a_Connection, NodeCluster a_Ask)
    {
        if (m_Clusters.ContainsKey(a_Connection))
        {
            if (m_Clusters[a_Connection].Count > 1)
            {
                if (m_Clusters[a_Connection][0] == a_Ask)
                {
                    return m_Clusters[a_Connection][1];
                }
                else
                {
                    return m_Clusters[a_Connection][0];
                }
            }
        }
        return null;
    }

    public NodeCluster GetNeighbourCluster(int a_Connection, NodeCluster a_Ask)
    {
        if (m_HashConnections.ContainsKey(a_Connection))
        {
            if (m_HashConnections[a_Connection].Count > 1)
            {
                if (m_HashConnections[a_Connection][0] == a_Ask)
                {
                    return m_HashConnections[a_Connection][1];
                }
                else
                {
                    return m_HashConnections[a_Connection][0];
                }
            }
        }
        return null;
    }

    NodeCluster m_Start;
    NodeCluster m_End;
    NodeCluster m_Cur;
    NodeCluster m_Link;

    public void GetAbstractPath(Point a_Start , Point a_End)
    {
        m_Start = GetClusterAtPoint(a_Start);
        m_End = GetClusterAtPoint(a_End);

        if (m_Start != null && m_End == null)
        {
        }

        lock (this)
        {

        }
    }

    /// <summary>
    /// Removal from the old zone comes before adding to the new one, which can be the same zone
    /// when both tiles fall inside it.
    /// </summary>
    public void MoveOccupant(TowerNode_Building a_Occupant , Point a_From , Point a_To)
    {
        m_Zones[(a_From.X / m_GridDivision), (a_From.Y / m_GridDivision)].RemoveOccupant(a_Occupant, a_From);
        m_Zones[(a_To.X / m_GridDivision), (a_To.Y / m_GridDivision)].AddOccupant(a_Occupant, a_To);
    }

    public void AddOccupant(TowerNode_Building a_Occupant, Point a_Point)
    {
        m_Zones[(a_Point.X / m_GridDivision), (a_Point.Y / m_GridDivision)].AddOccupant(a_Occupant,a_Point);
    }

    public void RemoveOccupant(TowerNode_Building a_Occupant, Point a_Point)
    {
        m_Zones[(a_Point.X / m_GridDivision), (a_Point.Y / m_GridDivision)].RemoveOccupant(a_Occupant, a_Point);
    }

    /// <summary>
    /// Requests run later in arrival order, and a_Callback is invoked only if a target is found.
    /// </summary>
    public void RequestTarget(Point a_Point, int a_PlayerID , Action<TowerNode_Building> a_Callback)
    {
        m_TargetSearchQue.Enqueue(new TargetRequest(a_Point, a_PlayerID , a_Callback));
    }

    Queue<NodeCluster> m_Que;

    public void FindTargetFromPoint(Point a_Point, int a_PlayerID, Action<TowerNode_Building> a_Callback)
    {
        // The queue is rebuilt for each request, so anything left over from an earlier search is
        // dropped. The start cluster is enqueued unmarked and is null when the tile has none.
        m_Que = new Queue<NodeCluster>();
        m_Que.Enqueue(m_Zones[(a_Point.X / m_GridDivision), (a_Point.Y / m_GridDivision)].GetClusterFromPoint(a_Point));
        FindTargetList(a_PlayerID , a_Callback);
    }
    /// <summary>
    /// Visit stamp compared with each cluster's _CurCheck; a cluster reset to 0 counts as
    /// unvisited.
    /// </summary>
    byte m_ClusterCheckValue = 1;

    List<Connection> m_Connections;
    List<int> m_ConnectionHashes;
    NodeCluster m_CurNode;
    NodeCluster m_CurNeigbourNode;
    bool m_Found = false;
    /// <summary>
    /// Breadth-first walk over cluster links. Neighbours are stamped when enqueued, so each enters
    /// the queue only once. The walk stops after the first cluster holding an occupant with a
    /// non-negative player id other than a_PlayerID, so the target comes from the cluster fewest
    /// links away, and only the first matching occupant there is passed to a_Callback.
    /// </summary>
    private void FindTargetList(int a_PlayerID , Action<TowerNode_Building> a_Callback) 
    {
        // Bumping the check value marks every cluster as unvisited without clearing them; as a
        // byte it wraps after 255 searches, and the marks are then cleared.
        m_ClusterCheckValue++;
        if (m_ClusterCheckValue == 0)
        {
            foreach (List<NodeCluster> _List in m_Clusters.Values)
            {
                foreach (NodeCluster _Cluster in _List)
                {
                    _Cluster._CurCheck = 0;
                }
            }
            m_ClusterCheckValue = 1;
        }
        m_Found = false;
        while (m_Que.Count > 0 && m_Found == false)
        {
            m_CurNode = m_Que.Dequeue();

            if (m_CurNode == null)
            {
                // A null start cluster is skipped here, which empties the queue and ends the
                // search without a callback.
                continue;
            }

            m_CurNode._CurCheck = m_ClusterCheckValue;

            m_Connections = m_CurNode.GetConnections();

            if (m_Connections != null)
            {
                for (int i = 0; i < m_Connections.Count; i++)
                {
                    m_CurNeigbourNode = GetNeighbourCluster(m_Connections[i], m_CurNode);

                    if (m_CurNeigbourNode == null)
                    {
                        continue;
                    }
                    if (m_CurNeigbourNode._CurCheck != m_ClusterCheckValue)
                    {
                        m_CurNeigbourNode._CurCheck = m_ClusterCheckValue;
                        m_Que.Enqueue(m_CurNeigbourNode);
                    }
                }
            }

            for (int i = 0; i < m_CurNode.OccupantCount; i++)
            {
                if (m_CurNode.Occupants[i].m_HitPoints.PlayerID != a_PlayerID && m_CurNode.Occupants[i].m_HitPoints.PlayerID >= 0)
                {
                    a_Callback.Invoke(m_CurNode.Occupants[i]);
                    m_Found = true;
                    break;
                }
            }
        }

        
    }

    /// <summary>
    /// Same walk as FindTargetList, but it paints every visited cluster and stops at the first
    /// occupant whose player id is 2. The painting is applied at the end through ApplyStuffYo.
    /// </summary>
    public void FindTargetTest(Point a_Point)
    {
        m_Que = new Queue<NodeCluster>();
        m_Que.Enqueue(m_Zones[(a_Point.X / m_GridDivision), (a_Point.Y / m_GridDivision)].GetClusterFromPoint(a_Point));
        m_ClusterCheckValue++;
        m_Found = false;
        while (m_Que.Count > 0 && m_Found == false)
        {
            m_CurNode = m_Que.Dequeue();

            if (m_CurNode == null)
            {
                continue;
            }

            
            m_CurNode._CurCheck = m_ClusterCheckValue;

            m_Connections = m_CurNode.GetConnections();

            if (m_Connections != null)
            {
                for (int i = 0; i < m_Connections.Count; i++)
                {
                    m_CurNeigbourNode = GetNeighbourCluster(m_Connections[i], m_CurNode);

                    if (m_CurNeigbourNode == null)
                    {
                        continue;
                    }
                    if (m_CurNeigbourNode._CurCheck != m_ClusterCheckValue)
                    {
                        m_CurNeigbourNode._CurCheck = m_ClusterCheckValue;
                        m_Que.Enqueue(m_CurNeigbourNode);
                    }
                }
            }

            m_CurNode.PaintSelf();

            for (int i = 0; i < m_CurNode.OccupantCount; i++)
            {
                if (m_CurNode.OccupantCount != 0 && m_CurNode.Occupants[i].m_HitPoints.PlayerID == 2 && m_CurNode.Occupants[i].m_HitPoints.PlayerID >= 0)
                {
                    m_Found = true;
                    break;
                }
            }
        }
        EnvironmentManager.Instance.ApplyStuffYo();
    }

    /// <summary>
    /// Works on whatever m_CurNode and m_ClusterCheckValue hold from the last search. With no
    /// occupants, it stamps unvisited neighbours as visited without queueing them. Otherwise it
    /// sets m_Found when an occupant has a non-negative player id other than 1.
    /// </summary>
    public void FindTargetRecursion()
    {

        if (m_CurNode.OccupantCount == 0)
        {
            m_Connections = m_CurNode.GetConnections();
            if (m_Connections != null)
            {
                for (int i = 0; i < m_Connections.Count; i++)
                {
                    m_CurNeigbourNode = GetNeighbourCluster(m_Connections[i], m_CurNode);
                    if (m_CurNeigbourNode != null && m_CurNeigbourNode._CurCheck != m_ClusterCheckValue)
                    {
                        m_CurNeigbourNode._CurCheck = m_ClusterCheckValue;
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < m_CurNode.OccupantCount; i++)
            {
                if (m_CurNode.Occupants[i].m_HitPoints.PlayerID != 1 && m_CurNode.Occupants[i].m_HitPoints.PlayerID >= 0)
                {
                    m_Found = true;
                    break;
                }
            }
        }
    }
}
