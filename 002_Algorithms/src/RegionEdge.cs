/*
 * Value type for one straight run of tile pairs across a block border: its lowest tile on the
 * higher-coordinate side, its length, its orientation (1 horizontal border, 2 vertical), and
 * m_Link, the link-table slot of the cluster on the far side.
 */
using UnityEngine;

public struct RegionEdge //Region Line
{
    public int m_X;
    public int m_Y;
    public int m_Dist;
    public int m_Dir;
    public int m_Link;

    public RegionEdge(int a_X, int a_Y, int a_Dist, int a_Dir)
    {
        m_X = a_X;
        m_Y = a_Y;
        m_Dist = a_Dist;
        m_Dir = a_Dir;
        m_Link = 0;
    }

    public override bool Equals(object obj)
    {
        RegionEdge _Edge = (RegionEdge)obj;
        if (_Edge.m_X == this.m_X && _Edge.m_Y == this.m_Y &&
            _Edge.m_Dist == this.m_Dist && _Edge.m_Dir == this.m_Dir)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The hash becomes the link-table key; it leaves out m_Link, so both sides of a border give
    /// the same key. unchecked makes overflowing multiplies wrap.
    /// </summary>
    public override int GetHashCode()
    {
        unchecked
        {
            int hash = m_X;
            hash = (hash * 397) ^ m_Y;
            hash = (hash * 397) ^ m_Dir;
            hash = (hash * 397) ^ m_Dist;
            hash = (hash * 397) ^ m_Dir;
            return hash;
        }
    }

    public override string ToString()
    {
        return "Region Edge : X : [" + m_X + "] Y: [" + m_Y + "] Dist : [" + m_Dist + "] Dir : [" + m_Dir + "] Link : [" + m_Link + "]";
    }
}
