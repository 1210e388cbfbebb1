/*
 * Drives an automatic ground-defence turret that, every 0.75 s, picks the nearest enemy UnitAI
 * between m_MinRange and m_ShieldRadius and fires at it through the tower's flinger. Start sets
 * the shot deviation, starts ShieldCheck and a one-off outline cleanup, and layers the shoot
 * animation on the pitch transform. ShieldCheck sets m_TargetProjectile, and Update turns the yaw
 * toward it. After a shot, a 6 s idle timer lets Update swing the yaw back to the tower's forward
 * direction during its last 3 s.
 */
using UnityEngine;
using System.Collections;

public class APScorpio : ReactiveTowerBehaviour
{
	protected Transform m_Transform;
	
	public float m_ShieldRadius = 8.0f;
	public float m_MinRange = 2.0f;
	public float m_ShotDeviation;
	
	public GameObject m_ZapEffectPrefab;
	public GameObject m_ShieldHitEffectPrefab;
	
	public Animation m_ShootAnimation;
	public Transform m_TurretYaw;
	public Transform m_TurretPitch;
	
	public ParticleSystem m_FireEffect;
	
	public string m_ShootAnimationName;
	public string m_IdleAnimation;
	private bool m_JustFired = false;
	
	private float m_IdleResetTimer = 0.0f;
	
	/// <summary>
	/// Static, so every instance shares one lookup of the ProjectilesParent object.
	/// </summary>
	protected static Transform m_ProjectilesParent = null;
	
	protected bool m_projectileSearchDone = false;

	protected Transform m_TargetProjectile;

	protected TowerNode_Building m_MyTowerNode_Building;
	
	private UnitAI m_CurrentTarget = null;
	
	private Point m_TowerPoint;
	
	/// <summary>
	/// Initialize variables and start the time-based operation that checks for projectiles in the area
	/// </summary>
	protected void Start()
	{
		m_Transform = transform;
		m_MyTowerNode_Building = gameObject.GetComponent<TowerNode_Building>();
		m_MyTowerNode_Building.m_TowerNodeFlinger.ShotDeviationMod = m_ShotDeviation;
		if(CampaignQuest.CampaignActive && MonoBehaviourSingleton<CampaignQuest>.Instance is TutorialHelpers)
		{
			// Tutorial campaigns remove shot deviation entirely.
			m_MyTowerNode_Building.m_TowerNodeFlinger.ShotDeviationMod = 0.0f;
		}
		
		StartCoroutine(ShieldCheck());
		
		if(m_ProjectilesParent == null)
		{
			m_ProjectilesParent = GameObject.Find("ProjectilesParent").transform;
		}
		
		StartCoroutine(DelayedOutlineFixHack());
		
		if (CampaignQuest.CampaignActive)
		{
			m_RealTime_Cooldown *= MonoBehaviourSingleton<CampaignQuest>.Instance.m_AutoGroundDefenseCooldownMod;
		}
		
		// Set up shoot animation
		m_ShootAnimation[m_ShootAnimationName].AddMixingTransform(m_TurretPitch);
		// A high layer lets the shoot animation override idle on the pitch transform it is mixed
		// onto.
		m_ShootAnimation[m_ShootAnimationName].layer = 10;
		
		m_TowerPoint = EnvironmentHelper.ConvertWorldPointToMatrix(transform.position);
	}
	IEnumerator DelayedOutlineFixHack()
	{
		// Waits two frames before searching OutlineParent and removing its first child whose name
		// starts with "Turret".
		yield return null;
		yield return null;
		
		foreach(Transform child in m_Transform)
		{
			if(child.name == "OutlineParent")
			{
				foreach(Transform tChild in child)
				{
					if(tChild.name.StartsWith("Turret"))
					{
						Destroy(tChild.gameObject);
						break;
					}
				}
				break;
			}
		}
	}
	
	protected void OnDestroy()
	{
		StopCoroutine("ShieldCheck");
	}
	
