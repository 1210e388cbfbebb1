/*
 * Drives a placed tower or unit on the battlefield. It binds the GameObject to a TowerNode, grows
 * it out of the ground, and each frame in Update runs one-time landing work (landing collision,
 * resource, glyph and objective probes). Update then watches the node's m_isBeingDestroyed flag to
 * start teardown. Stun and cooldown share one counter, scaled by m_CooldownModifier, ticked on the
 * owner's turn and reported through OnCooldownChange. Towers are joined by chains of wall segments
 * linked through m_Prev, m_NextNodes and parent nodes, so DestroySelf and DelayedDestroy cascade
 * along a chain while its merged wall mesh is split apart. Start must run before Update and the
 * landing and destroy paths, since it sets m_Transform and the TowerNode they read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Derives from Destroyable, whose m_Prev and m_NextNodes links are walked during teardown.
/// m_HitPoints.PlayerID is used throughout as a one-based player index, so PlayerID - 1 indexes
/// player lists and reference tables.
/// </summary>
public class TowerNode_Building : Destroyable
{
    public TowerNode_Building()
    {
    }
    private const float BASE_COOLDOWN_MODIFIER = 1.0f;
    /// <summary>
    /// Spacing between wall segments in world units. LinkTowers and SetupForDestruction place one
    /// segment every 1.6 units along the flattened direction to the target, and stop once no more
    /// than this remains.
    /// </summary>
    private const float c_WallLength = 1.6f;
    /// <summary>
    /// Multiplier on the first step, so with 1 the first segment sits exactly one wall length away
    /// from this tower.
    /// </summary>
    private const float c_WallMod = 1f;
    public TowerType m_eTechType;
    public EUnitCategory m_eUnitCategory;
    public TowerNode_Flinger m_TowerNodeFlinger;
    [System.NonSerialized]
    public TowerNode m_ThisTowerNode;
    protected Transform m_Transform;
    /// <summary>
    /// Set once Update starts teardown, so DestroySelf is called only one time even though the node
    /// stays flagged on later frames.
    /// </summary>
    protected bool m_isDestroying = false;
    /// <summary>
    /// Renderer of the combined wall mesh built by CreateMergedWall and removed by
    /// DestroyMergedWall.
    /// </summary>
    private MeshRenderer m_MergedWall;
    public bool m_MergeWalls = true;
	public bool m_NeedsCollider = true;
    public bool m_CanCaptureObjectives = true;
    public bool m_CanRecieveGlyphs = true;
    public AudioClip m_HoverSFX;
    public GameObject m_DestroyParticleEffect;
    public GameObject m_IllegalPlacementHitMarkerPrefab;
    /// <summary>
    /// Filled in Awake from Renderer.materials, which in Unity returns per-renderer material
    /// instances, so SetColor tints only this object.
    /// </summary>
    private List<Material> m_TeamColorMats = new List<Material>();
    /// <summary>
    /// Only child particle systems tagged Player_Particles are collected, and walls skip this step.
    /// </summary>
    private List<ParticleSystem> m_TeamParticles = new List<ParticleSystem>();
	// ======= STUN =======
	private float m_CooldownStunnedForTurns = 0.0f;
	public Hitpoints m_HitPoints;
	public GameObject m_StunClockPrefab;
	/// <summary>
	/// Stun clock object; ReduceStun and CheckStunAndSaboteurs destroy it once the counter reaches
	/// zero.
	/// </summary>
	protected GameObject m_MyStunClock;
    public bool m_immuneToStun = false;
	// ========  SABOTAGE ABILITIES ==========
    public bool m_canMineGems = false;
    /// <summary>
    /// Set by ResourceCheck when the piece lands on a matching field; NodeDestroyed uses these
    /// flags to take the resource back.
    /// </summary>
    protected bool m_isMiningGems = false;
    public bool m_canMineGold = false;
    protected bool m_isMiningGold = false;
    /// <summary>
    /// Set per glyph type by GlyphCheck; any of them makes NodeDestroyed deactivate the glyph under
    /// the piece.
    /// </summary>
    public bool m_isReceivingForceGlyph = false;
    public bool m_isReceivingBolsteringGlyph = false;
    public bool m_isReceivingShieldGlyph = false;
    /// <summary>
    /// X scale of the first grown mesh, captured in Initialise before hiding; TowerGrowingSequence
    /// restores every grown mesh to this uniform scale.
    /// </summary>
    private float originalScale;
    public GameObject m_GemsIconPrefab;
    public GameObject m_GoldIconPrefab;
    protected GameObject m_MyResourceIcon;
    public string m_TowerName;
	// ========================================
	public bool m_SkipSafeLandingCheck = false;
    /// <summary>
    /// Guards the one-time landing work in Update.
    /// </summary>
    protected bool m_performedLandedSafeCheck = false;
    public bool m_bRecordAsLastBuiltOnBuild = false;
	[System.NonSerialized]
	public bool m_LandedSafely = false;
    [System.NonSerialized]
    public bool m_isCommandoInfected = false;
    [System.NonSerialized]
    public int m_SaboteurInfectionOwnerID;
    public GameObject m_CommandoPrefab;
    /// <summary>
    /// Grid cells this piece occupies: painted into and cleared from the environment collision map,
    /// and passed to wall placement and projectile path checks.
    /// </summary>
    public List<Point> m_CollisionMapPoints = new List<Point>();
    /// <summary>
    /// Pathing cells around the footprint, returned by PaintCollisionMap and searched by the
    /// vacant-position helpers.
    /// </summary>
    public List<Point> m_SurroundingPathSlots = new List<Point>();
	/// <summary>
	/// Transforms scaled to zero and grown back; when empty, Initialise grows only the first child.
	/// </summary>
	public Transform[] m_MeshesToGrow;
    public bool m_SkipGrowingMeshes = false;
    /// <summary>
    /// Meshes being grown. This stays null when m_SkipGrowingMeshes is set, which is why
    /// TowerGrowingSequence leaves early in that case.
    /// </summary>
    Transform[] children;
    [System.NonSerialized]
    public bool m_E3Temp_isWallCheckTime;
    public bool E3Temp_isWall;
    public bool m_TowerGrowing = false;
    public bool m_SetColours = true;
    public int m_PieceColor = 0;
    /// <summary>
    /// One-based owner for scene-placed pieces. -1 means not pre-placed; Start treats any other
    /// value, or m_IsNeutral, as pre-placement.
    /// </summary>
    public int m_PlayerToAssignTo = -1;
    public bool m_SkipCollisionPaint = false;
    public float m_TowerHeight = 1f;
    /// <summary>
    /// Footprint size used by SetupPrePlacement to compute m_CollisionMapPoints.
    /// </summary>
    public float m_xLength;
    public float m_zLength;
    public float m_CollideRadius;
    public bool m_IsNeutral = false;
    public Race.RaceType m_RaceType;
    public string m_TowerID = string.Empty;
    /// <summary>
    /// Towers that LinkTowers connects to this one with a chain of wall segments.
    /// </summary>
    public TowerNode_Building[] m_LinkedChildrenTowers;
    /// <summary>
    /// AddEffect keeps at most one entry per effect type.
    /// </summary>
    public List<TowerEffect> m_Effects = new List<TowerEffect>();
    public List<BaseBuffEffect> m_Buffs = new List<BaseBuffEffect>();
    /// <summary>
    /// While true, Update does nothing; SetupPrePlacement clears it when it finishes.
    /// </summary>
    private bool m_IsPreplaced;
    public HexCurseBehaviour m_Curse = null;
    [System.NonSerialized]
    public bool m_SelfPreplace = false;
    public AAShield m_EnergyShield;
    private Spawner m_UnitSpawner;
    private float m_RangeModifier;
    /// <summary>
    /// Fractional cooldown bonus: 0.1 makes cooldowns tick 10% faster. SetupTraitMods adds
    /// commander trait values to it.
    /// </summary>
    private float m_CooldownModifier;
	/// <summary>
	/// Grid cell of the piece's position, filled once the environment is initialised.
	/// </summary>
	private Point m_OriginPoint;
    public System.Action<bool, float> OnCooldownChange; // called when a stun starts and ends.
    public Renderer[] m_E3TempRenderersListOverride;
    public Transform m_MineTransform;
    public bool m_LinkCut;
    /// <summary>
    /// Stored by MarkTowerForDestruction.
    /// </summary>
    private Vector3 m_MarkedDestructionPoint;
    public ParticleSystem m_TurnIndicatorParticles;
    /// <summary>
    /// Shared by every instance. Holds pieces whose DelayedDestroy is pending; they are removed
    /// there or in OnDisable, and m_LastDestroyedTime records the realtime of each removal.
    /// </summary>
    public static List<Destroyable> m_ThingsBeingDestroyed = new List<Destroyable>();
    public static float m_LastDestroyedTime = -1f;
    
    public delegate void TowerDestroyedEvent(TowerNode_Building a_Tower);
    /// <summary>
    /// Raised at the end of NodeDestroyed, where exceptions thrown by handlers are caught and
    /// ignored.
    /// </summary>
    public event TowerDestroyedEvent TowerDestroyed;
    /// <summary>
    /// The setter reports changes before storing them. A positive value raises
    /// OnCooldownChange(true, value / (1 + modifier)); with modifier 0.25, setting 2 reports 1.6. A
    /// drop from positive to zero or below raises (false, ...), and a change from zero to zero
    /// reports nothing.
    /// </summary>
    protected float CooldownStunnedForTurns
    {
        get
        {
            return m_CooldownStunnedForTurns;
        }
        set
        {
            if (OnCooldownChange != null)
            {
                if (value > 0)
                {
                    OnCooldownChange(true, value / (1f + m_CooldownModifier));
                }
                else if (m_CooldownStunnedForTurns > 0 && value <= 0)
                {
                    OnCooldownChange(false, value / (1f + m_CooldownModifier));
                }
            }
            
            // Stored after the callback, so a listener reading CooldownRemaining still sees the
            // old value.
            m_CooldownStunnedForTurns = value;
        }
    }
    /// <summary>
    /// True while any stun or cooldown remains, or when hitpoints exist and are at or below zero; a
    /// negative counter counts as not stunned.
    /// </summary>
    public bool isStunned
    {
        get
        {
            return CooldownStunnedForTurns > 0  || (m_HitPoints != null && m_HitPoints.m_CurrentHP <= 0);
        }
    }
    public bool IsMinning
    {
        get
        {
            return m_isMiningGems || m_isMiningGold;
        }
    }
    public bool IsCursed
    {
        get
        {
            return null != m_Curse;
        }
    }

    public float CooldownMod
    {
        get
        {
            return m_CooldownModifier;
        }

        set
        {
            m_CooldownModifier = value;
        }
    }
    public Point OriginPoint
	{
		get
		{
			return m_OriginPoint;
		}
	}
    // ============================================

    private void Awake()
    {
        // Walls take no Hitpoints from here, so their m_HitPoints stays as assigned in the
        // inspector.
        if(!E3Temp_isWall)
            m_HitPoints = GetComponent<Hitpoints>();

        m_UnitSpawner = GetComponent<Spawner>();

        if (m_SetColours)
        {
            // A non-empty override array replaces the child renderer search, so only those
            // renderers get team colour.
            Renderer[] rendererList = m_E3TempRenderersListOverride.Length > 0 ? m_E3TempRenderersListOverride : gameObject.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < rendererList.Length; i++)
            {
                if (rendererList[i] != null)
                {
                    for (int j = 0; j < rendererList[i].materials.Length; j++)
                    {
                        Material material = rendererList[i].materials[j];
                        if (material != null)
                        {
                            m_TeamColorMats.Add(material);
                        }
                    }
                }
            }
            if (!E3Temp_isWall)
            {
                ParticleSystem[] particleList = gameObject.GetComponentsInChildren<ParticleSystem>();
                foreach (ParticleSystem particle in particleList)
                {
                    // The tag picks out which child particle systems follow the team colour.
                    if (particle.tag == "Player_Particles")
                    {
                        m_TeamParticles.Add(particle);
                    }
                }
            }
            // In real-time games a piece starts with one unit of cooldown; m_CooldownModifier is
            // still zero here, so the stored value is exactly 1.
            if (!GameManager.Instance.m_GameRules.m_TurnBased)
            {
                CooldownStunnedForTurns = 1.0f;
            }
            // false applies the current m_PieceColor without reassigning it.
            SetColor(m_PieceColor, false);
        }
    }

    /// <summary>
    /// Covers a piece disabled before DelayedDestroy finishes, so the shared list does not keep it
    /// and the destroy time is still stamped.
    /// </summary>
    void OnDisable()
    {
        if (m_ThingsBeingDestroyed.Contains(this))
        {
            m_ThingsBeingDestroyed.Remove(this);
            m_LastDestroyedTime = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// Runs the NodeDestroyed side effects (camera, resources, stats, TowerDestroyed) at once and
    /// the rest in a coroutine. a_RequestOrigin is the neighbour that asked, so the cascade does
    /// not bounce back to it.
    /// </summary>
    public override void DestroySelf(Destroyable a_RequestOrigin)
    {
        NodeDestroyed();
        StartCoroutine(DelayedDestroy(a_RequestOrigin));
    }
    /// <summary>
    /// Handles three cases. A UnitAI gets only its death event. A MissileEffect is electrocuted if
    /// its last damage was ELECTRIC, otherwise its node is deleted. Anything else cascades along
    /// its wall links. Only the last case yields, so the first two finish within the call.
    /// </summary>
    public IEnumerator DelayedDestroy(Destroyable a_RequestOrigin)
    {
        UnitAI _Unit = gameObject.GetComponent<UnitAI>();
        MissileEffect _Dragon = gameObject.GetComponent<MissileEffect>();
        if (_Unit != null)
        {
            _Unit.DeathEvent();
        }
        else if (_Dragon != null)
        {
            if (m_HitPoints.LastDamageType == DamageType.ELECTRIC)
            {
                _Dragon.Electrocute();
            }
            else if (m_ThisTowerNode != null)
            {
                m_ThisTowerNode.Delete();
                if (m_ThisTowerNode.m_ThisTowerGO != null)
                {
                    Destroy(m_ThisTowerNode.m_ThisTowerGO);
                }
            }
        }
        else
        {
            // Registered as pending only when linked to a previous node; the removal below runs
            // either way.
            if (m_Prev != null)
            {
                m_ThingsBeingDestroyed.Add(this);
            }
            // Short delay before neighbours are touched.
            yield return new WaitForSeconds(0.1f);
            // The previous link is destroyed only when it is an active DropWallManager and not the
            // caller, and it is cleared afterwards so this piece does not reach it again.
            if (m_Prev != null)
            {
                if (m_Prev.gameObject.activeInHierarchy)
                {
                    if (m_Prev != a_RequestOrigin)
                    {
                        if (m_Prev is DropWallManager)
                        {
                            m_Prev.DestroySelf(this);
                            m_Prev = null;
                        }
                    }
                }
            }
            // Each active next node other than the caller is destroyed with this piece as origin,
            // and its slot is nulled.
            for (int i = 0; i < m_NextNodes.Count; i++)
            {
                if (m_NextNodes[i] != null)
                {
                    if (m_NextNodes[i].gameObject.activeInHierarchy)
                    {
                        if (m_NextNodes[i] != a_RequestOrigin)
                        {
                            // For a non-wall node, wall segments are skipped by following first
                            // next links until the first piece that is not a DropWallManager. If
                            // that piece is a building, its merged wall is split back into
                            // segments and the attacker ID is copied, so the same player is
                            // credited.
                            if (!m_ThisTowerNode.m_isWallSegment)
                            {
                                Destroyable _DestroyableTarget = m_NextNodes[i];
                                while (_DestroyableTarget != null && _DestroyableTarget.m_NextNodes.Count > 0 && _DestroyableTarget is DropWallManager)
                                {
                                    _DestroyableTarget = _DestroyableTarget.m_NextNodes[0];
                                }
                                if (_DestroyableTarget != null && _DestroyableTarget is TowerNode_Building)
                                {
                                    ((_DestroyableTarget as TowerNode_Building)).DestroyMergedWall();
                                    ((_DestroyableTarget as TowerNode_Building)).m_HitPoints.m_LastAttackerID = m_HitPoints.m_LastAttackerID;
                                }
                            }
                            m_NextNodes[i].DestroySelf(this);
                            m_NextNodes[i] = null;
                        }
                    }
                }
            }
            if (m_DestroyParticleEffect != null)
            {
                Instantiate(m_DestroyParticleEffect, m_Transform.position, Quaternion.identity);
            }

            // Tower references are keyed by zero-based player index, then tower ID; the tower list
            // entry is removed only when the reference existed.
            if (GameManager.Instance.m_TowerReferences.ContainsKey(m_HitPoints.PlayerID - 1) && GameManager.Instance.m_TowerReferences[m_HitPoints.PlayerID - 1].ContainsKey(m_TowerID))
            {
                GameManager.Instance.m_TowerReferences[m_HitPoints.PlayerID - 1].Remove(m_TowerID);
                GameManager.Instance.m_TowerList.Remove(this);
            }
            m_ThingsBeingDestroyed.Remove(this);
            m_LastDestroyedTime = Time.realtimeSinceStartup;
            if (m_ThisTowerNode != null)
            {
                m_ThisTowerNode.Delete();
                if (m_ThisTowerNode.m_ThisTowerGO != null)
                {
                    Destroy(m_ThisTowerNode.m_ThisTowerGO);
                }
            }
        }

    }
    /// <summary>
    /// Returns Hitpoints.ApplyDamage's result; without a Hitpoints component the hit is ignored and
    /// false is returned. PHANTOM is the default damage type.
    /// </summary>
    public bool TakeHit(int a_AttackerID, float a_Damage, DamageType a_Type = DamageType.PHANTOM)
    {
        if (m_HitPoints != null)
        {
            return m_HitPoints.ApplyDamage(a_AttackerID, a_Damage, a_Type);
        }

        return false;

    }

    /// <summary>
    /// Safe to call repeatedly: a node is created only once, and the back-link is always refreshed.
    /// </summary>
    public void SetupTowerNode()
    {
        if (m_ThisTowerNode == null)
        {
            m_ThisTowerNode = TowerNode.NewTowerNode(this.gameObject);
        }

        m_ThisTowerNode.m_ThisTowerBuilding = this;

    }

    /// <summary>
    /// Sets m_Transform, which Initialise, the landing check and teardown read, so those paths need
    /// Start to have run first.
    /// </summary>
    protected void Start()
    {
        m_Transform = transform;
        // Deferred until the environment is ready; the this != null test skips the work if the
        // object was destroyed in the meantime.
        MonoBehaviourSingleton<EnvironmentManager>.Instance.FireOnInitialisedOrNow(delegate ()
        {
            if (this != null)
            {
                m_OriginPoint = EnvironmentHelper.ConvertWorldPointToMatrix(transform.position);
            }
        });
        SetupTowerNode();
        // A piece named Wall moves its parent under the shared towers parent, while other pieces
        // move themselves.
        if (m_TowerName == "Wall")
        {
            if (FlingProjectile.m_TowersParent != null)
            {
                m_Transform.parent.parent = FlingProjectile.m_TowersParent.transform;
            }
        }
        else
        {
            if (FlingProjectile.m_TowersParent != null)
            {
                m_Transform.parent = FlingProjectile.m_TowersParent.transform;
            }
        }
        // Walls skip Initialise and so never shrink or run this grow animation from Start.
        if(!E3Temp_isWall)
        {
            Initialise();
        }
        // Set unconditionally, so Update's landing check runs only if something clears this flag
        // after Start.
        m_SkipSafeLandingCheck = true;
        if (m_PlayerToAssignTo != -1 || m_IsNeutral)
        {
            m_IsPreplaced = true;
            if (m_SelfPreplace)
            {
                WaitForPrePlacement();
            }
            else
            {
                GameManager.Instance.RegisterPrePlacedTower(this);
            }
        }

        // Trait bonuses apply only outside the campaign and only to pieces not pre-assigned to a
        // player.
        if (CampaignQuest.CampaignActive == false && m_PlayerToAssignTo == -1)
        {
            SetupTraitMods();
        }
    }

    /// <summary>
    /// Editor drawing only: a marker with lines to linked towers, a colour per AI cluster, and the
    /// collision radius in yellow.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (m_LinkedChildrenTowers.Length > 0)
        {
            Gizmos.DrawSphere(transform.position + (Vector3.up * 4), 0.5f);
        }
        for (int i = 0; i < m_LinkedChildrenTowers.Length; i++)
        {
            if (m_LinkedChildrenTowers[i] != null)
            {
                Gizmos.DrawLine(transform.position + Vector3.up * 4, m_LinkedChildrenTowers[i].transform.position);
            }
        }

        if (m_TowerNodeFlinger != null && m_TowerNodeFlinger.m_AIClusterGroup != -1)
        {
            // Seeding with the cluster number gives each AI cluster the same colour on every draw;
            // group 2 seeds 100.
            UnityEngine.Random.seed = m_TowerNodeFlinger.m_AIClusterGroup * 50;
            Gizmos.color = new Color(UnityEngine.Random.Range(0.2f, 1f), UnityEngine.Random.Range(0.2f, 1f), UnityEngine.Random.Range(0.2f, 1f));
            Gizmos.DrawSphere(transform.position + (Vector3.up * 5), 0.5f);
        }

        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, m_CollideRadius);

    }

    /// <summary>
    /// Adds a commander trait bonus for three tower types, each from its own trait: increment times
    /// level divided by 100. With an increment of 5 and level 2, m_CooldownModifier grows by 0.1.
    /// Needs PlayerID of at least 1, and a second call adds the bonus again.
    /// </summary>
    public void SetupTraitMods()
    {
        if (m_eTechType == TowerType.eHuman_Building_Trebuchet)
        {
            if (GameManager.Instance.m_PlayerList[m_HitPoints.PlayerID - 1].m_Commander != null)
            {
                TraitData _Trebuchet = GameManager.Instance.m_PlayerList[m_HitPoints.PlayerID - 1].m_Commander.TraitList.GetTrait(TraitID.Trebuchet_Master);
                if (null != _Trebuchet && _Trebuchet.Level > 0)
                {
                    float _TraitIncrementTrebuchet = CommanderInfoHelper.GetTraitIncrement(TraitID.Trebuchet_Master) * _Trebuchet.Level;
                    m_CooldownModifier += _TraitIncrementTrebuchet / 100;
                }
            }
        }
        else if (m_eTechType == TowerType.eHuman_Building_Ballista)
        {
            if (GameManager.Instance.m_PlayerList[m_HitPoints.PlayerID - 1].m_Commander != null)
            {
                TraitData _FastReload = GameManager.Instance.m_PlayerList[m_HitPoints.PlayerID - 1].m_Commander.TraitList.GetTrait(TraitID.Fast_Reload);
                if (null != _FastReload && _FastReload.Level > 0)
                {
                    float _TraitIncrementReload = CommanderInfoHelper.GetTraitIncrement(TraitID.Fast_Reload) * _FastReload.Level;
                    m_CooldownModifier += _TraitIncrementReload / 100;
                }
            }
        }
        else if (m_eTechType == TowerType.eLizardmen_Building_Cannon)
        {
            if (GameManager.Instance.m_PlayerList[m_HitPoints.PlayerID - 1].m_Commander != null)
            {
                TraitData _Trebuchet = GameManager.Instance.m_PlayerList[m_HitPoints.PlayerID - 1].m_Commander.TraitList.GetTrait(TraitID.Fast_AntiGround);
                if (null != _Trebuchet && _Trebuchet.Level > 0)
                {
                    float _TraitIncrementTrebuchet = CommanderInfoHelper.GetTraitIncrement(TraitID.Fast_AntiGround) * _Trebuchet.Level;
                    m_CooldownModifier += _TraitIncrementTrebuchet / 100;
                }
            }
        }
    }

    /// <summary>
    /// Sphere-casts straight down from 10 units above through layer 17 (radius 0.5, length 15) for
    /// other pieces under this one. It ignores itself, its parent node, its children and pieces
    /// sharing its parent.
    /// </summary>
    protected void SafeLandingCheck()
    {
        Ray _Ray = new Ray(m_Transform.position + Vector3.up * 10, Vector3.down);
        RaycastHit[] _Hits = Physics.SphereCastAll(_Ray, 0.5f, 15f, 1 << 17);
        // _WasCollisionFree becomes true when a blocking hit is found.
        bool _WasCollisionFree = false;
        Vector3 _CollisionPoint = Vector3.zero;
        if (_Hits != null && _Hits.Length > 0)
        {
            for (int i = 0; i < _Hits.Length; i++)
            {
                if (_Hits[i].collider != null)
                {
                    TowerNode_Building _TowerHit = _Hits[i].collider.GetComponent<TowerNode_Building>();
                    if (_TowerHit != null)
                    {
                        if (_TowerHit != this)
                        {
                            if (_TowerHit.m_ThisTowerNode != null)
                            {
                                if (_TowerHit.m_ThisTowerNode != m_ThisTowerNode.m_ParentNode)
                                {
                                    if (_TowerHit.m_ThisTowerNode.m_ParentNode != m_ThisTowerNode)
                                    {
                                        if (_TowerHit.m_ThisTowerNode.m_ParentNode != m_ThisTowerNode.m_ParentNode)
                                        {
                                            // The first hit that is neither a mobile land unit nor
                                            // a mobile air unit marks the landing as blocked and
                                            // records where. A mobile land unit under a landing
                                            // tower is instead dealt damage equal to its current
                                            // HP, credited to the ID parsed from this tower's ID.
                                            if (!_WasCollisionFree && _TowerHit.m_eUnitCategory != EUnitCategory.eMobileLandUnit && _TowerHit.m_eUnitCategory != EUnitCategory.eMobileAirUnit)
                                            {
                                                _WasCollisionFree = true;
                                                _CollisionPoint = _Hits[i].point;
                                            }

                                            else if (m_eUnitCategory == EUnitCategory.eTower && _TowerHit.m_eUnitCategory == EUnitCategory.eMobileLandUnit)
                                            {
                                                _TowerHit.TakeHit((int)TranslationBase.ConvertSegToUInt(this.m_TowerID), _TowerHit.m_HitPoints.m_CurrentHP, DamageType.EXPLOSIVE);
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }
            // A blocked landing shows the hit marker at the collision point and destroys this
            // node.
            if (_WasCollisionFree)
            {
                if (m_IllegalPlacementHitMarkerPrefab != null)
                {
                    Instantiate(m_IllegalPlacementHitMarkerPrefab, _CollisionPoint, Quaternion.identity);
                }
                m_ThisTowerNode.DestroyThisNode();
            }
        }
        // Reached whether or not the landing was blocked.
        m_LandedSafely = true;
        if (!m_ThisTowerNode.m_isWallSegment)
        {
            // Non-wall pieces reveal fog of war with radius 60, passing true as the last argument
            // for pieces tagged Player Blue, and run the grow sequence.
            FogOfWarManager.GetInstance().Uncover(this.gameObject, 60, false, false, this.tag == "Player Blue");
            StartCoroutine(TowerGrowingSequence(1.44f));
        }
    }



    /// <summary>
    /// Hides the meshes to grow by scaling them to zero, then starts the rise animation, which
    /// scales them back.
    /// </summary>
    private void Initialise()
    {

        if (!m_SkipGrowingMeshes)
        {
            if (m_MeshesToGrow != null && m_MeshesToGrow.Length > 0)
            {
                children = m_MeshesToGrow;
            }
            else
            {
                children = new Transform[] { m_Transform.GetChild(0) };
            }

            // Only the first mesh's x scale is kept, so all grown meshes come back uniformly at
            // that size.
            originalScale = children[0].localScale.x;
            foreach (Transform child in children)
            {
                child.localScale = Vector3.zero;
            }
        }

        StartCoroutine(TowerGrowingSequence(1.44f));
    }

    /// <summary>
    /// Returns the first surrounding slot that PathingManager reports as pathable, in list order,
    /// or null when none is.
    /// </summary>
    public Point getVacantPosition()
    {
        for (int i = 0; i < m_SurroundingPathSlots.Count; i++)
        {
            if (PathingManager.m_Instance.VerifyPathableState(m_SurroundingPathSlots[i]))
            {
                return m_SurroundingPathSlots[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Makes up to 10 random picks, with repeats allowed. Returns null when the list is empty or no
    /// pick was pathable, which can happen even when a free slot exists.
    /// </summary>
    public Point getRandomVacantPosition()
    {
        int _AttemptCount = 10;
        if (m_SurroundingPathSlots.Count == 0)
        {
            return null;
        }
        while (_AttemptCount > 0)
        {
            _AttemptCount--;
            int _RndIndex = UnityEngine.Random.Range(0, m_SurroundingPathSlots.Count);
            if (PathingManager.m_Instance.VerifyPathableState(m_SurroundingPathSlots[_RndIndex]))
            {
                return m_SurroundingPathSlots[_RndIndex];
            }
        }
        return null;
    }

    /// <summary>
    /// Picks the nearest slot by GetDistance that is pathable and in the same region as a_Point;
    /// ties keep the earlier slot, and null means no slot qualified. _IsFirst accepts the first
    /// candidate despite the zero starting distance.
    /// </summary>
    public Point getClosestVacantPositionFromPoint(Point a_Point)
    {
        int _LowestDistance = 0;
        int _SlotWithLowestDistance = 0;
        bool _IsFirst = true;
        for (int i = 0; i < m_SurroundingPathSlots.Count; i++)
        {
            if (PathingManager.m_Instance.VerifyPathableState(m_SurroundingPathSlots[i]) && PathingManager.m_Instance.m_Regions.IsSameRegion(a_Point, m_SurroundingPathSlots[i]))
            {
                int _NewDistance = GetDistance(m_SurroundingPathSlots[i], a_Point);
                if (_NewDistance < _LowestDistance || _IsFirst)
                {
                    _IsFirst = false;
                    _SlotWithLowestDistance = i;
                    _LowestDistance = _NewDistance;
                }
            }
        }
        if (!_IsFirst)
        {
            return m_SurroundingPathSlots[_SlotWithLowestDistance];
        }
        return null;
    }

    /// <summary>
    /// True if any surrounding slot shares a region with a_Point, whether or not it is free; false
    /// for an empty slot list.
    /// </summary>
    public bool IsSameRegionAsPoint(Point a_Point)
    {
        for (int i = 0; i < m_SurroundingPathSlots.Count; i++)
        {
            if (PathingManager.m_Instance.m_Regions.IsSameRegion(a_Point, m_SurroundingPathSlots[i]))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Works like the vacant search but accepts any slot not in the closed state, with no region
    /// test.
    /// </summary>
    public Point getClosestOpenPositionFromPoint(Point a_Point)
    {
        int _LowestDistance = 0;
        int _SlotWithLowestDistance = 0;
        bool _IsFirst = true;
        for (int i = 0; i < m_SurroundingPathSlots.Count; i++)
        {
            if (!PathingManager.m_Instance.CheckClosedState(m_SurroundingPathSlots[i]))
            {
                int _NewDistance = GetDistance(m_SurroundingPathSlots[i], a_Point);
                if (_NewDistance < _LowestDistance || _IsFirst)
                {
                    _IsFirst = false;
                    _SlotWithLowestDistance = i;
                    _LowestDistance = _NewDistance;
                }
            }
        }
        if (!_IsFirst)
        {
            return m_SurroundingPathSlots[_SlotWithLowestDistance];
        }
        return null;
    }

    /// <summary>
    /// Grid distance where diagonal steps cost 14 and straight steps cost 10. From (0,0) to (3,1),
    /// X is the larger axis, so the result is 14*1 + 10*(3-1) = 34.
    /// </summary>
    private int GetDistance(Point a_PointA, Point a_PointB)
    {
        int _DistX = Mathf.Abs(a_PointA.X - a_PointB.X);
        int _DistY = Mathf.Abs(a_PointA.Y - a_PointB.Y);
        if (_DistX > _DistY)
        {
            return 14 * _DistY + 10 * (_DistX - _DistY);
        }

        return 14 * _DistX + 10 * (_DistY - _DistX);
    }

    /// <summary>
    /// Paints this footprint into the environment map and stores the returned surrounding slots;
    /// m_SkipCollisionPaint leaves both untouched.
    /// </summary>
    public void PaintCollisionMap()
    {
        if (m_SkipCollisionPaint)
        {
            return;
        }
        m_SurroundingPathSlots = MonoBehaviourSingleton<EnvironmentManager>.Instance.PaintTowerCollision(m_CollisionMapPoints, true, !E3Temp_isWall, m_TowerHeight);
    }

    /// <summary>
    /// Clears stun listeners and unpaints the footprint if the environment still exists. In offline
    /// games it also returns the tower ID for reuse and drops its reference, unless the ID is "-1".
    /// </summary>
    void OnDestroy()
    {
        OnCooldownChange = null;
        if (MonoBehaviourSingleton<EnvironmentManager>.Instance != null)
        {
            MonoBehaviourSingleton<EnvironmentManager>.Instance.PaintTowerCollision(m_CollisionMapPoints, false, false, m_TowerHeight);
        }
        if ((GameManager.Instance != null) && !GameManager.Instance.IsOnlineGame && m_TowerID != "-1")
        {
            GameManager.Instance.RecycleTrackedID(m_TowerID);
            if (GameManager.Instance.m_TowerReferences.ContainsKey(m_HitPoints.PlayerID - 1))
            {
                GameManager.Instance.m_TowerReferences[m_HitPoints.PlayerID - 1].Remove(m_TowerID);
            }
        }
    }

    /// <summary>
    /// Raises the piece out of the ground over a_Duration seconds with a small shake. After a
    /// further 0.5 seconds it ends wait event 0, clears m_TowerGrowing, marks the flinger camera
    /// dirty and builds the merged wall if enabled.
    /// </summary>
    private IEnumerator TowerGrowingSequence(float a_Duration)
    {
        m_TowerGrowing = true;

        // With growing skipped, children is null, so this exit has to come before any use of it.
        if (m_SkipGrowingMeshes)
        {
            m_TowerGrowing = false;
            GameManager.GetInstance().EndWaitEvent(0);
            yield break;
        }
        float timeElapsed = 0;
        float maxGrowTime = a_Duration * 1f;

        // Depth to sink below ground: 6.2 when the tutorial cutscene stops growth for player 1,
        // otherwise 4.
        float _AmountToRise = 4;
        if (CampaignQuest.CampaignActive && CampaignQuest.Instance is TutorialHelpers)
        {
            if (m_HitPoints.PlayerID == 1 && ScreenManager.m_Instance.getCameraControl(m_HitPoints.PlayerID - 1).m_CutsceneHelper.m_StopTowerGrowth)
            {
                _AmountToRise = 6.2f;
            }
        }

        // Waits for the environment so GetHeightPosition below returns terrain height.
        while (!MonoBehaviourSingleton<EnvironmentManager>.Instance.IsInitialised)
        {
            yield return null;
        }
        // Snaps to terrain height so the rise ends exactly on the ground.
        transform.position = new Vector3(m_Transform.position.x, MonoBehaviourSingleton<EnvironmentManager>.Instance.GetHeightPosition(m_Transform.position.x,m_Transform.position.z), m_Transform.position.z);
        Vector3 _BasePosition = transform.position;
        transform.position = transform.position - new Vector3(0, _AmountToRise, 0);
        foreach (Transform child in children)
        {
            child.localScale = new Vector3(originalScale, originalScale, originalScale);
        }
        float _ShakeTimer = 0f;
        Vector3 _ShakeDirection = new Vector3(0.025f, 0, -0.025f);
        // While the tutorial cutscene holds growth, time does not advance, so the piece waits
        // partly risen.
        while (timeElapsed < a_Duration)
        {
            if (CampaignQuest.CampaignActive && CampaignQuest.Instance is TutorialHelpers)
            {
                if (m_HitPoints.PlayerID == 1 && ScreenManager.m_Instance.getCameraControl(m_HitPoints.PlayerID - 1).m_CutsceneHelper.m_StopTowerGrowth)
                {
                    yield return null;
                    continue;
                }
            }
            timeElapsed += Time.deltaTime;
            _ShakeTimer += Time.deltaTime;
            if (timeElapsed < maxGrowTime && timeElapsed > 0)
            {
                // Linear rise: with a_Duration 1.44 and rise 4, at 0.72 seconds _yLevel is 2, so
                // the piece sits 2 units below its base.
                float _yLevel = ((timeElapsed / a_Duration) * (_AmountToRise));
                // The shake flips direction after each 0.07 seconds, and its offset grows with the
                // timer: 0.025 * 0.07 / 0.05 gives about 0.035 just before a flip.
                if (_ShakeTimer > 0.07f)
                {
                    _ShakeTimer = 0f;
                    _ShakeDirection = _ShakeDirection * -1f;
                }
                float xMod = (_ShakeDirection.x * (_ShakeTimer / 0.05f));
                float zMod = (_ShakeDirection.z * (_ShakeTimer / 0.05f));
                transform.position = _BasePosition - new Vector3(xMod, _AmountToRise - _yLevel, zMod);
            }
            yield return null;
        }
        // Restores the exact base position, since the last frame may have left a partial rise or
        // shake offset.
        transform.position = _BasePosition;

		yield return new WaitForSeconds(0.5f);
        GameManager.GetInstance().EndWaitEvent(0);
        m_TowerGrowing = false;
        if (m_TowerNodeFlinger != null)
        {
            m_TowerNodeFlinger.m_AttachedCamera.m_CameraDirty = true;
        }
        if (m_MergeWalls)
            CreateMergedWall();
    }

    /// <summary>
    /// Pre-placed pieces wait until SetupPrePlacement finishes. Otherwise buffs are checked every
    /// frame, the one-time landing work runs once, and a node flagged as being destroyed starts
    /// teardown here.
    /// </summary>
    public void Update()
    {
        if (m_IsPreplaced)
        {
            return;
        }

        for (int i = 0; i < m_Buffs.Count; i++)
        {
            m_Buffs[i].CheckBuff();
        }

        // A node flagged to be destroyed on landing skips the landing work: non-walls end wait
        // event 2, and the node is destroyed.
        if (m_ThisTowerNode.m_delayedDestroyOnLand && !m_performedLandedSafeCheck)
        {
			if(!E3Temp_isWall)
			{
				GameManager.GetInstance().EndWaitEvent(2);
			}
            m_performedLandedSafeCheck = true;
            m_ThisTowerNode.DestroyThisNode();
        }
        if (!m_performedLandedSafeCheck && !m_ThisTowerNode.m_isBeingDestroyed)
        {
            // Walls wait for m_E3Temp_isWallCheckTime before their landing work; other pieces do
            // it on the first eligible frame.
            if( (!E3Temp_isWall) || (E3Temp_isWall && m_E3Temp_isWallCheckTime))
            {
                m_performedLandedSafeCheck = true;
                if( !m_SkipSafeLandingCheck)
                {
                    SafeLandingCheck();
                }

                if( m_bRecordAsLastBuiltOnBuild)
                {
                    // m_Turn is one-based here; the recorded index is m_Turn - 1, and only the
                    // upper bound is checked.
                    if(GameManager.Instance.m_Turn-1 < GameManager.Instance.m_PlayerList.Count)
                    {
                        bool _ShouldSetLastBuilt = true;
                        if( m_TowerNodeFlinger != null)
                        {
                            // A flinger with nothing to fling, or with its build menu disabled, is
                            // not remembered as the last built.
                            if( m_TowerNodeFlinger.m_ThingsToFling == null || m_TowerNodeFlinger.m_ThingsToFling.Length == 0 || m_TowerNodeFlinger.m_DisableBuildMenu)
                            {
                                _ShouldSetLastBuilt = false;
                            }
                        }
                        if(_ShouldSetLastBuilt)
                        {
                            GameManager.Instance.m_PlayerList[GameManager.Instance.m_Turn-1].m_LastBuilt = this.m_TowerID;
                            GameManager.Instance.m_PlayerList[GameManager.Instance.m_Turn-1].m_LastShotFrom = "-1"; 
                        }
                    }
                }

                if (m_canMineGems || m_canMineGold)
                {
                    ResourceCheck();
                }
                if (m_CanRecieveGlyphs)
                {
                    GlyphCheck();
                }
                if (m_CanCaptureObjectives)
                {
                    CaptureObjectiveCheck();
                }

                // After 2.5 seconds the object moves to layer 17, the layer SafeLandingCheck casts
                // against.
                StartCoroutine(DelayedLayerChange());

            }
        }

        if (!m_isDestroying && m_ThisTowerNode.m_isBeingDestroyed)
        {
            // Removes the piece from its owner only when PlayerID maps to an existing player, then
            // calls DestroySelf once, guarded by m_isDestroying.
            if (GameManager.Instance.m_PlayerList.Count > (m_HitPoints.PlayerID - 1) && m_HitPoints.PlayerID > 0)
            {
                GameManager.Instance.m_PlayerList[(m_HitPoints.PlayerID - 1)].RemoveTower(this);
            }
            ScreenManager.m_Instance.getCameraControl(0).CancelTrackBack();
            m_isDestroying = true;
            DestroySelf(this);
        }
    }

    private IEnumerator DelayedLayerChange()
    {
        yield return new WaitForSeconds(2.5f);
        this.gameObject.layer = 17;
    }

    /// <summary>
    /// Runs the immediate teardown side effects: moves the camera off this piece, gives back mined
    /// resources, deactivates glyphs under it, splits the merged wall, records statistics and
    /// raises TowerDestroyed.
    /// </summary>
    public void NodeDestroyed()
    {
        CameraControl _Cam = ScreenManager.m_Instance.getCameraControl(0);
        if (_Cam != null)
        {
            // When camera 0 tracks this piece, it is sent to the first tower in the owner's
            // references; dictionary key order decides which one.
            if (_Cam.m_TowerTrack == this || _Cam.m_TrackBackTarget == this)
            {
                _Cam.CancelTrackBack();
                if (GameManager.Instance.m_TowerReferences.ContainsKey(m_HitPoints.PlayerID - 1))
                {
                    List<string> _TrackList = new List<string>(GameManager.Instance.m_TowerReferences[m_HitPoints.PlayerID - 1].Keys);
                    if (_TrackList.Count > 0)
                    {
                        TowerNode_Building _NewBuilding = GameManager.Instance.m_TowerReferences[m_HitPoints.PlayerID - 1][_TrackList[0]];

                        _Cam.TrackBackToTower(_NewBuilding.transform, 2f);
                    }
                }
            }
        }

        // A gem miner gives back one gem from the player whose colour matches this piece. The
        // downward cast for the field glyph sits inside the player loop, so it runs for each
        // player checked up to the match.
        if (m_isMiningGems)
        {
            foreach (Player player in GameManager.GetInstance().m_PlayerList)
            {
                RaycastHit hit;
                Ray _Ray = new Ray(m_Transform.position + Vector3.up * 10, Vector3.down);
                if (Physics.SphereCast(_Ray, 0.25f, out hit, 15f, 1 << 21))
                {
                    FieldGlyph glyph = hit.transform.GetComponent<FieldGlyph>();
                    if (glyph != null)
                    {
                        glyph.DeactivateGlyph(this);
                    }
                }

                if (player.m_PlayerColor == m_PieceColor)
                {
                    player.RemoveGems(1);
                    break;
                }
            }
            // In local hot-seat games with a human current player, the gems icon hides once that
            // player has none left, and a lost-gems message shows.
            if (GameManager.GetInstance().m_GameRules.m_GameMode == GameConditions.GameModeType.Local_Hotseat && !GameManager.GetInstance().CurrentPlayer().m_isAIController)
            {
                if (GameManager.GetInstance().CurrentPlayer().m_GemCount <= 0)
                {
                    m_TowerNodeFlinger.m_AttachedGUIManager.m_InfoPanel.ShowGemsIcon(false);
                }
                ResourceMessageManager.LostGems();
            }
            Destroy(m_MyResourceIcon);
        }
        else if (m_isMiningGold)
        {
            // Gold follows the same steps, but the glyph cast runs once, before the player loop.
            RaycastHit hit;
            Ray _Ray = new Ray(m_Transform.position + Vector3.up * 10, Vector3.down);
            if (Physics.SphereCast(_Ray, 0.25f, out hit, 15f, 1 << 21))
            {
                FieldGlyph glyph = hit.transform.GetComponent<FieldGlyph>();
                if (glyph != null)
                {
                    glyph.DeactivateGlyph(this);
                }
            }
            foreach (Player player in GameManager.GetInstance().m_PlayerList)
            {
                if (player.m_PlayerColor == m_PieceColor)
                {
                    player.RemoveGold(1);
                    break;
                }
            }
            if (GameManager.GetInstance().m_GameRules.m_GameMode == GameConditions.GameModeType.Local_Hotseat && !GameManager.GetInstance().CurrentPlayer().m_isAIController)
            {
                if (GameManager.GetInstance().CurrentPlayer().m_GoldCount <= 0)
                {
                    m_TowerNodeFlinger.m_AttachedGUIManager.m_InfoPanel.ShowGoldIcon(false);
                }
                ResourceMessageManager.LostGold();
            }
            Destroy(m_MyResourceIcon);
        }
        //Do special stuff for glyphs
        if (m_isReceivingBolsteringGlyph || m_isReceivingForceGlyph || m_isReceivingShieldGlyph)
        {
            // Any glyph flag deactivates the Glyph found under the piece, using the same layer 21
            // cast that GlyphCheck used.
            RaycastHit hit;
            Ray _Ray = new Ray(m_Transform.position + Vector3.up * 10, Vector3.down);
            if (Physics.SphereCast(_Ray, 0.25f, out hit, 15f, 1 << 21))
            {
                Glyph glyph = hit.transform.GetComponent<Glyph>();
                if (glyph != null)
                {
                    glyph.DeactivateGlyph(this);
                }
            }
        }

        // Only non-wall pieces split the merged wall built from their wall parents.
        if (!m_ThisTowerNode.m_isWallSegment)
        {
            DestroyMergedWall();
        }

        // Airships, the fighter unit and eCOUNT are not counted as tower losses, and a negative
        // last attacker means nobody is credited.
        if(m_eTechType != TowerType.eHuman_Unit_Airship && m_eTechType != TowerType.eLizardmen_Unit_Airship && 
        m_eTechType != TowerType.eHuman_UNIT_FIGHTER1 && m_eTechType != TowerType.eCOUNT && 
        m_HitPoints.m_LastAttackerID >= 0)  // mod for people killing allies for points
        {
            // PlayerID is one-based and the attacker ID zero-based, so this skips crediting a
            // player for destroying their own tower; the loss is still recorded.
            if (m_HitPoints.m_LastAttackerID != m_HitPoints.PlayerID - 1)
            {
                MonoBehaviourSingleton<GameStatisticsManager>.Instance.TowerDestroyed(m_HitPoints.m_LastAttackerID);
            }
            MonoBehaviourSingleton<GameStatisticsManager>.Instance.TowerLost(m_HitPoints.PlayerID - 1);
            Debug.LogError("P" + m_HitPoints.m_LastAttackerID + " took down P" + (m_HitPoints.PlayerID - 1).ToString() + "'s " + m_eTechType.ToString());
        }

        if (GetComponent<DragonAnimator>() != null)
        {
            MonoBehaviourSingleton<GameStatisticsManager>.Instance.UnitKilled(m_HitPoints.m_LastAttackerID);
        }
        else if(m_eTechType == TowerType.eHuman_Unit_Airship || m_eTechType == TowerType.eLizardmen_Unit_Airship)
        {
            MonoBehaviourSingleton<GameStatisticsManager>.Instance.UnitKilled(m_HitPoints.m_LastAttackerID);
        }

        if (m_eTechType != TowerType.eHuman_Unit_Airship && m_eTechType != TowerType.eLizardmen_Unit_Airship &&
        m_eTechType != TowerType.eHuman_UNIT_FIGHTER1 && m_eTechType != TowerType.eCOUNT &&
        GameManager.Instance.m_GameRules.m_GameMode != GameConditions.GameModeType.Online_Skirmish)
        {
            // Send an Xbox Event to the primary user
            bool _IsAI = false;
            // If the attacker ID is not a valid player index (for example -1), the exception is
            // logged and _IsAI stays false, so the event is still sent.
            try
            {
                _IsAI = GameManager.Instance.m_PlayerList[(m_HitPoints.m_LastAttackerID)].m_isAIController;
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("Exception checking if player is AI [" + e + "].");
            }
            if (!_IsAI)
            {
				SCCXboxEventsHelper.SendTowersDestroyed(MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.PrimaryUser, (int)m_eTechType, 1);
            }
        }

        // local tower destructor hook
        try
        {
            if (TowerDestroyed != null)
            {
                TowerDestroyed(this);
            }
        }
        catch { }
    }

    /// <summary>
    /// Counts itself in CameraControl.m_DelayedDestructionsInProgress while running. With a_Delay
    /// 2, the effect appears after 1 second and the GameObject is destroyed after 1.5 seconds.
    /// Walls use a WALL_EXPLODE object from E3CrappyPoolManager instead of the prefab.
    /// </summary>
    private IEnumerator DelayedDestruction(float a_Delay)
    {
        CameraControl.m_DelayedDestructionsInProgress++;
        yield return new WaitForSeconds(a_Delay * 0.5f);
        if(!E3Temp_isWall)
		{
			if (m_DestroyParticleEffect != null)
			{
				Instantiate(m_DestroyParticleEffect, m_Transform.position, Quaternion.identity);
			}
		}
		else
		{
			E3CrappyPoolManager.GetObject((int)E3CrappyPoolManager.EE3PoolObjectTypes.WALL_EXPLODE, m_Transform.position, Quaternion.identity);
		}
        yield return new WaitForSeconds(a_Delay * 0.25f);
        Destroy(m_ThisTowerNode.m_ThisTowerGO);
        CameraControl.m_DelayedDestructionsInProgress--;
        m_ThisTowerNode.Delete();
    }

    /// <summary>
    /// Adds to the current stun unless immune, and turn-based games add one more turn. Starting
    /// from 0, AddStun(2) in turn-based mode gives 3, and OnCooldownChange fires for each of the
    /// two writes.
    /// </summary>
    public void AddStun(float a_Duration)
    {
        if (m_immuneToStun) return;
        CooldownStunnedForTurns += a_Duration;
        if (GameManager.GetInstance().m_GameRules.m_TurnBased)
        {
            CooldownStunnedForTurns++;
        }
	}

    /// <summary>
    /// Replaces the stun instead of adding to it, with the same extra turn in turn-based games:
    /// SetStun(2) gives 3.
    /// </summary>
    public void SetStun(float a_Duration)
    {
        if (m_immuneToStun) return;
        CooldownStunnedForTurns = a_Duration;
        if (GameManager.GetInstance().m_GameRules.m_TurnBased)
        {
            CooldownStunnedForTurns++;
        }
    }

    /// <summary>
    /// Ticks cooldown systems and the stun counter by a_Turns scaled by (1 + m_CooldownModifier);
    /// with modifier 0.5, one turn counts as 1.5. Does nothing while the book is open during the
    /// campaign.
    /// </summary>
    public void ReduceStun(float a_Turns)
    {
	    if (MonoBehaviourSingleton<BookManager>.Instance.IsActive && CampaignQuest.CampaignActive)
	    {
		    return;
	    }
		a_Turns = a_Turns * (1f + m_CooldownModifier);
        if (!isStunned) //cooldowns are no longer reduced when stunned
        {
            // Shield energy advances only when the owner has at least one gem.
            if (m_EnergyShield != null && GameManager.Instance.m_PlayerList[(m_HitPoints.PlayerID - 1)].m_GemCount > 0)
            {
                m_EnergyShield.AddEnergyTime(a_Turns);
            }
            if (m_UnitSpawner != null)
            {
                m_UnitSpawner.AddSpawnTime(a_Turns);

            }
        }

		// Only a positive counter is reduced. Without a stun clock the value can end below zero (1
		// - 1.5 = -0.5), which isStunned treats as not stunned.
		if(CooldownStunnedForTurns > 0) CooldownStunnedForTurns -= a_Turns;
        if (m_MyStunClock != null && CooldownStunnedForTurns <= 0)
        {
            CooldownStunnedForTurns = 0;
            Destroy(m_MyStunClock);
            m_MyStunClock = null;
        }
    }

    /// <summary>
    /// Runs only on the owner's turn, comparing one-based m_Turn with PlayerID. It clears an
    /// expired stun clock, ticks one turn, then releases a saboteur commando if the piece is
    /// infected.
    /// </summary>
    public void CheckStunAndSaboteurs()
    {
        if (m_HitPoints != null && GameManager.GetInstance().m_Turn == m_HitPoints.PlayerID)
        {
            if (m_MyStunClock != null && CooldownStunnedForTurns <= 0)
            {
                CooldownStunnedForTurns = 0;
                Destroy(m_MyStunClock);
                m_MyStunClock = null;
            }
            ReduceStun(1f);

            if (m_isCommandoInfected)
            {
                // The commando spawns half a unit above the piece, owned by the infecting player
                // and without an announcement, and the infection is cleared so this happens once.
                GameObject _object = Instantiate(m_CommandoPrefab, m_Transform.position + Vector3.up * 0.5f, Quaternion.identity) as GameObject;
                _object.GetComponent<Projectile>().m_OwnerID = m_SaboteurInfectionOwnerID;
                _object.GetComponent<Projectile_Commando>().m_shouldSkipAnnounce = true;
                m_isCommandoInfected = false;
            }
        }
    }

    /// <summary>
    /// Casts down through layer 21 for a field under the piece and activates any FieldGlyph it
    /// finds. A ResourceFieldSpawner grants the owner one gem or one gold if this piece can mine
    /// that kind, and marks the piece as mining so NodeDestroyed can take it back.
    /// </summary>
    protected void ResourceCheck()
    {
        RaycastHit hit;
        Ray _Ray = new Ray(m_Transform.position + Vector3.up * 10, Vector3.down);
        if (Physics.SphereCast(_Ray, 0.25f, out hit, 15f, 1 << 21))
        {
            FieldGlyph glyph = hit.transform.GetComponent<FieldGlyph>();
            if (glyph != null)
            {
                glyph.ActivateGlyph(this);
            }
            ResourceFieldSpawner spawner = hit.transform.GetComponent<ResourceFieldSpawner>();
            if (spawner != null)
            {
                if (m_canMineGems && spawner.m_isGemField)
                {
                    // Split screen plays the sound in 2D for the owner; otherwise it plays as a 3D
                    // sound at the piece.
                    if( GameManager.Instance.IsInSplitScreenMode())
                    {
                        E3CrappySoundManager.Play2DSound(E3CrappySoundManager.instance.m_SFX_GotGems, m_HitPoints.PlayerID);
                    }
                    else
                    {
                        E3CrappySoundManager.Play3DSound(E3CrappySoundManager.instance.m_SFX_GotGems, transform);
                    }
                    
                    m_isMiningGems = true;
                    GameManager.GetInstance().m_PlayerList[(m_HitPoints.PlayerID - 1)].AddGems(1);
                    // The icon, log and message appear only in hot-seat games with a human current
                    // player.
                    if (GameManager.GetInstance().m_GameRules.m_GameMode == GameConditions.GameModeType.Local_Hotseat && !GameManager.GetInstance().CurrentPlayer().m_isAIController)
                    {
                        if (m_GemsIconPrefab != null)
                        {
                            m_MyResourceIcon = Instantiate(m_GemsIconPrefab, m_Transform.position + Vector3.up * 2.5f, Quaternion.identity) as GameObject;
                            m_MyResourceIcon.transform.parent = m_Transform;
                        }
                        Debug.LogWarning("Gem resource established for player:" + tag + UnitMovementTurnDemo.isMyTurn(tag));
                        ResourceMessageManager.GotGems();
                        m_TowerNodeFlinger.m_AttachedGUIManager.m_InfoPanel.ShowGemsIcon(true);
                    }
                }
                else if (m_canMineGold && !spawner.m_isGemField)
                {
					if( GameManager.Instance.IsInSplitScreenMode())
					{
						E3CrappySoundManager.Play2DSound(E3CrappySoundManager.instance.m_SFX_GotGold, m_HitPoints.PlayerID);
					}
					else
					{
                        E3CrappySoundManager.Play3DSound(E3CrappySoundManager.instance.m_SFX_GotGold, transform);
					}


                    m_isMiningGold = true;
                    GameManager.GetInstance().m_PlayerList[(m_HitPoints.PlayerID - 1)].AddGold(1);
                    if (GameManager.GetInstance().m_GameRules.m_GameMode == GameConditions.GameModeType.Local_Hotseat && !GameManager.GetInstance().CurrentPlayer().m_isAIController)
                    {
                        if (m_GoldIconPrefab != null)
                        {
                            m_MyResourceIcon = Instantiate(m_GoldIconPrefab, m_Transform.position + Vector3.up * 2.5f, Quaternion.identity) as GameObject;
                            m_MyResourceIcon.transform.parent = m_Transform;
                        }
                        Debug.LogWarning("Gold resource established");
                        ResourceMessageManager.GotGold();
                        m_TowerNodeFlinger.m_AttachedGUIManager.m_InfoPanel.ShowGoldIcon(true);
                    }
                }
                // Recorded for any spawner hit, even when this piece cannot mine that field.
                m_MineTransform = spawner.transform;
            }
        }
    }
    /// <summary>
    /// Checks only the first collider the cast hits. A Glyph there is activated and the matching
    /// receiving flag is set, so NodeDestroyed can deactivate it later.
    /// </summary>
    protected void GlyphCheck()
    {
        RaycastHit hit;
        Ray _Ray = new Ray(m_Transform.position + Vector3.up * 10, Vector3.down);
        if (Physics.SphereCast(_Ray, 0.25f, out hit, 15f, 1 << 21))
        {
            Glyph glyph = hit.transform.GetComponent<Glyph>();
            if (glyph != null)
            {
                Debug.LogWarning("Glyph hit");
                glyph.ActivateGlyph(this);
                if (glyph.m_Glyph == Glyph.GlyphType.Force)
                {
                    m_isReceivingForceGlyph = true;
                }

                if (glyph.m_Glyph == Glyph.GlyphType.Bolstering)
                {
                    m_isReceivingBolsteringGlyph = true;
                }
                if (glyph.m_Glyph == Glyph.GlyphType.Shield)
                {
                    m_isReceivingShieldGlyph = true;
                }
            }
        }
    }

    /// <summary>
    /// Unlike the single-hit casts, this checks every hit, and joins only the first OccupyWaypoint
    /// found.
    /// </summary>
    protected void CaptureObjectiveCheck()
    {
        RaycastHit[] hits;
        Ray _Ray = new Ray(m_Transform.position + Vector3.up * 10, Vector3.down);
        hits = Physics.SphereCastAll(_Ray, 0.25f, 15f, 1 << 21);
        if (hits != null && hits.Length > 0)
        {
            for (int i = 0; i < hits.Length; i++)
            {
                OccupyWaypoint waypoint = hits[i].collider.GetComponent<OccupyWaypoint>();
                if (waypoint != null)
                {
                    waypoint.AddNewOccupant(this);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Tints every collected material that has a _Color property, and every team particle system,
    /// with the TeamColorPicker colour for this race. a_IsTeamColor false applies the colour
    /// without storing it in m_PieceColor. Does nothing when m_SetColours is off.
    /// </summary>
    public void SetColor(int a_NewColor,bool a_IsTeamColor = true)
    {
        if (!m_SetColours)
        {
            return;
        }
        if( a_IsTeamColor)
        {
            m_PieceColor = a_NewColor;
        }
        for (int i = 0; i < m_TeamColorMats.Count; i++)
        {
            if (m_TeamColorMats[i] != null)
            {
                if (m_TeamColorMats[i].HasProperty("_Color"))
                {
                    m_TeamColorMats[i].SetColor("_Color", TeamColorPicker.GetPlayerColor(a_NewColor, m_RaceType));
                }
            }
        }
        for(int i = 0; i < m_TeamParticles.Count; i++)
        {
            if( m_TeamParticles[i] != null)
            {
                m_TeamParticles[i].startColor = TeamColorPicker.GetPlayerColor(a_NewColor, m_RaceType);
            }
        }
    }

    /// <summary>
    /// Remaining stun in modified units: a counter of 3 with modifier 0.5 gives 3 / 1.5 = 2.
    /// </summary>
    public float CooldownRemaining
    {
        get
        {
            return this.CooldownStunnedForTurns / (1f + this.m_CooldownModifier);
        }
    }
    public Spawner UnitSpawner
    {
        get
        {
            return this.m_UnitSpawner;
        }
        set
        {
            this.m_UnitSpawner = value;
        }
    }

    /// <summary>
    /// Walks up the parent chain while nodes are wall segments, hides each segment's renderers, and
    /// combines their meshes into one new GameObject. The combined mesh is built from world
    /// matrices and the new object keeps an identity transform, so it lines up with the hidden
    /// pieces. It uses the material of the last renderer seen.
    /// </summary>
    private void CreateMergedWall()
    {
        if (m_ThisTowerNode.m_ParentNode == null)
        {
            return;
        }
        Material _WallMat = null;
        List<MeshFilter> wallFilters = new List<MeshFilter>();
        for (TowerNode _CurrentNode = m_ThisTowerNode.m_ParentNode; _CurrentNode != null; _CurrentNode = _CurrentNode.m_ParentNode)
        {
            if (!_CurrentNode.m_isWallSegment)
            {
                break;
            }
            if (_CurrentNode.m_ThisTowerGO != null)
            {
                // Includes inactive children; every MeshFilter found is expected to have a
                // Renderer.
                MeshFilter[] _WallParts = _CurrentNode.m_ThisTowerGO.GetComponentsInChildren<MeshFilter>(true);
                wallFilters.AddRange(_WallParts);
                foreach (MeshFilter _WallPiece in _WallParts)
                {
                    _WallPiece.gameObject.GetComponent<Renderer>().enabled = false;
                    _WallMat = _WallPiece.gameObject.GetComponent<Renderer>().sharedMaterial;
                }
            }
        }
        CombineInstance[] combineInstances = new CombineInstance[wallFilters.Count];
        for (int i = 0; i < wallFilters.Count; i++)
        {
            combineInstances[i].mesh = wallFilters[i].sharedMesh;
            combineInstances[i].transform = wallFilters[i].transform.localToWorldMatrix;
        }
        Mesh _NewWallMesh = new Mesh();
        _NewWallMesh.name = this.gameObject.name + "_combinedWall";
        _NewWallMesh.CombineMeshes(combineInstances);
        GameObject _MergedWallToObj = new GameObject();
        _MergedWallToObj.name = _NewWallMesh.name;
        _MergedWallToObj.AddComponent<MeshFilter>().sharedMesh = _NewWallMesh;
        m_MergedWall = _MergedWallToObj.AddComponent<MeshRenderer>();
        if (_WallMat != null)
        {
            m_MergedWall.sharedMaterial = _WallMat;
        }
    }

    /// <summary>
    /// Reverses CreateMergedWall: re-enables every segment renderer up the same wall chain and
    /// destroys the combined object immediately.
    /// </summary>
    private void DestroyMergedWall()
    {
        if (m_ThisTowerNode.m_ParentNode == null)
        {
            return;
        }
        for (TowerNode _CurrentNode = m_ThisTowerNode.m_ParentNode; _CurrentNode != null; _CurrentNode = _CurrentNode.m_ParentNode)
        {
            if (!_CurrentNode.m_isWallSegment)
            {
                break;
            }
            if (_CurrentNode.m_ThisTowerGO != null)
            {
                MeshFilter[] _WallParts = _CurrentNode.m_ThisTowerGO.GetComponentsInChildren<MeshFilter>(true);
                foreach (MeshFilter _WallPiece in _WallParts)
                {
                    _WallPiece.gameObject.GetComponent<Renderer>().enabled = true;
                }
            }
        }
        if (m_MergedWall != null)
        {
            DestroyImmediate(m_MergedWall.gameObject);
        }
        m_MergedWall = null;
    }

    /// <summary>
    /// Paints this tower's collision, then for each linked child builds a chain of wall segments
    /// toward it. It links the segments into the Destroyable and TowerNode graphs and drops them
    /// into place.
    /// </summary>
    private void LinkTowers()
    {
        ApplyCollision();
        for (int towerNum = 0; towerNum < m_LinkedChildrenTowers.Length; towerNum++)
        {
            if (m_LinkedChildrenTowers[towerNum] == null)
            {
                continue;
            }

            Vector3 _NormalizedDifference;
            float _Distance;
            List<Vector3> positions = new List<Vector3>();
            List<DropWallManager> _LinkedWalls = new List<DropWallManager>();
            // Spacing uses the full 3D distance while the direction is flattened. For a distance
            // of 5, segments go at 1.6, 3.2 and 4.8 units, and the loop stops with 0.2 left. The
            // child must be more than 1.6 units away, because the code after the loop reads the
            // last segment.
            _Distance = Vector3.Distance(transform.position, m_LinkedChildrenTowers[towerNum].transform.position);
            _NormalizedDifference = m_LinkedChildrenTowers[towerNum].transform.position - transform.position;
            _NormalizedDifference.y = 0f;
            _NormalizedDifference = _NormalizedDifference.normalized * c_WallLength;
            Vector3 _Pos = transform.position + _NormalizedDifference * c_WallMod;
            while (_Distance > c_WallLength)
            {
                positions.Add(_Pos);
                _Pos = _Pos + _NormalizedDifference;
                _Distance -= c_WallLength;
            }
            for (int k = 0; k < positions.Count; k++)
            {
				positions[k] = new Vector3(positions[k].x, MonoBehaviourSingleton<EnvironmentManager>.Instance.GetHeightPosition(positions[k].x,positions[k].z, true), positions[k].z);
                _LinkedWalls.Add(E3CrappyPoolManager.GetWall(m_RaceType, positions[k], Quaternion.LookRotation(_NormalizedDifference)).GetComponent<DropWallManager>());
                // Only the first segment becomes a next node of this tower; later ones hang off
                // the previous segment.
                if (k == 0)
                {
                    m_NextNodes.Add((Destroyable)_LinkedWalls[0]);
                }
                // The first four segments pass this tower's collision points to CheckCollision;
                // later ones pass null.
                if (k > 3)
                {
                    _LinkedWalls[k].m_Wall.m_CollisionMapPoints = MonoBehaviourSingleton<EnvironmentManager>.Instance.CheckCollision(positions[k].x, positions[k].z, new Vector2(1.4f, .4f), _LinkedWalls[k].transform.rotation.eulerAngles.y + 90f, null);
                }
                else
                {
                    _LinkedWalls[k].m_Wall.m_CollisionMapPoints = MonoBehaviourSingleton<EnvironmentManager>.Instance.CheckCollision(positions[k].x, positions[k].z, new Vector2(1.4f, .4f), _LinkedWalls[k].transform.rotation.eulerAngles.y + 90f, m_CollisionMapPoints);
                }
                // Each new segment points back to the one before as m_Prev and as parent node, and
                // the one before gets it as a next node.
                if (_LinkedWalls.Count > 1)
                {
                    _LinkedWalls[_LinkedWalls.Count - 1].m_Prev = _LinkedWalls[_LinkedWalls.Count - 2];
                    _LinkedWalls[_LinkedWalls.Count - 1].m_Wall.m_ThisTowerNode.m_ParentNode = _LinkedWalls[_LinkedWalls.Count - 2].m_Wall.m_ThisTowerNode;
                    _LinkedWalls[_LinkedWalls.Count - 2].m_NextNodes.Add((Destroyable)_LinkedWalls[_LinkedWalls.Count - 1]);
                }
                _LinkedWalls[_LinkedWalls.Count - 1].m_Wall.PaintCollisionMap();
                // BeginFall receives the next segment's position, or the first segment's position
                // for the last one.
                _LinkedWalls[k].BeginFall(positions[k], m_PieceColor, m_RaceType, k + 1 < positions.Count ? positions[k + 1] : positions[0], m_HitPoints.PlayerID);
            }
            // The child is appended after the last segment. SetParentNode links it to this tower's
            // node, then its parent node is overwritten with the last segment's node, so the
            // parent chain runs child, segments, this tower.
            _LinkedWalls[_LinkedWalls.Count - 1].m_NextNodes.Add((Destroyable)m_LinkedChildrenTowers[towerNum]);
            m_LinkedChildrenTowers[towerNum].m_Prev = (_LinkedWalls[_LinkedWalls.Count - 1]);
            m_LinkedChildrenTowers[towerNum].m_ThisTowerNode.SetParentNode(m_ThisTowerNode);
            m_LinkedChildrenTowers[towerNum].m_ThisTowerNode.m_ParentNode = _LinkedWalls[_LinkedWalls.Count - 1].m_Wall.m_ThisTowerNode;
        }
    }

    /// <summary>
    /// Builds the same segment chain toward a_Position as LinkTowers and destroys it at once. With
    /// a_DestroyThisTower, this tower is placed after the last segment and destruction starts from
    /// the first segment; otherwise only the last segment is destroyed. a_Position must be more
    /// than one wall length away.
    /// </summary>
    public void SetupForDestruction(Vector3 a_Position, bool a_DestroyThisTower)
    {
        Vector3 _NormalizedDifference;
        float _Distance;
        List<Vector3> positions = new List<Vector3>();
        List<DropWallManager> _LinkedWalls = new List<DropWallManager>();
        _Distance = Vector3.Distance(transform.position, a_Position);
        _NormalizedDifference = a_Position - transform.position;
        _NormalizedDifference.y = 0f;
        _NormalizedDifference = _NormalizedDifference.normalized * c_WallLength;
        Vector3 _Pos = transform.position + _NormalizedDifference * c_WallMod;
        while (_Distance > c_WallLength)
        {
            positions.Add(_Pos);
            _Pos = _Pos + _NormalizedDifference;
            _Distance -= c_WallLength;
        }
        for (int k = 0; k < positions.Count; k++)
        {
			positions[k] = new Vector3(positions[k].x, MonoBehaviourSingleton<EnvironmentManager>.Instance.GetHeightPosition(positions[k].x,positions[k].z, true), positions[k].z);
            _LinkedWalls.Add(E3CrappyPoolManager.GetWall(m_RaceType, positions[k], Quaternion.LookRotation(_NormalizedDifference)).GetComponent<DropWallManager>());
            if (k == 0)
            {
                m_NextNodes.Add((Destroyable)_LinkedWalls[0]);
            }
            if (k > 3)
            {
                _LinkedWalls[k].m_Wall.m_CollisionMapPoints = MonoBehaviourSingleton<EnvironmentManager>.Instance.CheckCollision(positions[k].x, positions[k].z, new Vector2(1.4f, .4f), _LinkedWalls[k].transform.rotation.eulerAngles.y + 90f, null);
            }
            else
            {
                _LinkedWalls[k].m_Wall.m_CollisionMapPoints = MonoBehaviourSingleton<EnvironmentManager>.Instance.CheckCollision(positions[k].x, positions[k].z, new Vector2(1.4f, .4f), _LinkedWalls[k].transform.rotation.eulerAngles.y + 90f, m_CollisionMapPoints);
            }
            if (_LinkedWalls.Count > 1)
            {
                _LinkedWalls[_LinkedWalls.Count - 1].m_Prev = _LinkedWalls[_LinkedWalls.Count - 2];
                _LinkedWalls[_LinkedWalls.Count - 1].m_Wall.m_ThisTowerNode.m_ParentNode = _LinkedWalls[_LinkedWalls.Count - 2].m_Wall.m_ThisTowerNode;
                _LinkedWalls[_LinkedWalls.Count - 2].m_NextNodes.Add((Destroyable)_LinkedWalls[_LinkedWalls.Count - 1]);
            }
            _LinkedWalls[_LinkedWalls.Count - 1].m_Wall.PaintCollisionMap();
            _LinkedWalls[k].BeginFall(positions[k], m_PieceColor, m_RaceType, k + 1 < positions.Count ? positions[k + 1] : positions[0], m_HitPoints.PlayerID);
        }
        if (a_DestroyThisTower)
        {
            _LinkedWalls[_LinkedWalls.Count - 1].m_NextNodes.Add((Destroyable)this);
            _LinkedWalls[0].DestroySelf(null);
        }
        else
        {
            _LinkedWalls[_LinkedWalls.Count - 1].DestroySelf(null);
        }
    }

    public void RefreshEffect(TowerEffects a_Type)
    {
        for (int i = 0; i < m_Effects.Count; i++)
        {
            if (m_Effects[i].m_EffectType == a_Type)
            {
                m_Effects[i].RefreshEffect();
            }
        }
    }

    public bool HasEffect(TowerEffects a_Type)
    {

        for (int i = 0; i < m_Effects.Count; i++)
        {
            if (m_Effects[i].m_EffectType == a_Type)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// When an effect of the same type is already stored, that one is refreshed and the new
    /// instance is dropped.
    /// </summary>
    public void AddEffect(TowerEffect a_Effect)
    {
        for (int i = 0; i < m_Effects.Count; i++)
        {
            if (m_Effects[i].m_EffectType == a_Effect.m_EffectType)
            {
                m_Effects[i].RefreshEffect();
                return;
            }
        }
        m_Effects.Add(a_Effect);
    }

    /// <summary>
    /// Removes the first stored effect of the same type, which may be a different instance from
    /// a_Effect.
    /// </summary>
    public void RemoveEffect(TowerEffect a_Effect)
    {
        for (int i = 0; i < m_Effects.Count; i++)
        {
            if (m_Effects[i].m_EffectType == a_Effect.m_EffectType)
            {
                m_Effects.RemoveAt(i);
                return;
            }
        }
    }

    public void RemoveBuff(BuffType a_Type)
    {
        for (int i = 0; i < m_Buffs.Count; i++)
        {
            if (m_Buffs[i].BuffType == a_Type)
            {
                m_Buffs.RemoveAt(i);
                return;
            }
        }
    }

    public void WaitForPrePlacement()
    {
        MonoBehaviourSingleton<EnvironmentManager>.Instance.FireOnInitialisedOrNow(delegate ()
        {
            SetupPrePlacement();
        });
    }

    public bool HasBuffType(BuffType a_Type)
    {
        for (int i = 0; i < m_Buffs.Count; i++)
        {
            if (m_Buffs[i].BuffType == a_Type)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Turns a scene-placed piece into a live one. Units only take the player and a tracked ID,
    /// then initialise. Other pieces compute their footprint from m_xLength by m_zLength and
    /// rotation. Owned towers take the player's colour and screen, link walls and set up shields,
    /// while neutral ones only paint collision. Clearing m_IsPreplaced lets Update run.
    /// </summary>
    private void SetupPrePlacement()
    {
        // Unity's overloaded null test skips the work if the object was destroyed before the
        // environment was ready.
        if (this != null)
        {
            UnitAI _Unit = GetComponent<UnitAI>();
            if (_Unit != null)
            {
                _Unit.m_PlayerID = m_PlayerToAssignTo;
                m_HitPoints.PlayerID = m_PlayerToAssignTo;
                m_TowerID = GameManager.Instance.GetTrackedID(true);
                _Unit.Initialize(true);
                m_IsPreplaced = false;
                return;
			}	
			m_CollisionMapPoints = MonoBehaviourSingleton<EnvironmentManager>.Instance.CheckCollision(transform.position.x, transform.position.z, new Vector2(m_xLength, m_zLength) , transform.rotation.eulerAngles.y, null, true);

			if(m_CollisionMapPoints == null || m_CollisionMapPoints.Count == 0)
			{
				Debug.LogError("No Collsion Found for Tower : " + gameObject.name);
			}
            if (!m_IsNeutral)
            {
                // m_PlayerToAssignTo is one-based; a value past the player count is logged, but
                // the index below is still read.
                if (m_PlayerToAssignTo > GameManager.Instance.m_PlayerList.Count)
                {
                    Debug.LogError("Pre-set Tower doesn't belong to any existing player? Make sure you have all players/teams set up.");
                }
                m_HitPoints.PlayerID = m_PlayerToAssignTo;
                m_PieceColor = GameManager.Instance.m_PlayerList[m_PlayerToAssignTo - 1].m_PlayerColor;
                SetColor(m_PieceColor, false);
                if (m_TowerNodeFlinger != null)
                {
                    m_TowerNodeFlinger.m_ScreenID = GameManager.GetInstance().m_PlayerList[(m_HitPoints.PlayerID - 1)].m_ScreenID;
                    m_TowerNodeFlinger.ResetCameras();
                }
                // LinkTowers paints this tower's collision itself, so only the neutral branch
                // calls PaintCollisionMap.
                LinkTowers();
                if (m_EnergyShield != null)
                {
                    m_EnergyShield.SetupForCampaign();
                }
            }
            else
            {
                PaintCollisionMap();
            }
            // Offline games that are not loading a save register the tower under a fresh tracked
            // ID.
            if (!GameManager.Instance.IsOnlineGame && !SaveLoadManager.m_LoadingGame)
            {
                GameManager.GetInstance().RegisterNewTower(this, GameManager.Instance.GetTrackedID(true));
            }

            if (m_HitPoints != null && !m_HitPoints.m_NoHealthPlate)
            {
                m_HitPoints.AddNamePlates();
                m_HitPoints.RefreshNamePlates();
            }

            if (m_TowerNodeFlinger != null && m_TowerNodeFlinger.m_FlingerAnimator != null)
            {
                m_TowerNodeFlinger.m_FlingerAnimator.StartIdling();
            }
            m_IsPreplaced = false;
        }
    }
    private void ApplyCollision(){
        
        PaintCollisionMap();
    }

    private int _Score = 0;
    /// <summary>
    /// Scores 10 for a flinger with something to fling, otherwise 5, plus 5 per linked tower
    /// counted by GetLinkedTowers; a flinger with two linked towers scores 20.
    /// </summary>
    public int GetAIScore()
    {
        _Score = 0;
        if (m_TowerNodeFlinger != null && m_TowerNodeFlinger.m_ThingsToFling.Length > 0)
        {
            _Score += 10;
        }
        else
        {
            _Score += 5;
        }
        _Score += GetLinkedTowers() * 5;
        return _Score;
    }

    /// <summary>
    /// Checks the grid path from this tower's cell to the target's cell, passing this tower's own
    /// collision cells along.
    /// </summary>
    public bool CheckProjectilePath(Vector3 a_Point)
    {
        return PathingManager.m_Instance.CheckCollisionBetweenPoints(EnvironmentHelper.ConvertWorldPointToMatrix(transform.position), EnvironmentHelper.ConvertWorldPointToMatrix(a_Point), m_CollisionMapPoints);
    }

    public void MarkTowerForDestruction(Vector3 a_Pos)
    {
        m_MarkedDestructionPoint = a_Pos;
    }

    //======= SERIALIZATION HELPER =========
    public void SerializeTower(UnitySerializer a_US)
    {
        // Field order is the format, and a reader must match it: x, z, yaw, current HP, raw stun
        // counter, child count then each child's tower ID, tower ID, player ID, tech type, a
        // flinger flag and, with a flinger, its AI shot count and active flags. The y position is
        // not written.
        a_US.Serialize(transform.position.x);
        a_US.Serialize(transform.position.z);
        a_US.Serialize(transform.rotation.eulerAngles.y);

        a_US.Serialize(m_HitPoints.m_CurrentHP);
        // The raw counter is written, not the modifier-scaled CooldownRemaining.
        a_US.Serialize(m_CooldownStunnedForTurns);

        a_US.Serialize((int)(m_ThisTowerNode.m_ChildNodes.Count));
        for (int i = 0; i < m_ThisTowerNode.m_ChildNodes.Count; i++)
        {
            a_US.Serialize((string)(m_ThisTowerNode.m_ChildNodes[i].m_ThisTowerBuilding.m_TowerID));
        }

        a_US.Serialize(this.m_TowerID);
        a_US.Serialize(this.m_HitPoints.PlayerID);
        a_US.Serialize((int)(this.m_eTechType));

        a_US.Serialize(m_TowerNodeFlinger != null);
        if (m_TowerNodeFlinger != null)
        {
            a_US.Serialize(m_TowerNodeFlinger.m_AIShots.Count);
            for (int i = 0; i < m_TowerNodeFlinger.m_AIShots.Count; ++i)
            {
                a_US.Serialize(m_TowerNodeFlinger.m_AIShots[i].Active);
            }
        }
    }
}
