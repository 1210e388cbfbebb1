/*
 * Tracks a unit's or tower's hit points, applies damage and healing, and drives its health
 * displays. ApplyDamage and ApplyHeal change m_CurrentHP at once, then start the UpdateHealthBar
 * coroutine, which moves the displayed HP and shield energy onto the bars and name plates each
 * frame. Death is decided in that coroutine from the displayed HP: a trait roll may undo the hit,
 * score may go to the attacker, a ragdoll is spawned from the force stored by ApplyExplosiveForce
 * or ApplyPunchForce, and the object is destroyed. Name plates are created in Start for local
 * players and refreshed through the same list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Hitpoints : MonoBehaviour
{
    /// <summary>
    /// One damage pip per object at most every 12 seconds, measured against m_LastAlert.
    /// </summary>
    private const float ALERT_INTERVAL = 12.0f; // in seconds

    #region Variables
    /// <summary>
    /// Not taken from the inspector; Awake sets it from m_MaximumHP or m_StartHP.
    /// </summary>
    [NonSerialized]
    public float m_CurrentHP;
    /// <summary>
    /// HP value the bars currently show; UpdateHealthBar moves it toward m_CurrentHP, and death is
    /// checked on this value rather than on m_CurrentHP.
    /// </summary>
    protected float			m_DisplayedHP;
    /// <summary>
    /// Last shield energy pushed to the bars; UpdateHealthBar keeps looping while it differs from
    /// the shield's current energy.
    /// </summary>
    protected int           m_DisplayedEnergy;

    public float			m_MaximumHP = 1.0f;
    public GameObject		m_OnDamageEffectPrefab;
    public GameObject		m_HealthBarPrefab;
    public GameObject		m_NamePlatesPrefab;

    /// <summary>
    /// When set, its first child's x scale shows the displayed HP fraction.
    /// </summary>
    protected Transform     m_MyHealthBar;
    protected Transform     m_Transform;

    public AAShield         m_Shield;

    /// <summary>
    /// Player IDs start at 1; PlayerID - 1 indexes screens and the player list, and -1 means no
    /// owner, which skips the damage pip and the trait check.
    /// </summary>
    [SerializeField] private int m_PlayerID = -1;
    // current player rules ensure that player ids are consecutive (starting at 1) and unique so we only need the index and not the ID. 
    // There is a lot of code base that relies on player IDs so we have to keep it.
    public int              m_LastAttackerID = -1;

    [SerializeField]
    private int             m_PointValue = 10;

    /// <summary>
    /// Null until AddNamePlates builds it; UpdateNamePlates and ActivateHealthPlate iterate it
    /// without a null check, so they need AddNamePlates to have run first.
    /// </summary>
    protected List<TowerInfoPlate2D> m_NamePlates;
    public bool             m_isGroundUnit     = false;
    public bool             m_isAirUnit        = false;
    public bool             m_IsNeutral        = false;
    public bool             m_NoHealthPlate    = false;
    public bool             m_Invulnerable     = false;

    /// <summary>
    /// Starts at 0, so the first pip can only appear once Time.time exceeds ALERT_INTERVAL.
    /// </summary>
    private float m_LastAlert;

    //For Voice
    public bool m_BeingShotDown;

    /// <summary>
    /// Zero means start at m_MaximumHP; any other value overrides it in Awake.
    /// </summary>
    public float m_StartHP;
	#endregion

	public event Action<bool> OnMadnessEffect;

    public event Action OnDeathEvent;

    /// <summary>
    /// Invoked whenever the player ID changes.
    /// </summary>
    public Action OnPlayerIDChanged;

	/// <summary>
	/// For example 3 of 4 HP gives 0.75.
	/// </summary>
	public float HPPercentage 
    { 
        get { return m_CurrentHP / m_MaximumHP; }
	}

	#region Damage Types and Damage
    private DamageType m_LastDamageType;
	
	public DamageType LastDamageType
	{
		get { return m_LastDamageType; }
	}
	#endregion

    public int PointValue
    {
        get { return m_PointValue; }
    }

    public int PlayerID
    {
        get { return m_PlayerID; }
        // Fires OnPlayerIDChanged on every set, even when the value is the same.
        set 
        { 
            m_PlayerID = value;

            if (OnPlayerIDChanged != null)
            {
                OnPlayerIDChanged();
            }
        }
    }

    private void Awake()
    {
        m_Transform = transform;

        // Both values start equal, so the first UpdateHealthBar has nothing to animate until HP
        // changes.
        m_DisplayedHP = m_CurrentHP = m_MaximumHP;

        if (m_StartHP != 0)
        {
            m_CurrentHP = m_StartHP;
            m_DisplayedHP = m_StartHP;
        }
    }

	/// <summary>
	/// Plates get the shield's total energy to size their health blocks, then the coroutine pushes
	/// current HP and shield energy.
	/// </summary>
	public void UpdateNamePlates()
	{
        int shieldEnergy = 0;

		for (int i = 0; i < m_NamePlates.Count; i++)
		{
            shieldEnergy = (m_Shield == null)? 0 : m_Shield.m_TotalShieldEnergy;
			m_NamePlates[i].AdjustHealthBlocks(shieldEnergy);
		}

        StartCoroutine(UpdateHealthBar());
    }

    /// <summary>
    /// Pushes current HP and shield energy once, without the coroutine and without any death check.
    /// </summary>
    public void RefreshNamePlates()
    {
        if (m_NamePlates != null)
        {
            for (int i = 0; i < m_NamePlates.Count; i++)
            {
                m_NamePlates[i].UpdateHealthBars(m_CurrentHP, (m_Shield != null)? m_Shield.m_ShieldEnergy : 0);
            }
        }
    }

    /// <summary>
    /// This is used to update the name plat for the barracks to reflect towers that may have
    /// been added or destroyed.
    /// </summary>
    public void NotifyBarracksOfUnitCountChange()
    {
        if (m_NamePlates != null)
        {
            for (int i = 0; i < m_NamePlates.Count; i++)
            {
                m_NamePlates[i].BarracksUnitTowerCountChanged();
            }
        }
    }

	/// <summary>
	/// Plates are skipped entirely for objects flagged m_NoHealthPlate.
	/// </summary>
	protected void Start()
    {
        if (!m_NoHealthPlate)
        {
            AddNamePlates();
        }

        // Replaces any inspector value with this object's own AAShield, or null if there is none.
        m_Shield = gameObject.GetComponent<AAShield>();
    }

    /// <summary>
    /// Applies damage to this object
    /// </summary>
    /// <returns>Whether we have 0 or less health left</returns>
	public bool ApplyDamage(int a_AttackerID, float a_Damage = 1.0f, DamageType a_DamageType = DamageType.Generic)
	{
        // Invulnerable hits return before the attacker and damage type are recorded.
        if (m_Invulnerable)
        {
            return false;
        }
        m_LastDamageType = a_DamageType;
        m_LastAttackerID = a_AttackerID;

        float damage = a_Damage;

        // MODIFIER: Tower stoneskin
        TowerNode_Building tnb = gameObject.GetComponent<TowerNode_Building>();
        // Shield glyph lowers each hit by 0.5, never below zero: 1.0 becomes 0.5 and 0.3 becomes
        // 0.
        if (tnb != null && tnb.m_isReceivingShieldGlyph)
        {
            damage -= 0.5f;
            if (damage < 0f)
            {
                damage = 0.0f;
            }
        }

        m_CurrentHP -= damage;
        // Keeps HP in [0, max], so a negative damage value heals only up to the maximum.
        m_CurrentHP = Mathf.Clamp(m_CurrentHP, 0, m_MaximumHP);

        if (m_OnDamageEffectPrefab != null)
        {
            GameObject.Instantiate(m_OnDamageEffectPrefab, m_Transform.position, Quaternion.identity);
        }

        //This is too slow too run every frame even with the lower update rate. (15hz) and it already plays a sound. Only spam an alert once per alert interval
        //    so as to not destroy the framreate.
        if (!m_isGroundUnit && !m_isAirUnit && m_PlayerID - 1 >= 0 &&
            ScreenManager.m_Instance.m_Screens.Count > (m_PlayerID - 1) &&
            m_LastAlert + ALERT_INTERVAL < Time.time)
        {
            // Reached only for objects that are neither ground nor air units, with an owner whose
            // screen index exists, e.g. player 2 needs at least two screens.
            m_LastAlert = Time.time;
            ScreenManager.m_Instance.m_Screens[m_PlayerID - 1].m_GUIScreen.m_PipManager.GenerateNewPip(transform, PipType.DAMAGE, m_PlayerID - 1, ScreenManager.m_Instance.m_Screens.Count);
        }

        // Each hit starts another coroutine, so several may run at once; each stops when display
        // and value match.
        StartCoroutine(UpdateHealthBar());

        // Reports the clamped HP, so a lethal hit returns true even if a trait survival later
        // restores HP.
        return m_CurrentHP <= 0;
	}

    /// <summary>
    /// Rolls survival only outside campaigns and online games, for owned objects with a UnitAI
    /// whose commander has the Resilliant_Units trait at level 1 or more.
    /// </summary>
    public bool CheckTraitSurvival()
    {
        if (!CampaignQuest.CampaignActive && !GameManager.Instance.IsOnlineGame && m_PlayerID > 0 && gameObject.GetComponent<UnitAI>() != null && GameManager.Instance.m_PlayerList[m_PlayerID - 1].m_Commander != null)
        {
            TraitData _TraitData = GameManager.Instance.m_PlayerList[m_PlayerID - 1].m_Commander.TraitList.GetTrait(TraitID.Resilliant_Units);
            if (_TraitData != null && _TraitData.Level > 0)
            {
                // Range covers 0 to 101, so the roll passes about 2.5 times in 101.
                if (UnityEngine.Random.Range(0.0f, 101.0f) <= 2.5f)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Only forwards the flag to OnMadnessEffect subscribers; it does not change HP.
    /// </summary>
    public void ApplyMadness(bool a_Apply)
    {
        if (OnMadnessEffect != null)
        {
            OnMadnessEffect(a_Apply);
        }
    }

	/// <summary>
	/// Heals at once and clamps to the maximum; the bar child is first scaled from the old
	/// displayed HP, and at full HP it is destroyed and the reference cleared, so later updates
	/// skip it.
	/// </summary>
	public void ApplyHeal(float a_HealAmount = 1.0f)
	{
        m_CurrentHP += a_HealAmount;
        m_CurrentHP = Mathf.Clamp(m_CurrentHP, 0, m_MaximumHP);

        if (m_MyHealthBar != null)
        {
            Vector3 _Scale = m_MyHealthBar.GetChild(0).localScale;
            m_MyHealthBar.GetChild(0).localScale = new Vector3(m_DisplayedHP / m_MaximumHP, _Scale.y, _Scale.z);
            if (m_CurrentHP == m_MaximumHP)
            {
                Destroy(m_MyHealthBar.GetChild(0).gameObject);
                m_MyHealthBar = null;
            }
        }

        StartCoroutine(UpdateHealthBar());
    }

    public void ResyncHPBars()
    {
        StartCoroutine(UpdateHealthBar());
    }

    /// <summary>
    /// Runs at most once per frame until the displayed HP equals m_CurrentHP and the shield energy
    /// matches.
    /// </summary>
    System.Collections.IEnumerator UpdateHealthBar()
    {
        while (m_DisplayedHP != m_CurrentHP || (m_Shield != null && m_DisplayedEnergy != m_Shield.m_ShieldEnergy))
        {
            float _PreviousHP = m_DisplayedHP;
            // With t = 1.0 Lerp returns m_CurrentHP, so the display catches up on the first pass.
            m_DisplayedHP = Mathf.Lerp(m_DisplayedHP, m_CurrentHP, 1.0f); //Play with this value for different HP bar curves
            m_DisplayedHP = Mathf.Clamp(m_DisplayedHP, 0, m_MaximumHP);

            //Shield energy
            if (m_Shield != null)
            {
                m_DisplayedEnergy = m_Shield.m_ShieldEnergy;
            }

            if (m_MyHealthBar != null)
            {
                Vector3 _Scale = m_MyHealthBar.GetChild(0).localScale;
                m_MyHealthBar.GetChild(0).localScale = new Vector3(m_DisplayedHP / m_MaximumHP, _Scale.y, _Scale.z);
            }

            if (m_NamePlates != null)
            {
                for (int i = 0; i < m_NamePlates.Count; i++)
                {
                    m_NamePlates[i].UpdateHealthBars(m_CurrentHP, (m_Shield != null) ? m_Shield.m_ShieldEnergy : 0);
                }
            }

            // Displayed HP is used here, so death is decided after the display has caught up; a
            // trait survival restores the HP from before the lethal hit.
            if (m_DisplayedHP <= 0 && CheckTraitSurvival())
            {
                // For example 3 HP shown, a hit of 5 clamps current to 0; survival sets it back to
                // 3, and the next pass shows 3 again because the loop keeps running.
                m_CurrentHP = _PreviousHP;
            }
            else if (m_DisplayedHP <= 0)
            {
                // if the game mode is score limit, award points to the attacker
                if ((GameManager.Instance.m_GameRules.VictoryCondition == GameConditions.VictoryConditionType.ScoreLimit) && 
                    m_LastAttackerID != m_PlayerID - 1 &&
                    GameManager.Instance.m_CurrentState != GameManager.GameState.Ended)
                {
                    // Stays 0 for objects without a TowerNode_Building, so they give no points.
                    int _Score = 0;
                    TowerNode_Building tnb = gameObject.GetComponent<TowerNode_Building>();
                    if (tnb != null)
                    {
                        _Score = tnb.GetTotalLinkedScore();
                    }

                    // The attacker ID is used directly as a player-list index here, and -1 (no
                    // attacker recorded) skips the award.
                    if (m_LastAttackerID >= 0)
                    {
                        ScreenManager.m_Instance.NewScoreInfoPlate(transform.position, GameManager.Instance.m_PlayerList[m_LastAttackerID].m_ScreenID, _Score);
                        GameManager.Instance.m_PlayerList[m_LastAttackerID].AddPoints(_Score);
                    }

                }

                // Explosive force wins over punch force; when neither is set, no ragdoll is
                // spawned and the meshes stay visible.
                if (m_Ragdoll != null)
                {
                    if (m_ExplosiveForce > 0)
                    {
                        if (m_InstantGib)
                        {
                            InstantGib();
                        }
                        else
                        {
                            ThrowRagdoll();
                        }
                        //For the alternate ragdoll we remove skinned meshrenderers so that the model vanishes and wouldnt collide with the dead unit
                        SkinnedMeshRenderer[] _SMRs = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
                        foreach (SkinnedMeshRenderer smr in _SMRs)
                        {
                            smr.enabled = false;
                        }
                    }
                    else if (m_PunchingForce.sqrMagnitude > 0)
                    {
                        if (m_InstantGib)
                        {
                            InstantGib();
                        }
                        else
                        {
                            PunchRagdoll();
                        }
                        //For the alternate ragdoll we remove skinned meshrenderers so that the model vanishes and wouldnt collide with the dead unit
                        SkinnedMeshRenderer[] _SMRs = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
                        foreach (SkinnedMeshRenderer smr in _SMRs)
                        {
                            smr.enabled = false;
                        }
                    }
                }

				// Online skirmish keeps the object alive unless it is neutral rocks.
				if (GameManager.Instance.m_GameRules.m_GameMode != GameConditions.GameModeType.Online_Skirmish || (GetComponent<TowerNode_Building>() != null && GetComponent<TowerNode_Building>().m_eTechType == TowerType.eNeutral_Rocks))
				{
                    DestroyTower();
				}

                // Ends the coroutine after death handling even when online skirmish keeps the
                // object alive with 0 HP.
                yield break;
            }

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Needs m_NamePlates to exist, i.e. AddNamePlates must have run.
    /// </summary>
    public void ActivateHealthPlate(bool a_Enable) 
    {
        for(int i = 0; i < m_NamePlates.Count; i++)
        {
            m_NamePlates[i].gameObject.SetActive(a_Enable);
        }
    }

    public void DestroyTowerNow()
    {
        DestroyTower();
    }

    [ContextMenu("Blow This Up")]
    public void ForceDestroy()
    {
        DestroyTower();
    }

	/// <summary>
	/// Towers are removed through their tower node; anything else destroys this GameObject, which
	/// triggers OnDestroy.
	/// </summary>
	protected void DestroyTower()
	{
        TowerNode_Building _TNB = gameObject.GetComponent<TowerNode_Building>();

        if (_TNB != null)
        {
            _TNB.m_ThisTowerNode.DestroyThisNode();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Fires on any destruction of this component, not only when HP reaches 0, then stops the
    /// running display coroutines.
    /// </summary>
    void OnDestroy()
    {
        if (OnDeathEvent != null)
        {
            OnDeathEvent();
        }

        StopAllCoroutines();
    }

    /// <summary>
    /// A second call with plates already present only refreshes them; an empty list is rebuilt.
    /// </summary>
    public void AddNamePlates()
    {
        if (m_NamePlates != null && m_NamePlates.Count > 0)
        {
            UpdateNamePlates();
            return;
        }

        // Ground units get plates only if they have a DragonAnimator.
        if (!m_isGroundUnit || GetComponent<DragonAnimator>() != null)
        {
            m_NamePlates = new List<TowerInfoPlate2D>();

            for (int i = 0; i < GameManager.Instance.m_PlayerList.Count; i++)
            {
                if (GameManager.Instance.m_PlayerList[i] == null)
                {
                    Debug.LogError("[" + name + "] GameManager.Instance.m_PlayerList[" + i + "] is null! Players in this list should never be null!", gameObject);
                    continue;
                }

                if (GameManager.Instance.m_PlayerList[i].m_IsLocalPlayer)
                {
                    TowerNode_Building _TNB = GetComponent<TowerNode_Building>();
                    if (_TNB != null)
                    {
                        m_NamePlates.Add(ScreenManager.m_Instance.NewNamePlate(_TNB, GameManager.Instance.m_PlayerList[i].m_ScreenID));
                    }

                    // Outside local split screen only the first local player gets a plate; in
                    // split screen each local player's screen gets one.
                    if (GameManager.Instance.m_GameRules.m_GameMode != GameConditions.GameModeType.Local_Splitscreen)
                    {
                        break;
                    }
                }
            }
        }
    }

    //Ragdoll toggle functions
    public void ApplyExplosiveForce(Vector3 a_Position, float a_Radius, float a_Force = 0f, bool a_InstantGib = false)
    {
        m_ExplosiveLocation = a_Position;
        m_ExplosiveForce = a_Force;
        m_InstantGib = a_InstantGib;
    }

    public void ApplyPunchForce(Vector3 a_Punch)
    {
        m_PunchingForce = a_Punch;
    }

    /// <summary>
    /// Ragdoll prefab; null means death spawns nothing.
    /// </summary>
    public RagdollUnit m_Ragdoll;
    public bool        m_InstantGib = false;
    public bool        m_WasElectrocuted = false;
    private Vector3     m_ExplosiveLocation;
    private float       m_ExplosiveForce;
    private Vector3     m_PunchingForce;

    public void ForceRagdoll()
    {
        ThrowRagdoll();
    }

    /// <summary>
    /// Spawns a copy at this pose, carries over the electrocuted flag and owner, then throws it.
    /// ForceRagdoll also comes here, so m_Ragdoll must be set.
    /// </summary>
    protected void ThrowRagdoll()
    {
        RagdollUnit _Temp = ((GameObject)GameObject.Instantiate(m_Ragdoll.gameObject, transform.position, transform.rotation)).GetComponent<RagdollUnit>();
        if (m_WasElectrocuted)
        {
            _Temp.SetAsElectrocuted();
        }
        _Temp.PlayerID = m_PlayerID;
        _Temp.Throw(m_ExplosiveLocation, m_ExplosiveForce);
    }

    protected void PunchRagdoll()
    {
        RagdollUnit _Temp = ((GameObject)GameObject.Instantiate(m_Ragdoll.gameObject, transform.position, transform.rotation)).GetComponent<RagdollUnit>();
        if (m_WasElectrocuted)
        {
            _Temp.SetAsElectrocuted();
        }
        _Temp.PlayerID = m_PlayerID;
        _Temp.Punch(m_PunchingForce);
    }

    /// <summary>
    /// Uses the stored explosive location and force even when reached from the punch branch, where
    /// that force is 0.
    /// </summary>
    protected void InstantGib()
    {
        RagdollUnit _Temp = ((GameObject)GameObject.Instantiate(m_Ragdoll.gameObject, transform.position, transform.rotation)).GetComponent<RagdollUnit>();
        if (m_WasElectrocuted)
        {
            _Temp.SetAsElectrocuted();
        }
        _Temp.PlayerID = m_PlayerID;
        _Temp.DoGibs(m_ExplosiveLocation, m_ExplosiveForce);
    }
}
