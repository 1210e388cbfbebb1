/*
 * On landing, heals every Hitpoints target on layer 17 within two units and clears the commando
 * infection flag on any healed building. It then spawns one heal effect at the last healed
 * target's position, or a fail explosion at the projectile if nothing was healed. Base landing
 * handling runs last.
 */
using UnityEngine;

public class Projectile_Repair : Projectile_Base
{
    public GameObject m_HealEffectPrefab;
    public GameObject m_FailExplodePrefab;
    public float m_HealAmount = 1.0f;

    protected override void HandleProjectileFinishedFlight(Vector3 a_PathPoint, bool a_Successful, float a_Rotation, string a_RegisteredID)
    {
        Collider[] intersectTargets = Physics.OverlapSphere(m_Transform.position, 2.0f, (1 << 17));
        bool hitDamageableTarget = false;
        Vector3 healEffectPos = Vector3.zero;

        foreach (Collider intersectTarget in intersectTargets)
        {
            Hitpoints hp = intersectTarget.GetComponent<Hitpoints>();

            if (hp != null)
            {
                // This is overwritten for each target, so the heal effect appears at whichever
                // target comes last in the overlap results.
                healEffectPos = intersectTarget.transform.position;

                hp.ApplyHeal(m_HealAmount);
                // Clears infection on healed colliders that have a TowerNode_Building.
                TowerNode_Building towerNode = intersectTarget.GetComponent<TowerNode_Building>();
                if (towerNode != null)
                {
                    towerNode.m_isCommandoInfected = false;
                }

                hitDamageableTarget = true;
            }
        }

        // Only one heal effect is spawned, however many targets were healed.
        if (hitDamageableTarget == true)
        {
            if (m_HealEffectPrefab != null)
            {
                GameObject.Instantiate(m_HealEffectPrefab, healEffectPos, Quaternion.identity);
            }
        }
        else
        {
            if (m_FailExplodePrefab != null)
            {
                GameObject.Instantiate(m_FailExplodePrefab, m_Transform.position, Quaternion.identity);
            }
        }

        base.HandleProjectileFinishedFlight(a_PathPoint, a_Successful, a_Rotation, a_RegisteredID);
    }
}
