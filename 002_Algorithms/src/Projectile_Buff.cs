using UnityEngine;

public class Projectile_Buff : Projectile_Base
{
    /// <summary>
    /// Buff that will be spawned in this projectiles location when it reaches it's destination.
    /// </summary>
    [SerializeField] private BaseBuffNode m_BuffToSpawn;
    public BaseBuffNode BuffToSpawn { get { return m_BuffToSpawn; } }

    protected override void HandleProjectileFinishedFlight(Vector3 a_PathPoint, bool a_Successful, float a_Rotation, string a_RegisteredID)
    {
        // The buff is placed at the landing point and initialised with the owner, creator and
        // random seed before the base handler destroys the projectile.
        BaseBuffNode buffNode = Instantiate<BaseBuffNode>(m_BuffToSpawn);
        buffNode.transform.position = a_PathPoint;
        buffNode.Init(m_MyProjectile.m_OwnerID, m_MyProjectile.m_Creator, m_MyProjectile.m_RandSeed);

        base.HandleProjectileFinishedFlight(a_PathPoint, a_Successful, a_Rotation, a_RegisteredID);
    }
}