	IEnumerator ShieldCheck()
	{
		do
		{
			yield return new WaitForSeconds(.75f);
			
			// In online games, only the owning local client aims and fires.
			if (GameManager.Instance.IsOnlineGame && !GameManager.Instance.m_PlayerList[m_MyTowerNode_Building.m_HitPoints.PlayerID - 1].m_IsLocalPlayer)
			{
				continue;
			}
			
			// Fires when not stunned and either in real time or, in turn-based play, on the
			// owner's turn.
			if (!m_MyTowerNode_Building.isStunned && !GameManager.Instance.m_GameRules.m_TurnBased || !m_MyTowerNode_Building.isStunned && GameManager.Instance.m_GameRules.m_TurnBased  && GameManager.Instance.m_Turn == m_MyTowerNode_Building.m_HitPoints.PlayerID)
			{
				// Iterate through all the mobile units in the scene, determining if any of them are valid targets
				m_CurrentTarget = null;
				float _ClosestDistance = 0; // Used to determine which target to focus on
				for(int i = 0; i < GameManager.Instance.m_PlayerList.Count; ++i)
				{
					// m_PlayerID is zero-based here, so the +1 compares it with the one-based
					// owner ID to skip the owner's units.
					if(GameManager.Instance.m_PlayerList[i].m_PlayerID + 1 != m_MyTowerNode_Building.m_HitPoints.PlayerID)
					{
						foreach(IMoveable _MobileObject in GameManager.Instance.m_PlayerList[i].m_UnitList.Values)
						{
							UnitAI _MobileUnit = _MobileObject as UnitAI;
							if(_MobileUnit == null)
							{
								continue;
							}

							float _Distance = Vector3.Distance(transform.position, _MobileUnit.transform.position);
							// Targets must lie in the ring between m_MinRange and m_ShieldRadius,
							// 2 to 8 units by default.
							if(_Distance > m_ShieldRadius || _Distance < m_MinRange)
							{
								continue;
							}

							if(m_CurrentTarget == null) // Nothing to compare with
							{
								m_CurrentTarget = _MobileUnit;
								_ClosestDistance = _Distance;
							}
							if(_ClosestDistance > _Distance)
							{
								m_CurrentTarget = _MobileUnit;
								_ClosestDistance = _Distance;
							}
						}
					}
				}
				
				// Open Fire on Target if it's there!
				if(m_CurrentTarget != null && m_CurrentTarget.TowerNode_Building != null && m_CurrentTarget.TowerNode_Building.m_HitPoints != null && m_CurrentTarget.TowerNode_Building.m_HitPoints.m_CurrentHP > 0.0f)
				{
					m_TargetProjectile = m_CurrentTarget.transform;
					m_ShootAnimation.Stop();
					// Gives the yaw 0.5 s to turn; a target destroyed in that time becomes null
					// and the shot is skipped.
					yield return new WaitForSeconds(.5f);

					
					if(m_TargetProjectile == null)
					{
						continue;
					}
					
					m_JustFired = true;
					// 6 s total: for the first 3 s the turret keeps its aim, and for the final 3 s
					// Update returns it to forward.
					m_IdleResetTimer = 2f*3.0f;
					if(m_FireEffect != null)
					{
						m_FireEffect.Play();
					}
						if(GameManager.Instance.IsOnlineGame && GameManager.Instance.m_PlayerList[m_MyTowerNode_Building.m_HitPoints.PlayerID - 1].m_IsLocalPlayer
						   || !GameManager.Instance.IsOnlineGame)
						{
						string _Id = string.Empty;
						if(!GameManager.Instance.IsOnlineGame)
						{
							// Offline shots get a tracked ID; online shots pass an empty string.
							_Id = GameManager.Instance.GetTrackedID(true);
						}
						m_MyTowerNode_Building.m_TowerNodeFlinger.FireProjectileAtTarget(0, m_TargetProjectile.position, _Id);
					}
				}
			}
			
		}
		while(enabled);
	}
	protected void Update()
	{
		if (m_TargetProjectile != null)
		{
			if (m_TurretYaw != null && m_TurretPitch != null)
			{
				// Get the target's position
				Quaternion targetRotation = Quaternion.LookRotation(m_TargetProjectile.position - transform.position, Vector3.up);
				// Zeroing x and z keeps only the turn about the up axis, so the pitch is left to
				// the animation.
				targetRotation.x = targetRotation.z = 0;
				
				// Only rotate the yaw, let the animation control the pitch
				m_TurretYaw.rotation = Quaternion.Slerp(m_TurretYaw.rotation, targetRotation, Time.deltaTime*6.0f);
			}
		}
		
		if (m_JustFired)
		{
			if (m_IdleResetTimer > 0.0f)
			{
				m_IdleResetTimer -= Time.deltaTime;
				// When a target still exists, this later assignment overrides the aim set above in
				// the same frame.
				if (m_IdleResetTimer < 3.0f)
				{
					// Get the forward direction for the tower
					Quaternion targetRotation = Quaternion.LookRotation(transform.forward, Vector3.up);
					targetRotation.x = targetRotation.z = 0;
					
					// Only rotate the yaw, let the animation control the pitch
					m_TurretYaw.rotation = Quaternion.Slerp(m_TurretYaw.rotation, targetRotation, Time.deltaTime*6.0f);
						
				}
			}
			else
			{
				// Go back to idle
				m_JustFired = false;
			}
		}
		
		
	}

}
