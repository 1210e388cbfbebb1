/*
 * Runs the landing logic for a thrown projectile. While the object is enabled it subscribes to the
 * flight events of the sibling Projectile component, and it unsubscribes when disabled. On landing
 * it spawns an impact prefab, raises fire explosion or douse events, and applies splash damage to
 * towers and units from the GameManager lists. It then throws ragdolls, records statistics, shakes
 * the camera and destroys itself. m_Detonated lets the landing path run at most once, including
 * when OnDestroy replays it. Subclasses override HandleProjectileFinishedFlight to add their own
 * effect and then call base, which ends in Destroy(gameObject).
 */
using System.Collections.Generic;
using UnityEngine;

public class Projectile_Base : MonoBehaviour
{
    /// <summary>
    /// True damage that will be dealt with when the projectile lands.
    /// </summary>
    public float m_Damage;

    /// <summary>
    /// Damage type for armor calculations.
    /// </summary>
    [SerializeField]
    protected DamageType m_DamageType;
    
    /// <summary>
    /// Explosion effect - particles and sounds.
    /// </summary>
    public string m_EffectDescription = string.Empty;

    /// <summary>
    /// Reference to the transform of this game object to save performance.
    /// </summary>
    protected Transform m_Transform;

    /// <summary>
    /// Reference to the projectile attached to this game object.
    /// This is the script that handles the behaviour and particle types.
    /// </summary>
    protected Projectile m_MyProjectile;

    /// <summary>
    /// Reference to the visible portion of this projectile, which contains particle cores.
    /// </summary>
    public GameObject m_ParticlesToDeperant;

    /// <summary>
    /// For trackers.
    /// </summary>
    public bool OverrideIgnoreRecyle = false;

    /// <summary>
    /// When true, landing raises FlammableSubstance.ExplosionEvent at the landing point with
    /// m_SplashRadius.
    /// </summary>
    public bool m_IsExplosive;
    /// <summary>
    /// When true, landing raises FlammableSubstance.DouseEvent at the landing point with
    /// m_SplashRadius.
    /// </summary>
    public bool m_CanExtingishFire;
    /// <summary>
    /// Makes the tower damage loop skip every tower, though units are still damaged. In
    /// HandlePathPointReached it limits air hits to targets flagged as ground units.
    /// </summary>
    public bool m_OnlyDamageUnits;

    /// <summary>
    /// The shake also needs m_CameraTracking on the projectile and a non-null creator.
    /// </summary>
    public bool m_ShakeOnLand = true;
    /// <summary>
    /// When set, OnDestroy replays the landing at the projectile's current flight point if it has
    /// not already detonated.
    /// </summary>
    public bool m_DoLandingEffectOnDestruction;

    [HideInInspector]
    public ClusterEffect m_ClusterParent;

    /// <summary>
    /// Each spawned instance of this prefab is destroyed 5 seconds after landing.
    /// </summary>
    public GameObject m_ImpactPrefab;
    /// <summary>
    /// Used both horizontally and as a vertical band around the landing point. A value of zero or
    /// less turns off explosive force and ragdoll throwing.
    /// </summary>
    public float m_SplashRadius = 1.5f;

    /// <summary>
    /// Set once the projectile has landed, so the landing effects only run once.
    /// </summary>
    protected bool m_Detonated;

    /// <summary>
    /// Together with OverrideIgnoreRecyle, decides whether OnDestroy hands m_TrackedID back to
    /// GameManager.
    /// </summary>
    protected bool m_RecycleOnCompletion = true;

    /// <summary>
    /// Filled at landing from the registered ID. While it is empty, OnDestroy recycles nothing.
    /// </summary>
    protected string m_TrackedID = string.Empty;

    /// <summary>
    /// Caches the transform that the landing code reads positions from, and looks up the Projectile
    /// component if OnEnable did not find one.
    /// </summary>
    protected virtual void Start()
    {
        m_Transform = transform;
        if (m_MyProjectile == null)
        {
            m_MyProjectile = gameObject.GetComponent<Projectile>();
        }
    }

