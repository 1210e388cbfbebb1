/*
 * Spawns the explosion prefab at the landing point and then runs the base landing handling. At
 * start it caches its rigidbody before the base start logic runs.
 */
using UnityEngine;

public class Projectile_Seeker : Projectile_Base
{
    public GameObject m_ExplodePrefab;

    protected Rigidbody m_Rigidbody;
    protected Transform m_SeekTarget;
    protected bool m_SeekFailed = false;

    public float m_MaximumSeekRange = 15.0f;

    protected override void HandleProjectileFinishedFlight(Vector3 a_PathPoint, bool a_Successful, float a_Rotation, string a_RegisteredID)
    {
        GameObject.Instantiate(m_ExplodePrefab, m_Transform.position, Quaternion.identity);

        base.HandleProjectileFinishedFlight(a_PathPoint, a_Successful, a_Rotation, a_RegisteredID);
    }

    protected override void Start()
    {
        m_Rigidbody = this.GetComponent<Rigidbody>();
        base.Start();
    }

    protected void Update()
    {
    }
}
