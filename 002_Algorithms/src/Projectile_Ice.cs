/*
 * Resolves an ice projectile's landing. It gathers colliders on layer 17 inside the splash radius.
 * For the local owner it counts enemy ground units toward an achievement, and on buildings that
 * are neither ground nor air units it applies or refreshes a tower effect. After the base landing
 * handling runs, it spawns the explosion prefab and destroys its own game object.
 */
using UnityEngine;

public class Projectile_Ice : Projectile_Base
{
    public GameObject m_ExplodePrefab;
    public GameObject m_EffectPrefab;

    public float m_TurnPenalty = 2.0f;
    public float m_RealtimePenalty = 45.0f;

    void Awake()
    {
        // Awake runs before Start, so this sets the splash radius to 4 whatever value the
        // inherited field held before.
        m_SplashRadius = 4.0f;
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(this.transform.position, m_SplashRadius);
    }

    protected override void HandleProjectileFinishedFlight(Vector3 a_PathPoint, bool a_Successful, float a_Rotation, string a_RegisteredID)
    {
        // The mask has only bit 17 set, so the overlap query returns colliders on layer 17 alone.
        Collider[] splashedTargets = Physics.OverlapSphere(m_Transform.position, m_SplashRadius, ( 1 << 17 ));

        int numFrozenUnits = 0;

        foreach (Collider freezableTarget in splashedTargets)
        {
            Hitpoints unit = freezableTarget.GetComponent<Hitpoints>();

            if (unit != null)
            {
                // Owner IDs start at 1, so subtracting one indexes the player list. The
                // achievement count only advances for projectiles of the local player.
                if (GameManager.Instance.m_PlayerList[m_MyProjectile.m_OwnerID - 1].m_IsLocalPlayer)
                {
                    if (unit.m_isGroundUnit && unit.PlayerID != m_MyProjectile.m_OwnerID)
                    {
                        ++numFrozenUnits;

                        // The check runs once per counted unit, so after ten the achievement call
                        // repeats for each further unit. For example, twelve enemy ground units
                        // call it three times.
                        if (numFrozenUnits >= 10)
                        {
                            GameAchievements.Freeze10EnemyUnits();
                        }
                    }
                }

                TowerNode_Building freezableTower = freezableTarget.GetComponent<TowerNode_Building>();

                // A target counts as a freezable tower only if it has Hitpoints and a building
                // component and is flagged as neither a ground nor an air unit.
                if (freezableTower != null && !unit.m_isGroundUnit && !unit.m_isAirUnit)
                {

                    if (m_EffectPrefab != null)
                    {
                        TowerEffects freezeEffect = m_EffectPrefab.GetComponent<TowerEffect>().m_EffectType;
                        // An effect of the same type already on the tower is refreshed rather than
                        // stacked. Only a tower without it gets a new effect instance.
                        if (freezableTower.HasEffect(freezeEffect))
                        {
                            freezableTower.RefreshEffect(freezeEffect);
                        }
                        else
                        {
                            GameObject newEffect = GameObject.Instantiate(m_EffectPrefab, freezableTower.transform.position, Quaternion.identity) as GameObject;
                            TowerEffect effect = newEffect.GetComponent<TowerEffect>();
                            // The new effect is stamped with the projectile owner's ID before it
                            // is applied to the tower.
                            effect.m_OwnerID = m_MyProjectile.m_OwnerID;
                            effect.DoEffect(freezableTower);
                        }
                     
                    }

                }
            }
        }

        // Base handling runs first; the explosion is then spawned at the projectile's position and
        // this object is destroyed.
        base.HandleProjectileFinishedFlight(a_PathPoint, a_Successful, a_Rotation, a_RegisteredID);

        GameObject.Instantiate(m_ExplodePrefab, m_Transform.position, Quaternion.identity);
        GameObject.Destroy(this.gameObject);
    }
}
