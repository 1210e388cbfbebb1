/*
 * Stores a border run's start, length and direction, then passes both ends to GenerateExitNodes.
 * The far end is the start shifted along X for direction 0 or along Y for direction 1.
 */
using UnityEngine;

public class NewConnection {

    private Point m_Start;
    private int m_Dist;
    private int m_Dir;

    public NewConnection(Point a_Start, int a_Distance, int a_Direction)
    {
        m_Start = a_Start;
        m_Dist = a_Distance;
        m_Dir = a_Direction;

        GenerateExitNodes(a_Start, a_Direction);
        GenerateExitNodes(new Point ((a_Direction == 0? a_Start.X + a_Distance : a_Start.X), (a_Direction == 1 ? a_Start.Y + a_Distance : a_Start.Y)), a_Direction);
    }

    private void GenerateExitNodes(Point a_Point, int a_Direction)
    {
    }
}
