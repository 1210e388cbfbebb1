/*
 * Converts between world positions and two grids over the same world bounds, a 1024 map and a 256
 * matrix by default, with both axes flipped so a larger world x or z gives a smaller index.
 * m_WorldBounds must be set first, since every conversion divides by its size.
 * GetRandomValidPointAroundPoint samples matrix cells for an open one reachable from a current
 * point.
 */
using UnityEngine;

public static class EnvironmentHelper
{
    public static Rect m_WorldBounds;
    public static int m_MatrixWidth = 256;
    public static int m_MatrixHeight = 256;
    public static int m_MapWidth = 1024;
    public static int m_MapHeight = 1024;

    public static Point TranslateWorldToMapValue( Vector3 a_Position )
    {
        return TranslateWorldToMapValue( a_Position.x, a_Position.z );
    }

    public static Point TranslateWorldToMapValue( Vector2 a_Position )
    {
        return TranslateWorldToMapValue( a_Position.x, a_Position.y );
    }

    /// <summary>
    /// Samples up to 19 points in the square around a_Point, clamped to the grid, and returns the
    /// first open one in the same region as a_CurrentPoint; if none qualify, the last sample is
    /// returned anyway.
    /// </summary>
    public static Point GetRandomValidPointAroundPoint( Point a_Point, Point a_CurrentPoint, int a_Distance )
    {
        Point foundpoint = null;

        int attempts = 0;

        while (true)
        {
            attempts++;
            if (attempts >= 20)
            {
                break;
            }

            int tempX = Mathf.Clamp(Random.Range(a_Point.X - a_Distance, a_Point.X + a_Distance), 0, m_MatrixHeight - 1);
            int tempY = Mathf.Clamp(Random.Range(a_Point.Y - a_Distance, a_Point.Y + a_Distance), 0, m_MatrixWidth - 1);

            foundpoint = new Point( (tempX), (tempY) );

            if (PathingManager.m_Instance.CheckClosedState(foundpoint) == false && PathingManager.m_Instance.CheckRegion( a_CurrentPoint, foundpoint ) )
            {
                break;
            }
        }

        return foundpoint;
    }

    public static Point TranslateWorldToMapValue( float xPos, float yPos )
    {
        // With width 100 and 1024 map cells, x = 0 gives 512, x = 50 gives 0 and x = -50 gives
        // 1024.
        int xVal = Mathf.RoundToInt(m_MapWidth - (xPos + m_WorldBounds.width / 2) / m_WorldBounds.width * m_MapWidth);
        int yVal = Mathf.RoundToInt(m_MapHeight - (yPos + m_WorldBounds.height / 2) / m_WorldBounds.height * m_MapHeight);

        return new Point(xVal, yVal);
    }

    public static Vector3 ConvertMatrixPointToWorldPoint( Point a_MatrixPoint )
    {
        // Inverse of the matrix conversion with y fixed at 0: width 100 and 256 cells turn X = 128
        // into 100 - 50 - 50 = 0.
        float xVal = (m_WorldBounds.width - ((float)a_MatrixPoint.X / (float)m_MatrixWidth * m_WorldBounds.width) - (m_WorldBounds.width / 2));
        float yVal = (m_WorldBounds.height - ((float)a_MatrixPoint.Y / (float)m_MatrixHeight * m_WorldBounds.height) - (m_WorldBounds.height / 2));

        return new Vector3(xVal, 0, yVal);
    }

    public static Point ConvertWorldPointToMatrix( Vector3 a_WorldPoint )
    {
        int xVal = m_MatrixWidth - Mathf.RoundToInt((a_WorldPoint.x + (m_WorldBounds.width / 2)) / m_WorldBounds.width * m_MatrixWidth);
        int yVal =   m_MatrixHeight - Mathf.RoundToInt((a_WorldPoint.z + (m_WorldBounds.height / 2)) / m_WorldBounds.height * m_MatrixHeight);

        return new Point(xVal, yVal);
    }

    #region Colission Handlers

    public static bool BoxCircleCollisionCheck(Vector3 a_BoxWorldPosition, Quaternion a_BoxRotation, Vector3 a_BoxWorldExtents, Vector3 a_vCircleCenter, float a_CircleRadius)
    {
        Debug.LogError("Function not implemented!");
        return false;
    }

    #endregion
}
