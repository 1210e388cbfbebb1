using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An exit node on the border of a node cluster, used for abstract pathing
/// </summary>
public class ExitNodeNew
{
    public Point m_Point;

	public ushort m_FCost;
	public ushort m_GCost;
	public ushort m_HCost;

    public ExitNodeNew m_Parent;

    public List<ExitNodeNew> m_Links;

    public byte _CurCheck;

    /// <summary>
    /// Every exit node registers itself with the zone manager as soon as it is built.
    /// </summary>
    public ExitNodeNew(Point a_Point)
    {
        m_Point = a_Point;
        ZoneManager.m_Instnace.m_ExistingNodesTest.Add(this);
    }

    /// <summary>
    /// Links both ways, so the graph stays undirected; m_Links must be set before this call, as the
    /// constructor leaves it null.
    /// </summary>
    public static void LinkExitNodes(ExitNodeNew a_NodeA, ExitNodeNew a_NodeB)
    {
        a_NodeA.m_Links.Add(a_NodeB);
        a_NodeB.m_Links.Add(a_NodeA);
    }

    /// <summary>
    /// Hash and equality go by tile alone, so two exit nodes on the same tile count as equal in
    /// hashed collections.
    /// </summary>
    public override int GetHashCode()
    {
        return m_Point.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        if (obj != null)
        {
            // A direct cast throws for a non-ExitNodeNew argument instead of returning false.
            ExitNodeNew objCast = (ExitNodeNew)obj;
            
            if(objCast != null)
            {
                return objCast.m_Point.Equals(m_Point);
            }
        }
        
        return false;
    }
}

/// <summary>
/// Holds Information about a node cluster within a zone, given the nodes that make it up
/// Holds all Connections to other clusters
/// </summary>
public class NodeCluster
{
    public byte _CurCheck;

    /// <summary>
    /// The m_region. Should be dead for now
    /// </summary>
    private byte m_Region;

    /// <summary>
    /// The nodes that define the cluster
    /// </summary>
    private HashSet<Point> m_Points;

    /// <summary>
    /// The zone this cluster belongs to
    /// </summary>
    private NewAbstractZone m_Parent;

    /// <summary>
    /// List of connections to other clusters
    /// </summary>
    private List<Connection> m_Connections;
    private List<int> m_ConnectionHashes;

    /// <summary>
    /// Who's in this cluster? Currently Towers and meat bags are tested upon
    /// </summary>
    /// 
    private List<TowerNode_Building> m_Occupants;

    /// <summary>
    /// Exit nodes of this cluster
    /// </summary>
    private List<ExitNodeNew> m_Nodes = new List<ExitNodeNew>();

    public NodeCluster(HashSet<Point> a_Nodes, NewAbstractZone a_Parent)
    {
        m_Points = a_Nodes;
        m_Parent = a_Parent; 
    }

    /// <summary>
    /// Returns null, not an empty list, when no occupant has ever been added.
    /// </summary>
    public List<TowerNode_Building> Occupants
    {
        get
        {
            if (m_Occupants != null)
            {
                return m_Occupants;
            }
            return null;
        }
    }
    public int OccupantCount
    {
        get
        {
            if(m_Occupants == null)
            {
                return 0;
            }

            return m_Occupants.Count;
        }
    }

    public List<Connection> GetConnections()
    {
        return m_Connections;
    }

    public List<int> GetHashConnections()
    {
        return m_ConnectionHashes;
    }

    public void AddExitNode(ExitNodeNew a_Node)
    {
        m_Nodes.Add(a_Node);
    }

    /// <summary>
    /// One exit node at the start of the run, and a second at the far end when the run is longer
    /// than one tile.
    /// </summary>
    public void GenerateNodes(ushort a_X, ushort a_Y, ushort a_Dist, ushort a_Dir)
    {
        m_Nodes.Add(new ExitNodeNew(new Point(a_X, a_Y)));

        if (a_Dist > 1)
        {
            if(a_Dir == 0)
            {
                m_Nodes.Add(new ExitNodeNew(new Point(a_X + a_Dist - 1, a_Y)));
            }
            else
            {
                m_Nodes.Add(new ExitNodeNew(new Point(a_X, a_Y + a_Dist - 1)));
            }
        }
    }

    /// <summary>
    /// Gets the neighbours.
    /// </summary>
    /// <returns>The neighbours.</returns>
    public List<NodeCluster> GetNeighbours()
    {
        List<NodeCluster> temp = new List<NodeCluster>();

        for (int i = 0; m_Connections != null && i < m_Connections.Count; i++)
        {
            // Connections with no cluster on the other side are left out.
            NodeCluster tempCluster = ZoneManager.m_Instnace.GetNeighbourCluster(m_Connections[i], this);

            if (tempCluster != null)
            {
                temp.Add(tempCluster);
            }
        }

        return temp;
    }
    /// <summary>
    /// Adds an occupant.
    /// </summary>
    /// <param name="a_Occupant">Occupant.</param>
    public void AddOccupant(TowerNode_Building a_Occupant)
    {
        if (m_Occupants == null)
        {
            m_Occupants = new List<TowerNode_Building>();
        }

        // Adding the same occupant twice leaves a single entry.
        if (!m_Occupants.Contains(a_Occupant))
        {
            m_Occupants.Add(a_Occupant);
        }
    }

