/*
 * Owns the grid of GridRegions and decides whether two tiles are connected by giving each group of
 * linked clusters a shared integer flag. Construction publishes the static instance and
 * GridDivision, builds every region (which fills m_RegionClusterLinks), floods flags across the
 * cluster links, and then starts a coroutine. MarkAsDirty queues map changes per block, and the
 * coroutine rebuilds one queued block and its four neighbours on each pass before reflooding flags
 * from their clusters. IsSameRegion then compares the flags of the clusters under two tiles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RegionManager
{
    /// <summary>
    /// Used both as the number of blocks per side and as the number of tiles per block side; block
    /// (x,y) sits at m_Regions[x + y * m_GridDivision].
    /// </summary>
    private int m_GridDivision;
    private byte[] m_GridMatrix;
    private GridRegion[] m_Regions;
    public static int GridDivision;
    public byte[] GridMatrix
    {
        get { return m_GridMatrix; }
    }
    /// <summary>
    /// Clusters whose m_RegionFlag is equal are treated as mutually reachable. The flag is an int,
    /// so over a play session it does not wrap and hand an old group's flag out again.
    /// </summary>
    private int m_CurrentRegionFlag = 1;
    /// <summary>
    /// Edge hash to a two-slot array holding the cluster on each side of that border run.
    /// </summary>
    public Dictionary<int, RegionCluster[]> m_RegionClusterLinks = new Dictionary<int, RegionCluster[]>();
    public static RegionManager m_Instance;
    /// <summary>
    /// The first four entries are the 4-neighbour steps, and those are the only ones any loop in
    /// these files reads (i &lt; 4).
    /// </summary>
    public sbyte[,] DIRECTIONS = new sbyte[,] { { 0, -1 }, { 1, 0 }, { 0, 1 }, { -1, 0 }, { 1, -1 }, { 1, 1 }, { -1, 1 }, { -1, -1 } };

    private Point _CurrentPoint;
    private Point _NextPoint = new Point(0, 0);
    /// <summary>
    /// Block coordinates waiting for a rebuild, with no duplicates while queued.
    /// </summary>
    private Queue<Point> _AreasToRefresh = new Queue<Point>();

    /// <summary>
    /// The static instance and GridDivision must be set before BuildRegions, because GridRegion's
    /// constructor and AddEdge read them.
    /// </summary>
    public RegionManager(byte[] a_GridMatrix, int a_GridDivision)
    {
        m_Instance = this;
        RegionManager.GridDivision = a_GridDivision;
        m_GridDivision = a_GridDivision;
        m_GridMatrix = a_GridMatrix;
        m_Regions = new GridRegion[m_GridDivision * m_GridDivision];
        BuildRegions();
    }

    /// <summary>
    /// Links are only complete once every region has registered its side of each edge, so
    /// LinkClusters runs after the loop. The coroutine runs on PathingManager's instance.
    /// </summary>
    private void BuildRegions()
    {
        for (int i = 0; i < m_Regions.Length; i++)
        {
            int x = i % m_GridDivision;
            int y = i / m_GridDivision;
            m_Regions[i] = new GridRegion(x, y);
        }
        LinkClusters();
        PathingManager.m_Instance.StartCoroutine(RefreshRegions());
    }

    /// <summary>
    /// Clearing the link table first lets the new clusters fill empty slots; the new clusters start
    /// at flag 0, so LinkClusters labels all of them.
    /// </summary>
    public void RebuildRegionsTest()
    {
        m_RegionClusterLinks.Clear();
        for (int i = 0; i < m_Regions.Length; i++)
        {
            int x = i % m_GridDivision;
            int y = i / m_GridDivision;
            m_Regions[i] = new GridRegion(x, y);
        }
        LinkClusters();
    }

    public void PaintAllRegions()
    {
        for (int i = 0; i < m_Regions.Length; i++)
        {
            for (int l = 0; l < m_Regions[i].Clusters.Count; l++)
            {
                m_Regions[i].Clusters[l].PaintSelfRegionFlag();
            }
        }
        MonoBehaviourSingleton<EnvironmentManager>.Instance.ApplyStuffYo();
    }

    /// <summary>
    /// Tile to block: at GridDivision 16, tile (37,20) lies in block (2,1), index 2 + 1 * 16 = 18.
    /// </summary>
    public void PaintNeighbours(Point a_Point)
    {
        m_Regions[(a_Point.X / m_GridDivision) + ((a_Point.Y / m_GridDivision) * m_GridDivision)].PaintNeighbours(a_Point);
        MonoBehaviourSingleton<EnvironmentManager>.Instance.ApplyStuffYo();
    }

    public void CheckEdges(Point a_Point)
    {
        m_Regions[_CurrentPoint.X + (_CurrentPoint.Y * m_GridDivision)].RefreshRegion();
        for (int i = 0; i < 4; i++)
        {
            if (_CurrentPoint.X + DIRECTIONS[i, 0] < 0 || _CurrentPoint.X + DIRECTIONS[i, 0] > m_GridDivision - 1
                || _CurrentPoint.Y + DIRECTIONS[i, 1] < 0 || _CurrentPoint.Y + DIRECTIONS[i, 1] > m_GridDivision - 1)
            {
                continue;
            }
            m_Regions[(_CurrentPoint.X + DIRECTIONS[i, 0]) + ((_CurrentPoint.Y + DIRECTIONS[i, 1]) * m_GridDivision)].RefreshRegion();
        }

        m_CurrentRegionFlag++;
        for (int i = 0; i < m_Regions[_CurrentPoint.X + (_CurrentPoint.Y * m_GridDivision)].Clusters.Count; i++)
        {
            LinkClustersFromCluster(m_Regions[_CurrentPoint.X + (_CurrentPoint.Y * m_GridDivision)].Clusters[i]);
        }

        for (int i = 0; i < 4; i++)
        {
            if (_CurrentPoint.X + DIRECTIONS[i, 0] < 0 || _CurrentPoint.X + DIRECTIONS[i, 0] > m_GridDivision - 1
                || _CurrentPoint.Y + DIRECTIONS[i, 1] < 0 || _CurrentPoint.Y + DIRECTIONS[i, 1] > m_GridDivision - 1)
            {
                continue;
            }
            for (int j = 0; j < m_Regions[(_CurrentPoint.X + DIRECTIONS[i, 0]) + ((_CurrentPoint.Y + DIRECTIONS[i, 1]) * m_GridDivision)].Clusters.Count; j++)
            {
                LinkClustersFromCluster(m_Regions[(_CurrentPoint.X + DIRECTIONS[i, 0]) + ((_CurrentPoint.Y + DIRECTIONS[i, 1]) * m_GridDivision)].Clusters[j]);
            }
        }
    }

    /// <summary>
    /// Only records the block; the rebuild happens later in RefreshRegions.
    /// </summary>
    public void MarkAsDirty(Point a_Point)
    {
        Point p = new Point(a_Point.X / m_GridDivision, a_Point.Y / m_GridDivision);

        if (!_AreasToRefresh.Contains(p))
        {
            _AreasToRefresh.Enqueue(p);
        }
    }

    /// <summary>
    /// Waits a frame plus 0.2 seconds per pass and handles at most one queued block each time. The
    /// block's four neighbours are rebuilt too, since both sides of each shared border work out
    /// their own edges and link slots.
    /// </summary>
    IEnumerator RefreshRegions()
    {
        while(true)
        {
            yield return null;
            yield return new WaitForSeconds(0.2f);

            if (_AreasToRefresh.Count > 0)
            {
                _CurrentPoint = _AreasToRefresh.Dequeue();
                m_Regions[_CurrentPoint.X + (_CurrentPoint.Y * m_GridDivision)].RefreshRegion();
                for (int i = 0; i < 4; i++)
                {
                    _NextPoint.X = _CurrentPoint.X + DIRECTIONS[i, 0];
                    _NextPoint.Y = _CurrentPoint.Y + DIRECTIONS[i, 1];

                    if (_NextPoint.X < 0 || _NextPoint.X > GridDivision - 1
                        || _NextPoint.Y < 0 || _NextPoint.Y > GridDivision - 1)
                    {
                        continue;
                    }
                    m_Regions[_NextPoint.X + (_NextPoint.Y * m_GridDivision)].RefreshRegion();
                }

                // Moves the counter past any flag already handed out, so the first
                // LinkClustersFromCluster call cannot return early on a cluster that still holds
                // the last group's value.
                m_CurrentRegionFlag++;
                for (int i = 0; i < m_Regions[_CurrentPoint.X + (_CurrentPoint.Y * m_GridDivision)].Clusters.Count; i++)
                {
                    LinkClustersFromCluster(m_Regions[_CurrentPoint.X + (_CurrentPoint.Y * m_GridDivision)].Clusters[i]);
                }

                for (int i = 0; i < 4; i++)
                {
                    _NextPoint.X = _CurrentPoint.X + DIRECTIONS[i, 0];
                    _NextPoint.Y = _CurrentPoint.Y + DIRECTIONS[i, 1];

                    if (_NextPoint.X < 0 || _NextPoint.X > GridDivision - 1
                        || _NextPoint.Y < 0 || _NextPoint.Y > GridDivision - 1)
                    {
                        continue;
                    }

                    for (int j = 0; j < m_Regions[_NextPoint.X + (_NextPoint.Y * m_GridDivision)].Clusters.Count; j++)
                    {
                        LinkClustersFromCluster(m_Regions[_NextPoint.X + (_NextPoint.Y * m_GridDivision)].Clusters[j]);
                    }
                }
            }
        }
    }

    public GridRegion GetRegionFromPoint(Point a_Point)
    {
        return m_Regions[a_Point.X + (a_Point.Y * m_GridDivision)];
    }

    /// <summary>
    /// Tiles with no cluster, whether blocked or lone, are never the same region as anything.
    /// </summary>
    public bool IsSameRegion(Point a_PointA, Point a_PointB)
    {
        RegionCluster _ClusterA = m_Regions[(a_PointA.X / m_GridDivision) + ((a_PointA.Y / m_GridDivision) * m_GridDivision)].GetClusterFromPoint(a_PointA);
        RegionCluster _ClusterB = m_Regions[(a_PointB.X / m_GridDivision) + ((a_PointB.Y / m_GridDivision) * m_GridDivision)].GetClusterFromPoint(a_PointB);
        if (_ClusterA == null || _ClusterB == null)
            return false;
        return _ClusterA.m_RegionFlag == _ClusterB.m_RegionFlag;
    }

    /// <summary>
    /// Breadth-first fill over cluster links; any cluster still at flag 0 starts a new group.
    /// </summary>
    public void LinkClusters()
    {
        int x, y;
        RegionCluster cluster, tempCluster;
        Queue<RegionCluster> que = new Queue<RegionCluster>();
        for (int i = 0; i < m_Regions.Length; i++)
        {
            x = i % m_GridDivision;
            y = i / m_GridDivision;
            for (int c = 0; c < m_Regions[x + (y*m_GridDivision)].Clusters.Count; c++)
            {
                cluster = m_Regions[x + (y * m_GridDivision)].Clusters[c];
                if (cluster.m_RegionFlag == 0)
                {
                    que.Enqueue(cluster);
                    while (que.Count > 0)
                    {
                        cluster = que.Dequeue();
                        cluster.m_RegionFlag = m_CurrentRegionFlag;
                        for (int j = 0; j < cluster.m_Edges.Count; j++)
                        {
                            // The slot at m_Link is the neighbouring cluster; it is null when that
                            // side never registered.
                            tempCluster = m_RegionClusterLinks[cluster.m_Edges[j].GetHashCode()][cluster.m_Edges[j].m_Link];
                            if (tempCluster != null && tempCluster.m_RegionFlag != m_CurrentRegionFlag)
                            {
                                tempCluster.m_RegionFlag = m_CurrentRegionFlag;
                                que.Enqueue(tempCluster);
                            }
                        }
                    }
                    // Each connected group gets its own flag.
                    m_CurrentRegionFlag++;
                }
            }
        }
    }

    /// <summary>
    /// A cluster already holding the current flag was reached earlier in this pass and is skipped.
    /// Otherwise the flag is raised, unless a_Start is set, so each fresh start gets its own group
    /// and clusters stranded by a change end up with a different flag from those they lost contact
    /// with.
    /// </summary>
    public void LinkClustersFromCluster(RegionCluster a_Cluster, bool a_Start = false)
    {
        if (m_CurrentRegionFlag == a_Cluster.m_RegionFlag)
        {
            return;
        }
        if (!a_Start)
        {
            m_CurrentRegionFlag++;
        }
        Queue<RegionCluster> que = new Queue<RegionCluster>();
        RegionCluster cluster = a_Cluster;
        if (cluster != null)
        {
            que.Enqueue(cluster);
        }
        while (que.Count > 0)
        {
            cluster = que.Dequeue();
            cluster.m_RegionFlag = m_CurrentRegionFlag;
            for (int j = 0; j < cluster.m_Edges.Count; j++)
            {
                RegionCluster tempCluster = m_RegionClusterLinks[cluster.m_Edges[j].GetHashCode()][cluster.m_Edges[j].m_Link];
                if (tempCluster != null && tempCluster.m_RegionFlag != m_CurrentRegionFlag)
                {
                    tempCluster.m_RegionFlag = m_CurrentRegionFlag;
                    que.Enqueue(tempCluster);
                }
            }
        }
    }
}
