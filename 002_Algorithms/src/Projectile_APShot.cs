/*
 * Spawns the explode prefab where the shot ends its flight and destroys that copy after five
 * seconds, then hands on to the base handler.
 */
using UnityEngine;

public class Projectile_APShot : Projectile_Base
{
	public GameObject m_ExplodePrefab = null;

	protected override void HandleProjectileFinishedFlight(Vector3 a_PathPoint, bool a_Successful, float a_Rotation, string a_RegisteredID)
	{
		Destroy(Instantiate(m_ExplodePrefab, m_Transform.position, Quaternion.identity), 5.0f);
		base.HandleProjectileFinishedFlight(a_PathPoint, a_Successful, a_Rotation, a_RegisteredID);
	}
}
