/*
 * Base class for nodes that form chains: each keeps one previous link and a list of next links,
 * and the helpers walk these recursively. Counting and scoring descend through every non-null next
 * node, while GetNextTower and GetPreviousTower stop at the first TowerNode_Building they reach.
 * Serialize records the nearest tower's ID, the owner, a direction flag and the node's horizontal
 * position, and CanSerialize tells whether such a tower exists.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public abstract class Destroyable : MonoBehaviour
{
    public Destroyable m_Prev;
    public List<Destroyable> m_NextNodes;

    public abstract void DestroySelf(Destroyable a_RequestOrigin);

    /// <summary>
    /// Counts this node if it is a building and adds the counts from every non-null next node,
    /// buildings included, so a wall whose two next nodes are single buildings returns 2;
    /// m_NextNodes must not be null.
    /// </summary>
    public int GetLinkedTowers()
    {
        int count = 0;

        if (this is TowerNode_Building)
        {
            ++count;
        }

        if (m_NextNodes.Count == 0)
        {
            return count;
        }

        for (int i = 0; i < m_NextNodes.Count; ++i)
        {
            if (m_NextNodes[i] != null)
            {
                count += m_NextNodes[i].GetLinkedTowers();
            }
        }

        return count;
    }

    public int GetTotalLinkedScore()
    {
        int count = 0;

        if (this is TowerNode_Building)
        {
            count += (this as TowerNode_Building).m_HitPoints.PointValue;
        }

        if (m_NextNodes.Count == 0)
        {
            return count;
        }

        for (int i = 0; i < m_NextNodes.Count; ++i)
        {
            if (m_NextNodes[i] != null)
            {
                count += m_NextNodes[i].GetTotalLinkedScore();
            }
        }

        return count;
    }

    public void MarkNextTower(Vector3 a_Origin)
    {
        if (this is TowerNode_Building)
        {
            (this as TowerNode_Building).MarkTowerForDestruction(a_Origin);
        }
        else
        {
            for (int i = 0; i < m_NextNodes.Count; ++i)
            {
                if (m_NextNodes[i] != null)
                {
                    m_NextNodes[i].MarkNextTower(a_Origin);
                }
            }
        }
    }

    public TowerNode_Building GetNextTower()
    {
        if (this is TowerNode_Building)
        {
            return this as TowerNode_Building;
        }

        // Only the first non-null next node is followed and its result is returned even when null,
        // so later branches are never searched.
        for (int i = 0; i < m_NextNodes.Count; ++i)
        {
            if (m_NextNodes[i] != null)
            {
                return m_NextNodes[i].GetNextTower();
            }
        }

        return null;
    }
    public TowerNode_Building GetPreviousTower()
    {
        if (this is TowerNode_Building)
        {
            return this as TowerNode_Building;
        }

        if (m_Prev != null)
        {
            return m_Prev.GetPreviousTower();
        }

        return null;
    }

    private int GetOwnerID()
    {
        if( this is DropWallManager )
        {
            return ( this as DropWallManager ).OwnerID;
        }

        return 0;
    }

    /// <summary>
    /// Buildings themselves are never serialized here; other nodes only when a tower is reachable
    /// forward or backward.
    /// </summary>
    public bool CanSerialize()
    {
        if (this is TowerNode_Building)
        {
            return false;
        }

        TowerNode_Building tower = GetNextTower();

        if (tower == null)
        {
            tower = GetPreviousTower();
        }

        return tower != null;
    }

    public void Serialize( UnitySerializer a_US )
    {
        TowerNode_Building tower = GetNextTower();

        bool isNextTower = true;

        if( tower == null )
        {
            tower = GetPreviousTower();
            isNextTower = false;
        }

        if (tower != null)
        {
            a_US.Serialize(tower.m_TowerID);
            a_US.Serialize(GetOwnerID());
            // True when the tower was found forward through next links, false when it came from
            // the previous link.
            a_US.Serialize(isNextTower);
            a_US.Serialize(this.transform.position.x);
            a_US.Serialize(this.transform.position.z);
        }
    }
}
