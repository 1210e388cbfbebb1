/*
 * Caches at Start the open grid cells in the 3x3 block around this object, then returns the first
 * of them that is still open.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldResourceSpot : MonoBehaviour 
{
	public List<Point> m_OpenSlots = new List<Point>();

	void Start ( )
	{
		GetOpenSlots();
	}

	void GetOpenSlots ( )
	{
		Point newPoint = EnvironmentHelper.ConvertWorldPointToMatrix( transform.position );

		// Runs once at Start, so cells that open up later are never added.
		for (int i = newPoint.X - 1; i <= newPoint.X + 1; i++) {
			for (int j = newPoint.Y - 1; j <= newPoint.Y + 1; j++) {
				if (!PathingManager.m_Instance.CheckClosedState( new Point( i, j ) )) {
					m_OpenSlots.Add( new Point( i, j ) );
				}
			}
		}
	}

	/// <summary>
	/// Returns the first cached cell that is still open, or null when all are closed or none were
	/// cached.
	/// </summary>
	public Point GetRandomVacantPoint ( )
	{
		for (int i = 0; i < m_OpenSlots.Count; i++) {
			if (!PathingManager.m_Instance.CheckClosedState( m_OpenSlots[i] )) {
				return m_OpenSlots[i];
			}
		}

		return null;
	}
}
