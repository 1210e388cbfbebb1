using UnityEngine;
using System.Collections.Generic;

public class Connection
{
    public ushort m_StartX;
    public ushort m_StartY;
    public ushort m_Distance;
    public ushort m_Direction;

    /// <summary>
    /// The exit nodes of this connection.
    /// </summary>
    /// <value>The exit nodes.</value>
    public List<ExitNodeNew> m_ExitNodes;

    /// <summary>
    /// Initializes a new instance of the <see cref="Connection"/> class.
    /// </summary>
    /// <param name="a_X">The x coordinate.</param>
    /// <param name="a_Y">The y coordinate.</param>
    /// <param name="a_Dist">The length of the connection.</param>
    /// <param name="a_Dir">The direction of the connection.</param>
    public Connection(ushort a_X, ushort a_Y, ushort a_Dist, ushort a_Dir)
    {
        m_StartX = a_X;
        m_StartY = a_Y;
        m_Distance = a_Dist;
        m_Direction = a_Dir;
    }

    /// <summary>
    /// Generates the exit nodes.
    /// </summary>
    public void GenerateExitNodes()
    {
        m_ExitNodes = new List<ExitNodeNew>
        {
            new ExitNodeNew(new Point(m_StartX, m_StartY)),
            new ExitNodeNew(new Point(m_StartX + m_Distance, m_StartY + m_Distance)),
        };
    }

    // Really puting this in the thing might not be fast enough...
    public override int GetHashCode()
    {
        // Uses the Cantor pairing of start X and Y, added to the pairing term of distance plus
        // direction; equal connections therefore get equal hashes, as Equals compares all four
        // fields.
        return (m_StartX + m_StartY) * (m_StartX + m_StartY + 1) / 2 + m_StartY + (((m_Distance + m_Direction) * ((m_Distance + m_Direction) + 1)) / 2) + m_Direction;
    }

    public override bool Equals(object obj)
    {
        if (obj is Connection)
        {
            Connection test = (Connection)obj;

            if (test.m_StartX == m_StartX && test.m_StartY == m_StartY && test.m_Distance == m_Distance && test.m_Direction == m_Direction)
            {
                return true;
            }
        }

        return false;
    }
}
