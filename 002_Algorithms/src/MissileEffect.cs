/*
 * Drives a unit that is launched as a projectile and lands as a tower. After a successful flight
 * it registers as a tower and starts a collision loop that polls every 0.2 s while the phase is
 * TRAVELLING. Each check may pick up a nearby cow (offline only), which moves the phase to PICKUP;
 * Update returns the phase to TRAVELLING once the pickup animation ends. The first valid Hitpoints
 * found becomes m_Target and moves the phase to DETONATING. DamageTarget then applies splash
 * damage, either locally or through NetworkManager in online skirmish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissileEffect : Projectile_Base
{
	public int m_MovementPoints;
	public float m_MovementSpeed;
	public float m_DamageIncrement;
	public float m_DestructRadius;
	public bool m_IgnoreFriendly;
	public bool m_IgnoreCreator;
	
	public Transform m_MouthTransform;
	public Hitpoints m_OwnHitpoints;
	public Hitpoints m_Target;
	
	public GameObject m_ShootEffect;
	public GameObject m_ExplosionPrefab;
	
	public float m_Altitude;
	
	public MissilePhase m_CurrentPhase;
	
	public UnitAnimator m_MissileAnimator;
	
	private FlyerBehaviour m_FlyingBehaviour;
	private Transform m_PickupTransform;
	public bool m_IsWyvern;
	
	public bool m_RequiresMovementPoints = true;
	
	private UnitAI m_PickedUpCow;
	
	public Transform m_PickupLocator;
	public Transform m_HeadLocator;
	
	public bool m_PickupCow = true;
	
    /// <summary>
    /// base.Start runs first. A TowerNode_Building on this object and a set m_MyProjectile are
    /// required to tint the unit to its owner.
    /// </summary>
    protected override void Start() 
    {
		base.Start();
		// Set the color to the color of the attacker
		TowerNode_Building tb =  gameObject.GetComponent<TowerNode_Building>();
		tb.SetColor(m_MyProjectile.m_OwnerID, true);

		m_FlyingBehaviour = GetComponent<FlyerBehaviour>();
    }
	
	/// <summary>
	/// Enters the travelling state directly, without a completed flight. m_Transform is cached here
	/// because CollisionCheck reads it.
	/// </summary>
	public void MimickLanding(Vector3 a_LookAtTarget)
	{
		m_Transform = transform;
		
		transform.LookAt(a_LookAtTarget);
		m_OwnHitpoints.PlayerID = 2;
		m_CurrentPhase = MissilePhase.TRAVELLING;
		StartCoroutine(DelayedCollisionCheck());
		
		if (m_FlyingBehaviour == null)
		{
			m_FlyingBehaviour = GetComponent<FlyerBehaviour>();
		}
		
		m_FlyingBehaviour.Activate();
	}
	
	protected override void HandleProjectileFinishedFlight(Vector3 a_PathPoint, bool a_Successful, float a_Rotation, string a_RegisteredID)
	{
		if (a_Successful)
		{
			// registered the tower as build
			TowerNode_Building towerNode_Building = gameObject.GetComponent<TowerNode_Building>();
			towerNode_Building.m_HitPoints.PlayerID = m_MyProjectile.m_OwnerID;
			// Keeps the object alive as a tower instead of recycling it. Failed flights do nothing
			// in this override.
			m_RecycleOnCompletion = false;
			GameManager.Instance.RegisterNewTower(towerNode_Building, a_RegisteredID);
			m_CurrentPhase = MissilePhase.TRAVELLING;
			StartCoroutine(DelayedCollisionCheck());
		}
	}
	
	protected void GoMad()
	{
		Debug.LogError("Dragon goes mad..... raaaaa....");
	}
	
	private void Update()
	{
		#region State Machine
		// Is the projectile already in the process of flying to its destination?
		if (m_CurrentPhase == MissilePhase.TRAVELLING && (m_MovementPoints > 0 || !m_RequiresMovementPoints))
		{
			if (m_MissileAnimator.m_State != UnitAnimator.UnitAnimtions.Carried)
			{
				m_MissileAnimator.BeginWalk();
			}
		}
		else if (m_CurrentPhase == MissilePhase.PICKUP && m_MissileAnimator.m_State != UnitAnimator.UnitAnimtions.PickUp)
		{
			// The coroutine waits 0.2 s before its first check, so setting the phase on the next
			// line still keeps its loop running.
			StartCoroutine(DelayedCollisionCheck());
			m_CurrentPhase = MissilePhase.TRAVELLING;
		} 
		#endregion
	}
	
	/// <summary>
	/// Snaps the unit to m_PickupLocator and puts both the unit and the cow into the carry pose
	/// before the flight path is rebuilt; m_PickedUpCow must already be set.
	/// </summary>
	public void ResetFlightPathAtLocatorPosition()
	{
		Debug.LogError("Pickup Finished");
		transform.position = m_PickupLocator.position;
		
		m_PickedUpCow.m_Animator.ForceCarry();
		m_MissileAnimator.ForceCarry();
		m_FlyingBehaviour.ResetFlightPath();
		StartCoroutine(DelayedCollisionCheck());
		m_CurrentPhase = MissilePhase.TRAVELLING;
	}
	
	/// <summary>
	/// Because this is a do-while loop, at least one check runs after 0.2 s even if the phase has
	/// already changed. The loop stops once the component is disabled or the phase leaves
	/// TRAVELLING.
	/// </summary>
	private IEnumerator DelayedCollisionCheck()
	{
		do
		{
			yield return new WaitForSeconds(0.2f);
			CollisionCheck();
		} while(enabled && m_CurrentPhase == MissilePhase.TRAVELLING);
	}
	
	private void PickupCow(UnitAI a_Cow)
	{
		m_FlyingBehaviour.StopMovement();
		transform.position = a_Cow.transform.position;
		m_PickedUpCow = a_Cow;
		a_Cow.PickupUnit(transform, m_IsWyvern);
		m_MissileAnimator.BeginPickup();
		m_PickupTransform = a_Cow.transform;
		
		// Nothing in this class sets this back to true, so a missile picks up at most one cow on
		// this path.
		m_PickupCow = false;
	}
	
	protected void CollisionCheck()
	{
		RaycastHit _Hit;
		// Casts straight down up to 50 units against the given layer mask. Without a ground hit,
		// only the forward sphere cast at the end runs.
		if (Physics.Raycast(m_Transform.position, Vector3.down, out _Hit, 50f, 32768))
		{
			// The splash sphere is centred 1.2 units ahead of the ground point under the unit.
			Collider[] _Collider = Physics.OverlapSphere(_Hit.point + m_Transform.forward * 1.2f, m_SplashRadius, 131072);
			
			List<Point> _ModifiedPoints = EnvironmentManager.Instance.CheckCollision((base.transform.position+base.transform.forward*2f).x, (base.transform.position+base.transform.forward*3f).z, new Vector2(m_DestructRadius, m_DestructRadius), 0f, null, false);
			
			if (_Collider.Length > 0 || _ModifiedPoints == null)
			{
				foreach(Collider _Col in _Collider)
				{
					if (m_PickedUpCow != null && _Col.transform == m_PickedUpCow.transform)
					{
						continue;
					}
					
					UnitAI _UnitAI = _Col.GetComponent<UnitAI>();
					
					// Is it a cow and we want to pick it up? 
					if (m_PickupCow && _UnitAI != null && _UnitAI is CowAI && !_UnitAI.m_PickedUp)
					{
						// Only pickup cows within 3 units distance to the missile column
						if (!GameManager.Instance.IsOnlineGame)
						{
							// Compares only x and z, so height differences are ignored.
							if (Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(_UnitAI.transform.position.x, 0, _UnitAI.transform.position.z)) <= 3f)
							{
								m_CurrentPhase = MissilePhase.PICKUP;
								_UnitAI.m_PickedUp = true;
								PickupCow(_UnitAI);
								// m_OwnerID is 1-based, so it is shifted by one to index
								// m_PlayerList.
								if (GameManager.Instance.m_PlayerList[m_MyProjectile.m_OwnerID - 1].m_IsLocalPlayer)
								{
									GameAchievements.CatchCowWithDragon();
								}
							}
						}
						continue;
					}
					else if (_UnitAI != null)
					{
						continue;
					}
					
					Hitpoints _Hitpoints = _Col.GetComponent<Hitpoints>();
					
					if (_Hitpoints != null)
					{
						if (m_IgnoreCreator && _Hitpoints == m_MyProjectile.m_Creator.m_HitPoints)
						{
							continue;
						}
						
						if ((m_IgnoreFriendly && _Hitpoints.PlayerID == m_OwnHitpoints.PlayerID) || _Hitpoints.gameObject == gameObject)
						{
							continue;
						}
						
						// Hit the potential target in splash radius
						m_Target = _Hitpoints;
						m_FlyingBehaviour.StopMovement();
						OnTargetReached();
						if (GameManager.Instance.m_GameRules.m_GameMode == GameConditions.GameModeType.Online_Skirmish)
						{
							if (GameManager.Instance.m_PlayerList[m_MyProjectile.m_OwnerID - 1].m_IsLocalPlayer)
							{
								NetworkManager.DestroyTowerFromClient(m_MyProjectile.m_ShotID);
							}
						}
		 				return;
					}
				}
			}
		}
		
		// Reached when no target was taken. A hit within 0.5 units ahead on the given mask
		// destroys the unit at once.
		if(Physics.SphereCast(new Ray(m_Transform.position, m_Transform.forward), 0.5f, 0.5f, 65536))
        {
           	Destroy(gameObject);
            return;
        }
	}
	
	public void OnTargetReached()
	{
		// Leaving TRAVELLING ends the collision loop.
		m_CurrentPhase = MissilePhase.DETONATING;
		
		if (m_PickedUpCow != null)
		{
			m_PickedUpCow.ThrowUnit();
			m_MissileAnimator.BeginThrow();
		}
		else
		{
			m_MissileAnimator.BeginAttack();
		}
		// Since the target has been reached, deactivate this hitpoint's healthplate
		m_OwnHitpoints.ActivateHealthPlate(false);
	}
	
	public void Electrocute()
	{
		// NOT_ARMED stops both the collision loop and the walk branch in Update.
		m_CurrentPhase = MissilePhase.NOT_ARMED;
		m_FlyingBehaviour.StopMovement();
		m_MissileAnimator.BeginElectrocute();
		m_OwnHitpoints.m_WasElectrocuted = true;
		UnitMatSwapper _MatSwapper = GetComponent<UnitMatSwapper>();
		if (_MatSwapper != null)
		{
			_MatSwapper.ChangeToElectrocuted();
		}
		m_OwnHitpoints.m_WasElectrocuted = true;
	}
	
	public void DestroySelf()
	{
		Destroy(gameObject);
	}
	
	public void DamageTarget()
	{
		// impact target with explosion
		if (m_Target != null)
		{
			// If a cow is being carried, double the damage on impact
			if (m_PickedUpCow != null)
			{
				// m_Damage itself is doubled, not a local copy.
				m_Damage *= 2f;
			}
			
			Collider[] _Colliders = Physics.OverlapSphere(m_Target.transform.position, m_SplashRadius, 131072);
			
			foreach(Collider _Collider in _Colliders)
			{
				Hitpoints _Hitpoints = _Collider.GetComponent<Hitpoints>();
				
				if (_Hitpoints != null && _Hitpoints.gameObject != gameObject)
				{
					if (GameManager.Instance.m_GameRules.m_GameMode == GameConditions.GameModeType.Online_Skirmish)
					{
						if (GameManager.Instance.m_PlayerList[m_MyProjectile.m_OwnerID - 1].m_IsLocalPlayer)
						{
							if (_Hitpoints.GetComponent<RockFlag>())
							{
								NetworkManager.DamageRock(_Hitpoints.transform.position, m_Damage);
							}
							else
							{
								// Non-rock targets must have a TowerNode_Building. Both player IDs
								// are converted from 1-based to 0-based.
								NetworkManager.DamageEntity(m_MyProjectile.m_OwnerID - 1, _Hitpoints.PlayerID - 1, _Hitpoints.GetComponent<TowerNode_Building>().m_TowerID, m_Damage);
							}
						}
					}
					else
					{
						// A PlayerID of -1 passes through as -1; any other ID is lowered by one,
						// so 2 becomes 1.
						_Hitpoints.ApplyDamage(m_OwnHitpoints.PlayerID == -1 ? -1 : m_OwnHitpoints.PlayerID -1, m_Damage, DamageType.EXPLOSIVE);
					}
				}
			}
			
			// Explosion
			GameObject _Explosion = Instantiate(m_ExplosionPrefab, m_Target.transform.position, Quaternion.identity) as GameObject;
			// Fire!
			if (m_ShootEffect != null)
			{
				GameObject _FireEffect = Instantiate(m_ShootEffect, m_HeadLocator.position, Quaternion.identity) as GameObject;
				Rigidbody _Rigidbody = _FireEffect.GetComponent<Rigidbody>();
				
				if (_Rigidbody != null)
				{
					// Add speed to it
					_Rigidbody.velocity = (m_Target.transform.position - _FireEffect.transform.position) * 30;
				}
				
				GameObject.Destroy(_FireEffect, 3);
			}
		}
	}
}
