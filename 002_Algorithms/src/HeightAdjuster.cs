/*
 * Waits until EnvironmentManager is initialised, or runs at once if it already is. It then asks
 * which points an m_XWidth by m_ZWidth area at this object's XZ position, turned by its Y
 * rotation, occupies, and paints m_Height/35 onto those points.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeightAdjuster : MonoBehaviour
{
	public float m_XWidth;
	public float m_ZWidth;
	public float m_Height;
		
	private List<Point> m_OccupiedPoints;

    void Start()
    {
        MonoBehaviourSingleton<EnvironmentManager>.Instance.FireOnInitialisedOrNow(() =>
        {
            m_OccupiedPoints =
	            MonoBehaviourSingleton<EnvironmentManager>.
		            Instance.CheckCollision(transform.position.x, transform.position.z, new Vector2(m_XWidth,
			                                                                                            m_ZWidth),
		                                    transform.rotation.eulerAngles.y, null, true);

            MonoBehaviourSingleton<EnvironmentManager>.Instance.PaintHeight(m_OccupiedPoints, m_Height / 35f, true);
        });
    }
}
