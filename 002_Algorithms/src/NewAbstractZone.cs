/*
 * Splits one square zone of the pathing grid into clusters of open cells and records where those
 * clusters meet the zones beside it. SetupNodeClusters starts a flood fill from each open cell not
 * yet claimed, so every open cell ends up in exactly one cluster. GetConnections then walks the
 * four edges and turns runs of cells open on both sides into Connection objects and exit nodes on
 * the matching cluster. The constructor and UpdateZone run these two in that order, because the
 * edge scan finds clusters by ContainsPoint.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class NewAbstractZone{

    //integer values of the zones start point (ie in zone 0,0 m_startX and m_startY = 0), in world space
    public int m_StartX;
    public int m_StartY;

    //directions - Cardinal first, then diagonals after (0-3 = Cardinal, 4-7 = diagonal). Reference decal values for easier to understand directions
    private sbyte[,] DIRECTIONS = 
    {
        { 0, -1 },//Up
        { 1, 0},     //Right
		{ 0, 1 },   //Down
        { -1, 0 }, //Left
        { 1, -1 },   //TopRight
        { 1, 1 },   //BottomRight
        { -1, 1 },  //BottomLeft
        { -1, -1 }, //TopLeft
    };

    /// <summary>
    /// Every cell already placed in a cluster of this zone; both the seeding loop and the fill
    /// check it. It must be emptied before a rebuild, or SetupNodeClusters would skip every old
    /// cell and build no clusters.
    /// </summary>
    private HashSet<Point> _NodeList = new HashSet<Point>();
    private List<NodeCluster> m_Clusters = new List<NodeCluster>();

    //Declared here for scope issues
    private Point _CurPoint = new Point(0, 0);
    private Point _CurNeighbourPoint = new Point(0, 0);
    private Queue<Point> _FillQue = new Queue<Point>();
    /// <summary>
    /// Replaced with a new set on each fill because NodeCluster keeps the returned set as its point
    /// set, so reusing one set would change earlier clusters.
    /// </summary>
    private HashSet<Point> a_FoundNodes = new HashSet<Point>();
    public bool m_Dirty;

    public NewAbstractZone(int a_X, int a_Y)
    {
        m_StartX = a_X;
        m_StartY = a_Y;

        // Clusters must exist first, since GetConnections attaches each edge run to the cluster
        // holding its start cell.
        SetupNodeClusters();
        GetConnections();
    }

    public NodeCluster GetClusterFromPoint(Point a_Point)
    {
        for(int i = 0; i < m_Clusters.Count; i++)
        {
            if(m_Clusters[i].ContainsPoint(a_Point))
            {
                return m_Clusters[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Adds an occupant to a cluster that contains the point
    /// </summary>
    /// <param name="a_Occupant">Occupant.</param>
    /// <param name="a_Point">A point.</param>
    public void AddOccupant(TowerNode_Building a_Occupant, Point a_Point)
    {
        for (int i = 0; i < m_Clusters.Count; i++)
        {
            if (m_Clusters[i].ContainsPoint(a_Point))
            {
                m_Clusters[i].AddOccupant(a_Occupant);
                // Stops at the first match; a point in no cluster, such as a closed cell, adds the
                // occupant nowhere.
                return;
            }
        }
    }

    /// <summary>
    /// Removes an occupant at a certain point if it is held there
    /// </summary>
    /// <param name="a_Occupant">Occupant.</param>
    public void RemoveOccupant(TowerNode_Building a_Occupant, Point a_Point)
    {
        for (int i = 0; i < m_Clusters.Count; i++)
        {
            if (m_Clusters[i].ContainsPoint(a_Point))
            {
                m_Clusters[i].RemoveOccupant(a_Occupant);
                return;
            }
        }
    }

    /// <summary>
    /// Sets the up node clusters.
    /// 
    /// </summary>
    private void SetupNodeClusters()
    {
        for (int x = m_StartX; x < ZoneManager.m_GridDivision + m_StartX; x++)
        {
            for (int y = m_StartY; y < ZoneManager.m_GridDivision + m_StartY; y++)
            {
                if (x < 0 || x > 256 || y < 0 || y > 256)
                {
                    continue;
                }

                Point curPoint = new Point(x, y);
                //If its not on the abstract grid already, and it belongs to no node clusters
                if (!PathingManager.m_Instance.CheckClosedState(curPoint) && !_NodeList.Contains(curPoint))
                {
                    // The fill claims the seed and every cell it reaches, so later cells of the
                    // same area fail the _NodeList test and start nothing. A zone cut in two by a
                    // wall therefore gives two clusters.
                    m_Clusters.Add(new NodeCluster(FillNodeCluster(curPoint), this));
                }
            }
        }
    }

    /// <summary>
    /// Updates a zone after a change in it.
    /// </summary>
    public void UpdateZone()
    {
        List<TowerNode_Building> occupants = new List<TowerNode_Building>();

        //Grab the units, and destroy the cluster.
        for (int i = 0; i < m_Clusters.Count; i++)
        {
            if (m_Clusters[i].Occupants != null)
            {
                occupants.AddRange(m_Clusters[i].Occupants);
            }

            // Occupants were gathered just above so they can be placed again; DestroyCluster hands
            // each of the cluster's connections to ZoneManager.RemoveConnection.
            m_Clusters[i].DestroyCluster();
        }

        //Clear the lists associated 
        m_Clusters.Clear();
        _NodeList.Clear();

        //Redo the nodes and connections of the zone
        SetupNodeClusters();
        GetConnections();

        //Add the occupants to the correct clusters
        for (int i = 0; i < occupants.Count; i++)
        {
            // Occupants that are not ground units are not put back into a cluster; each gets a new
            // TowerEffect instead.
            if (!occupants[i].m_HitPoints.m_isGroundUnit)
            {
                occupants[i].AddEffect(new TowerEffect());
            }
            else
            {
                // Ground units must carry a UnitAI and go into whichever new cluster holds its
                // current cell.
                AddOccupant(occupants[i], occupants[i].GetComponent<UnitAI>().m_CurrentPoint);
            }
        }

        m_Dirty = false;
    }

    /// <summary>
    /// Updates the surrounding real zones
    /// </summary>
    public void UpdateSurrounding()
    {
        UpdateZone();

        for (int i = 0; i < 4; i++)
        {
            // Turns the start cell into a zone index and visits only the four cardinal neighbours.
            // For example, with a division of 16 a zone at (32, 0) has index (2, 0), and its up
            // neighbour (2, -1) fails the 0 to 15 check.
            int zoneX = (m_StartX / ZoneManager.m_GridDivision) + DIRECTIONS[i, 0];
            int zoneY = (m_StartY / ZoneManager.m_GridDivision) + DIRECTIONS[i, 1];

            if (zoneX < 0 || zoneX > 15 || zoneY < 0 || zoneY > 15)
            {
                continue;
            }

            // Neighbours keep their clusters and only clear and rescan their edges, which now meet
            // this zone's rebuilt clusters.
            ZoneManager.m_Instnace.m_Zones[zoneX, zoneY].UpdateConnections();
        }
    }

    /// <summary>
    /// Flood fills the open nodes reachable from a point within the zone.
    /// </summary>
    /// <returns>The node cluster.</returns>
    /// <param name="a_Point">A point.</param>
    public HashSet<Point> FillNodeCluster(Point a_Point)
    {
        // Breadth-first fill in all eight directions; a diagonal step is taken even when both
        // cells beside it are closed.
        _FillQue = new Queue<Point>();
        a_FoundNodes = new HashSet<Point>();

        _CurNeighbourPoint.X = 0;
        _CurNeighbourPoint.Y = 0;
        a_FoundNodes.Add(a_Point);

        // A seed that is already claimed comes back alone and is not expanded. The seed's closed
        // state is not checked here; SetupNodeClusters checks it before calling.
        if (!_NodeList.Contains(a_Point))
        {
            _NodeList.Add(a_Point);
            _FillQue.Enqueue(a_Point);
        }

        while (_FillQue.Count > 0)
        {
            _CurPoint = _FillQue.Dequeue();

            for (int n = 0; n < 8; n++)
            {
                _CurNeighbourPoint.X = _CurPoint.X + DIRECTIONS[n, 0];
                _CurNeighbourPoint.Y = _CurPoint.Y + DIRECTIONS[n, 1];

                // Keeps the fill inside the 16 by 16 box from the zone start, up to start + 15
                // inclusive.
                if (_CurNeighbourPoint.X < m_StartX || _CurNeighbourPoint.X > m_StartX + 15 
                    || _CurNeighbourPoint.Y < m_StartY || _CurNeighbourPoint.Y > m_StartY + 15)
                {
                    continue;
                }

                //If it isn't on the abstract grid, and isn't in the nodelist
                if (!_NodeList.Contains(_CurNeighbourPoint) && !PathingManager.m_Instance.CheckClosedState(_CurNeighbourPoint))
                {
                    // A new Point is stored because _CurNeighbourPoint is overwritten for the next
                    // neighbour.
                    Point newPoint = new Point(_CurNeighbourPoint.X, _CurNeighbourPoint.Y);

                    a_FoundNodes.Add(newPoint);
                    _NodeList.Add(newPoint);
                    _FillQue.Enqueue(newPoint);
                }
            }
        }

        return a_FoundNodes;
    }

    public void LinkToRegion()
    {
    }

    private void UpdateConnections()
    {
        for (int i = 0; i < m_Clusters.Count; i++)
        {
            // Each cluster removes its old connections from ZoneManager before the rescan adds
            // them again.
            m_Clusters[i].ClearConnections();
        }

        GetConnections();
    }

    private void NewGetConnections()
    {
        int dist = 0;
        bool firstRun = false;
        Point startPoint = new Point(0, 0);
        Point sidePoint = new Point(0, 0);
        Point adjSidePoint = new Point(0, 0);

        //Cardinal directions
        for (int i = 0; i < 2; i++)
        {
            // Pass 0 scans the top row against the row above and pass 1 the left column against
            // the column to its left; an edge on the world's first row or column is skipped.
            if (i == 0)
            {
                if (m_StartY == 0)
                {
                    continue;
                }
            }
            else
            {
                if (m_StartX == 0)
                {
                    continue;
                }
            }

            firstRun = true;

            for (int j = 0; j < 16; j++)
            {
                sidePoint.X = i == 0 ? m_StartX + j : m_StartX;
                adjSidePoint.X = i == 0 ? m_StartX + j : m_StartX - 1;

                sidePoint.Y = i == 1 ? m_StartY + j : m_StartY;
                adjSidePoint.Y = i == 1 ? m_StartY + j : m_StartY - 1;

                if (firstRun)
                {
                    startPoint = sidePoint;
                    firstRun = false;
                }

                //If it isn't the same region
                if (i != 15 && !PathingManager.m_Instance.CheckClosedState(sidePoint) && !PathingManager.m_Instance.CheckClosedState(adjSidePoint))
                {
                    dist++;
                }
                else
                {
                    if (dist != 0)
                    {
                        new NewConnection(startPoint, dist, i);
                    }
                    else
                    {
                        continue;
                    }
                }
            }
        }
    }

    public void AddExitNodeToRegion(ExitNodeNew a_Node)
    {
        for(int i = 0; i < m_Clusters.Count; i++)
        {
            if(m_Clusters[i].ContainsPoint(a_Node.m_Point))
            {
                continue; 
            }
        }
    }

    /// <summary>
    /// Gets the connections.
    /// </summary>
    private void GetConnections()
    {
        // dist is the length of the current run of positions open on both sides; dir is 0 for a
        // run along x and 1 for a run along y.
        int dist = 0;
        int dir = 0;
        bool firstRun = false;
        Point startPoint = new Point(0, 0);
        Point sidePoint = new Point(0, 0);
        Point adjSidePoint = new Point(0, 0);
        Point cachedConnectionStartPoint = new Point(0, 0);
        Point cachedAdjConnectionStartPoint = new Point(0, 0);

        //Directions
        for (int g = 0; g < 4; g++)
        {
            firstRun = true;
            dist = 0;

            //Cardinal directions
            for (int i = 0; i < 16; i++)
            {
                // For north and west, sidePoint is this zone's edge cell and adjSidePoint the cell
                // outside. For south and east, sidePoint lies one step past the zone (start + 16)
                // and adjSidePoint is this zone's last row or column.
                switch (g)
                {
                    #region NorthZone
                    //North
                    case 0:
                        sidePoint.X = m_StartX + i;
                        sidePoint.Y = m_StartY;

                        adjSidePoint.X = sidePoint.X;
                        adjSidePoint.Y = sidePoint.Y - 1;
                        dir = 0;
                        break;
                    #endregion

                    #region WestZone
                    //West
                    case 1:
                        sidePoint.X = m_StartX;
                        sidePoint.Y = m_StartY + i;

                        adjSidePoint.X = sidePoint.X - 1;
                        adjSidePoint.Y = sidePoint.Y;
                        dir = 1;
                        break;
                    #endregion

                    #region SouthZone
                    //South
                    case 2:
                        sidePoint.X = m_StartX + i;
                        sidePoint.Y = m_StartY + 16;

                        adjSidePoint.X = sidePoint.X;
                        adjSidePoint.Y = sidePoint.Y - 1;
                        dir = 0;
                        break;
                    #endregion

                    #region EastZone
                    //East
                    case 3:
                        sidePoint.X = m_StartX + 16;
                        sidePoint.Y = m_StartY + i;

                        adjSidePoint.X = sidePoint.X - 1;
                        adjSidePoint.Y = sidePoint.Y;
                        dir = 1;
                        break;
                    #endregion
                }

                if (firstRun)
                {
                    // firstRun is set again after every closed position and every written run, so
                    // the cached start is the first position after a break.
                    cachedConnectionStartPoint = new Point(sidePoint.X, sidePoint.Y);
                    cachedAdjConnectionStartPoint = new Point(adjSidePoint.X, adjSidePoint.Y);
                    firstRun = false;
                }

                //I apologise for the below, it was easier to just get the return and path to the wall into one if 
                if ((adjSidePoint.X < 0 || sidePoint.X >= 255 || adjSidePoint.Y < 0 || sidePoint.Y >= 255)  && i != 15)
                {
                    break;
                }

                // The last position (i = 15) is never counted; it only ends a run that is still
                // open so that run gets written.
                if(i != 15 && !PathingManager.m_Instance.CheckClosedState(sidePoint) && !PathingManager.m_Instance.CheckClosedState(adjSidePoint))
                {
                    dist++;
                }
                else if(dist != 0)
                {
                    //Write the connection for this cluster
                    for (int n = 0; n < m_Clusters.Count; n++)
                    {
                        if(m_Clusters[n].ContainsPoint(cachedConnectionStartPoint) || m_Clusters[n].ContainsPoint(cachedAdjConnectionStartPoint))
                        {
                            // Only the first cluster holding either start cell gets the
                            // connection. The start is always the sidePoint cell, so the zone
                            // across this edge builds an equal Connection. For example, a north
                            // edge at (16, 16) with x 16 to 18 open on rows 16 and 15 and x 19
                            // closed gives Connection(16, 16, 3, 0).
                            m_Clusters[n].AddConnection(new Connection((ushort)cachedConnectionStartPoint.X, (ushort)cachedConnectionStartPoint.Y, (ushort)dist, (ushort)dir));

                            if (m_Clusters[n].ContainsPoint(cachedAdjConnectionStartPoint))
                            {
                                // Exit nodes go on this zone's side of the border: the adjacent
                                // cell for south and east edges, the side cell for north and west.
                                // In the example above they land at (16, 16) and (18, 16).
                                m_Clusters[n].GenerateNodes((ushort)cachedAdjConnectionStartPoint.X, (ushort)cachedAdjConnectionStartPoint.Y, (ushort)dist, (ushort)dir);
                            }
                            else
                            {
                                m_Clusters[n].GenerateNodes((ushort)cachedConnectionStartPoint.X, (ushort)cachedConnectionStartPoint.Y, (ushort)dist, (ushort)dir);
                            }

                         
                            break;
                        }
                    }
                    dist = 0;
                    firstRun = true;
                }
                else
                {
                    // A closed position with no run in progress only moves the cached start
                    // forward.
                    firstRun = true;
                }
            }
        }
    }

    public void BlinkZone(Point a_Point)
    {
        for (int i = 0; i < m_Clusters.Count; i++)
        {
            if (m_Clusters[i].ContainsPoint(a_Point))
            {
                // Paints the cluster holding the point, and each cluster its connections lead to,
                // in fresh random colours. ApplyStuffYo then runs once after all the painting.
                m_Clusters[i].PaintSelf();
                m_Clusters[i].PaintNeighbours();
            }
        }

        MonoBehaviourSingleton<EnvironmentManager>.Instance.ApplyStuffYo();
    }

    public void BlinkAll()
    {
        for (int i = 0; i < m_Clusters.Count; i++)
        {
            m_Clusters[i].PaintSelf();
            m_Clusters[i].PaintNeighbours();
        }

        MonoBehaviourSingleton<EnvironmentManager>.Instance.ApplyStuffYo();
    }
}
