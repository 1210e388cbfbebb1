/*
 * Keeps a scene-wide list of resource blobs and answers workers' questions about where to go: the
 * nearest blob, a random mining tower of a player, or a varied resource spot near a grid cell.
 * m_Instance is set in Awake and blobs add themselves in their own Start, so queries made before
 * that see an empty list. Distances are octile grid costs, 10 per straight step and 14 per
 * diagonal step.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class WorkerManager : MonoBehaviour 
{
	public static WorkerManager m_Instance;

	public List<WorldResourceBlob> m_ResourceSpots = new List<WorldResourceBlob>();

	void Awake ( )
	{
		m_Instance = this;
	}

	/// <summary>
	/// Returns the blob with the lowest octile cost from the point, or null when no blobs are
	/// registered; ties keep the earlier blob.
	/// </summary>
	public WorldResourceBlob GetClosestResourceBlobFromPoint ( Point a_Point )
	{
		int distanceToPoint = 0;

		KeyValuePair<int, WorldResourceBlob> bestValue = new KeyValuePair<int, WorldResourceBlob>();
		for (int i = 0; i < m_ResourceSpots.Count; ++i) {
			int xDisplacementTemp = Mathf.Abs( m_ResourceSpots[i].BlobPoint.X - a_Point.X );
			int yDisplacementTemp = Mathf.Abs( m_ResourceSpots[i].BlobPoint.Y - a_Point.Y );
			
			if (xDisplacementTemp > yDisplacementTemp) {
				// For example, dx 5 and dy 2 gives 14*2 + 10*3 = 58.
				distanceToPoint = 14 * yDisplacementTemp + 10 * (xDisplacementTemp - yDisplacementTemp);
			}
			else {
				distanceToPoint = 14 * xDisplacementTemp + 10 * (yDisplacementTemp - xDisplacementTemp);
			}
			
			if (bestValue.Value == null || bestValue.Key > distanceToPoint) {
				bestValue = new KeyValuePair<int, WorldResourceBlob>( distanceToPoint, m_ResourceSpots[i] );
			}
		}

		return bestValue.Value;
	}

	/// <summary>
	/// Collects the player's towers that are mining and returns one at random as its grid cell and
	/// mine transform, or a null pair when there are none.
	/// </summary>
	public KeyValuePair<Point, Transform> GetRandomMineUnderPlayerControl ( int a_PlayerID )
	{
		List<TowerNode_Building> miningTowers = new List<TowerNode_Building>();

		List<TowerNode_Building> playerTowers = GameManager.GetInstance().m_PlayerList[a_PlayerID - 1].m_Towers;

		for (int i = 0; i < playerTowers.Count; ++i) {
			if (playerTowers[i].IsMinning) {
				miningTowers.Add( playerTowers[i] );
			}
		}

		if (miningTowers.Count == 0) {
			return new KeyValuePair<Point, Transform>(null, null);
		}

		Transform mineTransform = miningTowers[UnityEngine.Random.Range( 0, miningTowers.Count )].m_MineTransform;

		return new KeyValuePair<Point, Transform>( EnvironmentHelper.ConvertWorldPointToMatrix( mineTransform.position ), mineTransform );
	}

	/// <summary>
	/// Gathers nearby blobs and returns a random resource spot from one of them; any exception, or
	/// an empty list, yields a default pair whose key is null, which WorkerAI treats as no
	/// resource.
	/// </summary>
	public KeyValuePair<Point, Transform> GetVariedResourcePointFromPoint ( Point a_Point )
	{
		try
		{
			if (m_ResourceSpots.Count == 0) {
				return new KeyValuePair<Point, Transform>();
			}
			
			int distanceToPoint = 0;
			
			List<KeyValuePair<int, WorldResourceBlob>> bestValues = new List<KeyValuePair<int, WorldResourceBlob>>();
			for (int i = 0; i < m_ResourceSpots.Count; ++i) {
				int xDisplacementTemp = Mathf.Abs( m_ResourceSpots[i].BlobPoint.X - a_Point.X );
				int yDisplacementTemp = Mathf.Abs( m_ResourceSpots[i].BlobPoint.Y - a_Point.Y );
				
				if (xDisplacementTemp > yDisplacementTemp) {
					distanceToPoint = 14 * yDisplacementTemp + 10 * (xDisplacementTemp - yDisplacementTemp);
				}
				else {
					distanceToPoint = 14 * xDisplacementTemp + 10 * (yDisplacementTemp - xDisplacementTemp);
				}
				
				// Skips blobs costing more than 1000, about 100 straight cells away.
				if (distanceToPoint > 1000) {
					continue;
				}
				
				// The first two blobs in range are always kept; each later one replaces the first
				// kept entry that costs more than it.
				if (bestValues.Count <= 1) {
					bestValues.Add( new KeyValuePair<int, WorldResourceBlob>( distanceToPoint, m_ResourceSpots[i] ) );
				}
				else {
					for (int j = 0; j < bestValues.Count; ++j) {
						if (bestValues[j].Key > distanceToPoint) {
							bestValues[j] = new KeyValuePair<int, WorldResourceBlob>( distanceToPoint, m_ResourceSpots[i] );
							break;
						}
					}
				}
			}
			
			// Chooses between the kept blobs at random to vary where workers go; with no blob in
			// range the list is empty and the index throws, which the catch turns into a null
			// pair.
			WorldResourceBlob spot = bestValues[UnityEngine.Random.Range( 0, bestValues.Count )].Value;

			if (spot != null) {
				return spot.GetRandomResourceSpot();
			}
			else {
				Debug.LogError( "Blob is Null" );
				return new KeyValuePair<Point, Transform>();
			}
		}
		catch (Exception)
		{
			return new KeyValuePair<Point, Transform>();
		}
	}
}
