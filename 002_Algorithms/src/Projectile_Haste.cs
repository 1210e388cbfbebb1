/*
 * Makes the splash radius larger. On landing, every collider with Hitpoints in that radius on the
 * given layer mask is visited. Friendly ground units are counted for the local owner's
 * achievement, and any tower node has its stun reduced by 999. It then plays the explosion and
 * runs the base landing.
 */
using UnityEngine;

public class Projectile_Haste : Projectile_Base
{
    public GameObject m_ExplodePrefab;
    /// <summary>
    /// Awake runs before Start and overwrites any inspector value, so the base splash damage also
    /// uses 2.5.
    /// </summary>
    void Awake()
    {
        // make splash a little bigger
        m_SplashRadius = 2.5f;
    }

    protected override void HandleProjectileFinishedFlight(Vector3 a_PathPoint, bool a_Successful, float a_Rotation,
        string a_RegisteredID)
    {
        Collider[] colliders = Physics.OverlapSphere(m_Transform.position, m_SplashRadius,
            131072);
        int numAffected = 0;
        foreach (Collider col in colliders)
        {
             Hitpoints hp = col.GetComponent<Hitpoints>();
            if (hp != null)
            {
                if (GameManager.Instance.m_PlayerList[m_MyProjectile.m_OwnerID - 1].m_IsLocalPlayer)
                {
                    if (hp.m_isGroundUnit && hp.PlayerID == m_MyProjectile.m_OwnerID)
                    {
                        numAffected++;
                        // The achievement call repeats for each further friendly unit once the
                        // count reaches 8.
                        if (numAffected >= 8)
                        {
                            GameAchievements.Haste8FriendlyUnits();
                        }
                    }
                }

                TowerNode_Building towerNode = col.GetComponent<TowerNode_Building>();
                if (towerNode != null)
                {
                    towerNode.ReduceStun(999);
                }
            }
        }
        Instantiate(m_ExplodePrefab, m_Transform.position, Quaternion.identity);
        base.HandleProjectileFinishedFlight(a_PathPoint, a_Successful, a_Rotation, a_RegisteredID);
    }
}
