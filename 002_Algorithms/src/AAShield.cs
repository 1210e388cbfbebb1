/*
 * Runs a shield tower that knocks down enemy projectiles and flyers inside a bubble whose radius
 * grows and shrinks with stored energy. Start binds the tower's TowerNode_Building, registers the
 * shield with its Hitpoints and launches ShieldCheck, which polls every frame in online skirmish
 * and every 0.05 s otherwise. In online skirmish, only shot or tower IDs queued through
 * MarkProjectileForShootDown are hit, and energy is spent when the ID is queued. In other modes,
 * any enemy inside the current radius is hit and energy is spent through the TakeShieldDamage
 * callback. AddEnergyTime restores energy one point at a time, and Update eases the live radius
 * toward the target radius.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AAShield : ReactiveTowerBehaviour
{
	/// <summary>
	/// Recharge threshold used by AddEnergyTime in turn-based games, in place of RECHARGE_SECONDS.
	/// </summary>
	public const float TURNS_TO_CHARGE = 3f;
	
	/// <summary>
	/// Time in seconds it takes to regenerate an energy point
	/// </summary>
	public float RECHARGE_SECONDS = 15f;
	
	protected Transform m_Transform;
	
	public int m_TotalShieldEnergy = 5;
	public int m_ShieldEnergy;
	
	public float m_ShieldRadius = 10f;
	public float m_MinShieldRadius = 8f;
	/// <summary>
	/// Live radius used for hit tests; only Update and the zero-energy paths change it.
	/// </summary>
	private float m_CurrentShieldRadius;
	/// <summary>
	/// Radius the bubble eases toward; recomputed whenever energy changes.
	/// </summary>
	protected float m_TargetShieldRadius;
	
	public GameObject m_ZapEffectPrefab;
	public GameObject m_ShieldHitEffectPrefab;
	
	public TowerNode_Building m_MyTowerNode_Building;
	
	/// <summary>
	/// Scales the recharge threshold, so 0.5 halves the wait for each point.
	/// </summary>
	private float m_RechargeMod = 1;
	// Campaign
	protected float m_ShieldRadiusPerEnergy = 0.5f;
	protected float m_BaseShieldRadius = 8f;

	/// <summary>
	/// Online skirmish queue of shot IDs or tower IDs waiting to be hit; an ID that matches nothing
	/// stays queued.
	/// </summary>
	private List<string> m_PendingProjectilesToShoot = new List<string>();
	// The time waited since shield recharged
	public float m_TimeRecharged;
	
	public ShieldBubbleEffect m_BubbleEffect;
	
	private Projectile _CurProj;
	
	private FlyerBehaviour _CurFlyer;
	
	/// <summary>
	/// Spends one energy point at once, not on impact, so the later hit uses AdjustShieldBubble
	/// instead of TakeShieldDamage.
	/// </summary>
	public void MarkProjectileForShootDown(string a_ProjectileID)
	{
		Debug.LogError("Shoot Down Request With Projectile ID Of " + a_ProjectileID);
		m_PendingProjectilesToShoot.Add(a_ProjectileID);
		DecreaseShieldEnergy();
	}
	
	public void FireAtFlyer(FlyerBehaviour a_Flyer)
	{
		Vector3 zapPosition = a_Flyer.transform.position;
		// The callback only refreshes radius and visuals; energy was already spent when the ID was
		// queued.
		m_BubbleEffect.HitShield(zapPosition, new System.Action(AdjustShieldBubble));
		// The owner's PlayerID minus one is passed as the attacker index.
		a_Flyer.TN_Building.TakeHit(m_MyTowerNode_Building.m_HitPoints.PlayerID - 1, 1.0f, DamageType.ELECTRIC);	
	}
	
	public void FireAtProjectile(Projectile a_Projectile)
	{
		Vector3 zapPosition = a_Projectile.transform.position;
		m_BubbleEffect.HitShield(zapPosition, new System.Action(AdjustShieldBubble));
		a_Projectile.m_BeingShotDown = true;
		a_Projectile.OnDestroyedByEnemy();
		a_Projectile.EndProjectileNow(false);
	}
	
	IEnumerator ShieldCheck()
	{
		do
		{
			if (GameManager.Instance.m_GameRules.m_GameMode == GameConditions.GameModeType.Online_Skirmish)
			{
				yield return null;
				
				// At most one queued ID is resolved per frame, because the loop breaks after a
				// removal; that also keeps RemoveAt from shifting later indices mid-loop.
				for (int ii = 0; ii < m_PendingProjectilesToShoot.Count; ii++)
				{
					bool _ProjectileExists = false;
					for (int jj = 0; jj < GameManager.Instance.m_Projectiles.Count; jj++)
					{
						_CurProj = GameManager.Instance.m_Projectiles[jj];
						if (_CurProj != null && _CurProj.m_ShotID == m_PendingProjectilesToShoot[ii]
							&& !_CurProj.m_bSpawnChildInstantly)
						{
							// A matched projectile is hit when it is inside the live or minimum
							// radius, or when it is on its final path point and not pending
							// completion; otherwise the ID stays queued for the next frame.
							if (Vector3.Distance(_CurProj.transform.position, transform.position) <= m_CurrentShieldRadius
								|| Vector3.Distance(_CurProj.transform.position, transform.position) <= m_MinShieldRadius
								|| (!_CurProj.m_PendingCompletion && _CurProj.m_CurrentPathPoint == _CurProj.m_FlightPath.Count - 1))
							{
								FireAtProjectile(_CurProj);
								_ProjectileExists = true;
							}
							break;
						}
					}
					
					for (int jj = 0; jj < GameManager.Instance.m_FlyingList.Count; jj++)
					{
						_CurFlyer = GameManager.Instance.m_FlyingList[jj];
					
						if (_CurFlyer == null || _CurFlyer.TN_Building == null)
						{
							continue;
						}
					
						if (_CurFlyer.GetComponent<TowerNode_Building>().m_TowerID == m_PendingProjectilesToShoot[ii])
						{
							FireAtFlyer(_CurFlyer);
							_ProjectileExists = true;
							break;
						}
					}
					if (_ProjectileExists)
					{
						m_PendingProjectilesToShoot.RemoveAt(ii);
						break;
					}
				}
			}
			else
			{
				yield return new WaitForSeconds(.05f);
				// With zero or negative energy the shield ignores everything until recharged.
				if (m_ShieldEnergy > 0)
				{
					for (int i = 0; i < GameManager.Instance.m_Projectiles.Count; i++)
					{
						_CurProj = GameManager.Instance.m_Projectiles[i];

						// Skips already-targeted shots, the shield owner's own shots, and shots
						// that spawn their child instantly.
						if (_CurProj == null || _CurProj.m_BeingShotDown || m_MyTowerNode_Building == null || _CurProj.m_OwnerID == m_MyTowerNode_Building.m_HitPoints.PlayerID || _CurProj.m_bSpawnChildInstantly)
						{
							continue;
						}

						if (Vector3.Distance(_CurProj.transform.position, transform.position) <= m_CurrentShieldRadius)
						{
							// Flagged at once so later polls skip this shot before the bubble
							// callback fires.
							_CurProj.m_BeingShotDown = true;
							Vector3 zapPosition = _CurProj.transform.position;
							m_BubbleEffect.HitShield(zapPosition, new System.Action(TakeShieldDamage));
							m_MyTowerNode_Building.m_HitPoints.ResyncHPBars();
							if (GameManager.Instance.m_GameRules.m_GameMode != GameConditions.GameModeType.Online_Skirmish
								&& _CurProj.m_BuilderEffect != null)
							{
								_CurProj.m_FailedThrow = true;
								if (_CurProj.m_BuilderEffect.m_DropWalls != null && _CurProj.m_BuilderEffect.m_DropWalls.Count > 0)
								{
									// Destroys the drop wall at the projectile's current path
									// point, or the last wall when that index is past the end of
									// the list.
									if (_CurProj.m_BuilderEffect.m_DropWalls.Count > _CurProj.m_CurrentPathPoint)
										_CurProj.m_BuilderEffect.m_DropWalls[_CurProj.m_CurrentPathPoint].DestroySelf(null);
									else
										_CurProj.m_BuilderEffect.m_DropWalls[_CurProj.m_BuilderEffect.m_DropWalls.Count - 1].DestroySelf(null);
								}
							}
							_CurProj.m_HitByBallistaOrShieldLocally = true;
							_CurProj.OnDestroyedByEnemy();
							// Each hit stuns the shield tower for the real-time or turn-based
							// cooldown, whichever applies to the current rules.
							if (!GameManager.GetInstance().m_GameRules.m_TurnBased)
							{
								if (m_RealTime_Cooldown > 0f)
								{
									m_MyTowerNode_Building.AddStun(m_RealTime_Cooldown);
								}
							}
							else
							{
								if (m_TurnBased_Cooldown > 0f)
								{
									m_MyTowerNode_Building.AddStun(m_TurnBased_Cooldown);
								}
							}
							// Only one projectile is handled per poll; the next one waits 0.05 s.
							break;
						}
					}
					
					
					/* BEGIN Dragon stuff */
					for (int i = 0; i < GameManager.Instance.m_FlyingList.Count; i++)
					{
						_CurFlyer = GameManager.Instance.m_FlyingList[i];
					
						if (_CurFlyer == null || _CurFlyer.TN_Building == null)
						{
							continue;
						}
					
						// Missing Hitpoints or TowerNode references are rebuilt before use,
						// because the checks below dereference both.
						if (_CurFlyer.TN_Building.m_HitPoints == null)
						{
							Debug.LogError("ERROR, Hitpoints of Dragon is null!", _CurFlyer.gameObject);
							_CurFlyer.TN_Building.m_HitPoints = _CurFlyer.TN_Building.GetComponent<Hitpoints>();
						}
					
						if (_CurFlyer.TN_Building.m_ThisTowerNode == null)
						{
							Debug.LogError("ERROR, TowerNode is null!", _CurFlyer.gameObject);
							_CurFlyer.TN_Building.SetupTowerNode();
						}
						if (_CurFlyer.TN_Building.m_HitPoints.m_BeingShotDown || _CurFlyer.TN_Building.m_ThisTowerNode.m_isBeingDestroyed
							|| _CurFlyer.TN_Building.m_HitPoints.PlayerID == m_MyTowerNode_Building.m_HitPoints.PlayerID) {
							continue;
						}
					
						if (Vector3.Distance(_CurFlyer.transform.position, transform.position) <= m_CurrentShieldRadius)
						{
							Vector3 zapPosition = GameManager.Instance.m_FlyingList[i].transform.position;
							m_BubbleEffect.HitShield(zapPosition, new System.Action(TakeShieldDamage));
							m_MyTowerNode_Building.m_HitPoints.ResyncHPBars();
							
							// Flyers take m_AttackDamage, and energy drops through
							// TakeShieldDamage when the bubble hit resolves.
							_CurFlyer.TN_Building.m_HitPoints.ApplyDamage(m_MyTowerNode_Building.m_HitPoints.PlayerID - 1, m_AttackDamage, DamageType.ELECTRIC);

							if (!GameManager.GetInstance().m_GameRules.m_TurnBased)
							{
								if (m_RealTime_Cooldown > 0f)
								{
									m_MyTowerNode_Building.AddStun(m_RealTime_Cooldown);
								}
							}
							else
							{
								if (m_TurnBased_Cooldown > 0f)
								{
									m_MyTowerNode_Building.AddStun(m_TurnBased_Cooldown);
								}
							}
							break;
						}
					}
					/* END Dragon stuff */
				}
			}
		}
		while (enabled);
	}
	/// <summary>
	/// Starts the shield check and sets the target shield radius from the current energy
	/// </summary>
	protected virtual void Start()
	{
		m_BubbleEffect.Initialize(m_CurrentShieldRadius);
		// Must be assigned before ShieldCheck starts, because the coroutine dereferences it.
		m_MyTowerNode_Building = gameObject.GetComponent<TowerNode_Building>();
		m_Transform = transform;
		StartCoroutine(ShieldCheck());
		m_MyTowerNode_Building.m_HitPoints.m_Shield = this;
		m_MyTowerNode_Building.m_HitPoints.ResyncHPBars();
		
		m_BubbleEffect.SetEnergyLevel(m_ShieldEnergy, m_TotalShieldEnergy);
		
		// With the defaults (min 8, max 10, 5 total) and 3 energy: 8 + 2 × 3/5 = 9.2.
		m_TargetShieldRadius = m_MinShieldRadius + (m_ShieldRadius - m_MinShieldRadius) * ((float)m_ShieldEnergy / (float)m_TotalShieldEnergy);
		
		// check to see if the player has the trait
		if (!CampaignQuest.CampaignActive)
		{
		    SetupTraitMods();
		} else {
		  // In campaign the regen modifier replaces trait mods; SetupForCampaign applies the same
		  // multiplier again for non-player-1 owners.
		  m_RechargeMod *= MonoBehaviourSingleton<CampaignQuest>.Instance.m_ShiledRegenMod;  
		}
	}
	
	public virtual void SetupForCampaign()
	{
		if (GetComponent<Hitpoints>().PlayerID != 1 && MonoBehaviourSingleton<CampaignQuest>.Instance != null)
			m_RechargeMod *= MonoBehaviourSingleton<CampaignQuest>.Instance.m_ShiledRegenMod;
	}
	private void OnGemsChangedCampaign(int a_GemCount)
	{
		
	}
	
	public void SetupTraitMods()
	{
		// PlayerID is one-based, so PlayerID - 1 indexes m_PlayerList.
		if(!CampaignQuest.CampaignActive && GameManager.Instance.m_PlayerList.Count > 0 && m_MyTowerNode_Building != null && GameManager.Instance.m_PlayerList[m_MyTowerNode_Building.m_HitPoints.PlayerID - 1].m_Commander != null)
		{
		    TraitData _StormConduit = GameManager.Instance.m_PlayerList[m_MyTowerNode_Building.m_HitPoints.PlayerID - 1].m_Commander.TraitList.GetTrait(TraitID.Lightning_Rods);
		    if(_StormConduit != null && _StormConduit.Level > 0)
		    {
		        // Cuts the recharge time by the trait increment percent per level; with a 10
		        // percent increment at level 2, 15 becomes 15 - 15 × 0.1 × 2 = 12.
		        RECHARGE_SECONDS -= RECHARGE_SECONDS * (CommanderInfoHelper.GetTraitIncrement(TraitID.Lightning_Rods)/100.0f)*_StormConduit.Level;   
		    }    
			
		    _StormConduit = GameManager.Instance.m_PlayerList[m_MyTowerNode_Building.m_HitPoints.PlayerID - 1].m_Commander.TraitList.GetTrait(TraitID.Storm_Conduit);
		    if(_StormConduit != null && _StormConduit.Level > 0)
		    {
		        // Storm_Conduit sets the stored energy to 3.
		        m_ShieldEnergy = 3;
		    }      
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(transform.position, m_ShieldRadius);
	}

	/// <summary>
	/// Called every frame to add time to the shield meter (recharge)
	/// </summary>
	public void AddEnergyTime(float m_EnergyTime) {
		// Time accumulates only while below full energy.
		if (m_ShieldEnergy < m_TotalShieldEnergy) {
			
			m_TimeRecharged += m_EnergyTime;
			
			float coolDownAmount = 0.0f;
			if (GameManager.Instance.m_GameRules.m_TurnBased)
			{
				coolDownAmount = TURNS_TO_CHARGE;
			}
			else
			{
				coolDownAmount = RECHARGE_SECONDS;
			}
			
			// To regain a charge, we want to have counted up the seconds to the full amount
			if(m_TimeRecharged >= coolDownAmount*m_RechargeMod) {
				// increment energy, but no higher than the limit
				m_ShieldEnergy = Mathf.Clamp(m_ShieldEnergy + 1, -2, m_TotalShieldEnergy);
				// if it's still active, it needs to be updated
				if(m_ShieldEnergy > 0)
				{
					m_MyTowerNode_Building.m_HitPoints.ResyncHPBars();
			
					m_BubbleEffect.SetEnergyLevel(m_ShieldEnergy, m_TotalShieldEnergy);
			
					m_TargetShieldRadius = m_MinShieldRadius + (m_ShieldRadius - m_MinShieldRadius) * ((float)m_ShieldEnergy / (float)m_TotalShieldEnergy);
				}
				m_TimeRecharged = 0;
			}
		}
	}

	protected void OnDestroy()
	{
		// Unsubscribes from the gems event only for owners with PlayerID of 2 or higher in a
		// campaign with a live player list.
		if(GetComponent<Hitpoints>().PlayerID != 1 && MonoBehaviourSingleton<CampaignQuest>.Instance != null
			&& GameManager.GetInstance() != null && GameManager.GetInstance().m_PlayerList != null
			&& GameManager.Instance.m_PlayerList.Count > 0 && GetComponent<Hitpoints>().PlayerID - 1 > 0)
		{
			Player player2 = GameManager.GetInstance().m_PlayerList[GetComponent<Hitpoints>().PlayerID - 1];
			if (player2 != null) {
				player2.m_GemsChangedEvent -= OnGemsChangedCampaign;
			}
		}
		StopCoroutine("ShieldCheck");
	}
	
	private void DecreaseShieldEnergy()
	{
		m_ShieldEnergy = Mathf.Clamp(m_ShieldEnergy - 1, -2, m_TotalShieldEnergy);
		m_MyTowerNode_Building.m_HitPoints.ResyncHPBars();
	}
	
	private void AdjustShieldBubble()
	{
		// Energy is unchanged here; only the target radius and bubble visuals are recalculated.
		if (m_ShieldEnergy <= 0)
		{
			m_TargetShieldRadius = 0;
			if (!m_BubbleEffect.m_HumanShield)
			{
				// A human shield keeps its live radius and shrinks smoothly in Update; other
				// shields drop to zero at once.
				m_CurrentShieldRadius = 0;
			}
		}
		else if (CampaignQuest.CampaignActive && GetComponent<Hitpoints>().PlayerID != 1)
		{
			// Campaign enemies use a linear size: 8 + 0.5 × 3 = 9.5 at 3 energy.
			m_TargetShieldRadius = m_BaseShieldRadius + m_ShieldRadiusPerEnergy * m_ShieldEnergy;
		}
		else
		{
			m_TargetShieldRadius = m_MinShieldRadius + (m_ShieldRadius - m_MinShieldRadius) * ((float)m_ShieldEnergy / (float)m_TotalShieldEnergy);
		}
		m_BubbleEffect.SetEnergyLevel(m_ShieldEnergy, m_TotalShieldEnergy);
	}

	public virtual void TakeShieldDamage()
	{
		// Floors at 0, unlike the -2 floor on the online request path.
		m_ShieldEnergy = Mathf.Clamp(m_ShieldEnergy - 1, 0, m_TotalShieldEnergy);
		
		if (m_ShieldEnergy == 0)
		{
			m_TargetShieldRadius = 0;
			if (!m_BubbleEffect.m_HumanShield)
			{
				m_CurrentShieldRadius = 0;
			}
		}
		else if (CampaignQuest.CampaignActive && GetComponent<Hitpoints>().PlayerID != 1)
		{
			m_TargetShieldRadius = m_BaseShieldRadius + m_ShieldRadiusPerEnergy * m_ShieldEnergy;
		}
		else
		{
			m_TargetShieldRadius = m_MinShieldRadius + (m_ShieldRadius - m_MinShieldRadius) * ((float)m_ShieldEnergy / (float)m_TotalShieldEnergy);
		}
		m_BubbleEffect.SetEnergyLevel(m_ShieldEnergy, m_TotalShieldEnergy);
		
		m_MyTowerNode_Building.m_HitPoints.ResyncHPBars();
	}
	
	public void Update() {
		// If the shield radius doesn't match what it should be, move it there
		if(m_CurrentShieldRadius != m_TargetShieldRadius) {
			// Speed is 20 units/s while more than 1 unit away and 2 units/s for the last unit; for
			// example, 10 → 8 moves fast until 9, then slowly.
			float distToTarget = m_CurrentShieldRadius - m_TargetShieldRadius;
			if(m_CurrentShieldRadius > m_TargetShieldRadius) // Shrinking
			{
				m_CurrentShieldRadius = Mathf.Clamp(m_CurrentShieldRadius + ((Mathf.Abs(distToTarget) > 1.0f) ? -20.0f : -2.0f)*Time.deltaTime, m_TargetShieldRadius, m_ShieldRadius);
			}
			else // Expanding
			{
				m_CurrentShieldRadius = Mathf.Clamp(m_CurrentShieldRadius + ((Mathf.Abs(distToTarget) > 1.0f) ? 20.0f : 2.0f)*Time.deltaTime, 0f, m_TargetShieldRadius);
			}
			
			// The bubble is resized every frame the radius moves.
			m_BubbleEffect.Initialize(m_CurrentShieldRadius);
		}
	}
}
