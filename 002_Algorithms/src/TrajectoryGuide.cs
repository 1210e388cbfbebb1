using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A localised script that will be placed in the in-game scene, this will then allow the player specific BuildMenu interfaces
/// to Predict how the lizard will fly once it is fired from each bullet that gets selected by the corresponding player
/// </summary>
public class TrajectoryGuide : MonoBehaviour 
{
	public LineRenderer m_VisibleGuide;

	private static TrajectoryGuide m_Instance;

	void Awake() 
	{
		// Last awakened instance wins; the static calls reach only this one, and only while it is
		// alive.
		m_Instance = this;
		// Hidden until a trajectory is computed, so no stale arc shows at scene start.
		m_Instance.m_VisibleGuide.enabled = false;
	}

	// Use this for initialization
	void Start () {
		
	}

	void OnDestroy()
	{
		m_Instance = null;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Does nothing when the shot guide is turned off in user settings, even if asked to show.
	/// </summary>
	public static void ShowGuide(bool a_Show)
	{
		if(m_Instance != null && UserSettings.ShotGuideEnabled)
		{
			m_Instance.m_VisibleGuide.enabled = a_Show;
		}
	}

	/// <summary>
	/// An empty arc hides the line instead of leaving the previous one drawn.
	/// </summary>
	public static void UpdateTrajectory(float a_ProjectileSpeed, float a_ProjectileRange, bool a_TakeHighPath, float a_ShotPower, float a_ShotDirection, Vector3 a_OriginPosition, Vector3 a_PowerPosition)
	{
		if(m_Instance != null && UserSettings.ShotGuideEnabled)
		{
			List<Vector3> m_TrajectoryCoordinates = Projectile.CalculateSimpleFlightArcFromPower(a_ProjectileSpeed, a_ProjectileRange, a_TakeHighPath, a_ShotPower, a_ShotDirection, a_OriginPosition, a_PowerPosition);

			if(m_TrajectoryCoordinates.Count > 0)
			{
				m_Instance.m_VisibleGuide.enabled = true;
				// Vertex count must be set before SetPositions so the array fits the line exactly.
				m_Instance.m_VisibleGuide.SetVertexCount(m_TrajectoryCoordinates.Count);
				m_Instance.m_VisibleGuide.SetPositions(m_TrajectoryCoordinates.ToArray());
			}
			else
			{
				m_Instance.m_VisibleGuide.enabled = false;
			}
		}
	}
}
