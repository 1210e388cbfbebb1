/*
 * Groups resource props into a blob that registers itself with WorkerManager on Start and hands
 * out a random prop with its grid cell, provided that prop has an open cell around it.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldResourceBlob : MonoBehaviour 
{
	public List<Transform> m_ResourceObjects;

	Point[] m_ResourcePoints;
	Point m_BlobPoint;

	public Point BlobPoint { get { return m_BlobPoint; } }

	void Start ( )
	{
		m_BlobPoint = EnvironmentHelper.ConvertWorldPointToMatrix( transform.position );
		WorkerManager.m_Instance.m_ResourceSpots.Add( this );
	}

	public KeyValuePair<Point, Transform> GetRandomResourceSpot ( )
	{
		Transform resourceSpot = null;
		Point resourcePoint = null;
		
		// Tries only one random prop: if it is null or fully enclosed, a null pair is returned
		// rather than trying another.
		while (true) {
			resourceSpot = m_ResourceObjects[UnityEngine.Random.Range( 0, m_ResourceObjects.Count )];

			if (resourceSpot != null) {
				resourcePoint = GetOpenSlots( resourceSpot.position );
				
				if (resourcePoint != null) {
					break;
				}
				else {
					return new KeyValuePair<Point, Transform>(null, null);
				}
			}
			else {
				return new KeyValuePair<Point, Transform>(null, null);
			}
		}
		return new KeyValuePair<Point, Transform>( resourcePoint, resourceSpot );
	}

	Point GetOpenSlots ( Vector3 a_PropPos )
	{
		Point newPoint = EnvironmentHelper.ConvertWorldPointToMatrix( a_PropPos );

		// Scans the 3x3 block around the prop and returns the prop's own cell once any cell in
		// that block is open, or null when all nine are closed.
		for (int i = newPoint.X - 1; i <= newPoint.X + 1; i++) {
			for (int j = newPoint.Y - 1; j <= newPoint.Y + 1; j++) {
				if (!PathingManager.m_Instance.CheckClosedState( new Point( i, j ) )) {
					return newPoint;
				}
			}
		}

		return null;
	}

	public Point GetRandomVacantPoint ( )
	{
		return null;
	}
}