    /// <summary>
    /// Removes an occupant.
    /// </summary>
    /// <param name="a_Occupant">Occupant.</param>
    public void RemoveOccupant(TowerNode_Building a_Occupant)
    {
        if (m_Occupants == null)
        {
            return;
        }

        if (m_Occupants.Contains(a_Occupant))
        {
            m_Occupants.Remove(a_Occupant);
        }
    }
   
    /// <summary>
    /// Adds a connection.
    /// 
    /// Calls the zone manager to hook up connection to other zones
    /// </summary>
    /// <param name="a_Connection">Connection.</param>
    public void AddConnection(Connection a_Connection)
    {
        // The list is created on first use, so a cluster with no connections keeps it null.
        if (m_Connections == null)
        {
            m_Connections = new List<Connection>();
        }

        m_Connections.Add(a_Connection);

        // Registering with the zone manager is what lets a neighbouring zone's matching connection
        // find this cluster.
        ZoneManager.m_Instnace.AddConnection(a_Connection, this);
    }

    public void TestAddConnection(int a_Hash)
    {
        if (m_ConnectionHashes == null)
        {
            m_ConnectionHashes = new List<int>();
        }

        m_ConnectionHashes.Add(a_Hash);

        ZoneManager.m_Instnace.AddConnectionTest(a_Hash, this);
    }

    /// <summary>
    /// Multiply each exit node in each cluster against each other for the field.
    /// </summary>
    /// <param name="a_ConnectionA">Connection a.</param>
    /// <param name="a_ConnectionB">Connection b.</param>
    public void LinkConnections(Connection a_ConnectionA, Connection a_ConnectionB)
    {
        // Every exit node of one connection is linked both ways to every exit node of the other,
        // e.g. 2 by 2 nodes gives 4 links per side; m_Links must already exist.
        for(int i = 0; i < a_ConnectionA.m_ExitNodes.Count; i++)
        {
            for(int j = 0; j < a_ConnectionB.m_ExitNodes.Count; j++)
            {
                a_ConnectionA.m_ExitNodes[i].m_Links.Add(a_ConnectionB.m_ExitNodes[j]);
                a_ConnectionB.m_ExitNodes[j].m_Links.Add(a_ConnectionA.m_ExitNodes[i]);
            }
        }
    }

    /// <summary>
    /// Clears the connections.
    /// </summary>
    public void ClearConnections()
    {
        if (m_Connections == null)
        {
            return;
        }

        // Each connection is unregistered from the zone manager before the local list is emptied.
        for (int i = 0; i < m_Connections.Count; i++)
        {
            ZoneManager.m_Instnace.RemoveConnection(m_Connections[i], this);
        }

        m_Connections.Clear();
    }

    /// <summary>
    /// Contains certain point?
    /// </summary>
    /// <returns><c>true</c>, if point was contained, <c>false</c> otherwise.</returns>
    /// <param name="a_Point">A point.</param>
    public bool ContainsPoint(Point a_Point)
    {
        return m_Points.Contains(a_Point);
    }

    /// <summary>
    /// Destroies the cluster
    /// </summary>
    public void DestroyCluster()
    {
        if (m_Connections == null)
        {
            return;
        }

        for (int i = 0; i < m_Connections.Count; i++)
        {
            ZoneManager.m_Instnace.RemoveConnection(m_Connections[i], this);
        }
    }

    /// <summary>
    /// Paints the neighbours clusters a random fun color... Testing function
    /// </summary>
    public void PaintNeighbours()
    {
        if(m_Connections == null)
        {
            return;
        }

        for(int i = 0; i < m_Connections.Count; i++)
        {
            // Connections with no cluster on the other side are left out.
            NodeCluster tempCluster = ZoneManager.m_Instnace.GetNeighbourCluster(m_Connections[i], this);

            if (tempCluster != null)
            {
                tempCluster.PaintSelf();
            }
        }
    }

    public void PaintSelf()
    {
        Color randomColor = new Color(Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), 1);

        // Checks only the 16 by 16 tiles of the parent zone, since a cluster never extends outside
        // its zone.
        for(int x = m_Parent.m_StartX; x < m_Parent.m_StartX + 16; x++)
        {
            for(int y = m_Parent.m_StartY; y < m_Parent.m_StartY + 16; y++)
            {
                if(ContainsPoint(new Point(x, y)))
                {
               
                    MonoBehaviourSingleton<EnvironmentManager>.Instance.PaintPathNormal(new Point(x, y), randomColor);
                }
            }
        }
    }
}
