/*
 * Splits a 256 by 256 ground grid into 8 by 8 tile zones and builds the exit nodes through which
 * paths cross from one zone into the next. Each zone scans its four edges against PathingManager's
 * ground matrix and places exit nodes on walkable runs. It then flood-fills its own tiles into
 * local regions starting from those nodes. Each node is linked to the matching node of the
 * adjacent zone, and linked nodes get a shared global region number from AbstractPathfinder's
 * static counter. Initialize builds only the zone's own nodes and regions, while SingleRecalcualte
 * also rebuilds the neighbours' facing edges, the links and the global regions.
 */
using UnityEngine;
using System.Collections.Generic;

public class AbstractZone
{
    /// <summary>
    /// Neighbour offsets used by the flood fill: four orthogonal steps, then four diagonal ones, so
    /// regions also connect through corners.
    /// </summary>
    sbyte[,] DIRECTIONS = {
                              {0, -1 },
                              {1, 0},
                              {0, 1},
                              {-1, 0},
                              {1, -1},
                              {1, 1},
                              {-1,1},
                              {-1,-1},
                         };
    /// <summary>
    /// Inclusive tile bounds of the zone in grid coordinates; m_Regions is indexed by the tile
    /// minus m_MinX and m_MinY.
    /// </summary>
    public int m_MinX;
    public int m_MinY;
    public int m_MaxX;
    public int m_MaxY;

    public int m_AbstractX;
    public int m_AbstractY;
    public List<ExitNode> m_Nodes = new List<ExitNode>();

    /// <summary>
    /// Local region of each tile as set by FillRegionTest: 0 where no fill reached, 10 for blocked
    /// tiles touching a filled area, otherwise the fill number of an exit node.
    /// </summary>
    public byte[,] m_Regions;

    /// <summary>
    /// Example: zone (3, 1) covers tiles 24 to 31 on x and 8 to 15 on y.
    /// </summary>
    public AbstractZone(int a_X , int a_Y)
    {
        m_AbstractX = a_X;
        m_AbstractY = a_Y;

        m_MinX = m_AbstractX * 8;
        m_MinY = m_AbstractY * 8;

        m_MaxX = m_MinX + 7;
        m_MaxY = m_MinY + 7;
    }

    public void Initialize()
    {
        m_Regions = new byte[8, 8];

        RecalculateZone();
        FillRegionTest(m_Nodes);

    }

    public void ClearDirections(ExitDirection a_Dir)
    {
        // Walks backwards so RemoveAt cannot shift an unchecked node into the index that was just
        // checked.
        for (int i = m_Nodes.Count -1; i >= 0; i--)
        {
            if (m_Nodes[i].m_Dir == a_Dir)
            {
                m_Nodes.RemoveAt(i);
            }
        }
    }

    public void DrawLines()
    {
        for (int i = 0; i < m_Nodes.Count; i++)
        {
            m_Nodes[i].DrawLines();
        }
    }

    /// <summary>
    /// The order matters: nodes and regions must exist before the neighbours rebuild their facing
    /// edges, linking reads each node's region, and the global fill follows the links that
    /// LinkExitNodes has just made.
    /// </summary>
    public void SingleRecalcualte()
    {
        m_Regions = new byte[8, 8];
        RecalculateZone();
        FillRegionTest(m_Nodes);

        FixNeighbourExits();

        LinkExitNodes();

        StartRegionFill();
    }

    /// <summary>
    /// Neighbours outside the 32 by 32 zone grid are skipped. Each remaining neighbour rebuilds the
    /// edge that GetOppositeDirection gives for the shared side, so its exits line up with the ones
    /// rebuilt here. For example, offset (0, -1) is the zone below, on this zone's DOWN side.
    /// </summary>
    public void FixNeighbourExits()
    {
        sbyte[,] dirs = {
                              {0, -1 },
                              {1, 0},
                              {0, 1},
                              {-1, 0},
                         };

        for (int i = 0; i < 4; i++)
        {
            int x = m_AbstractX + dirs[i, 0];
            int y = m_AbstractY + dirs[i, 1];

            ExitDirection dir = ExitDirection.DOWN;

            if (x >= 32 || x < 0 || y >= 32 || y < 0)
            {
                continue;
            }

            switch (i)
            {
                case 0:
                    dir = ExitDirection.DOWN;
                    break;
                case 1:
                    dir = ExitDirection.RIGHT;
                    break;
                case 2:
                    dir = ExitDirection.UP;
                    break;
                case 3:
                    dir = ExitDirection.LEFT;
                    break;
                default:
                    break;
            }

            AbstractPathfinder.m_Instance.GetAbstractZone(x, y).CalcConnections(AbstractPathfinder.GetOppositeDirection(dir));
        }
    }

