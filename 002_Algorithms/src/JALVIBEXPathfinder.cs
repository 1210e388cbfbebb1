using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// A* search over a flat byte grid, either all at once or as a coroutine that spreads the work over
/// frames.
/// </summary>
public class JALVIBEXPathfinder
{
   

    // Constants

    private static readonly bool DEBUG_MODE = false;
    private sbyte[,] DIRECTIONS =
    {
            {0, -1},   // N  : Up
            {1,  0},   // E  : Right
            {0,  1},   // S  : Down
            {-1,  0},  // W  : Left
            {1, -1},   // NE : Up-right
            {1,  1},   // SE : Down-right
            {-1, 1},   // SW : Down-left
            {-1, -1},  // NW : Up-left
    };

    // Attributes used for the search thread

    private ushort m_CheckedValue = 2;

   

    // The map is made of 8 bits Unsigned integers : 
    	// A value of 0 is a wall.
	    // A value of 2 costs extra to walk through.
    private byte[] m_Grid;
    private int m_GridX;
    private int m_GridY;
    private int m_NewGCost, m_DistX, m_DistY, m_DistValue;
    private ushort m_LinkX;
    private ushort m_LinkY;

    private PathNode[] m_NodeGrid; // A two dimensional array representing the grid.
    private PathNode m_Start; // The start of the path requests
    private PathNode m_End; // The destination of the path request
    private PathNode m_Cur; // The node currently under consideration.
    private PathNode m_Link; // The link node under consideration.
    private PathNode m_Sort; // Used for porting through the path
    private BinaryHeap<PathNode> m_OpenList; 
    private PathingManager m_Manager;
    private bool m_Found;
    private bool m_Cancel;

    private Queue<PathRequest> m_Requests = new Queue<PathRequest>();
    public bool m_Searching;

    Stopwatch m_DebugStopwatch = new Stopwatch();


    /// <summary>
    /// One PathNode per tile, indexed x + y * width, e.g. on a width of 256 tile (3,2) is index
    /// 515.
    /// </summary>
    public JALVIBEXPathfinder(byte[] a_Grid, int a_GridX, int a_GridY)
    {
        m_Grid = a_Grid;
        m_GridX = a_GridX;
        m_GridY = a_GridY;
        m_OpenList = new BinaryHeap<PathNode>(PathnodeComparer);
        m_NodeGrid = new PathNode[m_GridX * m_GridY];
        for (int i = 0; i < m_GridX; ++i) // i = x
        {
            for (int j = 0; j < m_GridY; ++j) // j = y
            {
                Point pt = new Point(i, j);
                int gridIndex = i + j * m_GridX;
                m_NodeGrid[gridIndex] = new PathNode(pt, gridIndex);
            }
        }
    }

    public void AddRequest(PathRequest a_Request)
    {
        m_Requests.Enqueue(a_Request);
    }

    private void AdvanceCheckedValue()
    {
        m_CheckedValue++;
        if (m_CheckedValue == 0)
        {
            for (int i = 0; i < m_NodeGrid.Length; ++i)
            {
                m_NodeGrid[i].m_Checked = 0;
                m_NodeGrid[i].m_Closed = 0;
            }
            m_CheckedValue = 1;
        }
    }

