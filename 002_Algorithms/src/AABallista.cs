/*
 * Intercepts enemy projectiles and enemy flying buildings that come near the tower, and turns its
 * turret to match. The ShieldCheck coroutine, started in Start, finds targets. In online skirmish
 * it acts only on IDs queued by MarkProjectileForShootDown; otherwise it scans the shared
 * projectile and flyer lists every 0.1 seconds. For a hit it sets m_TargetProjectile and the
 * AIMING state, waits 0.15 s, then spawns effects, destroys or damages the target, switches to
 * FIRE and stuns the tower as a cooldown. Each frame, LateUpdate reads that shared state and plays
 * clips or rotates the yaw and pitch transforms.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AABallista : ReactiveTowerBehaviour
{
	/// <summary>
	/// Targets are only taken within this distance, while LateUpdate starts aiming at three times
	/// it, which is 21 units at the default 7.
	/// </summary>
	public float m_ShieldRadius = 7f;

	/// <summary>
	/// Spawned 1.5 units above the tower and turned to face the target.
	/// </summary>
	public GameObject m_ZapEffectPrefab;
	public GameObject m_ShieldHitEffectPrefab; // Effect to play when shield hits a Proj

    // AI data
    protected TrackingStates m_State;
	/// <summary>
	/// Cached in Awake for the coroutine and the fire methods; FireAtFlyer refills it if it is
	/// still null.
	/// </summary>
	protected Transform m_Transform;

	protected Transform m_TurretYaw; // Y axis rotation
	protected Transform m_TurretPitch; // Applied to x transform under yaw, seperate animator (additive).
	/// <summary>
	/// Taken from the TowerNode_Flinger in Start and disabled there; only its Animation component,
	/// clip names and reset delay are used.
	/// </summary>
	protected FlingerAnimator m_FlingerAnimator;
	
	/// <summary>
	/// Looped in IDLE while the tower is not stunned; if no clip of this name exists, nothing is
	/// played.
	/// </summary>
	public string m_ScanningIdleAnimName = "Idle2";
	
	protected Quaternion m_NeutralTurretYaw; // These will be gotten at runtime, but they're the same for every turret.
	protected Quaternion m_NeutralTurretPitch; // ^^^
	protected TowerNode_Building m_MyTowerNode_Building;
	protected Hitpoints m_Hitpoints;

	public AudioClip m_SFX_Aiming;
	public AudioClip m_SFX_Shooting;
	
	/// <summary>
	/// In online skirmish, ShieldCheck matches these against projectile shot IDs and flyer tower
	/// IDs, and removes one entry per match.
	/// </summary>
	private List<string> m_PendingProjectilesToShoot = new List<string>();
	
	/// <summary>
	/// Set false when no projectiles remain; LateUpdate's aiming branch only runs while this is
	/// true.
	/// </summary>
	protected bool m_projectileSearchDone;
	/// <summary>
	/// Static, so it is looked up by name once and shared by every instance.
	/// </summary>
	protected static Transform m_ProjectilesParent = null;
	protected Transform m_TargetProjectile;
	/// <summary>
	/// Compared with this tower's own player ID, so LateUpdate does not start aiming at a target of
	/// the same player.
	/// </summary>
	protected int m_TargetProjectilePlayerID;

	/// <summary>
	/// Progress of a reset, from 0 to 1; ResetRotations advances it and the RESET states set it
	/// back to 0 when they finish.
	/// </summary>
	protected float m_SlerpT;
	protected float m_FiringTimer; // Timer so we can show the animation of firing without
	// Player controls being taken away for janky periods.
	protected bool m_IsFiring;
	
	/// <summary>
	/// Hold world rotations across Animation.Play calls, so starting a clip leaves the turret at
	/// the pose it had.
	/// </summary>
	protected Quaternion _tempYawRotation;
	protected Quaternion _tempPitchRotation;
	
	/// <summary>
	/// The item currently handled by ShieldCheck; it is checked for null again after each 0.15 s
	/// wait, since it may be destroyed meanwhile.
	/// </summary>
	private Projectile _CurProj;
	private FlyerBehaviour _CurFlyer;

	
	/// <summary>
	/// Usual cycle: IDLE, RESET_TO_AIM, AIM_READY, AIMING, FIRE, RESET_TO_IDLE, IDLE; ShieldCheck
	/// can also jump straight to AIMING.
	/// </summary>
	protected enum TrackingStates
	{
		IDLE,
		RESET_TO_IDLE,
		RESET_TO_AIM,
		AIM_READY,
		AIMING,
		FIRE
	}
	
	protected void Awake(){
		m_Transform = transform;
	}

	// Use this for initialization
	protected void Start () {
		// Start expects TowerNode_Building, Hitpoints and TowerNode_Flinger on the same object; a
		// missing flinger throws at the next line.
		m_MyTowerNode_Building = gameObject.GetComponent<TowerNode_Building>();
		m_Hitpoints = gameObject.GetComponent<Hitpoints>();
		TowerNode_Flinger flinger = gameObject.GetComponent<TowerNode_Flinger>();
		m_FlingerAnimator = flinger.m_FlingerAnimator; // Should be guarenteed not null.
		m_FlingerAnimator.enabled = false; // Kill Animator, AABallista does its own anims, using the Angel Ballistas Effects.
		m_TurretYaw = m_FlingerAnimator.m_FlingerTransform_Rotate;
		m_TurretPitch = m_FlingerAnimator.m_FlingerTransform_Pitch;
		
		StartCoroutine(ShieldCheck());
		
		if (m_ProjectilesParent == null)
		{
			// Throws if the scene has no object with this name.
			m_ProjectilesParent = GameObject.Find("ProjectilesParent").transform;
		}
		
		StartCoroutine(DelayedGetNeutralRotations());
		StartCoroutine(DelayedOutlineFixHack());
		
		// Limits the fling clip to the pitch transform and its children, so firing leaves the yaw
		// alone.
		m_FlingerAnimator.m_FlingAnimation[m_FlingerAnimator.m_AnimationFling].AddMixingTransform(m_TurretPitch);
	}

	void OnDrawGizmos(){
		Gizmos.DrawWireSphere(transform.position, m_ShieldRadius);
	}

	/// <summary>
	/// Waits one frame, then stores the turret's local rotations as the targets ResetRotations
	/// returns to.
	/// </summary>
	protected IEnumerator DelayedGetNeutralRotations(){
		yield return null;

		m_NeutralTurretYaw = m_TurretYaw.localRotation;
		m_NeutralTurretPitch = m_TurretPitch.localRotation;
	}

	/// <summary>
	/// After two frames, finds the child named "OutlineParent" and destroys the first of its
	/// children whose name starts with "Turret"; only the first match at each level is handled.
	/// </summary>
	protected IEnumerator DelayedOutlineFixHack(){
		yield return null;
		yield return null;
		
		foreach (Transform trannies in m_Transform){
			if (trannies.name == "OutlineParent"){
				foreach (Transform tranners in trannies){
					if (tranners.name.StartsWith("Turret")){
						Destroy(tranners.gameObject);
						break;
					}
				}
				break;
			}
		}
	}

    protected void OnDestroy()
    {
        // ShieldCheck also ends by itself when a pass finishes with the component disabled.
        StopCoroutine("ShieldCheck");
    }

	/// <summary>
	/// Works in two steps: first it picks a state from the target data, then it runs that state's
	/// per-frame work. When no projectiles exist and no target is held, any aiming state falls back
	/// to RESET_TO_IDLE. FIRE is left to run out its own timer.
	/// </summary>
	protected void LateUpdate () {
		if ((GameManager.GetInstance().m_Projectiles.Count == 0) && (m_TargetProjectile == null))
		{
			m_projectileSearchDone = false;
			
			if (m_State != TrackingStates.IDLE && m_State != TrackingStates.RESET_TO_IDLE &&
			    m_State != TrackingStates.FIRE)
			{
				m_State = TrackingStates.RESET_TO_IDLE;
				m_SlerpT = 0.0f;
			}
		}
		else if (m_projectileSearchDone && m_TargetProjectile != null)
		{
			// Only in AIM if there's something in the proj list for us to shoot down.
			// Checking within ranges does occur, but doesn't require us to do stuff.
			if (m_TargetProjectile != null && m_Hitpoints.PlayerID != m_TargetProjectilePlayerID &&
			    !m_MyTowerNode_Building.isStunned && Vector3.Distance(m_Transform.position, m_TargetProjectile.position) < (m_ShieldRadius * 3.0f))
			{
				// Override for aiming
				if (m_State == TrackingStates.AIM_READY && m_State != TrackingStates.FIRE)
				{
					// AIM_READY becomes AIMING and the aiming sound plays once; split screen uses
					// a 2D sound routed by player ID, otherwise a 3D sound at the tower.
					m_State = TrackingStates.AIMING;
					if (GameManager.Instance.IsInSplitScreenMode())
					{
						E3CrappySoundManager.Play2DSound(m_SFX_Aiming, m_Hitpoints.PlayerID);
					}
					else
					{
						E3CrappySoundManager.Play3DSound(m_SFX_Aiming, transform);
					}
				}
				else if (m_State != TrackingStates.AIMING && m_State != TrackingStates.AIM_READY &&
				         m_State != TrackingStates.RESET_TO_AIM && m_State != TrackingStates.FIRE)
				{
					// From IDLE or RESET_TO_IDLE, the turret first returns to its neutral pose
					// before aiming.
					m_State = TrackingStates.RESET_TO_AIM;
					m_SlerpT = 0.0f;
				}
			}
		}

		switch (m_State){
			case TrackingStates.IDLE:
				if (m_MyTowerNode_Building.isStunned){
					if (!m_FlingerAnimator.m_FlingAnimation.IsPlaying(m_FlingerAnimator.m_AnimationIdle)){
						// Rotations are saved before Play and written back after it, so the turret
						// keeps its pose when the clip starts.
						TempCacheRotations();
						if (m_FlingerAnimator.m_FlingAnimation[m_FlingerAnimator.m_AnimationIdle]){
							m_FlingerAnimator.m_FlingAnimation.wrapMode = WrapMode.Loop;
							m_FlingerAnimator.m_FlingAnimation.Play(m_FlingerAnimator.m_AnimationIdle);
						}
						TempRestoreRotations();
					}
				}
				else{
					if (!m_FlingerAnimator.m_FlingAnimation.IsPlaying(m_ScanningIdleAnimName)){
						TempCacheRotations();
						if (m_FlingerAnimator.m_FlingAnimation[m_ScanningIdleAnimName]){
							m_FlingerAnimator.m_FlingAnimation.wrapMode = WrapMode.Loop;
							m_FlingerAnimator.m_FlingAnimation.Play(m_ScanningIdleAnimName);
						}
						TempRestoreRotations();
					}
				}
				break;
			case TrackingStates.RESET_TO_IDLE:
				m_FlingerAnimator.m_FlingAnimation.Stop(); // Stop explictly when we're not OK VIA the Rules.
				// Speed 1 takes about a second: at 60 fps each frame adds about 0.0167 to
				// m_SlerpT.
				ResetRotations(1.0f);
				m_SlerpT = Mathf.Clamp01(m_SlerpT);
				// Exact equality works because ResetRotations clamps m_SlerpT to exactly 1.
				if (m_SlerpT == 1.0f){
					m_SlerpT = 0.0f;
					m_State = TrackingStates.IDLE;
				}
				break;
			case TrackingStates.RESET_TO_AIM:
				// Speed 4 finishes in about a quarter of a second, after which the start-aiming
				// clip plays once.
				ResetRotations(4.0f);
				if (m_SlerpT == 1.0f){
					m_SlerpT = 0.0f;
					m_State = TrackingStates.AIM_READY;
					if (!m_FlingerAnimator.m_FlingAnimation.IsPlaying(m_FlingerAnimator.m_AnimationStartAiming)){
						TempCacheRotations();
						if (m_FlingerAnimator.m_FlingAnimation[m_FlingerAnimator.m_AnimationStartAiming]){
							m_FlingerAnimator.m_FlingAnimation.wrapMode = WrapMode.Once;
							m_FlingerAnimator.m_FlingAnimation.Play(m_FlingerAnimator.m_AnimationStartAiming);
						}
						TempRestoreRotations();
					}
				}
				break;
			case TrackingStates.AIM_READY:
				// Loops the aiming clip once the start-aiming clip is no longer playing.
				if (!m_FlingerAnimator.m_FlingAnimation.IsPlaying(m_FlingerAnimator.m_AnimationAimingLoop) &&
				    !m_FlingerAnimator.m_FlingAnimation.IsPlaying(m_FlingerAnimator.m_AnimationStartAiming)){
					TempCacheRotations();
					if (m_FlingerAnimator.m_FlingAnimation[m_FlingerAnimator.m_AnimationAimingLoop]){
						m_FlingerAnimator.m_FlingAnimation.wrapMode = WrapMode.Loop;
						m_FlingerAnimator.m_FlingAnimation.Play(m_FlingerAnimator.m_AnimationAimingLoop);
					}
				}
				break;
			case TrackingStates.AIMING:
				// Clips are stopped so they do not override the rotations set by hand below.
				m_FlingerAnimator.m_FlingAnimation.Stop();
				if (m_TargetProjectile != null){ // If we aren't null, if we somehow lose our target halfway through.
					Quaternion yawRotation = Quaternion.LookRotation(m_TargetProjectile.position - transform.position, Vector3.up);
					// Zeroing the x and z components leaves only the turn about the vertical axis
					// for the yaw part.
					yawRotation.x = 0.0f;
					yawRotation.z = 0.0f;
				
					// A factor of deltaTime times 6 eases toward the target; at 60 fps each frame
					// covers about a tenth of the remaining angle.
					m_TurretYaw.rotation = Quaternion.Slerp(m_TurretYaw.rotation, yawRotation, Time.deltaTime * 6.0f);
					
					// Looks from the pitch transform's own position, so this part also tilts up or
					// down.
					Quaternion pitchRotation = Quaternion.LookRotation(m_TargetProjectile.position - m_TurretPitch.position);
					
					m_TurretPitch.rotation = Quaternion.Slerp(m_TurretPitch.rotation, pitchRotation, Time.deltaTime * 6.0f);
				}
				break;
			case TrackingStates.FIRE:
				// On the first FIRE frame the fling clip cross-fades in and the timer starts from
				// the animator's reset delay. When the timer runs out, the state moves to
				// RESET_TO_IDLE. With a delay of 1 s, FIRE lasts about 1 s.
				if (m_FiringTimer <= 0.0f && !m_IsFiring)
				{
					if (m_FlingerAnimator.m_FlingAnimation[m_FlingerAnimator.m_AnimationFling]){
						m_FlingerAnimator.m_FlingAnimation.wrapMode = WrapMode.Once;
						m_FlingerAnimator.m_FlingAnimation.CrossFade(m_FlingerAnimator.m_AnimationFling);
					}
					m_FiringTimer = m_FlingerAnimator.m_ResetDelayAfterFlinging;
					m_IsFiring = true;
				}
				
				m_FiringTimer -= Time.deltaTime;
				
				if (m_FiringTimer <= 0.0f && m_IsFiring)
				{
					m_State = TrackingStates.RESET_TO_IDLE;
					m_IsFiring = false;
				}
				break;
		}
	}

	/// <summary>
	/// Slerps each part from its current local rotation toward the neutral one by a Hermite-eased
	/// fraction of m_SlerpT, then advances m_SlerpT by deltaTime times speed, clamped to 0..1. Each
	/// call starts from the pose the last call left.
	/// </summary>
	protected void ResetRotations(float m_Speed){
		m_TurretYaw.localRotation = Quaternion.Slerp(m_TurretYaw.localRotation, m_NeutralTurretYaw, FlingerAnimator.Hermite(0.0f, 1.0f, m_SlerpT));
		m_TurretPitch.localRotation = Quaternion.Slerp(m_TurretPitch.localRotation, m_NeutralTurretPitch, FlingerAnimator.Hermite(0.0f, 1.0f, m_SlerpT));
		
		m_SlerpT += Time.deltaTime * m_Speed;
		m_SlerpT = Mathf.Clamp01(m_SlerpT);
	}

	protected void TempCacheRotations(){
		_tempYawRotation = m_TurretYaw.rotation;
		_tempPitchRotation = m_TurretPitch.rotation;
	}

	protected void TempRestoreRotations(){
		m_TurretYaw.rotation = _tempYawRotation;
		m_TurretPitch.rotation = _tempPitchRotation;
	}
	
	/// <summary>
	/// Queues a target for ShieldCheck's online path and stuns the tower right away, using the
	/// real-time or turn-based cooldown set by the game rules. It fetches the building component
	/// itself in case Start has not run yet.
	/// </summary>
	public void MarkProjectileForShootDown(string a_ProjectileID)
	{
		Debug.LogError("Shoot Down Request With Projectile ID Of " + a_ProjectileID);
		
		m_PendingProjectilesToShoot.Add(a_ProjectileID);
		if (m_MyTowerNode_Building == null){
			m_MyTowerNode_Building = GetComponent<TowerNode_Building>();
		}
		
		if (!GameManager.GetInstance().m_GameRules.m_TurnBased)
		{
			m_MyTowerNode_Building.AddStun(m_RealTime_Cooldown);
		}
		else
		{
			m_MyTowerNode_Building.AddStun(m_TurnBased_Cooldown);
		}
	}
	
	/// <summary>
	/// Loops for as long as the component stays enabled at the end of each pass.
	/// </summary>
	private IEnumerator ShieldCheck()
	{
		do
		{
			if (GameManager.Instance.m_GameRules.m_GameMode == GameConditions.GameModeType.Online_Skirmish)
			{
				// Online pass: waits one frame, then handles at most one queued ID, removing it
				// once it matches.
				yield return null;
				
				for (int i = 0; i < m_PendingProjectilesToShoot.Count; ++i)
				{
					bool _ProjectileExists = false;
					
					for (int j = 0; j < GameManager.Instance.m_Projectiles.Count; ++j)
					{
						_CurProj = GameManager.Instance.m_Projectiles[j];
						if (_CurProj != null)
						{
							// Projectiles with m_bSpawnChildInstantly are skipped on both paths.
							if (_CurProj.m_ShotID == m_PendingProjectilesToShoot[i] && !_CurProj.m_bSpawnChildInstantly)
							{
								m_TargetProjectile = _CurProj.transform;
								m_State = TrackingStates.AIMING;
								// The wait lets the turret show AIMING before the hit, and the
								// target is checked again after it.
								yield return new WaitForSeconds(0.15f);
								if (_CurProj != null) { FireAtProjectile(_CurProj); }
								_ProjectileExists = true;
								break;
							}
						}
					}
					
					// The flyer list is searched with the same ID, comparing it with the flyer's
					// tower ID.
					for (int j = 0; j < GameManager.Instance.m_FlyingList.Count; ++j)
					{
						_CurFlyer = GameManager.Instance.m_FlyingList[j];
						if (_CurFlyer != null && _CurFlyer.TN_Building != null)
						{
							if (_CurFlyer.GetComponent<TowerNode_Building>().m_TowerID == m_PendingProjectilesToShoot[i])
							{
								m_TargetProjectile = _CurFlyer.transform;
								m_State = TrackingStates.AIMING;
								yield return new WaitForSeconds(0.15f);
								if (_CurFlyer != null && _CurFlyer.TN_Building != null) { FireAtFlyer(_CurFlyer); }
								_ProjectileExists = true;
								break;
							}
						}
					}
					
					if (_ProjectileExists)
					{
						// Removing at i and then leaving the loop avoids stepping over the entry
						// that shifts into slot i.
						m_PendingProjectilesToShoot.RemoveAt(i);
						break;
					}
				}
			}
			else
			{
				// Offline pass: every 0.1 s while not stunned, takes the first target in radius,
				// projectiles before flyers.
				yield return new WaitForSeconds(0.1f);
				
				if (!m_MyTowerNode_Building.isStunned)
				{
					bool _HasFired = false;

					// Check for Spells
					for (int i = 0; i < GameManager.Instance.m_Projectiles.Count; ++i)
					{
						_CurProj = GameManager.Instance.m_Projectiles[i];
						// Skips projectiles already claimed, magic ones, this player's own shots
						// and m_bSpawnChildInstantly ones.
						if (_CurProj.m_BeingShotDown || _CurProj.m_MagicProjectile || _CurProj.m_OwnerID == m_Hitpoints.PlayerID || _CurProj.m_bSpawnChildInstantly) { continue; }
						
						if (Vector3.Distance(_CurProj.transform.position, transform.position) <= m_ShieldRadius)
						{
							// Claimed before the wait, so scans by other towers pass over it
							// meanwhile.
							_CurProj.m_BeingShotDown = true;
							m_TargetProjectile = _CurProj.transform;
							m_State = TrackingStates.AIMING;
							yield return new WaitForSeconds(0.15f);
							
							// Moves on to the next projectile, with _HasFired still false.
							if (_CurProj == null) { continue; }
							
							Vector3 zapPosition = m_Transform.position + (Vector3.up * 1.5f);
							(((GameObject)Instantiate(m_ZapEffectPrefab, zapPosition, Quaternion.identity)).transform).LookAt(m_TargetProjectile.position);
							Instantiate(m_ShieldHitEffectPrefab, m_TargetProjectile.position, Quaternion.identity);
							
							if (GameManager.Instance.m_GameRules.m_GameMode != GameConditions.GameModeType.Online_Skirmish)
							{
								// For a builder throw, marks the throw failed and destroys the
								// drop wall at the current path point, or the last wall if that
								// index is past the end. For example, with 3 walls and path point
								// 5, wall 2 is destroyed.
								if (_CurProj.m_BuilderEffect != null)
								{
									_CurProj.m_FailedThrow = true;
									
									if (_CurProj.m_BuilderEffect.m_DropWalls != null && _CurProj.m_BuilderEffect.m_DropWalls.Count > 0)
									{
										if (_CurProj.m_BuilderEffect.m_DropWalls.Count > _CurProj.m_CurrentPathPoint){
											_CurProj.m_BuilderEffect.m_DropWalls[_CurProj.m_CurrentPathPoint].DestroySelf(null);
										}
										else{
											_CurProj.m_BuilderEffect.m_DropWalls[_CurProj.m_BuilderEffect.m_DropWalls.Count - 1].DestroySelf(null);
										}
									}
								}
							}
							
							_CurProj.m_HitByBallistaOrShieldLocally = true;
							_CurProj.OnDestroyedByEnemy();
							TowerNode_Flinger.m_isFlingReady = true;
							
							if (m_State != TrackingStates.FIRE){
								m_State = TrackingStates.FIRE;
								if (GameManager.Instance.IsInSplitScreenMode()){
									E3CrappySoundManager.Play2DSound(m_SFX_Shooting, m_Hitpoints.PlayerID);
								}else{
									E3CrappySoundManager.Play3DSound(m_SFX_Shooting, transform);
								}
							}
							
							// While the stun lasts, the offline scan skips its work and IDLE plays
							// the stunned idle clip.
							if (!GameManager.GetInstance().m_GameRules.m_TurnBased)
							{
								m_MyTowerNode_Building.AddStun(m_RealTime_Cooldown);
							}
							else
							{
								m_MyTowerNode_Building.AddStun(m_TurnBased_Cooldown);
							}

							m_TargetProjectile = null;
							_HasFired = true;
							break;
						}
					}
					
					// Only one target per pass: a shot projectile skips the flyer search.
					if (_HasFired) { continue; }
					
					// Check for Flyers
					for (int i = 0; i < GameManager.Instance.m_FlyingList.Count; ++i)
					{
						_CurFlyer = GameManager.Instance.m_FlyingList[i];
						if (_CurFlyer == null || _CurFlyer.TN_Building == null) { continue; }
						
						// For flyers, the claim flag and owner are read from the flyer building's
						// hit points.
						if (_CurFlyer.TN_Building.m_HitPoints.m_BeingShotDown || _CurFlyer.TN_Building.m_HitPoints.PlayerID == m_Hitpoints.PlayerID) { continue; }
						
						if (Vector3.Distance(_CurFlyer.transform.position, transform.position) <= m_ShieldRadius)
						{
							_CurFlyer.TN_Building.m_HitPoints.m_BeingShotDown = true;
							m_TargetProjectile = _CurFlyer.transform;
							m_State = TrackingStates.AIMING;
							yield return new WaitForSeconds(0.15f);
							
							if (_CurFlyer == null) { continue; }
							
							Vector3 zapPosition = m_Transform.position + (Vector3.up * 1.5f);
							(((GameObject)Instantiate(m_ZapEffectPrefab, zapPosition, Quaternion.identity)).transform).LookAt(m_TargetProjectile.position);
							Instantiate(m_ShieldHitEffectPrefab, m_TargetProjectile.position, Quaternion.identity);
							
							// This means the structure gets full flying damage.
							// We don't have a build projectile anyways because we're always FIRE.
							// Furthermore, we were given the player ID with a +,
							// So I don't want to touch that.
							_CurFlyer.TN_Building.m_HitPoints.ApplyPunchForce((m_TargetProjectile.position - m_Transform.position).normalized * 150.0f);
							// Deals m_AttackDamage, passing the tower's player ID minus one as the
							// source.
							_CurFlyer.TN_Building.m_HitPoints.ApplyDamage(m_MyTowerNode_Building.m_HitPoints.PlayerID - 1, m_AttackDamage, DamageType.EXPLOSIVE);
							
							// A flyer that survives is unclaimed, so it can be targeted again.
							if (_CurFlyer.TN_Building.m_HitPoints.m_CurrentHP > 0.0f)
							{
								_CurFlyer.TN_Building.m_HitPoints.m_BeingShotDown = false;
							}
							
							if (m_State != TrackingStates.FIRE){
								m_State = TrackingStates.FIRE;
								if (GameManager.Instance.IsInSplitScreenMode()){
									E3CrappySoundManager.Play2DSound(m_SFX_Shooting, m_Hitpoints.PlayerID);
								}else{
									E3CrappySoundManager.Play3DSound(m_SFX_Shooting, transform);
								}
							}
							
							if (!GameManager.GetInstance().m_GameRules.m_TurnBased)
							{
								m_MyTowerNode_Building.AddStun(m_RealTime_Cooldown);
							}
							else
							{
								m_MyTowerNode_Building.AddStun(m_TurnBased_Cooldown);
							}
							
							m_TargetProjectile = null;
							break;
						}
					}
				}
			}
		} while (enabled);
	}
	
	/// <summary>
	/// Called by the online path. If anything in the try block throws, the error is logged and
	/// zapPosition may still be Vector3.zero, so the push is then aimed from the world origin.
	/// </summary>
	public void FireAtFlyer(FlyerBehaviour a_Flyer)
	{
		Vector3 zapPosition = Vector3.zero;
		try{
			if (m_Transform == null){
				m_Transform = transform;
			}
			
			zapPosition = m_Transform.position;
			
			Vector3 shieldPosition = zapPosition;
			shieldPosition += (Vector3.up * 1.5f);
			(((GameObject)Instantiate(m_ZapEffectPrefab, shieldPosition, Quaternion.identity)).transform).LookAt(m_TargetProjectile.position);
			Instantiate(m_ShieldHitEffectPrefab, m_TargetProjectile.position, Quaternion.identity);
		}catch(System.Exception){
			Debug.LogError("Catching exception for firing at flyer.");
		}
		
		a_Flyer.TN_Building.m_HitPoints.ApplyPunchForce((m_TargetProjectile.position - zapPosition).normalized * 150.0f);
		// Deals 0.3 through TakeHit, where the offline path uses ApplyDamage with m_AttackDamage.
		a_Flyer.TN_Building.TakeHit(m_MyTowerNode_Building.m_HitPoints.PlayerID - 1, 0.3f, DamageType.EXPLOSIVE);
		
		if (m_State != TrackingStates.FIRE){
            m_State = TrackingStates.FIRE;
			if (GameManager.Instance.IsInSplitScreenMode()){
				E3CrappySoundManager.Play2DSound(m_SFX_Shooting, m_Hitpoints.PlayerID);
			}else{
				E3CrappySoundManager.Play3DSound(m_SFX_Shooting, transform);
			}
		}
	}
	
	/// <summary>
	/// Reads m_TargetProjectile for the effect positions, so that field must be set first, as
	/// ShieldCheck does. Marks the projectile, reports it destroyed by an enemy and ends it at
	/// once.
	/// </summary>
	public void FireAtProjectile(Projectile a_Projectile)
	{
		Vector3 shieldPosition = m_Transform.position + (Vector3.up * 1.5f);
		(((GameObject)Instantiate(m_ZapEffectPrefab, shieldPosition, Quaternion.identity)).transform).LookAt(m_TargetProjectile.position);
		Instantiate(m_ShieldHitEffectPrefab, m_TargetProjectile.position, Quaternion.identity);
		a_Projectile.m_BeingShotDown = true;
		a_Projectile.OnDestroyedByEnemy();
		a_Projectile.EndProjectileNow(false);
		
		if (m_State != TrackingStates.FIRE){
			m_State = TrackingStates.FIRE;
			if (GameManager.Instance.IsInSplitScreenMode()){
				E3CrappySoundManager.Play2DSound(m_SFX_Shooting, m_Hitpoints.PlayerID);
			}else{
				E3CrappySoundManager.Play3DSound(m_SFX_Shooting, transform);
			}
		}
	}
}