    /// <summary>
    /// Each node still at global region 0 starts a new region from the static counter, and the
    /// counter then advances. Nodes reached by an earlier fill are skipped, so one call can create
    /// several regions.
    /// </summary>
    public void StartRegionFill()
    {
        for (int i = 0; i < m_Nodes.Count; i++)
        {
            if (m_Nodes[i].m_GlobalRegion == 0)
            {
                GlobalRegionFill((byte)AbstractPathfinder.m_RegionCount, m_Nodes[i]);
                AbstractPathfinder.m_RegionCount++;
            }
        }
    }

    /// <summary>
    /// Gives a_Region to every node in a_Node's zone that shares its local region, then crosses
    /// each such node's link and repeats in the adjacent zone. Checking the partner's current value
    /// stops the recursion from bouncing back along a link that is already filled.
    /// </summary>
    public void GlobalRegionFill(byte a_Region, ExitNode a_Node)
    {
        List<ExitNode> list = a_Node.m_Parent.m_Nodes;

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].m_ZoneRegion == a_Node.m_ZoneRegion)
            {
                list[i].m_GlobalRegion = a_Region;
                if (list[i].m_Neigbour.m_GlobalRegion != a_Region)
                {
                    GlobalRegionFill(a_Region, list[i].m_Neigbour);
                }
            }
        }
    }

    public void RecalculateZone()
    {
        m_Nodes.Clear();
        for (int i = 0; i < 4; i++)
        {
            // ExitDirection values 0 to 3 are taken from the loop index, so all four sides are
            // rescanned.
            CalcConnections((ExitDirection)i);
        }
    }

    public void LinkExitNodes()
    {
        for (int i = 0; i < m_Nodes.Count; i++)
        {
            m_Nodes[i].GetNeighbour();
        }
    }

    /// <summary>
    /// Only unlinked nodes qualify, so an exit that is already paired is not handed out again.
    /// Returns null when no unlinked node on side a_Dir sits exactly on a_Point.
    /// </summary>
    public ExitNode GetExpectedExit(ExitDirection a_Dir , Point a_Point)
    {
        for (int i = 0; i < m_Nodes.Count; i++)
        {
            if (m_Nodes[i].m_Neigbour == null)
            {
                if (m_Nodes[i].m_Dir == a_Dir && a_Point.Equals(m_Nodes[i].m_Point))
                {
                    return m_Nodes[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// A run longer than four edge tiles gets a node at each end; a shorter run gets one node at
    /// its last tile.
    /// </summary>
    private void GenerateNewExitNodes(List<Point> a_Points, ExitDirection a_Dir)
    {
        if (a_Points.Count > 4)
        {
            m_Nodes.Add(new ExitNode(a_Points[0], this, a_Dir));
            m_Nodes.Add(new ExitNode(a_Points[a_Points.Count - 1], this, a_Dir));
        }
        else
        {
            m_Nodes.Add(new ExitNode(a_Points[a_Points.Count - 1], this, a_Dir));
        }
    }

    /// <summary>
    /// Scans the eight tiles of one edge and groups consecutive tiles where both the edge tile and
    /// the tile across the border are walkable. Example: tiles 0 to 4 open and tile 5 blocked make
    /// a five-tile run with nodes at offsets 0 and 4. Tiles 6 and 7 open then form a two-tile run
    /// with one node at offset 7. Edges on the map border return without adding nodes.
    /// </summary>
    public void CalcConnections(ExitDirection a_Dir)
    {
        // Old nodes for this side are removed first, so a rescan replaces them instead of adding
        // duplicates.
        if (m_Nodes.Count > 0)
        {
            ClearDirections(a_Dir);
        }

        int x = 0;
        int y = 0;
        int dx = 0;
        int dy = 0;

        List<Point> seqPoints = new List<Point>();

        for (int i = 0; i < 8; i++)
        {
            switch (a_Dir)
            {
                case ExitDirection.DOWN:
                    if (m_MinY == 0)
                    {
                        return;
                    }
                    x = m_MinX + i;
                    y = m_MinY;
                    dy = -1;
                    break;
                case ExitDirection.LEFT:
                    if (m_MinX == 0)
                    {
                        return;
                    }
                    y = m_MinY + i;
                    x = m_MinX;
                    dx = -1;
                    break;
                case ExitDirection.RIGHT:
                    if (m_MaxX == 255)
                    {
                        return;
                    }
                    x = m_MaxX;
                    y = m_MinY + i;
                    dx = 1;
                    break;
                case ExitDirection.UP:
                    if (m_MaxY == 255)
                    {
                        return;
                    }
                    y = m_MaxY;
                    x = m_MinX + i;
                    dy = 1;
                    break;
            }

            // dx and dy point one tile across the border into the adjacent zone.
            if (PathingManager.m_Instance.m_PathingMatrixGround[x, y] > 0 && PathingManager.m_Instance.m_PathingMatrixGround[x + dx, y + dy] > 0)
            {
                seqPoints.Add(new Point(x, y));
            }
                else
            {
                if (seqPoints.Count > 0)
                {
                    GenerateNewExitNodes(seqPoints, a_Dir);
                }
                seqPoints.Clear();
            }

            // A run that reaches the last tile has no blocked tile after it to flush it, so it is
            // closed here.
            if (i == 7 && seqPoints.Count > 0)
            {
                GenerateNewExitNodes(seqPoints, a_Dir);
                seqPoints.Clear();
            }
        }

    }

    /// <summary>
    /// Fills from each exit node in reverse list order, numbering the fills 1, 2, 3 and so on. A
    /// later fill overwrites tiles an earlier one reached, so a tile reachable from several nodes
    /// ends up with the number of the lowest-indexed node.
    /// </summary>
    private void FillRegionTest(List<ExitNode> a_ExitZones)
    {

        int RegionCount = 1;

        for (int i = a_ExitZones.Count - 1; i >= 0; i--)
        {
            StartFill(a_ExitZones[i].m_Point.X, a_ExitZones[i].m_Point.Y, RegionCount);
            RegionCount++; 
        }
 
    }

    /// <summary>
    /// Recursive 8-way flood fill. A tile is skipped only when it already holds this fill's number,
    /// so earlier fills get overwritten; blocked tiles are marked 10 and not entered.
    /// </summary>
    private void StartFill(int a_StartX , int a_StartY , int RegionCount)
    {
        if (a_StartX <= m_MaxX && a_StartX >= m_MinX && a_StartY <= m_MaxY && a_StartY >= m_MinY)
        {
            m_Regions[a_StartX - m_MinX, a_StartY - m_MinY] = (byte)RegionCount;
        }

        for (int i = 0; i < 8; i++)
        {
            int x = a_StartX + DIRECTIONS[i, 0];
            int y = a_StartY + DIRECTIONS[i, 1];

            if (x > m_MaxX || x < m_MinX || y > m_MaxY || y < m_MinY)
            {
                continue;
            }

            if (m_Regions[x - m_MinX , y - m_MinY] == (byte)RegionCount)
            {
                continue;
            }

            if (PathingManager.m_Instance.m_PathingMatrixGround[x,y] == 0)
            {
                m_Regions[x - m_MinX, y - m_MinY] = 10;
            }
            else
            {
                StartFill(x, y, RegionCount);
            }

        }
    }

    public void PaintZone()
    {
        for (int x = 0; x < 8; x++)
        {
            for (int y = 0; y < 8; y++)
            {
                int xx = m_MinX + x;

                int yy = m_MinY + y;

                // Seeding with the region value gives every tile of one region the same colour on
                // each repaint.
                Random.seed = m_Regions[x, y];

                Color col = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), 1f);

                if (m_Regions[x , y] == 10)
                {
                    col = Color.red;
                }

                EnvironmentManager.Instance.PaintPathNormal(new Point(xx, yy), col);
            }
        }
        // Exit nodes are painted last, so their blue replaces the region colour on those tiles.
        for (int i = 0; i < m_Nodes.Count; i++)
        {
            EnvironmentManager.Instance.PaintPathNormal(m_Nodes[i].m_Point, Color.blue);
        }
    }
}
