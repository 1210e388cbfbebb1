/*
 * Holds one 4-connected group of passable tiles inside a GridRegion, known by its label in a byte
 * grid shared with its sibling clusters, together with the edges where it meets clusters in
 * neighbouring blocks. AddEdge claims one of the two slots in RegionManager's link table for an
 * edge and points the edge's m_Link at the other slot, which is how flood fills cross into the
 * neighbour. m_RegionFlag is written by RegionManager's flood fills and compared to decide
 * reachability, while the paint methods colour the cluster's tiles for viewing.
 */
using UnityEngine;
using System.Collections.Generic;

public class RegionCluster
{
    public GridRegion m_Parent;
    public HashSet<Point> m_ClusterPoints;
    /// <summary>
    /// The label this cluster's tiles carry in m_RegionMatrix; it is never 0.
    /// </summary>
    public byte m_RegionIndex; 
    /// <summary>
    /// 0 until a RegionManager flood fill reaches this cluster.
    /// </summary>
    public int m_RegionFlag;
    /// <summary>
    /// Replaced in the constructor by the block's shared label grid, so sibling clusters see the
    /// same array.
    /// </summary>
    public byte[] m_RegionMatrix = new byte[256];
    public List<RegionEdge> m_Edges = new List<RegionEdge>();
    private Point _Cur = new Point(0, 0);

    public RegionCluster(byte[] a_ClusterMatrix, GridRegion a_Parent, byte a_Index)
    {
        m_RegionMatrix = a_ClusterMatrix;
        m_Parent = a_Parent;
        m_RegionIndex = a_Index;
    }

    //Add lines to a dictionary, so multiple clusters can be in the line.
    public void AddEdge(ref RegionEdge a_Edge)
    {
        if (RegionManager.m_Instance.m_RegionClusterLinks.ContainsKey(a_Edge.GetHashCode()))
        {
            if (RegionManager.m_Instance.m_RegionClusterLinks[a_Edge.GetHashCode()][0] != null)
            {
                RegionManager.m_Instance.m_RegionClusterLinks[a_Edge.GetHashCode()][1] = this;
                a_Edge.m_Link = 0;
            }
            else
            {
                RegionManager.m_Instance.m_RegionClusterLinks[a_Edge.GetHashCode()][0] = this;
                a_Edge.m_Link = 1;
            }
        }
        else
        {
            RegionManager.m_Instance.m_RegionClusterLinks.Add(a_Edge.GetHashCode(), new RegionCluster[2]);
            RegionManager.m_Instance.m_RegionClusterLinks[a_Edge.GetHashCode()][0] = this;
            a_Edge.m_Link = 1;
        }
        m_Edges.Add(a_Edge);
    }

    public void ConnectExistingEdge(RegionEdge a_Edge)
    {
        if (RegionManager.m_Instance.m_RegionClusterLinks.ContainsKey(a_Edge.GetHashCode()))
        {
            RegionCluster[] _Temp = RegionManager.m_Instance.m_RegionClusterLinks[a_Edge.GetHashCode()];
            // The slot opposite m_Link is the side that registered the edge, which this cluster
            // now occupies.
            _Temp[a_Edge.m_Link == 0 ? 1 : 0] = this;
            m_Edges.Add(a_Edge);
        }
        else
        {
            Debug.LogError("Existing Edge, Doesn't Exist. This shouldn't be happening.");
        }
    }

    /// <summary>
    /// Maps the tile to its block-local index; at GridDivision 16, block low corner (32,16) and
    /// tile (35,18) give 3 + 2 * 16 = 35. Indices outside 0..255 return false.
    /// </summary>
    public bool ContainsPoint(Point a_Point)
    {
        int _X = a_Point.X - m_Parent.RegionWorldLow_X + ((a_Point.Y - m_Parent.RegionWorldLow_Y) * RegionManager.GridDivision);
        if (_X < 0 || _X > 255)
        {
            return false;
        }
        return m_RegionMatrix[_X] == m_RegionIndex;
    }

    public void PaintSelf()
    {
        // A new random colour on each call, so repeated paints of the same cluster differ.
        Random.seed = Random.Range(0, 1000);
        Color _Color = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), 1);
        int _c = 0;
        for (int x = m_Parent.RegionWorldLow_X; x <= m_Parent.RegionWorldHigh_X; x++)
        {
            for (int y = m_Parent.RegionWorldLow_Y; y <= m_Parent.RegionWorldHigh_Y; y++)
            {
                _Cur.X = x;
                _Cur.Y = y;
                _c = _Cur.X - m_Parent.RegionWorldLow_X + ((_Cur.Y - m_Parent.RegionWorldLow_Y) * RegionManager.GridDivision);
                if (_c < 0 || _c > 255)
                {
                    continue;
                }
                if (m_RegionMatrix[_c] == m_RegionIndex)
                {
                    MonoBehaviourSingleton<EnvironmentManager>.Instance.PaintPathNormal(_Cur, _Color);
                }
            }
        }
    }

    public void PaintSelfRegionFlag()
    {
        // Seeding from the flag gives every cluster with the same flag the same colour, so
        // connected groups show as one colour.
        Random.seed = m_RegionFlag;
        Color _Color = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), 1);
        int _c = 0;
        for (int x = m_Parent.RegionWorldLow_X; x <= m_Parent.RegionWorldHigh_X; x++)
        {
            for (int y = m_Parent.RegionWorldLow_Y; y <= m_Parent.RegionWorldHigh_Y; y++)
            {
                _Cur.X = x;
                _Cur.Y = y;
                _c = _Cur.X - m_Parent.RegionWorldLow_X + ((_Cur.Y - m_Parent.RegionWorldLow_Y) * RegionManager.GridDivision);
                if (_c < 0 || _c > 255)
                {
                    continue;
                }
                if (m_RegionMatrix[_c] == m_RegionIndex)
                {
                    MonoBehaviourSingleton<EnvironmentManager>.Instance.PaintPathNormal(_Cur, _Color);
                }
            }
        }
    }

    /// <summary>
    /// For each of the four adjacent blocks, asks for a cluster holding an equal edge; a neighbour
    /// that shares several edges with this cluster appears once per edge.
    /// </summary>
    public List<RegionCluster> GetNeighbours()
    {
        Point _Temp = new Point(0,0);
        List<RegionCluster> _TempCluster = new List<RegionCluster>();
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < m_Edges.Count; j++)
            {
                _Temp.X = m_Parent.Region_X + RegionManager.m_Instance.DIRECTIONS[i, 0];
                _Temp.Y = m_Parent.Region_Y + RegionManager.m_Instance.DIRECTIONS[i, 1];

                // Block coordinates outside 0..15 are skipped.
                if (_Temp.X < 0 || _Temp.X > 15
                    || _Temp.Y < 0 || _Temp.Y > 15)
                {
                    continue;
                }

                GridRegion _Region = RegionManager.m_Instance.GetRegionFromPoint(_Temp);

                RegionCluster _Cluster = _Region.GetClusterWithEdge(m_Edges[j]);

                if (_Cluster != null)
                {
                    _TempCluster.Add(_Cluster);
                }
            }
        }

        return _TempCluster;
    }

    public bool ContainsEdge(RegionEdge a_Edge)
    {
        return false;
    }
}
