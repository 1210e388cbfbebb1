/*
 * On landing, spawns the explosion prefab at the projectile's position, schedules it for
 * destruction after five seconds, and then defers to the base landing handling.
 */
using UnityEngine;

public class Projectile_Lightning : Projectile_Base
{
    public GameObject m_ExplodePrefab;

    protected override void HandleProjectileFinishedFlight(Vector3 a_PathPoint, bool a_Successful, float a_Rotation, string a_RegisteredID)
    {
        GameObject.Destroy(GameObject.Instantiate(m_ExplodePrefab, m_Transform.position, Quaternion.identity), 5.0f);

        base.HandleProjectileFinishedFlight(a_PathPoint, a_Successful, a_Rotation, a_RegisteredID);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