    /// <summary>
    /// OnEnable runs before Start, so the component lookup is repeated here before subscribing.
    /// Each subscription is removed in OnDisable, so re-enabling never registers a handler twice.
    /// </summary>
    private void OnEnable()
    {
        if (m_MyProjectile == null)
        {
            m_MyProjectile = gameObject.GetComponent<Projectile>();
        }

        if (m_MyProjectile != null)
        {
            m_MyProjectile.ProjectileFinishedFlight += HandleProjectileFinishedFlight;
            m_MyProjectile.PathPointReached += HandlePathPointReached;
            m_MyProjectile.PeakPointReached += HandlePeakReached;
            m_MyProjectile.m_OnDestroyedByEnemyEvent += DestroyMidFlight;
        }
    }

    /// <summary>
    /// Called by Projectile when the flight ends, and by OnDestroy for a replayed landing.
    /// </summary>
    protected virtual void HandleProjectileFinishedFlight(Vector3 a_PathPoint, bool a_Successful, float a_Rotation, string a_RegisteredID)
    {
        // The first call sets the flag, so later calls from a subclass, OnDestroy or a repeated
        // event do nothing.
        if (m_Detonated)
        {
            return;
        }

        m_Detonated = true;

        if (m_ImpactPrefab != null)
        {
            Destroy(Instantiate(m_ImpactPrefab, m_Transform.position, Quaternion.identity), 5.0f);
        }

        if (m_IsExplosive)
        {
            FlammableSubstance.ExplosionEvent(a_PathPoint, m_SplashRadius);
        }

        if (m_CanExtingishFire)
        {
            FlammableSubstance.DouseEvent(a_PathPoint, m_SplashRadius);
        }

        

        // Kept so that OnDestroy can recycle this ID after the object is destroyed.
        m_TrackedID = a_RegisteredID;
        // With zero damage, towers, units, ragdolls and the ShotFired statistic are all skipped.
        // Camera shake and destruction still happen.
        if (m_Damage != 0)
        {
            // These colliders are gathered around the projectile's own position, not a_PathPoint,
            // and only feed the ragdoll throw at the end.
            Collider[] colliders = Physics.OverlapSphere(m_Transform.position, m_SplashRadius, 4194304);
            // numColliders counts enemy units caught by the local owner's shot. dist is reused by
            // both loops.
            int numColliders = 0;
            float dist = 0.0f;
            bool shotHit = false;
            for (int i = 0; i < GameManager.Instance.m_TowerList.Count; i++)
            {

                // Null slots are skipped, and every tower is skipped when m_OnlyDamageUnits is
                // set.
                if (GameManager.Instance.m_TowerList[i] == null || m_OnlyDamageUnits) continue;
                
                if(MonoBehaviourSingleton<CampaignQuest>.Instance != null &&
                    CampaignQuest.CampaignActive) //Tutorial does not allow friendly fire
                {
                    // Towers owned by the shooter are skipped only when the active campaign quest
                    // is a TutorialHelpers.
                    if(MonoBehaviourSingleton<CampaignQuest>.Instance is TutorialHelpers &&
                        GameManager.Instance.m_TowerList[i].m_HitPoints.PlayerID == m_MyProjectile.m_OwnerID)
                    {
                        continue; //No friendly fire in hardcoded tutorials.
                    }
                }
                
                // The distance is measured on the ground plane to the tower's edge rather than its
                // centre. For example, a tower 3 units away with radius 1 gives 2, which is inside
                // a 2.5 splash but outside 1.5.
                dist = a_PathPoint.HeightlessDistance(GameManager.Instance.m_TowerList[i].transform.position) -
                       GameManager.Instance.m_TowerList[i].m_CollideRadius;
                if (dist < m_SplashRadius)
                {
                    //If it's outside the range of the explosion height-wise, ignore.
                    if (GameManager.Instance.m_TowerList[i].transform.position.y >= a_PathPoint.y + m_SplashRadius || GameManager.Instance.m_TowerList[i].transform.position.y <= a_PathPoint.y - m_SplashRadius)
                    {
                        //The top of the tower has to be inside the splash range, otherwise it can't be damaged.
                        if(GameManager.Instance.m_TowerList[i].transform.position.y + GameManager.Instance.m_TowerList[i].m_TowerHeight >= a_PathPoint.y + m_SplashRadius)
                        {
                            continue;
                        }
                        if(GameManager.Instance.m_TowerList[i].transform.position.y + GameManager.Instance.m_TowerList[i].m_TowerHeight <= a_PathPoint.y - m_SplashRadius)
                        {
                            continue;
                        }
                    }
                    // A tower whose m_TowerID equals the shot's m_ShotID never takes damage from
                    // this shot.
                    if (m_MyProjectile.m_ShotID != GameManager.Instance.m_TowerList[i].m_TowerID)
                    {
                        // Owner IDs are 1-based, so the player list is indexed with the owner ID
                        // minus one. Achievements are only checked on the owner's local client.
                        if (GameManager.Instance.m_PlayerList[m_MyProjectile.m_OwnerID - 1].m_IsLocalPlayer)
                        {
                            if (GameManager.Instance.m_TowerList[i].m_HitPoints.m_isAirUnit && GameManager.Instance.m_TowerList[i].m_HitPoints.PlayerID != m_MyProjectile.m_OwnerID)
                            {
                                GameAchievements.ShootAirUnitWithKeg();
                            }

                            // The kill achievements need damage of at least the target's current
                            // HP, a target that is neither a ground nor an air unit, and another
                            // player's ownership.
                            if (m_Damage >= GameManager.Instance.m_TowerList[i].m_HitPoints.m_CurrentHP &&
                                !GameManager.Instance.m_TowerList[i].m_HitPoints.m_isGroundUnit &&
                                !GameManager.Instance.m_TowerList[i].m_HitPoints.m_isAirUnit &&
                                GameManager.Instance.m_TowerList[i].m_HitPoints.PlayerID != m_MyProjectile.m_OwnerID)
                            {
                                if (GameManager.Instance.m_TowerList[i].GetLinkedTowers() >= 5)
                                {
                                    GameAchievements.Destroy5LinkedTowers();
                                }

                                if (m_MyProjectile.m_BuilderEffect != null)
                                {
                                    if (m_MyProjectile.m_BuilderEffect.m_BuildWalls)
                                    {
                                        GameAchievements.DestroyTowerWithBuildingProjectile();
                                    }
                                }

                                // check whether the shooting tower is a trebuchet
                                if (m_MyProjectile.m_Creator != null)
                                {
                                    // Only trebuchet creators can earn this achievement. A shot
                                    // with no creator earns the one in the else branch instead.
                                    if (m_MyProjectile.m_Creator.m_eTechType == TowerType.eHuman_Building_Trebuchet ||
                                        m_MyProjectile.m_Creator.m_eTechType ==
                                        TowerType.eLizardmen_Building_Trebuchet)
                                    {
                                        // 0.95 is the lowest shot base power that counts as full
                                        // power here.
                                        if (m_MyProjectile.m_ShotBasePower >= 0.95f)
                                        {
                                            GameAchievements.KillTowerWithFullPowerTrebuchet();
                                        }
                                    }
                                }
                                else
                                {
                                    GameAchievements.DestroyTowerAsTowerIsBeingDestroyed();
                                }
                            }
                        }

                        // Set for every tower that passes the range and ID checks. Unit hits never
                        // set it, so ShotFired reports only tower hits.
                        shotHit = true;
                        // In online skirmish only the owner's local client sends DamageEntity,
                        // using 0-based player indices. Other clients send nothing for this tower.
                        if (GameManager.Instance.m_GameRules.m_GameMode == GameConditions.GameModeType.Online_Skirmish)
                        {
                            if (GameManager.Instance.m_PlayerList[m_MyProjectile.m_OwnerID - 1].m_IsLocalPlayer)
                            {
                                if (i >= 0 &&
                                    GameManager.Instance.m_TowerList != null &&
                                    i < GameManager.Instance.m_TowerList.Count &&
                                    GameManager.Instance.m_TowerList[i] != null)
                                {
                                    NetworkManager.DamageEntity(m_MyProjectile.m_OwnerID - 1,
                                        GameManager.Instance.m_TowerList[i].m_HitPoints.PlayerID - 1,
                                        GameManager.Instance.m_TowerList[i].m_TowerID, m_Damage);
                                }
                            }
                        }
                        else
                        {
                            // Offline, damage is applied directly with the 0-based owner index and
                            // this projectile's damage type.
                            if (!m_OnlyDamageUnits)
                            if (i >= 0 &&
                                GameManager.Instance.m_TowerList != null &&
                                i < GameManager.Instance.m_TowerList.Count &&
                                GameManager.Instance.m_TowerList[i] != null)
                            {
                                GameManager.Instance.m_TowerList[i].m_HitPoints.ApplyDamage(m_MyProjectile.m_OwnerID - 1,
                                    m_Damage, m_DamageType);
                            }
                        }
                    }
                }
            }
            // Units are measured to their centre, with no radius, and must sit strictly inside the
            // vertical band around the landing point.
            for (int i = 0; i < GameManager.Instance.m_UnitList.Count; i++)
            {
                if (GameManager.Instance.m_UnitList[i] == null) continue;
            
                dist = a_PathPoint.HeightlessDistance(GameManager.Instance.m_UnitList[i].transform.position);
                if (dist < m_SplashRadius)
                {
                    if (GameManager.Instance.m_UnitList[i].transform.position.y < a_PathPoint.y + m_SplashRadius)
                    {
                        if (GameManager.Instance.m_UnitList[i].transform.position.y > a_PathPoint.y - m_SplashRadius)
                        {
                            // A unit without a TowerNode_Building logs an error and takes no
                            // damage.
                            if (GameManager.Instance.m_UnitList[i].TowerNode_Building == null)
                            {
                                Debug.LogError("TowerNode Null");
                            }
                            else
                            {
                                if (GameManager.Instance.m_PlayerList[m_MyProjectile.m_OwnerID - 1].m_IsLocalPlayer &&
                                    GameManager.Instance.m_UnitList[i].m_PlayerID != m_MyProjectile.m_OwnerID)
                                {
                                    numColliders++;
                                    // The achievement call repeats for every further enemy unit
                                    // once the count reaches 10.
                                    if (numColliders >= 10)
                                    {
                                        GameAchievements.Destroy10UnitsWithSingleKeg();
                                    }
                                }

                                if (m_SplashRadius > 0)
                                {
                                    if (m_DamageType == DamageType.EXPLOSIVE)
                                    {
                                        // Explosive force is scaled from the damage; for example,
                                        // damage 2 gives 600.
                                        GameManager.Instance.m_UnitList[i].TowerNode_Building.m_HitPoints.ApplyExplosiveForce(m_Transform.position, m_SplashRadius, m_Damage * 300f, false);
                                    }
                                }

                                if (GameManager.Instance.m_GameRules.m_GameMode ==
                                    GameConditions.GameModeType.Online_Skirmish)
                                {
                                    if (GameManager.Instance.m_PlayerList[m_MyProjectile.m_OwnerID - 1].m_IsLocalPlayer)
                                    {
                                        NetworkManager.DamageEntity(m_MyProjectile.m_OwnerID - 1,
                                            GameManager.Instance.m_UnitList[i].m_PlayerID - 1,
                                            GameManager.Instance.m_UnitList[i].TowerNode_Building.m_TowerID, m_Damage);
                                    }
                                }
                                else
                                {
                                    bool killed = GameManager.Instance.m_UnitList[i].TowerNode_Building.m_HitPoints
                                        .ApplyDamage(m_MyProjectile.m_OwnerID - 1, m_Damage, m_DamageType);
                                    // Kills are recorded only offline. Cows count as cow kills
                                    // whatever their owner, and other units count only when they
                                    // belong to another player.
                                    if (killed)
                                    {
                                        if (GameManager.Instance.m_UnitList[i] is CowAI) {
                                            MonoBehaviourSingleton<GameStatisticsManager>.Instance.CowKilled(m_MyProjectile.m_OwnerID - 1);
                                        } else if (m_MyProjectile.m_OwnerID != GameManager.Instance.m_UnitList[i].m_PlayerID) {
                                            MonoBehaviourSingleton<GameStatisticsManager>.Instance.UnitKilled(m_MyProjectile.m_OwnerID - 1);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Ragdoll bodies found by the overlap are thrown from the landing point with the same
            // damage-times-300 force.
            foreach (Collider col in colliders)
            {
                if (m_SplashRadius > 0)
                {
                    if (m_DamageType == DamageType.EXPLOSIVE)
                    {
                        RagdollUnitBody body = col.gameObject.GetComponent<RagdollUnitBody>();
                        if (body != null && body.m_RagDoll != null)
                        {
                            body.m_RagDoll.Throw(a_PathPoint, m_Damage * 300f);
                        }
                    }
                }
            }
            MonoBehaviourSingleton<GameStatisticsManager>.Instance.ShotFired(m_MyProjectile.m_OwnerID - 1, TowerType.eInvalid, shotHit);
        }
        // The creator's 1-based player ID picks the screen whose camera is shaken.
        if (m_MyProjectile.m_CameraTracking && m_ShakeOnLand && m_MyProjectile.m_Creator != null)
        {
            int playerID = m_MyProjectile.m_Creator.m_HitPoints.PlayerID;
            ScreenManager.m_Instance.getCameraControl(GameManager.GetInstance().m_PlayerList[playerID - 1].m_ScreenID).Shake();
        }
        
        // OnDestroy follows. m_Detonated is already true, so the landing is not replayed.
        Destroy(gameObject);
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, m_SplashRadius);
    }

    /// <summary>
    /// Callback for when a projectile reaches an individual point along it's flight path,
    /// that it can check to see if it's in the collision list.
    /// </summary>
    /// <param name="a_PathPoints"></param>
    /// <param name="a_PointID"></param>
    /// <param name="a_TotalPoints"></param>
    protected virtual void HandlePathPointReached(KeyValuePair<Vector3, Vector3> a_PathPoints, int a_PointID, int a_TotalPoints, float a_Rotation)
    {
        // Each collision entry whose key matches the reached point's key is handled, and entries
        // with a null target are skipped.
        for (int i = 0; i < m_MyProjectile.m_Collisions.Count; i++)
        {
            if (m_MyProjectile.m_Collisions[i].Key == a_PathPoints.Key)
            {
                if (m_MyProjectile.m_Collisions[i].Value != null)
                {
                    Hitpoints airHP = m_MyProjectile.m_Collisions[i].Value.GetComponent<Hitpoints>();
                    // airHP comes straight from GetComponent and is used without a null check.
                    if (GameManager.Instance.m_PlayerList[m_MyProjectile.m_OwnerID - 1].m_IsLocalPlayer)
                    {
                        if (airHP.PlayerID != m_MyProjectile.m_OwnerID)
                        {
                            GameAchievements.ShootAirUnitWithKeg();
                        }
                    }

                    if (m_MyProjectile.m_BuilderEffect != null)
                    {
                        if (GameManager.Instance.m_GameRules.m_GameMode == GameConditions.GameModeType.Online_Skirmish)
                        {
                            if (GameManager.Instance.m_PlayerList[m_MyProjectile.m_OwnerID - 1].m_IsLocalPlayer)
                            {
                                // Targets qualify when they are ground units, or any target when
                                // m_OnlyDamageUnits is off.
                                if (m_OnlyDamageUnits && airHP.m_isGroundUnit || !m_OnlyDamageUnits)
                                {
                                    TowerNode_Building airTower = airHP.GetComponent<TowerNode_Building>();
                                    if (airTower != null)
                                    {
                                        NetworkManager.DamageEntity(m_MyProjectile.m_OwnerID - 1,
                                            airHP.PlayerID - 1, airTower.m_TowerID, m_Damage);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (m_OnlyDamageUnits && airHP.m_isGroundUnit || !m_OnlyDamageUnits)
                            {
                                // Offline, the builder projectile deals a fixed 0.5 explosive
                                // damage here, not m_Damage.
                                airHP.ApplyDamage(m_MyProjectile.m_OwnerID - 1, 0.5f, DamageType.EXPLOSIVE);
                            }
                        }
                    }
                    else
                    {
                        // A projectile without a builder effect clears its remaining flight path
                        // when it reaches a matching collision point.
                        m_MyProjectile.m_FlightPath.Clear();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Destroy the projectile mid-air if the wall it's heading towards is destroyed.
    /// </summary>
    public void DestroyMidFlight()
    {
        // Zeroing damage means any later landing, for example one replayed by OnDestroy, skips all
        // damage and statistics.
        m_Damage = 0;
        if (this is BuilderEffect)
        {
            (this as BuilderEffect).m_DealCollisionDamage = false;
        }
        
        GameConditions condition = GameManager.GetInstance().m_GameRules;
        // Online, the object is not destroyed here. Offline it is destroyed at once, which runs
        // OnDestroy.
        if (condition.m_GameMode != GameConditions.GameModeType.Online_Skirmish)
        {
            Destroy(gameObject);
        }
    }


    /// <summary>
    /// This hook is empty in the base class. Projectile_Cluster overrides it to split at the peak.
    /// </summary>
    protected virtual void HandlePeakReached(Vector3 a_PathPoint)
    {
    }


    /// <summary>
    /// If the projectile is destroyed, do the reaction at the projectile's current location.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (m_DoLandingEffectOnDestruction && !m_Detonated)
        {
            // The replayed landing uses the current flight path point, reports itself as
            // unsuccessful, and passes the shot ID as the registered ID to recycle.
            HandleProjectileFinishedFlight(
                m_MyProjectile.m_FlightPath[m_MyProjectile.m_CurrentPathPoint].Key, false, 0f, m_MyProjectile.m_ShotID);
        }

        // The ID is recycled only when one was stored and neither OverrideIgnoreRecyle nor a
        // cleared m_RecycleOnCompletion stops it.
        if (m_TrackedID.Length > 0 && !OverrideIgnoreRecyle && m_RecycleOnCompletion)
        {
            GameManager.Instance.RecycleTrackedID(m_TrackedID);
        }


        if (m_ParticlesToDeperant != null)
        {
            // The particle object is detached so it outlives this projectile. Emission is turned
            // off so existing particles can finish before the 2-second destroy.
            m_ParticlesToDeperant.transform.parent = null;
            Destroy(m_ParticlesToDeperant, 2.0f);

            ParticleSystem[] ps = m_ParticlesToDeperant.GetComponentsInChildren<ParticleSystem>();
            for (int j = 0; j < ps.Length; j++)
            {
                ps[j].enableEmission = false;
            }
        }

        // GameManager.EndWaitEvent is only called when a GameManager instance still exists.
        if (GameManager.GetInstance() != null)
        {
            GameManager.Instance.EndWaitEvent(2.0F);
        }
    }


    /// <summary>
    /// Mirrors OnEnable so that a disabled or recycled projectile no longer reacts to flight
    /// events.
    /// </summary>
    private void OnDisable()
    {
        if (m_MyProjectile == null)
        {
            m_MyProjectile = gameObject.GetComponent<Projectile>();
        }

        if (m_MyProjectile != null)
        {

            m_MyProjectile.ProjectileFinishedFlight -= HandleProjectileFinishedFlight;
            m_MyProjectile.PathPointReached -= HandlePathPointReached;
            m_MyProjectile.PeakPointReached -= HandlePeakReached;
            m_MyProjectile.m_OnDestroyedByEnemyEvent -= DestroyMidFlight;
        }
    }
}
