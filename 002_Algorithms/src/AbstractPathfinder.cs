/*
 * Builds a coarse grid of 8 by 8 tile zones over the tile grid and runs an A* search over the exit
 * nodes those zones link, turning two tile points into a short list of waypoints. The constructor
 * sizes the grid and runs the zone setup passes. FindAbstractPath and SameZone both map a point to
 * its nearest exit in the same zone region through GetClosestExitFromPoint. Zones whose tiles
 * change are queued with RejigSpecificZone and recalculated one at a time by the RejigSlow
 * coroutine. Search state lives in instance fields and on the nodes themselves, so
 * FindAbstractPath runs its whole search under a lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class AbstractPathfinder
{
    /// <summary>
    /// Zone edge length in tiles, read only by the constructor; GetClosestExitFromPoint and
    /// GetRandomExitNodeFromPoint divide by a literal 8 instead of this field.
    /// </summary>
    private Int32 m_GridDivision = 8;
    private AbstractZone[,] m_AbstractGrid;
    private Int32 m_AbstractX;
    private Int32 m_AbstractY;
    /// <summary>
    /// Assigned by each constructor call, so it refers to the most recently built pathfinder.
    /// </summary>
    public static AbstractPathfinder m_Instance;
    /// <summary>
    /// Zones waiting for RejigSlow to recalculate them; RejigSpecificZone keeps any zone in it at
    /// most once.
    /// </summary>
    private Queue<AbstractZone> m_RejigQue = new Queue<AbstractZone>();
    public static int m_RegionCount = 1;
    /// <summary>
    /// Open list of the search, ordered by F cost through CompareAbstractNodes and cleared at the
    /// start of every search.
    /// </summary>
    private Heap<ExitNode> m_OpenList = new Heap<ExitNode>(new CompareAbstractNodes());


    public int AbstractX { get { return m_AbstractX; } }
    public int AbstractY { get { return m_AbstractY; } }

    //Neighbour offsets, the first four are the straight directions
    private sbyte[,] DIRECTIONS = new sbyte[8, 2] { { 0, -1 }, { 1, 0 }, { 0, 1 }, { -1, 0 }, { 1, -1 }, { 1, 1 }, { -1, 1 }, { -1, -1 } };

    //Constructor,
    public AbstractPathfinder(int a_GridX, int a_GridY)
    {
        m_Instance = this;

        // Integer division drops partial zones: a 100 by 60 tile grid gives 12 by 7 zones, and
        // tiles from x 96 or y 56 onward fall in no zone.
        m_AbstractX = a_GridX / m_GridDivision;
        m_AbstractY = a_GridY / m_GridDivision;
        GenerateAbstractGrid();
    }

    /// <summary>
    /// Seconds RejigSlow waits before recalculating the next queued zone.
    /// </summary>
    private float m_RejigTimer = 0f;
    public void RejigSpecificZone(int a_X, int a_Y)
    {
        // A zone already queued is neither added again nor resets the timer; a newly queued zone
        // restarts the 0.5 second wait, so a burst of edits is handled only after the last new
        // request.
        if (!m_RejigQue.Contains(GetAbstractZone(a_X, a_Y)))
        {
            m_RejigTimer = 0.5f;
            m_RejigQue.Enqueue(GetAbstractZone(a_X, a_Y));
        }
    }

    /// <summary>
    /// Points count as connected when the nearest exits of both share m_GlobalRegion; a point with
    /// no exit in its own zone region gives false.
    /// </summary>
    public bool SameZone(Point a_From, Point a_To)
    {
        ExitNode _From = GetClosestExitFromPoint(a_From);
        ExitNode _To = GetClosestExitFromPoint(a_To);
        if (_From == null || _To == null)
        {
            return false;
        }

        return (_From.m_GlobalRegion == _To.m_GlobalRegion);
    }

    /// <summary>
    /// Coroutine that never ends and wakes once per frame; each recalculation adds 0.5 seconds to
    /// the timer, so ten queued zones take roughly five seconds to drain.
    /// </summary>
    public System.Collections.IEnumerator RejigSlow()
    {
        while(true)
        {
            yield return null;
            if(m_RejigTimer <= 0f)
            {
                if(m_RejigQue.Count > 0)
                {
                    AbstractZone _Zone = m_RejigQue.Dequeue();
                    _Zone.SingleRecalcualte();
                    m_RejigTimer += 0.5f;
                }
            }
            else if(m_RejigQue.Count > 0)
            {
                // The timer only counts down while work is queued; with an empty queue it holds
                // its value.
                m_RejigTimer -= Time.deltaTime;
            }
        }
    }

    //Takes in the bunch of Tiles, Creates an array of Abstract Zones that stores link lists of Exit Nodes
    private void GenerateAbstractGrid()
    {
        m_AbstractGrid = new AbstractZone[m_AbstractX, m_AbstractY];
        //Create
        for (int x = 0; x < m_AbstractX; x++)
        {
            for (int y = 0; y < m_AbstractY; y++)
            {
                m_AbstractGrid[x, y] = new AbstractZone(x, y);
            }
        }

        // Each pass finishes over the whole grid before the next starts, so no zone is initialized
        // before every zone exists, no exits are linked before every zone is initialized, and
        // region filling starts only after all links are made.
        for (int x = 0; x < m_AbstractX; x++)
        {
            for (int y = 0; y < m_AbstractY; y++)
            {
                m_AbstractGrid[x, y].Initialize();
            }
        }

        for (int x = 0; x < m_AbstractX; x++)
        {
            for (int y = 0; y < m_AbstractY; y++)
            {
                m_AbstractGrid[x, y].LinkExitNodes();
            }
        }

        System.Diagnostics.Stopwatch _S = new System.Diagnostics.Stopwatch();

        _S.Start();
        for (int x = 0; x < m_AbstractX; x++)
        {
            for (int y = 0; y < m_AbstractY; y++)
            {
                m_AbstractGrid[x, y].StartRegionFill();
            }
        }
        _S.Stop();

        Debug.LogError(_S.ElapsedMilliseconds + "ms");
    }

    public AbstractZone GetAbstractZone(int a_X, int a_Y)
    {
        // No bounds check: indices outside 0 to AbstractX - 1 or 0 to AbstractY - 1 throw
        // IndexOutOfRangeException.
        return m_AbstractGrid[a_X, a_Y];
    }

    //PAINT ONLY
    public System.Collections.IEnumerator PaintSlowly()
    {
        // Paints every zone within one frame, then waits a frame before ApplyStuffYo runs on the
        // environment manager.
        for (int x = 0; x < m_AbstractX; x++)
        {
            for (int y = 0; y < m_AbstractY; y++)
            {
                m_AbstractGrid[x, y].PaintZone();
            }
        }
        yield return null;
        MonoBehaviourSingleton<EnvironmentManager>.Instance.ApplyStuffYo();
    }

    /// <summary>
    /// These fields hold search state shared across FindAbstractPath calls.
    /// </summary>
    private bool m_Found = false;
    private AbstractZone m_EndZone;
    private ExitNode m_Start;
    private ExitNode m_Cur;
    private ExitNode m_End;
    /// <summary>
    /// Search stamp: every search increments it, and a node whose m_CheckedValue equals it has been
    /// reached in the current search, so nodes need no reset between searches.
    /// </summary>
    private Int32 m_CheckedValue = 0;
    //Takes in two points, Finds the two zones, and the two exit nodes closest to those points, calls the path finder on those points
    //and returns the list of points to travel along the path
    public List<Point> FindAbstractPath(Point a_Start, Point a_End)
    {
        lock (this)
        {
            m_Start = GetClosestExitFromPoint(a_Start);
            m_End = GetClosestExitFromPoint(a_End);

            // A point with no exit in its own zone region yields null instead of a path.
            if (m_Start == null || m_End == null)
            {
                return null;
            }

            System.Diagnostics.Stopwatch _Watch = new System.Diagnostics.Stopwatch();
            m_OpenList.Clear();
            m_CheckedValue++;

            m_Found = false;
            m_Start.m_FCost = 0;
            m_Start.m_GCost = 0;
            m_Start.m_HCost = 0;
            m_OpenList.Push(m_Start);

            _Watch.Start();
            while (m_OpenList.Count > 0 && !m_Found)
            {
                m_Cur = m_OpenList.Pop();

                if (m_Cur == m_End)
                {
                    m_Found = true;
                    break;
                }

                // Neighbours come from the current node's zone: every node there in the same zone
                // region is reachable, and the step taken is across that node's link into the
                // adjacent zone.
                for (int i = 0; i < m_Cur.m_Parent.m_Nodes.Count; ++i)
                {
                    if (m_Cur.m_ZoneRegion != m_Cur.m_Parent.m_Nodes[i].m_ZoneRegion)
                    {
                        continue;
                    }

                    ExitNode _Neighbour = m_Cur.m_Parent.m_Nodes[i].m_Neigbour;

                    // A node already stamped in this search is skipped, so the first expansion
                    // that reaches a node fixes its cost and parent.
                    if (_Neighbour.m_CheckedValue == m_CheckedValue)
                    {
                        continue;
                    }

                    // Step cost is Manhattan distance between exit points, e.g. from (8,3) to
                    // (16,7) adds 8 + 4 = 12.
                    int _TempGCost = m_Cur.m_GCost + GetDistance(m_Cur, _Neighbour);

                    if ((_TempGCost < _Neighbour.m_GCost && _Neighbour.m_CheckedValue == m_CheckedValue) || _Neighbour.m_CheckedValue != m_CheckedValue)
                    {
                        // Costs are stored as UInt16, so totals above 65535 wrap.
                        _Neighbour.m_GCost = (UInt16)(_TempGCost);
                        _Neighbour.m_HCost = GetDistance(_Neighbour, m_End);
                        _Neighbour.m_FCost = (UInt16)(_Neighbour.m_GCost + _Neighbour.m_HCost);
                        _Neighbour.m_PathParent = m_Cur;
                        m_OpenList.Push(_Neighbour);
                        _Neighbour.m_CheckedValue = m_CheckedValue;
                    }
                }

                m_Cur.m_CheckedValue = m_CheckedValue;
            }
            _Watch.Stop();

            if (_Watch.ElapsedMilliseconds > 10)
            {
                Debug.LogError(_Watch.ElapsedMilliseconds + "ms");
            }

            //Moving back the path
            if (m_Found)
            {
                List<Point> _AbstractPath = new List<Point>();
                ExitNode _CurA = m_Cur;
                ExitNode _CurB = m_Cur;

                // Follows parent links from the end node back to the start, so the list runs from
                // destination toward origin and never holds the start node's point.
                while (_CurA != m_Start)
                {

                    Debug.DrawLine(EnvironmentHelper.ConvertMatrixPointToWorldPoint(_CurB.m_Point), EnvironmentHelper.ConvertMatrixPointToWorldPoint(_CurA.m_Point), Color.red, 50f);
                    _AbstractPath.Add(_CurA.m_Point);
                    _CurB = _CurA;
                    _CurA = _CurA.m_PathParent;
                }

                // Drops the exit next to the start: a route S, C, B, end is collected as end, B, C
                // and becomes end, B. A single-step route therefore returns an empty list, not
                // null.
                if (_AbstractPath.Count > 0)
                {
                    _AbstractPath.RemoveAt(_AbstractPath.Count - 1);
                }

                //Removes close points
                for (int i = 1; i < _AbstractPath.Count; ++i)
                {
                    // Neighbouring points within 2 tiles on both axes are merged by dropping the
                    // earlier one, e.g. (20,5) followed by (21,6) keeps only (21,6).
                    if (Mathf.Abs(_AbstractPath[i].X - _AbstractPath[i - 1].X) <= 2 && Mathf.Abs(_AbstractPath[i].Y - _AbstractPath[i - 1].Y) <= 2)
                    {
                        _AbstractPath.RemoveAt(i - 1);
                    }
                }

                return _AbstractPath;
            }

            //Couldnt find a path
            Debug.LogError("Pathfinding Failed due to no Path");
            // An exhausted open list returns null, the same result as a missing exit.
            return null;
        }
    }

    private ExitNode GetRandomExitNodeFromPoint(Point a_Point)
    {
        // Picks any exit in the point's zone regardless of region; integer Random.Range excludes
        // its upper bound, so every index is valid, and an empty zone gives null.
        int _X = a_Point.X / 8;
        int _Y = a_Point.Y / 8;
        if (m_AbstractGrid[_X, _Y].m_Nodes.Count > 0)
        {
            return m_AbstractGrid[_X, _Y].m_Nodes[UnityEngine.Random.Range(0, m_AbstractGrid[_X, _Y].m_Nodes.Count)];
        }

        return null;
    }

    public ExitNode GetClosestExitFromPoint(Point a_Point)
    {
        int _X = a_Point.X / 8;
        int _Y = a_Point.Y / 8;


        AbstractZone _Zone = m_AbstractGrid[_X, _Y];

        // Coordinates inside the zone, 0 to 7 on each axis, used to index m_Regions.
        Point _Local = new Point(a_Point.X - _Zone.m_MinX, a_Point.Y - _Zone.m_MinY);
        byte _Region = _Zone.m_Regions[_Local.X, _Local.Y];

        // A tile whose region value is 10 takes the region of the first straight neighbour inside
        // the zone, in DIRECTIONS order, whose value is neither 10 nor 0; if none qualifies, 10 is
        // kept.
        if (_Region == 10)
        {
            for(int i = 0; i < 4; ++i)
            {
                Point _NewPoint = (new Point(_Local.X + DIRECTIONS[i, 0], _Local.Y + DIRECTIONS[i, 1]));
                if(_NewPoint.X >= 8 || _NewPoint.X < 0 || _NewPoint.Y >= 8 || _NewPoint.Y < 0)
                {
                    continue;
                }

                if(_Zone.m_Regions[_NewPoint.X, _NewPoint.Y] != 10 && _Zone.m_Regions[_NewPoint.X, _NewPoint.Y] != 0)
                {
                    _Region = _Zone.m_Regions[_NewPoint.X, _NewPoint.Y];
                    break;
                }
            }
        }

        // A default pair has a null Value, which marks that no candidate has been found yet.
        KeyValuePair<int, ExitNode> _Node = new KeyValuePair<int, ExitNode>();
        for (int i = 0; i < _Zone.m_Nodes.Count; ++i)
        {
            if (_Zone.m_Nodes[i].m_ZoneRegion != _Region)
            {
                continue;
            }

            // Only a strictly smaller distance replaces the current pick, so on ties the earlier
            // node in m_Nodes wins.
            int _Dist = GetDistance(a_Point, _Zone.m_Nodes[i].m_Point);
            if (_Node.Value == null)
            {
                _Node = new KeyValuePair<int, ExitNode>(_Dist, _Zone.m_Nodes[i]);
                continue;
            }

            if (_Dist < _Node.Key)
            {
                _Node = new KeyValuePair<int, ExitNode>(_Dist, _Zone.m_Nodes[i]);
            }
        }

        // Null when no exit in the zone carries the chosen region.
        return _Node.Value;
    }

    /// <summary>
    /// Scratch fields written on every call of the exit-node GetDistance.
    /// </summary>
    private int _DistX;
    private int _DistY;
    //Get Distance, does what it says on the tin
    private UInt16 GetDistance(ExitNode a_NodeA, ExitNode a_NodeB)
    {
        _DistX = Mathf.Abs(a_NodeA.m_Point.X - a_NodeB.m_Point.X);
        _DistY = Mathf.Abs(a_NodeA.m_Point.Y - a_NodeB.m_Point.Y);

        // Manhattan distance; the UInt16 cast wraps sums above 65535.
        return (UInt16)(_DistX + _DistY);
    }

    private int GetDistance(Point a_PointA, Point a_PointB)
    {
        int _DistX = Mathf.Abs(a_PointA.X - a_PointB.X);
        int _DistY = Mathf.Abs(a_PointA.Y - a_PointB.Y);

        int _Dist = 100;

        // Diagonal steps cost 14 and straight steps 10: for dx 5 and dy 2 the result is 14*2 +
        // 10*3 = 58.
        if (_DistX > _DistY)
        {
            _Dist = 14 * _DistY + 10 * (_DistX - _DistY);
        }
        else
        {
            _Dist = 14 * _DistX + 10 * (_DistY - _DistX);

        }

        return _Dist;
    }

    public static ExitDirection GetOppositeDirection(ExitDirection a_Dir)
    {
        switch (a_Dir)
        {
            case ExitDirection.DOWN:
                {
                    return ExitDirection.UP;
                }
            case ExitDirection.LEFT:
                {
                    return ExitDirection.RIGHT;
                }
            case ExitDirection.RIGHT:
                {
                    return ExitDirection.LEFT;
                }
            case ExitDirection.UP:
                {
                    return ExitDirection.DOWN;
                }
            // Any value other than the four directions listed is logged and mapped to RIGHT.
            default:
                UnityEngine.Debug.LogError("Error, Cant find opposite direction of " + a_Dir.ToString());
                return ExitDirection.RIGHT;
        }
    }
}
