/*
 * Splits one square block of the tile map into clusters of 4-connected passable tiles, then
 * records where those clusters touch the blocks beside them. The constructor works out the block's
 * tile bounds and flood-fills the ground pathing matrix into one shared byte label grid, making
 * one RegionCluster per label. It then walks the block's outer ring and turns each unbroken run of
 * passable inside/outside tile pairs into a RegionEdge. Each edge is attached to the cluster that
 * holds the run's first tile and is registered in RegionManager's link table, so the cluster
 * across the border can be reached. RefreshRegion repeats both steps after the map changes, and
 * RegionManager relinks flags after each refresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GridRegion
{
    /// <summary>
    /// Block coordinates and the inclusive tile bounds worked out from them; with GridDivision 16,
    /// block (2,1) spans tiles x 32..47 and y 16..31.
    /// </summary>
    private int m_RegionX;
    private int m_RegionY;
    private int m_WorldXLower;
    private int m_WorldYLower;
    private int m_WorldXHigher;
    private int m_WorldYHigher;
    /// <summary>
    /// Rebuilt from scratch by every RefreshRegion, so cluster objects handed out earlier go stale
    /// after a refresh.
    /// </summary>
    private List<RegionCluster> m_Clusters = new List<RegionCluster>();
    /// <summary>
    /// Every edge that found a cluster in LinkEdge; the same value is also in that cluster's own
    /// list, with the same m_Link.
    /// </summary>
    private List<RegionEdge> m_Edges = new List<RegionEdge>();
    private bool m_Dirty = false;
    /// <summary>
    /// Scratch state for the flood fill, reused on every call; the queue holds flat indices (x + y
    /// * m_GridX) into the pathing matrix and is empty again when each fill ends.
    /// </summary>
    private Queue<int> m_Que = new Queue<int>();
    private Point m_Check = new Point(0, 0);
    private Point m_Next = new Point(0, 0);
    private Point m_Cur = new Point(0, 0);
    /// <summary>
    /// One label per tile of this block, indexed (x - low X) + (y - low Y) * GridDivision: 0 is
    /// unlabelled or blocked, any other value is a cluster label. 256 entries fit a 16×16 block.
    /// Each generation allocates a new array, and every cluster of that generation keeps a
    /// reference to it.
    /// </summary>
    private byte[] _CheckedMatrix = new byte[256];
    private int _Position;

    /// <summary>
    /// The side of the block being walked in GenerateEdges; the int values are what CreateEdge
    /// stores in RegionEdge.m_Dir.
    /// </summary>
    internal enum EdgeDirection
    {
        UP = 0,
        DOWN = 1,
        LEFT = 2,
        RIGHT = 3
    }

    /// <summary>
    /// Needs RegionManager.GridDivision and PathingManager.m_Instance set beforehand. Clusters must
    /// be generated before edges because LinkEdge looks up the cluster holding each run's start
    /// tile.
    /// </summary>
    public GridRegion(int a_X, int a_Y)
    {
        m_RegionX = a_X;
        m_RegionY = a_Y;
        m_WorldXLower = m_RegionX * RegionManager.GridDivision;
        m_WorldYLower = m_RegionY * RegionManager.GridDivision;
        m_WorldXHigher = m_WorldXLower + RegionManager.GridDivision - 1;
        m_WorldYHigher = m_WorldYLower + RegionManager.GridDivision - 1;
        GenerateRegionClusters();
        GenerateEdges();
    }

    public int Region_X { get { return m_RegionX; } }
    public int Region_Y { get { return m_RegionY; } }
    public int RegionWorldLow_X { get { return m_WorldXLower; } }
    public int RegionWorldLow_Y { get { return m_WorldYLower; } }
    public int RegionWorldHigh_X { get { return m_WorldXHigher; } }
    public int RegionWorldHigh_Y { get { return m_WorldYHigher; } }
    public List<RegionCluster> Clusters { get { return m_Clusters; } }
    public bool Dirty { get { return m_Dirty; } }

    /// <summary>
    /// Debug view: paints the cluster under a_Point, then paints the cluster across each of its
    /// edges, found through the link table.
    /// </summary>
    public void PaintNeighbours(Point a_Point)
    {
        for (int i = 0; i < m_Clusters.Count; i++)
        {
            if (m_Clusters[i].ContainsPoint(a_Point))
            {
                m_Clusters[i].PaintSelf();
                Debug.LogError("from :" + m_Clusters[i].m_Parent.Region_X + "," + m_Clusters[i].m_Parent.Region_Y);
                for (int j = 0; j < m_Clusters[i].m_Edges.Count; j++)
                {
                    Debug.LogError(m_Clusters[i].m_Edges[j].ToString());
                    // The slot at m_Link holds the cluster on the far side of the edge; it is null
                    // while that side has no cluster registered.
                    RegionCluster _Temp = RegionManager.m_Instance.m_RegionClusterLinks[m_Clusters[i].m_Edges[j].GetHashCode()][m_Clusters[i].m_Edges[j].m_Link];
                    if (_Temp != null)
                    {
                        Debug.LogError(_Temp.m_Parent.Region_X + "," + _Temp.m_Parent.Region_Y);
                        _Temp.PaintSelf();
                    }
                    else
                    {
                        Debug.LogError("No Link");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Searches only when this block already has an equal edge, then returns the first of its
    /// clusters listing that edge; null when none does.
    /// </summary>
    public RegionCluster GetClusterWithEdge(RegionEdge a_Edge)
    {
        for (int i = 0; i < m_Edges.Count; i++)
        {
            if (m_Edges[i].Equals(a_Edge))
            {
                for (int j = 0; j < m_Clusters.Count; j++)
                {
                    for (int k = 0; k < m_Clusters[j].m_Edges.Count; k++)
                    {
                        if (m_Clusters[j].m_Edges[k].Equals(a_Edge))
                        {
                            return m_Clusters[j];
                        }
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns null for blocked tiles and for lone tiles that got a label but no cluster.
    /// </summary>
    public RegionCluster GetClusterFromPoint(Point a_Point)
    {
        for (int i = 0; i < m_Clusters.Count; i++)
        {
            if (m_Clusters[i].ContainsPoint(a_Point))
                return m_Clusters[i];
        }
        return null;
    }

    /// <summary>
    /// Empties this block's own slot in each link entry before regenerating, so the new clusters'
    /// AddEdge calls refill the free slot while the neighbour's slot stays as it was.
    /// </summary>
    public void RefreshRegion()
    {
        m_Clusters.Clear();
        for (int i = 0; i < m_Edges.Count; i++)
        {
            RegionCluster[] _Temp = RegionManager.m_Instance.m_RegionClusterLinks[m_Edges[i].GetHashCode()];
            // m_Link names the far side's slot, so the opposite index is the slot this block's
            // cluster held.
            _Temp[m_Edges[i].m_Link == 0 ? 1 : 0] = null;
        }
        m_Edges.Clear();
        GenerateRegionClusters();
        GenerateEdges();
    }

    /// <summary>
    /// Labels start at 1, so a label of 0 always means unvisited or blocked.
    /// </summary>
    private void GenerateRegionClusters()
    {
        m_Check.X = m_WorldXLower;
        m_Check.Y = m_WorldYLower;
        _CheckedMatrix = new byte[256];
        int _Amount = 0;
        byte Region = 0;
        // Scans the block row by row; each passable, unlabelled tile seeds a breadth-first fill,
        // and a tile labelled by an earlier fill is not seeded again.
        do
        {
            if (PathingManager.m_Instance.m_PathingMatrixGround1D[m_Check.X + (m_Check.Y * PathingManager.m_Instance.m_GridX)] != 0 &&
                    _CheckedMatrix[(m_Check.X - m_WorldXLower) + ((m_Check.Y - m_WorldYLower) * RegionManager.GridDivision)] == 0)
            {
                m_Que.Enqueue(m_Check.X + (m_Check.Y * PathingManager.m_Instance.m_GridX));
            }
            if (m_Que.Count > 0)
            {
                Region++;
                while (m_Que.Count > 0)
                {
                    _Position = m_Que.Dequeue();
                    m_Cur.X = _Position % PathingManager.m_Instance.m_GridX;
                    m_Cur.Y = _Position / PathingManager.m_Instance.m_GridX;
                    // The seed is labelled when it is dequeued, and neighbours are labelled as
                    // soon as they are enqueued, so no tile enters the queue twice.
                    _CheckedMatrix[(m_Cur.X - m_WorldXLower) + ((m_Cur.Y - m_WorldYLower) * RegionManager.GridDivision)] = Region;
                    for (int i = 0; i < 4; i++)
                    {
                        m_Next.X = m_Cur.X + RegionManager.m_Instance.DIRECTIONS[i, 0];
                        m_Next.Y = m_Cur.Y + RegionManager.m_Instance.DIRECTIONS[i, 1];

                        // The fill stays inside the block; tiles across the border belong to other
                        // blocks and are joined only through edges.
                        if (m_Next.X > m_WorldXHigher || m_Next.X < m_WorldXLower || m_Next.Y > m_WorldYHigher || m_Next.Y < m_WorldYLower)
                        {
                            continue;
                        }

                        if (_CheckedMatrix[(m_Next.X - m_WorldXLower) + ((m_Next.Y - m_WorldYLower) * RegionManager.GridDivision)] == 0
                            && PathingManager.m_Instance.m_PathingMatrixGround1D[m_Next.X + (m_Next.Y * PathingManager.m_Instance.m_GridX)] != 0)
                        {
                            _Amount++;
                            _CheckedMatrix[(m_Next.X - m_WorldXLower) + ((m_Next.Y - m_WorldYLower) * RegionManager.GridDivision)] = Region;
                            m_Que.Enqueue(m_Next.X + (m_Next.Y * PathingManager.m_Instance.m_GridX));
                        }
                    }
                }
                // _Amount counts only tiles added beyond the seed, so a passable tile with no
                // passable 4-neighbour inside the block keeps its label number but gets no
                // cluster.
                if (_Amount > 0)
                {
                    _Amount = 0;
                    m_Clusters.Add(new RegionCluster(_CheckedMatrix, this, Region));
                }
            }
            m_Check.X += 1;
            if (m_Check.X > m_WorldXHigher)
            {
                m_Check.X = m_WorldXLower;
                m_Check.Y += 1;
                if (m_Check.Y > m_WorldYHigher)
                {
                    break;
                }
            }
        } while (true);
    }

    /// <summary>
    /// Walks the ring of border tiles with _Point1 inside the block and _Point2 just outside it:
    /// first along the bottom row (y - 1 outside) with x rising, then up the right column, back
    /// along the top row, and down the left column to the start.
    /// </summary>
    private void GenerateEdges()
    {
        EdgeDirection _Dir = EdgeDirection.DOWN;
        //Cluster1
        Point _Point1 = new Point(m_WorldXLower, m_WorldYLower);
        //Cluster2
        Point _Point2 = new Point(m_WorldXLower, m_WorldYLower - 1);
        Point _Start = new Point(0, 0);
        int _Dist = 0;

        bool _End = false;
        while (!_End)
        {
            // Pairs whose outside tile falls outside 1..254 on either axis are not tested, so
            // block sides on the map border yield no edges.
            if (_Point2.X < 255 && _Point2.X > 0 && _Point2.Y < 255 && _Point2.Y > 0)
            {
                if (PathingManager.m_Instance.m_PathingMatrixGround1D[_Point1.X + (_Point1.Y * PathingManager.m_Instance.m_GridX)] != 0 &&
                    PathingManager.m_Instance.m_PathingMatrixGround1D[_Point2.X + (_Point2.Y * PathingManager.m_Instance.m_GridX)] != 0)
                {
                    if (_Dist == 0)
                    {
                        // _Start is the run's first tile in walk order: the lowest x on the
                        // bottom, the lowest y on the right, the highest x on the top, and the
                        // highest y on the left.
                        _Start = new Point(_Point1.X, _Point1.Y);
                    }
                    _Dist++;
                }
                else
                {
                    if (_Dist > 0)
                    {
                        CreateEdge(_Start, _Dist, _Dir);
                        _Dist = 0;
                    }
                }
            }
            // Ends a run at the last tile of each side, so a run never wraps around a corner
            // into the next side (also where the map border skipped the pair).
            if (IsLastOfDirection(_Point1, _Dir))
            {
                if (_Dist > 0)
                {
                    CreateEdge(_Start, _Dist, _Dir);
                    _Dist = 0;
                }
            }
            // On reaching a corner, _Point1 stays put and only _Point2 moves to the next side's
            // outside neighbour, so each corner tile is tested against both of its outside
            // neighbours.
            switch (_Dir)
            {
                case EdgeDirection.DOWN:
                    {
                        if (_Point1.X == m_WorldXHigher)
                        {
                            _Dir = EdgeDirection.RIGHT;
                            _Point2.X = _Point1.X + 1;
                            _Point2.Y = _Point1.Y;
                        }
                        else
                        {
                            _Point1.X += 1;
                            _Point2.X += 1;
                        }
                        break;
                    }
                case EdgeDirection.RIGHT:
                    {
                        if (_Point1.Y == m_WorldYHigher)
                        {
                            _Dir = EdgeDirection.UP;
                            _Point2.X = _Point1.X;
                            _Point2.Y = _Point1.Y + 1;
                        }
                        else
                        {
                            _Point1.Y += 1;
                            _Point2.Y += 1;
                        }
                        break;
                    }
                case EdgeDirection.UP:
                    {
                        if (_Point1.X == m_WorldXLower)
                        {
                            _Dir = EdgeDirection.LEFT;
                            _Point2.X = _Point1.X - 1;
                            _Point2.Y = _Point1.Y;
                        }
                        else
                        {
                            _Point1.X -= 1;
                            _Point2.X -= 1;
                        }
                        break;
                    }
                case EdgeDirection.LEFT:
                    {
                        if (_Point1.Y == m_WorldYLower)
                        {
                            // After the left side reaches the low Y corner, the walk is back at
                            // its start and every side is done.
                            _End = true;
                        }
                        else
                        {
                            _Point1.Y -= 1;
                            _Point2.Y -= 1;
                        }
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// True at the far corner of the side being walked, where the walk is about to turn.
    /// </summary>
    private bool IsLastOfDirection(Point a_Point, EdgeDirection a_Dir)
    {
        switch (a_Dir)
        {
            case EdgeDirection.DOWN:
                {
                    if (a_Point.X == m_WorldXHigher)
                        return true;
                    break;
                }
            case EdgeDirection.RIGHT:
                {
                    if (a_Point.Y == m_WorldYHigher)
                        return true;
                    break;
                }
            case EdgeDirection.UP:
                if (a_Point.X == m_WorldXLower)
                    return true;
                break;
            case EdgeDirection.LEFT:
                {
                    if (a_Point.Y == m_WorldYLower)
                        return true;
                    break;
                }
        }
        return false;
    }

    /// <summary>
    /// Normalises each run into the form the neighbouring block also produces for the same border:
    /// the tile with the lower coordinate along the border, on the higher-coordinate side, with
    /// direction 1 or 2. For example, a top-side run of block (0,0) at GridDivision 16 over x 7,6,5
    /// (start 7, dist 3) becomes (5,16,3,1), which is exactly what block (0,1)'s bottom walk over x
    /// 5,6,7 produces, so both sides hash to one link entry.
    /// </summary>
    private void CreateEdge(Point a_Start, int a_Dist, EdgeDirection a_Dir)
    {
        RegionEdge _Edge = new RegionEdge();
        switch (a_Dir)
        {
            case EdgeDirection.DOWN:
                _Edge = new RegionEdge(a_Start.X, a_Start.Y, a_Dist, (int)a_Dir);
                break;
            case EdgeDirection.RIGHT:
                _Edge = new RegionEdge(a_Start.X + 1, a_Start.Y, a_Dist, (int)EdgeDirection.LEFT);
                break;
            case EdgeDirection.UP:
                _Edge = new RegionEdge(a_Start.X - (a_Dist - 1), a_Start.Y + 1, a_Dist, (int)EdgeDirection.DOWN);
                break;
            case EdgeDirection.LEFT:
                _Edge = new RegionEdge(a_Start.X, a_Start.Y - (a_Dist - 1), a_Dist, (int)a_Dir);
                break;
        }
        LinkEdge(a_Start, _Edge);
    }

    /// <summary>
    /// Returns true when some tile pair along a stored edge now has either side blocked. This only
    /// checks directions 1 and 2, which are the only directions CreateEdge stores.
    /// </summary>
    public bool CheckEdges()
    {
        Point _Point1 = new Point(m_WorldXLower, m_WorldYLower);
        Point _Point2 = new Point(m_WorldXLower, m_WorldYLower - 1);
        for (int i = 0; i < m_Edges.Count; i++)
        {
            RegionEdge _Edge = m_Edges[i];
            // Direction 1 pairs (m_X + j, m_Y) with the tile below it at m_Y - 1; direction 2
            // pairs (m_X, m_Y + j) with the tile left of it at m_X - 1.
            for (int j = 0; j < _Edge.m_Dist; j++)
            {
                switch (_Edge.m_Dir)
                {
                    case 1:
                        _Point1.X = _Edge.m_X + j;
                        _Point2.X = _Edge.m_X + j;
                        _Point1.Y = _Edge.m_Y;
                        _Point2.Y = _Edge.m_Y - 1;
                        break;
                    case 2:
                        _Point1.X = _Edge.m_X;
                        _Point2.X = _Edge.m_X - 1;
                        _Point1.Y = _Edge.m_Y + j;
                        _Point2.Y = _Edge.m_Y + j;
                        break;
                }
                // Same outside-tile range test as GenerateEdges, so border pairs that were never
                // stored are not tested either.
                if (_Point2.X < 255 && _Point2.X > 0 && _Point2.Y < 255 && _Point2.Y > 0)
                {
                    if (PathingManager.m_Instance.m_PathingMatrixGround1D[_Point1.X + (_Point1.Y * PathingManager.m_Instance.m_GridX)] == 0 ||
                                    PathingManager.m_Instance.m_PathingMatrixGround1D[_Point2.X + (_Point2.Y * PathingManager.m_Instance.m_GridX)] == 0)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The run's start tile picks the cluster; the whole run lies in that cluster because its tiles
    /// are adjacent and passable. The edge is passed by ref so the m_Link set by AddEdge lands in
    /// the copy added to m_Edges. If no cluster holds the start tile, the edge is dropped.
    /// </summary>
    private void LinkEdge(Point a_Point, RegionEdge a_Edge)
    {
        for (int i = 0; i < m_Clusters.Count; i++)
        {
            if (m_Clusters[i].ContainsPoint(a_Point))
            {
                m_Clusters[i].AddEdge(ref a_Edge);
                m_Edges.Add(a_Edge);
                return;
            }
        }
    }

    private void RelinkEdges()
    {
        Point _P1 = new Point(0, 0);
        Point _P2 = new Point(0, 0);
        for (int c = 0; c < m_Clusters.Count; c++)
        {
            for (int e = 0; e < m_Edges.Count; e++)
            {
                switch (m_Edges[e].m_Dir)
                {
                    case 1:
                        _P1.X = m_Edges[e].m_X;
                        _P1.Y = m_Edges[e].m_Y;
                        _P2.X = m_Edges[e].m_X;
                        _P2.Y = m_Edges[e].m_Y - 1;
                        break;
                    case 2:
                        _P1.X = m_Edges[e].m_X;
                        _P1.Y = m_Edges[e].m_Y;
                        _P2.X = m_Edges[e].m_X - 1;
                        _P2.Y = m_Edges[e].m_Y;
                        break;
                }
                if (m_Clusters[c].ContainsPoint(_P1) || m_Clusters[c].ContainsPoint(_P2))
                {
                    Debug.LogError(m_Edges[e].ToString());
                    m_Clusters[c].ConnectExistingEdge(m_Edges[e]);
                }
            }
        }
    }
}