    /// <summary>
    /// Works through the queued path requests, spreading each search over several frames, and hands each result to the request's callback.
    /// </summary>
    /// <returns>The coroutine enumerator.</returns>
    public IEnumerator FindPathSlow()
    {
        // Runs forever as a coroutine, taking one queued request at a time and yielding once per
        // loop.
        while (true)
        {
         

            if (m_Requests.Count > 0)
            {
                PathRequest _Request = m_Requests.Dequeue();
                m_Searching = true;
                int _NodesLookedUp = 0;
                int _LookupFrameLimit = 2000;

                m_OpenList.Clear();

                // A new stamp makes all earlier search state stale, clearing only when the stamp wraps.
                AdvanceCheckedValue();
                ushort _Stamp = m_CheckedValue;

                m_Start = m_NodeGrid[_Request.m_StartPoint.X + _Request.m_StartPoint.Y * m_GridX];
                m_End = m_NodeGrid[_Request.m_EndPoint.X + _Request.m_EndPoint.Y * m_GridX];
                m_Found = false;
                m_Cancel = false;

                // A start equal to the end, or an end on a wall, produces a null callback without
                // searching.
                if (m_Start.m_Point == m_End.m_Point || m_Grid[m_End.m_Point.X + m_End.m_Point.Y * m_GridX] == 0)
                {
                    m_Cancel = true;
                }

                m_Start.m_FCost = 0;
                m_Start.m_GCost = 0;
                m_Start.m_HCost = 0;
                m_OpenList.Insert(m_Start);

                if (DEBUG_MODE)
                {
                    m_DebugStopwatch.Start();
                }

                //========================
                // Core A* Algorithm here
                //========================

                while (m_OpenList.Size > 0 && !m_Found && !m_Cancel)
                {


                    // After about 2000 expansions the search yields a frame, then allows 2000
                    // more.
                    if (_NodesLookedUp > _LookupFrameLimit)
                    {
                        yield return null;
                        _LookupFrameLimit += 2000;

                        // A search run by FindPath during the pause reuses the shared state, so this
                        // request goes back in the queue.
                        if (m_CheckedValue != _Stamp)
                        {
                            m_Requests.Enqueue(_Request);
                            m_Found = false;
                            m_Cancel = true;
                            break;
                        }

                        // On each pause the search is dropped if start and end are not in the same
                        // region, since no path could be found.
                        if (!PathingManager.m_Instance.m_Regions.IsSameRegion(_Request.m_StartPoint, _Request.m_EndPoint))
                        {
                            m_Cancel = true;
                            break;
                        }
                    }

                    m_Cur = m_OpenList.Pop();
                    if (m_Cur == m_End)
                    {
                        m_Found = true;
                        break;
                    }

                    _NodesLookedUp++;
              

                    for (int i = 0; i < 8; i++)
                    {
                       

                        // Off-grid steps to -1 wrap to 65535 as ushort and are caught by the width
                        // and height check.
                        m_LinkX = (ushort)(m_Cur.m_Point.X + DIRECTIONS[i, 0]);
                        m_LinkY = (ushort)(m_Cur.m_Point.Y + DIRECTIONS[i, 1]);
                       

                        //outside the grid
                        if (m_LinkX >= m_GridX || m_LinkX < 0 || m_LinkY >= m_GridY || m_LinkY < 0)
                        {
                            continue;
                        }

                        m_Link = m_NodeGrid[m_LinkX + m_LinkY * m_GridX];
                        // Costs left over from an earlier search are zeroed before use.
                        if (m_Link.m_Checked != m_CheckedValue)
                        {
                            m_Link.m_FCost = 0;
                            m_Link.m_GCost = 0;
                            m_Link.m_HCost = 0;
                           
                        }

                        // Link is closed or wall, continue on to next link
                        if (m_Link.m_Closed == m_CheckedValue || m_Grid[m_Link.m_Point.X + m_Link.m_Point.Y * m_GridX] == 0)
                        {
                            continue;
                        }

                        // A diagonal step is refused if either orthogonal tile beside it is a
                        // wall, so paths never cut corners.
                        if (i > 3 && (m_Grid[m_Link.m_Point.X + m_Cur.m_Point.Y * m_GridX] == 0 || m_Grid[m_Cur.m_Point.X + m_Link.m_Point.Y * m_GridX] == 0))
                        {
                            continue;
                        }

                        // Straight steps cost 10 and diagonals 14; tiles of value 2 add 100 here
                        // but only 25 in FindPath.
                        m_NewGCost = (m_Cur.m_GCost + (i > 3 ? 14 : 10) + (m_Grid[m_Link.m_Point.X + m_Link.m_Point.Y * m_GridX] == 2 ? 100 : 0));

                        if ((m_NewGCost < m_Link.m_GCost && m_NodeGrid[m_Link.m_Value].m_Checked == m_CheckedValue)
                        || m_NodeGrid[m_Link.m_Value].m_Checked != m_CheckedValue)
                        {
                            m_Link.m_GCost = (ushort)m_NewGCost;

                            m_DistX = Mathf.Abs(m_Link.m_Point.X - m_End.m_Point.X);
                            m_DistY = Mathf.Abs(m_Link.m_Point.Y - m_End.m_Point.Y);
                            // Manhattan distance times 10, e.g. 3 across and 4 down gives 70.
                            m_DistValue = 10 * (m_DistX + m_DistY);

                            m_Link.m_HCost = (ushort)m_DistValue;
                            m_Link.m_FCost = (ushort)(m_Link.m_GCost + m_Link.m_HCost);
                            m_Link.m_Parent = m_Cur;
                            m_OpenList.Insert(m_Link);
                            m_NodeGrid[m_Link.m_Value].m_Checked = m_CheckedValue;
                        }
                    }
                    m_Cur.m_Closed = m_CheckedValue;


                }

                //=====================
                // Debug Result Section
                //=====================
                if (DEBUG_MODE)
                {
                    m_DebugStopwatch.Stop();

                    if (_Request.m_CallBack.Target != null)
                    {
						UnityEngine.Debug.LogError("Path Found in : " + m_DebugStopwatch.ElapsedMilliseconds + " ms, Checked Through : " + _NodesLookedUp + " Nodes Requesed from : " + ((_Request.m_CallBack.Target as MonoBehaviour).name));
                    }
                    m_DebugStopwatch.Reset();
                }

                //==================
                // Build Result Path
                //==================
                if (m_Found == true)
                {

                   

                    List<Point> _Path = new List<Point>();
                    // The path is followed back from the end to the start, so the result leaves
                    // out the start tile and ends on the goal.
                    m_Sort = m_Cur;


                    while (m_Sort != m_Start)
                    {
                        _Path.Add(m_Sort.m_Point);

                        m_Sort = m_Sort.m_Parent;
                    }
                    _Path.Reverse();

                    _Request.m_CallBack(_Path);
                }
                else if (m_CheckedValue == _Stamp)
                {
                    _Request.m_CallBack(null);
                }

                m_Searching = false;
                
            }
            yield return null;
            

        }

    }
    public List<Point> FindPath(Point a_Start, Point a_End)
    {

        // The lock covers only FindPath, while FindPathSlow uses the same node grid and stamp
        // without it.
        lock (this)
        {

            int _Frame = 0;


            m_OpenList.Clear();

            AdvanceCheckedValue();

            m_Start = m_NodeGrid[a_Start.X + a_Start.Y * m_GridX];
            m_End = m_NodeGrid[a_End.X + a_End.Y * m_GridX];
            m_Found = false;

            if (m_Start.m_Point == m_End.m_Point || m_Grid[m_End.m_Point.X + m_End.m_Point.Y * m_GridX] == 0)
            {
                return null;
            }


            m_Start.m_FCost = 0;
            m_Start.m_GCost = 0;
            m_Start.m_HCost = 0;
            m_OpenList.Insert(m_Start);

            //========================
            // Core A* Algorithm here
            //========================

            while (m_OpenList.Size > 0 && !m_Found)
            {

                m_Cur = m_OpenList.Pop();

                if (m_Cur == m_End)
                {
                    m_Found = true;
                    break;
                }

                _Frame++;

                for (int i = 0; i < 8; i++)
                {

                    m_LinkX = (ushort)(m_Cur.m_Point.X + DIRECTIONS[i, 0]);
                    m_LinkY = (ushort)(m_Cur.m_Point.Y + DIRECTIONS[i, 1]);

                    //outside the grid
                    if (m_LinkX >= m_GridX || m_LinkX < 0 || m_LinkY >= m_GridY || m_LinkY < 0)
                    {
                        continue;
                    }



                    m_Link = m_NodeGrid[m_LinkX + m_LinkY * m_GridX];

                    // Link is closed or wall, continue on to next link
                    if (m_Link.m_Closed == m_CheckedValue || m_Grid[m_Link.m_Point.X + m_Link.m_Point.Y * m_GridX] == 0)
                    {
                        continue;
                    }

                    if (i > 3 && (m_Grid[m_Link.m_Point.X + m_Cur.m_Point.Y * m_GridX] == 0 || m_Grid[m_Cur.m_Point.X + m_Link.m_Point.Y * m_GridX] == 0))
                    {
                        continue;
                    }


                    m_NewGCost = (m_Cur.m_GCost + (i > 3 ? 14 : 10) + (m_Grid[m_Link.m_Point.X + m_Link.m_Point.Y * m_GridX] == 2 ? 25 : 0));
                    if ((m_NewGCost < m_Link.m_GCost && m_NodeGrid[m_Link.m_Value].m_Checked == m_CheckedValue)
                    || m_NodeGrid[m_Link.m_Value].m_Checked != m_CheckedValue)
                    {
                        m_Link.m_GCost = (ushort)m_NewGCost;

                        m_DistX = Mathf.Abs(m_Link.m_Point.X - m_End.m_Point.X);
                        m_DistY = Mathf.Abs(m_Link.m_Point.Y - m_End.m_Point.Y);
                        m_DistValue = 10 * (m_DistX + m_DistY);

                        m_Link.m_HCost = (ushort)m_DistValue;
                        m_Link.m_FCost = (ushort)(m_Link.m_GCost + m_Link.m_HCost);
                        m_Link.m_Parent = m_Cur;
                        m_OpenList.Insert(m_Link);
                        m_NodeGrid[m_Link.m_Value].m_Checked = m_CheckedValue;
                    }
                }
                m_Cur.m_Closed = m_CheckedValue;

            }

            //==================
            // Build Result
            //==================
            if (m_Found == true)
            {

                List<Point> _Path = new List<Point>();
                m_Sort = m_Cur;


                while (m_Sort != m_Start)
                {
                    _Path.Add(m_Sort.m_Point);

                    m_Sort = m_Sort.m_Parent;
                }
                _Path.Reverse();
                return _Path;
            }
            else
            {
                return null;
            }
        }//End of thread lock

    }

