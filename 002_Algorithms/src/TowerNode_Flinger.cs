/*
 * Lets a tower fire projectile prefabs into the scene, from aiming and building the tower's menu
 * to spawning the shot and applying its cooldown. AimTower stores an angle and power, applies the
 * strength and range modifiers and updates the trajectory preview. FireProjectile adjusts strength
 * and direction, then starts the DelayedFireProjectile coroutine. That coroutine waits for the
 * fire animation, spawns the projectile, sets its flight arc, damage, camera tracking and the
 * tower's stun, and hooks up pending TranslationGameplay requests that share the shot ID. Static
 * FindNearestTower overloads pick the closest tower the current player may fire from, using
 * statics shared by every flinger.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Basic class for firing objects into the scene.
// Refer to this or one of its derived classes for individual tower-types.
public class TowerNode_Flinger : MonoBehaviour 
{
	
	// const
	private const float BASE_SHOT_STRENGTH_MODIFIER = 1.0f;
	
	// statics
	public const float MIN = 0.1f;
	
	/// <summary>
	/// Projectile prefabs this tower can fire; an index into this array is the projectile ID used
	/// by FireProjectile, by the AI shot matching in Awake and by the build menu order.
	/// </summary>
	public Projectile[]	m_ThingsToFling;
	/// <summary>
	/// Read in step with m_ThingsToFling by getBuildMenuItems; entry i is passed as the last
	/// BuildMenuEntry argument, and 0 is used where this array is shorter.
	/// </summary>
	public int[] m_ThingsToFlingIndexes;
	
	
	// references
	protected GameObject 	m_GameObject;
	/// <summary>
	/// Assigned in Start; other components may read it, but it is kept out of serialization.
	/// </summary>
	[System.NonSerialized]
	public Transform 	m_Transform;
	protected Collider 		m_Collider;
	/// <summary>
	/// Filled lazily by the ThisBuilding property when first read while still null.
	/// </summary>
	[System.NonSerialized]
	public TowerNode_Building	m_ThisBuilding;
	
	
	/// <summary>
	/// Spawn point for projectiles, muzzle effects and offsetters, and the start of every
	/// trajectory; AimTower and DelayedFireProjectile both need it assigned.
	/// </summary>
	public Transform 		m_ProjectileEmissionLocator;
	public GameObject		m_FlingMuzzleParticleEffectGO	= null;
	
	public FlingerAnimator	m_FlingerAnimator				= null;
	
	/// <summary>
	/// Set by AimTower and used by the short FireProjectile overload; after AimTower it lies in 0
	/// to 360 degrees.
	/// </summary>
	protected float			m_FlingAngle					= 0.0f;
	/// <summary>
	/// Set by AimTower; after AimTower it has the strength modifier applied and is clamped to MIN
	/// through 1.
	/// </summary>
	protected float			m_FlingPower					= 0.0f;
	
	/// <summary>
	/// Seconds DelayedFireProjectile waits after StartFiring before it spawns the projectile.
	/// </summary>
	public float			m_FlingAnimationDelay			= 0.0f;
	
	protected int			m_SelectedBuildIndex 			= -1;
	public int				m_AIClusterGroup				= -1;
	
	/// <summary>
	/// Speed and range below each have RangeMod added before they reach the trajectory preview and
	/// the flight arc.
	/// </summary>
	public float 			m_ProjectileSpeed 				= 15.0f;
	/// <summary>
	/// The unmodified range also turns a target distance into a strength in FireProjectileAtTarget,
	/// e.g. 14 / 28 = 0.5.
	/// </summary>
	public float 			m_ProjectileRange 				= 28.0f;
	public bool				m_TakeHighPath					= true;
	
	public GameObject		m_SelectionRingPrefab;
	
	protected bool			m_FlingAimStarted;
	protected Vector2		m_TouchStartPosition;
	protected bool			m_TapStarted;
	
	public GameObject		m_ProjectileOffsetterPrefab;
	
	/// <summary>
	/// Replaced in Awake by the AIShotPref components found on this same object.
	/// </summary>
	public List<AIShotPref>	m_AIShots						= new List<AIShotPref>();
	
	public float			m_PowerValue					= 0.25f;
	
	/// <summary>
	/// Set by SelectFromMenu and cleared once the coroutine starts firing.
	/// </summary>
	protected bool			m_hasProjectileBeenSelected		= false;
	
	/// <summary>
	/// Holds the aimed angle from the last spawned shot; it stays at -99999 until the first
	/// projectile is spawned.
	/// </summary>
	public float			m_LastShotAngle					= -99999.0f;
	
	/// <summary>
	/// Shared by all flingers; while false, both FindNearestTower overloads return null.
	/// </summary>
	[System.NonSerialized]
	public static bool		m_isFlingReady					= true;
	
	/// <summary>
	/// Shared parent for every spawned projectile, looked up by name the first time any flinger
	/// runs Start.
	/// </summary>
	public static Transform		m_ProjectilesParent;
	
	public static int			m_GoldResourceTowersCount_BLUE			= 0;
	public static int			m_GemResourceTowersCount_BLUE			= 0;
	
	public static int			m_GoldResourceTowersCount_RED			= 0;
	public static int			m_GemResourceTowersCount_RED			= 0;
	
	
	/// <summary>
	/// Added to real-time cooldowns, both as the rounded value shown in the build menu and in the
	/// stun applied after a shot.
	/// </summary>
	public float				m_RealtimeTowerCooldownPenalty			= 0.0f;
	
	// Interface Vars
	
	// Used to be used for Build Menu -- can't remove as the _Base classes are still sharing this variable, and are used a lot elsewhere in code.
	public Texture2D			m_TowerIcon			= null;
	
	public string				m_Info				= "";
	
	public string				m_TowerName			= "";
	public string				m_DisplayName		= "";
	
	/// <summary>
	/// Screen whose camera and GUI this tower uses; set from the owning player in Start, and 0
	/// unless that lookup succeeds.
	/// </summary>
	public int					m_ScreenID			= 0;
	
	
	public CameraControl		m_AttachedCamera	= null;
	/// <summary>
	/// When set, a projectile gets this camera instead of the attached one and is handed to it with
	/// SetProjectile.
	/// </summary>
	public CameraControl		m_OverideCamera		= null;
	
	public GUIManager			m_AttachedGUIManager= null;
	
	public Projectile			m_OilPotTraitProjectile = null;
	
	/// <summary>
	/// Hides the tower from the camera-based FindNearestTower, and from the point-based one when
	/// a_ForSelection is true.
	/// </summary>
	public bool					m_DisableBuildMenu	= false;
	
	// Buff Nodes
	private BaseBuffNode		m_AttachedBuffNode			= null;
	
	// Properties
	public BaseBuffNode 		AttachedBuffNode {
		
		get {
			return m_AttachedBuffNode;
		}
		// Destroys the previously held node before storing the new one, so a flinger keeps at most
		// one buff node; assigning null only destroys the current one.
		set {
			
			if(m_AttachedBuffNode != null)
				m_AttachedBuffNode.DestroyBuffNode();
			
			m_AttachedBuffNode	= value;
		}
		
	}
	
	/// <summary>
	/// Fractional boost to shot strength; power is multiplied by 1 plus this value, e.g. 0.5 with
	/// 0.2 gives 0.6, before clamping.
	/// </summary>
	private float m_ShotStrengthModifier			= 0;
	/// <summary>
	/// Deviation in degrees: a random offset within plus or minus this value is added to the fire
	/// direction; FireProjectileAtTarget also uses half of it to vary the distance.
	/// </summary>
	private float m_ShotDeviationMod				= 0;
	/// <summary>
	/// Added to the m_Damage of each spawned Projectile_Base after it is fired.
	/// </summary>
	private float m_DamageMod						= 0;
	/// <summary>
	/// Added to both the projectile speed and the range passed to the trajectory and flight arc.
	/// </summary>
	private float m_RangeModifier					= 0;
	
	private bool m_IsBossFlinger					= false;
		
	public float		ShotDeviationMod
	{
		get{return m_ShotDeviationMod;}
		set{
			m_ShotDeviationMod = value;
		}
	}
	
	public float		DamageMod
	{
		get{return m_DamageMod;}
		set{
			m_DamageMod		= value;
		}
	}
	
	public float		ShotStrengthMod
	{
		get{return m_ShotStrengthModifier;}
		set{
			m_ShotStrengthModifier = value;
		}
	}
	
	public float		RangeMod
	{
		get{return m_RangeModifier;}
		set{
			m_RangeModifier		= value;
		}
		
	
	}
	
	// Store references to VR UI Panels etc.
	Transform 			m_BuildMenuHolderForVR					= null;
	
	public Transform	BuildMenuHolderForVR
	{
		get{return m_BuildMenuHolderForVR;}
	}
	
	/// <summary>
	/// Looks up TowerNode_Building on this object the first time it is read while unset, then
	/// returns the cached component.
	/// </summary>
	public TowerNode_Building ThisBuilding { 
		
		get{ 
			
				if(m_ThisBuilding==null)
					m_ThisBuilding	= gameObject.GetComponent<TowerNode_Building>(); 
				
				return m_ThisBuilding;
		}
		set{ m_ThisBuilding = value; }
		
	}
	
	public bool			IsBossFlinger
	{
		get{return m_IsBossFlinger;}
		set{m_IsBossFlinger = value;}
	}
	
	/// <summary>
	/// Collects the AIShotPref components and gives each one the index of the first m_ThingsToFling
	/// entry that is its projectile; a shot with no matching entry keeps its existing m_ShotID.
	/// </summary>
	protected void 		Awake() {
		
		m_AIShots = new List<AIShotPref>(GetComponents<AIShotPref>());
		
		for(int i = 0; i < m_AIShots.Count; i++) {
			
			for(int p = 0; p < m_ThingsToFling.Length; p++) {
				
				if(m_ThingsToFling[p] == m_AIShots[i].Projectile) {
					
					m_AIShots[i].m_ShotID = p;
					
					break;
				}
				
			}
		}
		
	}
	
	// Interface functions
	// Configurable per instance.
	public void 		SetupTraitMods()
	{

	}

	/// <summary>
	/// Gathers buildings of every player whose m_PlayerID differs from this tower's Hitpoints
	/// PlayerID minus one, so those list IDs are 0-based and Hitpoints IDs 1-based. Only towers
	/// that are not null and not air units, within a_Distance measured with HeightlessDistance, are
	/// included.
	/// </summary>
	public List<TowerNode_Building> DetectEnemies(float a_Distance, bool a_DetectUnits)
	{
		List<TowerNode_Building> towerList	= new List<TowerNode_Building>();
		
		for(int i = 0; i < GameManager.Instance.m_PlayerList.Count; i++)
		{
			if(GameManager.Instance.m_PlayerList[i].m_PlayerID != ThisBuilding.m_HitPoints.PlayerID - 1)
			{
				for(int t = 0; t < GameManager.Instance.m_PlayerList[i].m_Towers.Count; t++)
				{
					if(GameManager.Instance.m_PlayerList[i].m_Towers[t] != null	&&
						GameManager.Instance.m_PlayerList[i].m_Towers[t].m_HitPoints.m_isAirUnit == false	&&
						transform.position.HeightlessDistance(GameManager.Instance.m_PlayerList[i].m_Towers[t].transform.position) < a_Distance)
						towerList.Add(GameManager.Instance.m_PlayerList[i].m_Towers[t]);
				}
				
				// Units are included only on request; any unit with a WorkerAI is skipped, and the
				// rest add their TowerNode_Building component.
				if(a_DetectUnits)
				{
					foreach(Transform unit in GameManager.Instance.m_PlayerList[i].m_UnitList.Keys)
					{
						if(transform.position.HeightlessDistance(unit.position) < a_Distance)
						{
							if(unit.GetComponent<WorkerAI>()!=null)
								continue;
							
							towerList.Add(unit.GetComponent<TowerNode_Building>());
						}
					}
				}
			}
		}
		
		return towerList;
	}
	
	// Setup the flinger.
	protected void 		Start() { 
		
		m_GameObject	= gameObject;
		m_Transform		= transform;
		
		m_Collider		= GetComponent<Collider>();
		
		// Only the first flinger to start finds the shared parent; later ones reuse the static.
		if(m_ProjectilesParent == null)
			m_ProjectilesParent			= GameObject.Find("ProjectilesParent").transform;
				
		// Attatch to approite screen
			
		try{
			m_ScreenID = GameManager.GetInstance().m_PlayerList[m_GameObject.GetComponent<Hitpoints>().PlayerID-1].m_ScreenID;
			m_AttachedCamera = ScreenManager.m_Instance.getCameraControl(m_ScreenID);
			m_AttachedGUIManager = ScreenManager.m_Instance.getGUIManager(m_ScreenID);
		}catch{
			m_AttachedCamera = ScreenManager.m_Instance.getCameraControl(0);
			m_AttachedGUIManager = ScreenManager.m_Instance.getGUIManager(0);
		}
		
		
		SetupTraitMods();
	}
	
	/// <summary>
	/// Rebinds camera and GUI from the stored m_ScreenID without repeating Start's player lookup.
	/// </summary>
	public void 		ResetCameras(){
		m_AttachedCamera = ScreenManager.m_Instance.getCameraControl(m_ScreenID);
		m_AttachedGUIManager = ScreenManager.m_Instance.getGUIManager(m_ScreenID);
	}
	
	/// <summary>
	/// Returns the animator to idle, clears the camera's selection and closes the build menu; the
	/// camera and GUI manager must already be attached.
	/// </summary>
	public void		DeselectTower()
	{
		if(m_FlingerAnimator != null)
			m_FlingerAnimator.StartIdling();
		
		m_AttachedCamera.m_CurrentlySelectedNode = null;
		
		m_AttachedGUIManager.DeactivateBuildMenu();
	}
	// return a list of projectiles with flags determining if the projectile 
	// is currently launchable or not (if there is enough cooldown etc.)
	public BuildMenuEntry[] getBuildMenuItems() {
		
		// Cooldown shown for each entry: the turn count in turn-based games, otherwise real-time
		// seconds plus the tower penalty rounded, e.g. 4.6 + 0 gives 5. The extra 3 seconds added
		// when firing are not part of this figure.
		int cd = 0;
		
		BuildMenuEntry[] menu = new BuildMenuEntry[m_ThingsToFling.Length];
		
		for(int i = 0; i < m_ThingsToFling.Length; i++) {
			
			if(GameManager.GetInstance().m_GameRules.m_TurnBased) 
				cd = m_ThingsToFling[i].m_TurnCD;
			else 
				cd = Mathf.RoundToInt(m_ThingsToFling[i].m_RealTimeCD + m_RealtimeTowerCooldownPenalty);
			
			int converted = 0;
			if(i < m_ThingsToFlingIndexes.Length)
				converted = m_ThingsToFlingIndexes[i];
			
			menu[i] = new BuildMenuEntry(
				m_ThingsToFling[i].m_ProjectileName, 
				m_ThingsToFling[i].m_ProjectileIconSpriteName, 
				cd, 
				ThisBuilding.CooldownRemaining, 
				m_ThingsToFling[i].m_RequiresCrystal,
				m_ThingsToFling[i].m_RequiresGold, 
				m_ThingsToFling[i].m_ForcedDisabledInBuildMenu,
				m_ThingsToFling[i].m_BuilderEffect!=null ? m_ThingsToFling[i].m_BuilderEffect.m_BuildWalls : false, // Show as wall builder
				m_ThingsToFling[i].m_AutoDefensive,	
				m_ThingsToFling[i].m_NetworkTower,
				m_ThingsToFling[i].m_Timed,
				m_ThingsToFling[i].m_IconAtlas,
				m_ThingsToFling[i].m_ProjectileRingSpriteName,
				m_ThingsToFling[i].GetRingDisabledSprite(),
				m_ThingsToFling[i].m_ProjectileIdentity,
				converted);
				
			// Projectiles are dynamically enabled on a campaign level as required.
			if(CampaignQuest.CampaignActive && CampaignEnabledProjectiles.m_Instance != null) {
				
				// During a campaign, the campaign's enabled list overrides the disabled flag set
				// by the constructor for this entry.
				menu[i].forcedDisabled	= !CampaignEnabledProjectiles.m_Instance.CheckProjectile(m_ThingsToFling[i].m_ProjectileIdentity);  
				
			}
		}
		
		return menu;
	}
	
	// Angle and power are returned from steering
	public void		AimTower(float a_FlingAngle, float a_FlingPower)
	{
		
		// The animator receives the raw angle and power before the modifier and the clamp. Then
		// power 0.9 with a modifier of 0.25 becomes 1.125 and is clamped to 1, and an angle of 370
		// becomes 10 while -30 becomes 330.
		m_FlingAngle	= a_FlingAngle;		
		m_FlingPower	= a_FlingPower;		
		
		if(m_FlingerAnimator != null)
			m_FlingerAnimator.AimTower(m_FlingAngle, m_FlingPower);
		
		m_FlingPower	= m_FlingPower*(1.0f + m_ShotStrengthModifier);
		
		// Fling power when it comes to the shot itself is bound by this constant min
		// and a max value of 1.
		m_FlingPower	= Mathf.Clamp(m_FlingPower, MIN, 1.0f); 
		
		if(m_FlingAngle > 360.0f)
			m_FlingAngle -= 360.0f;
		if(m_FlingAngle < 0.0f)
			m_FlingAngle += 360.0f;
		
		// Uses the same speed, range, path, emission point and origin two units above the tower as
		// CalculateFlightArcFromPower in DelayedFireProjectile, so the preview follows the arc the
		// shot will take.
		TrajectoryGuide.UpdateTrajectory(m_ProjectileSpeed + m_RangeModifier, m_ProjectileRange + m_RangeModifier, m_TakeHighPath, m_FlingPower, m_FlingAngle, m_ProjectileEmissionLocator.position, transform.position + Vector3.up*2.0f);
		
	}
	
	/// <summary>
	/// Marks the camera dirty and closes the build menu only when that menu targets this flinger.
	/// </summary>
	private void OnDestroy()
    {
        
		if(m_AttachedCamera != null)
			m_AttachedCamera.m_CameraDirty	= true;
		
		// When the game-state changes to post-game and post-game processing these casts fail..
		if(GameManager.GetInstance() != null)
			if(GameManager.GetInstance().m_CurrentState != GameManager.GameState.Inactive || 
				GameManager.GetInstance().m_CurrentState != GameManager.GameState.Ended) {
				
				if(m_AttachedGUIManager != null)
					if(m_AttachedGUIManager.m_BuildMenu != null)
						if(m_AttachedGUIManager.m_BuildMenu.m_MenuTarget == this)
							m_AttachedGUIManager.DeactivateBuildMenu();
				
			}
    }
	
	protected void 		Update() { }
	
	public void			ChangeFireAnimation(string a_Animation)
	{
		// Calls the animator without a null check, so this needs m_FlingerAnimator assigned.
		m_FlingerAnimator.ChangeFlingAnimation(a_Animation);
	}
	
	public bool			FireProjectile(int a_ProjectileID, float a_FireDirection, float a_FireStrength, bool a_FollowProjectile, bool a_GlobalCooldown, string a_ShotID, int a_CollisionPoint = -1, float a_FlightTime = 0.0f, int a_RandSeed = 0)
	{
		// Strength gets the modifier and is clamped to MIN through 1, e.g. 0.05 becomes 0.1.
		// Direction gets a random deviation and one wrap into 0 to 360.
		a_FireStrength *= (1.0f + m_ShotStrengthModifier);
		a_FireStrength 	= Mathf.Clamp(a_FireStrength, MIN, 1.0f);
		
		a_FireDirection += Random.Range(-m_ShotDeviationMod, m_ShotDeviationMod);
		
		if(a_FireDirection > 360.0f)
			a_FireDirection -= 360.0f;
		
		if(a_FireDirection < 0.0f)
			a_FireDirection += 360.0f;
		
		// Starts environment collision detection before the projectile is launched.
		if(EnvironmentManager.Instance != null)
			EnvironmentManager.Instance.StartCollisionDetection();

        if(a_FireStrength < MIN) {
			
			if(m_ScreenID != -1)
			{
				m_AttachedGUIManager.DeactivateBuildMenu();
				
				ScreenManager.m_Instance.getCameraControl(m_ScreenID).m_CurrentlySelectedNode = null;
				m_hasProjectileBeenSelected	= false;
				
				GameManager.GetInstance().EndWaitEvent(0);
			}
			
			return false;
		}
		
		// Re-route the fire to the animated method in the derived classes
		StartCoroutine(DelayedFireProjectile(a_ProjectileID, a_FireDirection, a_FireStrength, a_FollowProjectile, a_GlobalCooldown, a_CollisionPoint, a_ShotID, a_FlightTime, a_RandSeed));
		
		// Records this tower's ID as the last shot source for the player whose turn it is, with
		// m_Turn treated as 1-based. Failures are only logged, and the method still returns true.
		try {
			GameManager.Instance.m_PlayerList[GameManager.Instance.m_Turn-1].m_LastShotFrom 	= (GetComponent<TowerNode_Building>() as TowerNode_Building).m_TowerID;
		}
		catch(System.Exception ex) {
			
			Debug.LogError("Exception setting last shot to ["+name+"] : " + ex, this);
		}
		
		return true;
	}
	
	/// <summary>
	/// Fires with the angle and power stored by the last AimTower call.
	/// </summary>
	public bool			FireProjectile(int a_ProjectileID, bool a_FollowProjectile, string a_ShotID, bool a_GlobalCooldown = false)
	{
		return FireProjectile(a_ProjectileID, m_FlingAngle, m_FlingPower, a_FollowProjectile, a_GlobalCooldown, a_ShotID);
	}
	
	/// <summary>
	/// Widens deviation only for this call. FireProjectile reads it before returning, since the
	/// coroutine's work comes later, so it is restored right after.
	/// </summary>
	public void			FireProjectileAtTargetWithDeviation(int a_SelectedProjectile, Vector3 a_TargetPosition, string a_ShotID, float a_Deviation)
	{
		m_ShotDeviationMod	+= a_Deviation;
		
		FireProjectileAtTarget(a_SelectedProjectile, a_TargetPosition, a_ShotID);
		
		m_ShotDeviationMod	-= a_Deviation;
	}
	
	/// <summary>
	/// Builds a fire request aimed at a world position.
	/// </summary>
	public void			FireProjectileAtTarget(int a_SelectedProjectile, Vector3 a_TargetPosition, string a_ShotID)
	{
		GameObject thingToFling = m_ThingsToFling[a_SelectedProjectile].gameObject;
		
		Vector3 dirVect = (a_TargetPosition - transform.position).normalized;
		
		// Atan2(x, z) in degrees measures the heading from +Z toward +X, e.g. a target straight
		// along +X gives 90. Results lie in -180 to 180, so negative headings wrap up by 360.
		float direction = Mathf.Atan2(dirVect.x, dirVect.z) * 180/Mathf.PI;
		direction		+= Random.Range(-m_ShotDeviationMod, m_ShotDeviationMod);
			

		if(direction > 360.0f)
			direction -= 360.0f;
		
		if(direction < 0.0f)
			direction += 360.0f;
		
		float fDirVectX = Mathf.Cos(direction * Mathf.PI/180.0f) * -1.0f;
		float fDirVectZ = Mathf.Sin(direction * Mathf.PI/180.0f);	
		
		// Full 3D distance. With deviation on, it varies by up to half the deviation and is
		// clamped between 6 and the modified range before becoming a strength.
		float distToTarget = Vector3.Distance(transform.position, a_TargetPosition);
		
		if(m_ShotDeviationMod > 0.0f)
		{
			float deviation	= Random.Range(-m_ShotDeviationMod/2.0f, m_ShotDeviationMod/2.0f);
			
			distToTarget	+= deviation;
			
			distToTarget	= Mathf.Clamp(distToTarget, 6.0f, m_ProjectileRange + m_RangeModifier);
		}
		
		// Online games send the shot through NetworkManager instead of firing locally.
		if(GameManager.Instance.IsOnlineGame) {
			NetworkManager.FireShot(
				GameManager.Instance.m_PlayerList[ScreenManager.m_Instance.m_Screens[m_ScreenID].m_Player.m_PlayerID].m_UserCode, 
				GetComponent<TowerNode_Building>().m_TowerID, 
				a_SelectedProjectile, 
				direction, 
				distToTarget / m_ProjectileRange);
		}
		else {
			
			// Fires locally with no camera following, the global cooldown flag set, and a random
			// seed from 0 to 999.
			FireProjectile(a_SelectedProjectile, 
				direction, 
				distToTarget / m_ProjectileRange, 
				false, 
				true, 
				a_ShotID,
				-1,
				0, 
				Random.Range(0, 1000));
			
		}
	}
	
	/// <summary>
	/// Runs the actual launch after the animation delay; any exception inside the spawn block is
	/// logged rather than stopping the game.
	/// </summary>
	public IEnumerator 	DelayedFireProjectile(int a_ProjectileID, float a_FireDirection, float a_FireStrength, bool a_FollowProjectile, bool a_GlobalCooldown, int a_CollisionID, string a_ShotID, float a_FlightTime = 0.0f, int a_RandSeed = 0)
	{
		// In turn-based local splitscreen the attached camera's UI is enlarged before the shot.
		if(GameManager.GetInstance().m_GameRules.m_GameMode == GameConditions.GameModeType.Local_Splitscreen && GameManager.GetInstance().m_GameRules.m_TurnBased)
			m_AttachedCamera.m_UIManager.Enlarge();
		
		if(a_FlightTime > 0.0f)
			Debug.LogError("Flight Time : " + a_FlightTime);
		
		m_hasProjectileBeenSelected = false;	
		
		if(m_FlingerAnimator != null)
			m_FlingerAnimator.StartFiring();
		
		// Pause to emulate the animation before firing.
		yield return new WaitForSeconds(m_FlingAnimationDelay);
		
		// Selection is cleared again after the wait, since input may have changed it during the
		// delay.
		ScreenManager.m_Instance.getCameraControl(m_ScreenID).m_CurrentlySelectedNode = null;
		m_hasProjectileBeenSelected = false;
		
		// A muzzle effect spawns only when the animator, its prefab and the emission locator all
		// exist.
		if(m_FlingerAnimator != null && m_FlingerAnimator.m_MuzzleEffectPrefab != null && m_ProjectileEmissionLocator != null)
			Instantiate(m_FlingerAnimator.m_MuzzleEffectPrefab,	m_ProjectileEmissionLocator.position,			m_ProjectileEmissionLocator.rotation);
			
		try {
			
			GameObject thingToFling = m_ThingsToFling[a_ProjectileID].gameObject;
			
			GameObject newProjectile = Instantiate(thingToFling,	m_ProjectileEmissionLocator.position,	Quaternion.identity) as GameObject;
			
			// The projectile copies this tower's tag.
			newProjectile.tag	= m_GameObject.tag;
			
			Projectile _NewProj = newProjectile.GetComponent<Projectile>();
			
			if(_NewProj != null) {
				
				// Campaign tracking.
				if(CampaignQuest.CampaignActive)
					CampaignQuest.Instance.OnProjectileLaunched(_NewProj);
								
				// Creator and seed are set before the flight arc is calculated and the shot fired.
				_NewProj.m_Creator = ThisBuilding;
				_NewProj.m_RandSeed	= a_RandSeed;

                Debug.Log("Shot Pos: " + (m_ProjectileEmissionLocator.position - transform.position));

                _NewProj.CalculateFlightArcFromPower(m_ProjectileSpeed + m_RangeModifier , m_ProjectileRange + m_RangeModifier, m_TakeHighPath, a_FireStrength, a_FireDirection , m_ProjectileEmissionLocator.position, transform.position + Vector3.up*2.0f, a_ShotID, 1, a_CollisionID);

				_NewProj.SetFlightTime(a_FlightTime);
				
				// Fire
				_NewProj.FireShot();
				
				// The damage modifier is added after FireShot, on the Projectile_Base component if
				// there is one.
				Projectile_Base _Base = _NewProj.GetComponent<Projectile_Base>();
				
				if(_Base != null)
					_Base.m_Damage	+= m_DamageMod;
				
				// Tell the camera controller to begin tracking the fired projectile.
				if(a_FollowProjectile && !_NewProj.m_NeverTrack && UserSettings.FollowShotsEnabled)
					m_AttachedCamera.SetFollowTarget(_NewProj.transform);
				
				// Projectiles marked m_NeverTrack are never camera-tracked, whatever
				// a_FollowProjectile says.
				_NewProj.m_CameraTracking	= _NewProj.m_NeverTrack ? false : a_FollowProjectile;
				_NewProj.m_MyCamera			= m_OverideCamera != null ? m_OverideCamera.transform : m_AttachedCamera.transform;
				if(m_OverideCamera != null)
					m_OverideCamera.SetProjectile(_NewProj.transform);
				
				// Apply Cooldowns.
				float cooldownPenalty	= 0.0f;
				
				// Stun length: 0 in a tutorial campaign, the projectile's turn cooldown in
				// turn-based play, otherwise its real-time cooldown plus 3 plus the tower penalty,
				// e.g. 5 + 3 + 1 = 9.
				if(CampaignQuest.CampaignActive && CampaignQuest.Instance is TutorialHelpers) {
					
					cooldownPenalty		= 0.0f;
				}
				else if(GameManager.GetInstance().m_GameRules.m_TurnBased)
					cooldownPenalty		= _NewProj.m_TurnCD;
				else {
					
					cooldownPenalty		= _NewProj.m_RealTimeCD + 3.0f + m_RealtimeTowerCooldownPenalty;
				}
				
				ThisBuilding.SetStun(cooldownPenalty);
			}
			
			ProjectileCamera.SetTargetIfPresent(newProjectile);
			
			newProjectile.transform.parent = m_ProjectilesParent;
			
			// Stores the aimed m_FlingAngle, not the direction the shot actually took after
			// deviation.
			m_LastShotAngle							= m_FlingAngle;
			
			// Projectile handling

			for(int i = 0; i <  TranslationGameplay.m_ShotActionList.Count; i++) {
				// Shot actions with this shot ID run at once; the pending lists after it are
				// subscribed to OnProjectileCompleted, so they run when the projectile finishes.
				// Each list is then purged of that ID so a request is hooked only once.
				if(TranslationGameplay.m_ShotActionList[i].m_ProjectileID == a_ShotID) {
					
					TranslationGameplay.m_ShotActionList[i].ProcessRequest();
				}
			}
			
			TranslationGameplay.m_ShotActionList.RemoveAll(c => c.m_ProjectileID == a_ShotID);

			for(int i = 0; i <  TranslationGameplay.m_PendingFireAtTarget.Count; i++) {
				if(TranslationGameplay.m_PendingFireAtTarget[i].m_TowerID == a_ShotID) {
					
					_NewProj.OnProjectileCompleted += TranslationGameplay.m_PendingFireAtTarget[i].ProcessRequest;
				}
			}
			
			TranslationGameplay.m_PendingFireAtTarget.RemoveAll(c => c.m_TowerID == a_ShotID);

			for(int i = 0; i <  TranslationGameplay.m_PenidngSpawnRequest.Count; i++) {
				if(TranslationGameplay.m_PenidngSpawnRequest[i].m_TowerID == a_ShotID) {
					
					_NewProj.OnProjectileCompleted += TranslationGameplay.m_PenidngSpawnRequest[i].ProcessRequest;
				}
			}
			
			TranslationGameplay.m_PenidngSpawnRequest.RemoveAll(c => c.m_TowerID == a_ShotID);
			
			for(int i = 0; i <  TranslationGameplay.m_PendingFireShot.Count; i++) {
				if(TranslationGameplay.m_PendingFireShot[i].m_TowerID == a_ShotID) {
					
					_NewProj.OnProjectileCompleted += TranslationGameplay.m_PendingFireShot[i].ProcessRequest;
				}
			}
			
			TranslationGameplay.m_PendingFireShot.RemoveAll(c => c.m_TowerID == a_ShotID);
			
			for(int i = 0; i <  TranslationGameplay.m_PendingAntiAirRequest.Count; i++) {
				if(TranslationGameplay.m_PendingAntiAirRequest[i].m_TowerID == a_ShotID) {
					
					_NewProj.OnProjectileCompleted += TranslationGameplay.m_PendingAntiAirRequest[i].ProcessRequest;
				}
			}
			
			TranslationGameplay.m_PendingAntiAirRequest.RemoveAll(c => c.m_TowerID == a_ShotID);

			for(int i = 0; i <  TranslationGameplay.m_PendingDamage.Count; i++) {
				if(TranslationGameplay.m_PendingDamage[i].m_TowerID == a_ShotID) {
					
					_NewProj.OnProjectileCompleted += TranslationGameplay.m_PendingDamage[i].ProcessRequest;
				}
			}
			
			TranslationGameplay.m_PendingDamage.RemoveAll(c => c.m_TowerID == a_ShotID);

			for(int i = 0; i < TranslationGameplay.m_DestroyPendingRequest.Count; i++) {
				if(TranslationGameplay.m_DestroyPendingRequest[i].m_TowerID == a_ShotID) {
					_NewProj.OnProjectileCompleted += TranslationGameplay.m_DestroyPendingRequest[i].ProcessRequest;
				}
			}
			
			TranslationGameplay.m_DestroyPendingRequest.RemoveAll(c => c.m_TowerID == a_ShotID);
		} catch(System.Exception ex) {

			Debug.LogError("Error firing projectile: " + ex);
			
			// make sure that if this errors, we don't softlock the game with no turns remaining or shots to think about.
			if(GameManager.Instance.m_GameRules.m_TurnBased && GameManager.Instance.m_ShotsRemaining == 0)
				GameManager.Instance.m_ShotsRemaining = 1;
		}
	}
	
	/// <summary>
	/// Places an offsetter at the emission locator under the target and records the emission point
	/// in its ProjectileOffset override.
	/// </summary>
	protected void 		ApplyProjectileOffsetter(GameObject a_Target)
	{		
		if(m_ProjectileOffsetterPrefab != null)
		{
			var offsetter = Instantiate(m_ProjectileOffsetterPrefab,	m_ProjectileEmissionLocator.position,	m_ProjectileEmissionLocator.rotation) as GameObject;
			
			// Give this offsetter to the projectile so we can retrieve it.
			offsetter.transform.parent	= a_Target.transform;
			
			offsetter.GetComponent<ProjectileOffset>().m_OverridePosition	= m_ProjectileEmissionLocator.position;
		}
	}
			
	// Static convert method
	// Convert power set between 0.25f and 0.5f
	public static float 	RescalePower01(float a_Power)
	{
		// Maps a power from MIN through 1 onto 0.25 through 0.5, e.g. 0.1 gives 0.25, 0.55 gives
		// 0.375 and 1 gives 0.5.
		return ((a_Power - MIN)/(1.0f - MIN)) * 0.25f + 0.25f;
	}
	
	public void				SelectFromMenu(int a_Index)
	{
		m_hasProjectileBeenSelected = true;
		m_SelectedBuildIndex = a_Index;
		
		m_AttachedGUIManager.ActivateBuildMenu(this);
		
	}
	
	/// <summary>
	/// Finds the point to search from: a mouse raycast hit on a tower when keyboard and mouse was
	/// last used, otherwise the screen centre, searched only when a_CameraDirty is true. It then
	/// returns the closest eligible tower within 20 units, or null.
	/// </summary>
	public static Transform  	FindNearestTower(CameraControl a_CameraControl, bool a_CameraDirty)
	{
		// Ensures FlingProjectile's static towers parent is set before the search.
		if(FlingProjectile.m_TowersParent == null)
			FlingProjectile.m_TowersParent	= GameObject.Find("TowersParent");
		
		
		if(!m_isFlingReady) {
			
			return null;
		}
		
		Camera cam = a_CameraControl.ScreenCamera;
		
		Transform nearestTower = null;
		
		float nearestDist = 20.0f;

		Vector3 centrePoint = Vector3.zero; 
		bool	useMousePos	= false;
		
		
		if(ControllerManager.m_LastControllerUsed is KeyboardMouseController) {
			
			Ray ray = cam.ScreenPointToRay(Input.mousePosition);
			
			RaycastHit hit = new RaycastHit();
			
			if(Physics.Raycast(ray, out hit, cam.farClipPlane)) {
				
				// ignore terrain..
				if(hit.collider.GetComponent<TowerNode_Building>() != null) {

					centrePoint		= hit.point;	
					useMousePos		= true;		
				}
				
			}
			
			
		}
		
		if(!useMousePos) {
			
			if(!a_CameraDirty)
				return null;
	
			Ray ray = cam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0.0f));
			
			RaycastHit hit = new RaycastHit();
			if(Physics.Raycast(ray, out hit, cam.farClipPlane))
			{
				// If the centre ray hits nothing, centrePoint stays at the world origin.
				centrePoint = hit.point;
			}
		}

		
		// A tower counts only if it is a non-wall, not being destroyed, has a flinger with
		// projectiles and an enabled build menu. In hotseat it must belong to the player whose
		// turn it is; in splitscreen or online it must be on this camera's screen and owned by a
		// local player.
		foreach(TowerNode_Building tower in GameManager.Instance.m_TowerList) {
			
			TowerNode towerNode = null;
			
			if(tower != null) {
				
				towerNode = tower.m_ThisTowerNode;
				
				TowerNode_Flinger flinger = tower.GetComponent<TowerNode_Flinger>();
				
				if(towerNode != null && !towerNode.m_isWallSegment && !towerNode.m_isBeingDestroyed && flinger != null && flinger.m_ThingsToFling.Length > 0 && !flinger.m_DisableBuildMenu)
				{
					if(
						(GameManager.GetInstance().m_GameRules.m_GameMode == GameConditions.GameModeType.Local_Hotseat &&
						tower.gameObject.GetComponent<Hitpoints>().PlayerID == GameManager.GetInstance().m_Turn) || 
						((GameManager.GetInstance().m_GameRules.m_GameMode == GameConditions.GameModeType.Local_Splitscreen ||
						 GameManager.GetInstance().m_GameRules.m_GameMode == GameConditions.GameModeType.Online_Skirmish) && 
						 	flinger.m_ScreenID == a_CameraControl.m_CameraID && 
							GameManager.GetInstance().m_PlayerList[tower.gameObject.GetComponent<Hitpoints>().PlayerID-1].m_IsLocalPlayer )
						)
					{
						float dist = Vector3.Distance(centrePoint, tower.transform.position);
						if(dist < nearestDist)
						{
							nearestTower	= tower.transform;
							nearestDist		= dist;
						}
					}
				}
				
			}
		}
		
		return nearestTower;
	}
	
	/// <summary>
	/// Same search around a given point, but it skips growing towers, has no screen check, and
	/// skips towers with the build menu disabled only when a_ForSelection is true.
	/// </summary>
	public static Transform		FindNearestTower(Vector3 a_CentrePoint, float a_NearDistance = 20.0f, bool a_ForSelection = false)
	{
		if(!m_isFlingReady) {
			return null;
		}

		Transform nearestTower	= null;
		float nearestDist		= a_NearDistance;
		
		foreach(TowerNode_Building tower in GameManager.Instance.m_TowerList) {
			
			// Skip if null or innactive
			if(tower != null && !tower.m_TowerGrowing) {
				
				TowerNode towerNode	= tower.m_ThisTowerNode;
				
				TowerNode_Flinger flinger = tower.GetComponent<TowerNode_Flinger>();
				
				if(towerNode != null && !towerNode.m_isWallSegment && !towerNode.m_isBeingDestroyed && flinger != null && flinger.m_ThingsToFling.Length > 0) {
					
					if(a_ForSelection) {
						
						// ignore towers that cannot be selected and fired from?
						if(flinger.m_DisableBuildMenu)
							continue;
						
					}
					
					if((GameManager.GetInstance().m_GameRules.m_GameMode == GameConditions.GameModeType.Local_Hotseat &&
						tower.gameObject.GetComponent<Hitpoints>().PlayerID == GameManager.GetInstance().m_Turn) || 
						((GameManager.GetInstance().m_GameRules.m_GameMode == GameConditions.GameModeType.Local_Splitscreen ||
						 GameManager.GetInstance().m_GameRules.m_GameMode == GameConditions.GameModeType.Online_Skirmish) && 
							GameManager.GetInstance().m_PlayerList[tower.gameObject.GetComponent<Hitpoints>().PlayerID-1].m_IsLocalPlayer )
					  )
					{
						float dist = Vector3.Distance(a_CentrePoint, tower.transform.position);
						if(dist < nearestDist)
						{
							nearestTower	= tower.transform;
							nearestDist		= dist;
						}
					}
				}
			}
		}
		
		return nearestTower;
	}
	
	/// <summary>
	/// True if any projectile's builder effect builds a tower of the given tech type.
	/// </summary>
	public bool					HasTowerOfType(TowerType a_Type)
	{
		for(int i = 0; i < m_ThingsToFling.Length; i++) {
			
			if(m_ThingsToFling[i].m_BuilderEffect != null) {
				if(m_ThingsToFling[i].m_BuilderEffect.m_TowerToBuildPrefab.m_eTechType == a_Type) {
					
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns the index of the first projectile that builds the given tower type, or 0 when none
	/// does, which matches the first entry's index.
	/// </summary>
	public int					GetProjectileIDForTowerType(TowerType a_Type)
	{
		for(int i = 0; i < m_ThingsToFling.Length; i++) {
			
			if(m_ThingsToFling[i].m_BuilderEffect != null) {
				if(m_ThingsToFling[i].m_BuilderEffect.m_TowerToBuildPrefab.m_eTechType == a_Type) {
					
					return i;
				}
			}
		}
		
		return 0;
	}
}
