/*
 * Finds grid paths with A* over a byte grid in which 0 blocks a cell, 2 adds extra cost and other
 * values are plain floor. The constructor makes one PathNode per cell, indexed by the manager's
 * PointToGridValue. FindPath reuses those nodes and a heap-based open list for every search. A
 * generation counter tells one search's marks from the last, so nothing is cleared between
 * searches. Nodes and scratch fields are shared, so a search holds a lock on the instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SCPathfinder
{
    byte[,] m_Grid;
    int m_GridX;
    int m_GridY;

    int m_GridLogY2;

    /// <summary>
    /// Generation stamp: each search increments it, and a node's m_Checked or m_Closed counts only
    /// when it equals the current value.
    /// </summary>
    ushort m_CheckedValue = 2;

    int m_NewGCost;
    int m_DistX;
    int m_DistY;
    int m_DistValue;
    ushort m_LinkX;
    ushort m_LinkY;

    PathNode[] m_NodeGrid;

    Heap<PathNode> m_OpenList;

    PathNode m_Start;
    PathNode m_End;
    PathNode m_Cur;
    PathNode m_Link;
    PathNode m_Sort;

    /// <summary>
    /// The four straight steps come first, then the four diagonals, as x, y offsets.
    /// </summary>
    sbyte[,] DIRECTIONS = new sbyte[,] { { 0, -1 }, { 1, 0 }, { 0, 1 }, { -1, 0 }, { 1, -1 }, { 1, 1 }, { -1, 1 }, { -1, -1 } };

    Dictionary<int, Dictionary<int,ushort>> m_HCahce;

    PathingManager m_Manager;

    bool m_Found;

    public SCPathfinder(byte[,] a_Grid, PathingManager a_Manager)
    {
        m_Grid = a_Grid;
        m_Manager = a_Manager;

        m_OpenList = new Heap<PathNode>(new ComparePathNodes());
        

        m_HCahce = new Dictionary<int, Dictionary<int, ushort>>();

        m_GridX = m_Manager.m_GridX;
        m_GridY = m_Manager.m_GridY;
        m_GridLogY2 = a_Manager.m_GridLogY2;
        m_NodeGrid = new PathNode[(m_GridX * m_GridY)];

        for (int i = 0; i < m_GridX; i++)
        {
            for (int j = 0; j < m_GridY; j++)
            {
                Point p = new Point(i, j);
                int value = m_Manager.PointToGridValue(p);
                m_NodeGrid[value] = new PathNode(p, value);
            }
        }


    }
    public List<Point> FindPath(Point a_Start, Point a_End)
    {
        lock (this)
        {
            System.Diagnostics.Stopwatch s = new System.Diagnostics.Stopwatch();
            int count = 0;

            m_OpenList.Clear();
            // Bumping the stamp marks every node from earlier searches as unvisited at once.
            m_CheckedValue++;

            m_Start = m_NodeGrid[m_Manager.PointToGridValue(a_Start)];
            m_End = m_NodeGrid[m_Manager.PointToGridValue(a_End)];
            m_Found = false;

            // No path is returned when start and end are the same cell or when the end cell is
            // blocked.
            if (m_Start.m_Point == m_End.m_Point || m_Grid[m_End.m_Point.X, m_End.m_Point.Y] == 0)
            {
                return null;
            }

            m_Start.m_FCost = 0;
            m_Start.m_GCost = 0;
            m_Start.m_HCost = 0;
            m_OpenList.Push(m_Start); //Push start into open list

            s.Start();

            while (m_OpenList.Count > 0 && !m_Found)
            {
                m_Cur = m_OpenList.Pop();

                if (m_Cur == m_End)
                {
                    m_Found = true;
                    break;
                }
                count += 1;

                for (int i = 0; i < 8; i++)
                {
                    m_LinkX = (ushort)(m_Cur.m_Point.X + DIRECTIONS[i, 0]);
                    m_LinkY = (ushort)(m_Cur.m_Point.Y + DIRECTIONS[i, 1]);

                    // The coordinates are ushort, so a step off the low edge wraps to 65535 and is
                    // rejected by the >= comparisons.
                    if (m_LinkX >= m_GridX || m_LinkX < 0 || m_LinkY >= m_GridY || m_LinkY < 0)
                        continue;

                    m_Link = m_NodeGrid[m_Manager.XYToGridValue(m_LinkX, m_LinkY)];

                    if (m_Link.m_Closed == m_CheckedValue || m_Grid[m_Link.m_Point.X, m_Link.m_Point.Y] == 0)
                        continue;

                    // Each step costs 10, diagonal or not, plus 25 when it enters a cell valued 2,
                    // so such a step costs 35.
                    m_NewGCost = m_Cur.m_GCost + 10 + (m_Grid[m_Link.m_Point.X, m_Link.m_Point.Y] == 2 ? 25 : 0);

                    // A node is scored when it is first reached in this search, or rescored when
                    // the new route to it is cheaper, and is then pushed onto the open list.
                    if ((m_NewGCost < m_Link.m_GCost && m_NodeGrid[m_Link.m_Value].m_Checked == m_CheckedValue) 
                        || m_NodeGrid[m_Link.m_Value].m_Checked != m_CheckedValue)
                    {
                        m_Link.m_GCost = (ushort)m_NewGCost;

                        m_DistX = Mathf.Abs(m_Link.m_Point.X - m_End.m_Point.X);
                        m_DistY = Mathf.Abs(m_Link.m_Point.Y - m_End.m_Point.Y);


                        // Octile distance to the end: 14 per diagonal step and 10 per straight
                        // step, so dx 5 and dy 2 give 14*2 + 10*3 = 58.
                        if (m_DistX > m_DistY)
                        {
                            m_DistValue = 14 * m_DistY + 10 * (m_DistX - m_DistY);
                        }
                        else
                        {
                            m_DistValue = 14 * m_DistX + 10 * (m_DistY - m_DistX);
                        }
                        
                        m_Link.m_HCost = (ushort)m_DistValue;
                        m_Link.m_FCost = (ushort)(m_Link.m_GCost + m_Link.m_HCost);
                        m_Link.m_Parent = m_Cur;

                        m_OpenList.Push(m_Link);
                        m_NodeGrid[m_Link.m_Value].m_Checked = m_CheckedValue;
                    }

                }

                m_Cur.m_Closed = m_CheckedValue;

                // The search gives up after 81 expansions and returns null if the end was not
                // reached by then.
                if (count > 80)
                {
                    break;
                }
            }
            s.Stop();

            // Searches slower than 10 ms are logged as errors with their time.
            if (s.ElapsedMilliseconds > 10)
            {
                Debug.LogError(s.ElapsedMilliseconds + "ms");
            }

            if (m_Found)
            {
                List<Point> points = new List<Point>();
                m_Sort = m_Cur;

                // Walks parent links back from the end, so the list runs from end to start and
                // leaves out the start cell.
                while (m_Sort != m_Start)
                {
                    points.Add(m_Sort.m_Point);
                    m_Sort = m_Sort.m_Parent;
                }

                return points;
            }

            return null;
        }
    }
    /// <summary>
    /// Manhattan distance between two nodes, cached per pair of grid values in m_HCahce; it
    /// overwrites the shared m_DistX and m_DistY fields.
    /// </summary>
    ushort GetDistance(PathNode a_NodeA, PathNode a_NodeB)
    {
        if (m_HCahce.ContainsKey(m_Manager.PointToGridValue(a_NodeA.m_Point)))
        {
            if (m_HCahce[m_Manager.PointToGridValue(a_NodeA.m_Point)].ContainsKey(m_Manager.PointToGridValue(a_NodeB.m_Point)))
            {
                return m_HCahce[m_Manager.PointToGridValue(a_NodeA.m_Point)][m_Manager.PointToGridValue(a_NodeB.m_Point)];
            }
        }
        m_DistX = Mathf.Abs(a_NodeA.m_Point.X - a_NodeB.m_Point.X);
        m_DistY = Mathf.Abs(a_NodeA.m_Point.Y - a_NodeB.m_Point.Y);

        if (!m_HCahce.ContainsKey(m_Manager.PointToGridValue(a_NodeA.m_Point)))
        {
            m_HCahce[m_Manager.PointToGridValue(a_NodeA.m_Point)] = new Dictionary<int, ushort>();
        }

        m_HCahce[m_Manager.PointToGridValue(a_NodeA.m_Point)][m_Manager.PointToGridValue(a_NodeB.m_Point)] = (ushort)(m_DistX + m_DistY);
        
        return (ushort)(m_DistX + m_DistY);
    }
}

class ComparePathNodes : IComparer<PathNode>
{
    public ComparePathNodes(){}

    /// <summary>
    /// Orders nodes by F cost, returning a negative value when a is lower; equal costs compare as
    /// 0.
    /// </summary>
    public int Compare(PathNode a, PathNode b)
    {
        if (a.m_FCost > b.m_FCost)
        {
            return 1;
        }
        if (a.m_FCost < b.m_FCost)
        {
            return -1;
        }
        return 0;
    }
}
