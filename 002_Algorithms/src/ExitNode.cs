/*
 * Represents one exit tile on a zone edge and its link to the exit across the border in the
 * adjacent zone. GetNeighbour finds that partner through AbstractPathfinder and links both ways.
 * GetRegion copies the parent zone's local region value, and DrawLines shows the link for
 * debugging.
 */
using UnityEngine;

public class ExitNode
{
    public Point m_Point;
    public int m_FCost;
    public int m_GCost;
    public int m_HCost;
    public int m_CheckedValue;
    public ExitNode m_PathParent;
    public AbstractZone m_Parent;

    /// <summary>
    /// Partner exit in the adjacent zone. It stays null until GetNeighbour links it, and it is set
    /// on both sides at once.
    /// </summary>
    public ExitNode m_Neigbour;

    public ExitDirection m_Dir;

    public byte m_ZoneRegion;
    /// <summary>
    /// Stays 0 until AbstractZone.GlobalRegionFill assigns it, and StartRegionFill uses 0 to pick
    /// the nodes that still need a fill.
    /// </summary>
    public byte m_GlobalRegion;
    public ExitNode(Point a_Point, AbstractZone a_Parent ,ExitDirection a_Dir)
    {
        m_Point = a_Point;
        m_Parent = a_Parent;

        m_Dir = a_Dir;
   
    }

    /// <summary>
    /// The region is refreshed even when the node is already linked. The partner is looked up in
    /// the zone that owns the tile one step across the edge; for example, a node at (15, 9) facing
    /// RIGHT checks (16, 9) in zone (2, 1). Both zones' edge scans test the same pairs of tiles, so
    /// the runs, and therefore the node positions, match on both sides.
    /// </summary>
    public void GetNeighbour()
    {
        GetRegion();
        if (m_Neigbour != null)
        {
            return;
        }
        Point p = new Point(m_Point.X, m_Point.Y);

        switch (m_Dir)
        {
            case ExitDirection.DOWN:
                p.Y -= 1;
                break;
            case ExitDirection.LEFT:
                p.X -= 1;
                break;
            case ExitDirection.RIGHT:
                p.X += 1;
                break;
            case ExitDirection.UP:
                p.Y += 1;
                break;
            default:
                break;
        }

        if (p.X > 255 || p.X < 0 || p.Y > 255 || p.Y < 0)
        {
            return;
        }

        m_Neigbour = AbstractPathfinder.m_Instance.GetAbstractZone(p.X / 8, p.Y / 8).GetExpectedExit(AbstractPathfinder.GetOppositeDirection(m_Dir), p);

        if (m_Neigbour != null)
        {
            m_Neigbour.m_Neigbour = this;
            m_Neigbour.GetRegion();
        }
        else
        {
            Debug.LogError("No Neighbour at Point " + p.X + "," + p.Y + " This Node is at " + m_Point.X + "," + m_Point.Y);
        }

    }

    public void GetRegion()
    {
        // Needs the parent's m_Regions to be filled first; the tile is converted to zone-local
        // indices.
        m_ZoneRegion = m_Parent.m_Regions[m_Point.X - m_Parent.m_MinX, m_Point.Y - m_Parent.m_MinY];
    }

    public void DrawLines()
    {
        // A linked node draws a green line to its partner and an unlinked one draws a short blue
        // upward marker, each shown for 15 seconds.
        if (m_Neigbour != null)
        {
            Debug.DrawLine(
                EnvironmentHelper.ConvertMatrixPointToWorldPoint(m_Point), 
                EnvironmentHelper.ConvertMatrixPointToWorldPoint(m_Neigbour.m_Point), 
                Color.green, 
                15f);
        }
        else
        {
            Debug.DrawLine(
                EnvironmentHelper.ConvertMatrixPointToWorldPoint(m_Point),
                EnvironmentHelper.ConvertMatrixPointToWorldPoint(m_Point) + Vector3.up * 2,
                Color.blue,
                15f);
        }
    }

}
