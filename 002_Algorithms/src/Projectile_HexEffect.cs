/*
 * On landing, finds the first tower within 2 units on the given layer mask, taken as a collider
 * whose Hitpoints are neither ground nor air. If a tower is found and an effect prefab is set, it
 * refreshes an existing effect of the same type or spawns and applies a new one. If no tower is
 * found, it plays the fail explosion instead. The base landing always follows.
 */
using UnityEngine;

public class Projectile_HexEffect : Projectile_Base
{
    public GameObject m_EffectPrefab;
    public GameObject m_FailExplodePrefab;

    protected override void HandleProjectileFinishedFlight( Vector3 a_PathPoint, bool a_Successful, float a_Rotation, string a_RegisteredID )
    {
        Collider[] colliders = Physics.OverlapSphere( m_Transform.position, 2.0f, 131072 ); 
        bool hitSomethingActuallyUseful = false;
        TowerNode_Building effectTarget = null;


        foreach ( Collider col in colliders )
        {
            Hitpoints hp = col.GetComponent<Hitpoints>();
            if ( hp != null && !hp.m_isGroundUnit && !hp.m_isAirUnit )
            {
                effectTarget = col.GetComponent<TowerNode_Building>();
                hitSomethingActuallyUseful = true;
                break;
            }
        }

        if ( hitSomethingActuallyUseful )
        {
            if ( m_EffectPrefab != null )
            {
                // The effect type is read from the prefab's TowerEffect before any instance
                // exists, so an existing effect of that type is refreshed rather than stacked.
                TowerEffects type = m_EffectPrefab.GetComponent<TowerEffect>().m_EffectType;
                if(effectTarget.HasEffect(type))
                {
                    effectTarget.RefreshEffect(type);
                }
                else
                {
                    TowerEffect effect = (Instantiate(m_EffectPrefab, effectTarget.transform.position, Quaternion.identity) as GameObject).GetComponent<TowerEffect>();
                    // The effect receives the 1-based owner ID unchanged.
                    effect.m_OwnerID = m_MyProjectile.m_OwnerID;
                    effect.DoEffect(effectTarget);
                }
            }
        }
        else
        {
            if ( m_FailExplodePrefab != null )
            {
                Instantiate( m_FailExplodePrefab, m_Transform.position, Quaternion.identity );
            }
        }

        base.HandleProjectileFinishedFlight( a_PathPoint, a_Successful, a_Rotation, a_RegisteredID );
    }
}