    //===========
    // Open List
    //===========

    /// <summary>
    /// Pathnodes the comparer. compares the FCost of two nodes in the grid
    /// </summary>
    /// <returns>The comparer.</returns>
    /// <param name="a">The first node.</param>
    /// <param name="b">The second node.</param>
    private int PathnodeComparer(PathNode a, PathNode b)
    {
        if(a == null || b == null)
        {
            UnityEngine.Debug.LogError("here");
        }

        // Returns 1 when a has the lower F cost, so the heap, by this comparer, puts the lowest F
        // cost first.
        if (a.m_FCost < b.m_FCost)
            return 1;
        else if (a.m_FCost > b.m_FCost)
            return -1;
        
        return 0;
    }

}

/// <summary>
/// Search state for one tile, kept between searches and made stale through the stamp fields.
/// </summary>
class PathNode
{
    public int m_Value; // A cached value of Point.x + Point.y * GridX.
    public Point m_Point; // Cached from Point, why you may ask? Because just trust me ok.
    public PathNode m_Parent; // The parent of this node.

    public ushort m_GCost; // How far this node is from the start node.
    public ushort m_HCost; // How far this node is from the end node.
    public ushort m_FCost; // The f value, it is obtained when GCost and HCost are added together.

    public ushort m_Checked; // The search that this node was last checked in.
	public ushort m_Closed; // The search that this node was last closed in.


    public PathNode(Point a_Point, int a_Value)
    {
        m_Point = a_Point;
        m_Value = a_Value;
    }
}
