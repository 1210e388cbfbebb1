/*
 * On landing, spawns a ragdoll cow at the projectile's pose and punches it forward. The punch
 * force is proportional to the straight-line distance between the first and last flight path
 * points, and the cow gibs when that distance exceeds 30. It then spawns a buff with no creator
 * and seed 0, and runs the base landing.
 */
using UnityEngine;

public class Projectile_Cow : Projectile_Base
{
    /// <summary>
    /// Buff that will be spawned in this projectiles location when it reaches it's destination.
    /// </summary>
    [SerializeField] private BaseBuffNode m_BuffToSpawn;

    [SerializeField] private RagdollUnit m_Ragdoll;
    private float m_PushForce = 6.0f;
    private float m_DistanceBeforeGib = 30.0f;

    protected override void HandleProjectileFinishedFlight(Vector3 a_PathPoint, bool a_Successful, float a_Rotation,
        string a_RegisteredID)
    {
        GameObject enemyCow = Instantiate(m_Ragdoll.gameObject, this.transform.position,this.transform.rotation) as GameObject;
        RagdollUnit enemyRagdoll = enemyCow.GetComponent<RagdollUnit>();

        // A 20-unit flight gives a force of 120 and no gibs, while 35 units gives 210 and gibs.
        float xVelocity = Vector3.Distance(m_MyProjectile.m_FlightPath[0].Key,
            m_MyProjectile.m_FlightPath[m_MyProjectile.m_FlightPath.Count - 1].Key);

        float force = (float) (xVelocity*m_PushForce);
        enemyRagdoll.Punch(enemyRagdoll.transform.forward*force);
        if (xVelocity > m_DistanceBeforeGib)
        {
            enemyRagdoll.DoGibs(this.transform.position, 5.0f);
        }

        BaseBuffNode buffNode = Instantiate<BaseBuffNode>(m_BuffToSpawn);
        buffNode.transform.position = a_PathPoint;
        buffNode.Init(m_MyProjectile.m_OwnerID, null, 0);
        base.HandleProjectileFinishedFlight(a_PathPoint, a_Successful, a_Rotation, a_RegisteredID);
    }
}
