/*
 * Drives a launched projectile in flight. It tints its meshes with the player's team colour, grows
 * its first child back to full size after the apex, spins an optional mesh, and lets the owner's
 * camera follow it across the ground. Start needs m_CurrentParentTower, m_PlayerID and
 * m_LaunchAngle to be set by the spawner before it runs, and m_FlungTowerTransform must also be
 * set before any wall segment is laid. When the projectile carries a tower and a wall prefab,
 * FixedUpdate lays one segment per unit of horizontal travel through SpawnWallSegment. Each
 * segment carries its own FlingProjectile, and in wall-builder mode it fades in as it drops to the
 * ground.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FlingProjectile : MonoBehaviour
{
    protected Rigidbody             m_Rigidbody             = null;
    protected Collider              m_Collider              = null;
    protected Transform             m_CameraTransform       = null;
    protected Transform             m_Transform             = null;
    protected Transform             m_ChildTransform        = null;
    protected Vector3               m_ChildFinalScale       = Vector3.one;
    /// <summary>
    /// Time.time when Start ran; Update subtracts it to measure how long the projectile kept
    /// rising.
    /// </summary>
    protected float                 m_TimeAtLaunch          = 0.0f;
    public ProjectileType           m_ProjectileType        = ProjectileType.Utility;
    /// <summary>
    /// FixedUpdate flattens this to y = 0, and SpawnWallSegment moves it onto each new wall
    /// position, so it marks where the next segment's one-unit spacing is measured from.
    /// </summary>
    protected Vector3               m_StartPosition         = Vector3.zero;
    /// <summary>
    /// Seconds from launch to apex, rewritten each frame while vertical velocity is positive; the 3
    /// s default is used only if the projectile never rises.
    /// </summary>
    protected float                 m_TimeToApex            = 3f;

	public Texture2D				m_BuildMenuIcon         = null;
	public GameObject				m_TowerToBuild          = null;
    public bool						m_requiresGems          = false;
    public bool                     m_requiresGold          = false;
    public bool						m_forceDisabledInBuildMenus = false;

	public int						m_BuildCooldownPenalty	= 0;
	public float					m_RealtimeShotCooldown  = 0.0f;

	public GameObject               m_BuildParticlesPrefab  = null;
    
    public string                   m_BuildMenuName         = string.Empty;
    public bool                     m_isWallBuilder         = false;
    public GameObject               m_WallBuilderPrefab     = null;
    public bool                     m_scaleDuringFlight     = true;
    public bool                     m_cameraTracking        = true;
    public Transform                m_ChainTransform        = null;
            
    [System.NonSerialized]
    public float                    m_LaunchAngle           = 0.0f;
    [System.NonSerialized]
    public Transform                m_FlungTowerTransform   = null;
   
    /// <summary>
    /// Number of segments laid so far; it multiplies the unit launch direction, so segment n sits n
    /// units from m_FlungTowerTransform.
    /// </summary>
    protected int                   m_WallsSpawned          = 0;
    /// <summary>
    /// Point ten units above the projectile, refreshed in Update, from which SpawnWallSegment casts
    /// down to find the ground.
    /// </summary>
    protected Vector3               m_FinalPositionCastPosition;
    protected Quaternion            m_StartingRotation      = Quaternion.identity;
    [System.NonSerialized]
    public TowerNode                m_CurrentParentTower    = null;
    [System.NonSerialized]
    public TowerNode                m_MyNewTowerNode        = null;
    public bool                     m_faceFlingAngle        = true;
    public bool                     m_BuildFailed           = false;
    protected static int            m_SpawnCount            = 0;

    public string                   m_Info                  = "";
    public float                    m_InitialYVal           = 0.0f;
    public Vector3                  m_InitalPos             = Vector3.zero;
    /// <summary>
    /// Ground height under a wall segment, found by the layer-15 raycast in Start; together with
    /// m_InitialYVal it sets the range of the fade.
    /// </summary>
    public float                    m_LandingYVal           = 0.0f;
    public float                    m_HighestPoint          = 0.0f;
    public Vector3                  m_PosInHighest          = Vector3.zero;
    public bool                     m_SpecialProjectile     = false;

    public int                      m_BuildColor            = 0;

    public MeshRenderer             m_WallRenderer          = null;
    public Transform                m_ProjectileMesh        = null;
    protected Vector3               m_SpinAxis              = Vector3.zero;
    protected float                 m_SpinSpeed             = 0.0f; 
    public int                      m_PlayerID              = 0;
    /// <summary>
    /// Ground height of the last segment whose height change stayed within 0.5; starts at
    /// m_InitialYVal.
    /// </summary>
    public float                    m_LastWallPosition      = 0.0f;
    public GameObject               m_ParticlesToDeparent   = null;
    public List<Point>              m_IgnoreCollisionFields = new List<Point>();
    public bool                     m_CollisionDetected     = false;
    
    [System.NonSerialized]
    public List<TowerNode_Building> m_E3StupidWallList      = new List<TowerNode_Building>();
    
    public FlingProjectile          m_ParentProjectile      = null;
    
    protected bool                  m_isDestroying          = false;
    /// <summary>
    /// Shared by all instances; resolved once from ScreenManager or by name, then reused.
    /// </summary>
    public static GameObject        m_TowersParent          = null;
    
	protected void Awake()
	{
        m_InitalPos     = transform.position;
        m_Transform     = transform;
	}

	protected void Start()
	{
        // Every material on every child renderer gets the team colour, and the lookup dereferences
        // m_CurrentParentTower, so the spawner must assign that node first.
        Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
        for( int i = 0; i < renderers.Length; ++i )
        {
            if( renderers[ i ] != null )
            {
                for( int ii = 0; ii < renderers[ i ].materials.Length; ++ii )
                {
                    Material material = renderers[ i ].materials[ ii ];
                    if( material != null )
                    {
                        material.SetColor( "_Color", TeamColorPicker.GetPlayerColor( m_BuildColor, m_CurrentParentTower.m_ThisTowerBuilding.m_RaceType ) );
                    }
                }
            }
        }

		if( m_TowersParent == null && ScreenManager.m_Instance != null )
		{
			m_TowersParent = ScreenManager.m_Instance.m_TowersParent;
		}
		
		if( m_TowersParent == null )
		{
			m_TowersParent = GameObject.Find( "TowersParent" );
		}

        m_Rigidbody = GetComponent<Rigidbody>();
		m_Collider	= GetComponent<Collider>();
		
		// m_PlayerID is 1-based here: player 1 reads m_PlayerList[0], and the camera of that
		// player's screen is the one that follows the projectile.
		m_CameraTransform = ScreenManager.m_Instance.getCameraControl(GameManager.GetInstance().m_PlayerList[ m_PlayerID - 1 ].m_ScreenID).transform;
        
        m_Transform     = transform;
        // The first child holds the visible model; its authored scale is kept as the target that
        // Update grows back to.
        m_ChildTransform= m_Transform.GetChild( 0 );
        m_ChildFinalScale = m_ChildTransform.localScale;
        m_TimeAtLaunch  = Time.time;
        m_StartPosition = m_Transform.position;
        if( m_faceFlingAngle == true )
        {
            m_Transform.rotation = Quaternion.Euler( 0.0f, m_LaunchAngle, 0.0f );
        }
        m_StartingRotation  = m_Transform.rotation;

        if( m_ChainTransform != null )
        {
            m_ChainTransform.rotation = m_StartingRotation;
        }

        // The tumble axis is the projectile's right axis (up × forward), tilted by a random vector
        // of length 0.5 so each projectile spins slightly differently.
        m_SpinAxis = UnityEngine.Random.onUnitSphere * 0.5f + Vector3.Cross( m_Transform.up, m_Transform.forward );
        m_SpinSpeed = 500.0f;
        
        if( m_isWallBuilder == false )
        {
            if( m_scaleDuringFlight == true )
            {
                // Non-wall projectiles start at half size on every axis and grow back during
                // descent.
                m_ChildTransform.localScale = ( m_ChildFinalScale * 0.5f );  
            }                      
        }
        else
        {
            // Wall segments are halved only in height.
            m_ChildTransform.localScale = new Vector3( m_ChildFinalScale.x, ( m_ChildFinalScale.y * 0.5f ), m_ChildFinalScale.z );

            m_InitialYVal = m_Transform.position.y;

            RaycastHit hit;
            // Casts from 10 units above, 100 units down, against layer 15 only; the hit height
            // becomes the bottom of the fade range.
            if( Physics.Raycast( m_Transform.position + new Vector3( 0.0f, 10.0f, 0.0f ), Vector3.down, out hit, 100.0f, 1 << 15 ) )
            {
                m_LandingYVal = hit.point.y;
            }
            else
            {
                Debug.LogError( "Raycast from a wall didn't hit the ground??", gameObject );
            }
        }

        // For wall segments this is the spawn height; otherwise m_InitialYVal still holds its
        // serialized value here.
        m_LastWallPosition = m_InitialYVal;
	}

	protected void Update()
	{
        if( m_isWallBuilder == false)
        {
            if( m_cameraTracking == true )
            {
			    // Eases the camera toward the projectile on X and Z at 5 × deltaTime per frame,
			    // keeping the camera's height.
			    m_CameraTransform.position = Vector3.Lerp( m_CameraTransform.position, new Vector3( m_Transform.position.x, m_CameraTransform.position.y, m_Transform.position.z ), ( 5.0f * Time.deltaTime ) );
            }
        }
        else
        {
            //  Wall alpha
            float newAlpha = Mathf.Clamp01( 1.25f - ( ( m_Transform.position.y - m_LandingYVal ) / ( m_InitialYVal - m_LandingYVal ) ) );
            // The alpha above maps height to opacity: with m_InitialYVal 10 and m_LandingYVal 0, y
            // = 10 gives 0.25, y = 5 gives 0.75, and anything at or below 2.5 is fully opaque.
            m_WallRenderer.material.SetFloat( "_Alpha", newAlpha );
        }

        if( m_scaleDuringFlight == true )
        {
		    // While rising, the elapsed time is stored as the apex time; once falling, it stays at
		    // the value from the last rising frame.
		    if( m_Rigidbody.velocity.y > 0.0f )
		    {
			    m_TimeToApex = Time.time - m_TimeAtLaunch;
		    }
		    else
		    {
                // Grows toward full scale at deltaTime divided by half the apex time; with a 1 s
                // rise at 60 fps, each frame closes about 3.3% of the remaining gap.
                m_ChildTransform.localScale = Vector3.Lerp( m_ChildTransform.localScale, m_ChildFinalScale, ( Time.deltaTime * ( 1.0f / ( m_TimeToApex * 0.5f ) ) ) );
		    }
        }

        // Stored for SpawnWallSegment, which FixedUpdate may call before the next Update; the
        // 20-unit cast then reaches from 10 above to 10 below the projectile.
        m_FinalPositionCastPosition = ( m_Transform.position + ( Vector3.up * 10.0f ) );

        if( m_ProjectileMesh != null )
        {
            // Spins the mesh about its own centre at 500 degrees per second around the axis chosen
            // in Start.
            m_ProjectileMesh.RotateAround( m_ProjectileMesh.position, m_SpinAxis, ( m_SpinSpeed * Time.deltaTime ) );
        }
	}

    protected void FixedUpdate()
    {
        // Only a tower-carrying projectile that is not itself a wall and has a wall prefab lays
        // segments.
        if( m_TowerToBuild != null && m_isWallBuilder == false && m_WallBuilderPrefab != null )
        {
            m_StartPosition.y = 0.0f;

            Vector3 currentPosition = m_Transform.position;
            currentPosition.y = 0.0f;
            // Distances are measured on the XZ plane. The loop depends on SpawnWallSegment moving
            // m_StartPosition forward, and it stops once the start lies under one unit from the
            // projectile, so one physics tick can lay several segments.
            while( Vector3.Distance( m_StartPosition, currentPosition ) >= 1.0f )
            {
                SpawnWallSegment();
                currentPosition = m_Transform.position;
                currentPosition.y = 0.0f;
            }
        }
    }

	private void OnDestroy()
	{
        if( m_isWallBuilder == false )
        {
            // In local split-screen turn-based play, the owner's screen is shrunk back when the
            // shot ends.
            if( GameManager.GetInstance().m_GameRules.m_GameMode == GameConditions.GameModeType.Local_Splitscreen
                && GameManager.GetInstance().m_GameRules.m_TurnBased == true )
            {
                ScreenManager.m_Instance.m_Screens[GameManager.GetInstance().m_PlayerList[m_PlayerID - 1].m_ScreenID].Shrink();
            }
            // Only the main projectile ends the wait event, after 2 s; wall segments skip this
            // branch.
            GameManager.GetInstance().EndWaitEvent( 2.0f );
        }

        if( m_ParticlesToDeparent != null )
        {
            // Detached so the trail outlives the projectile: emission is turned off so no new
            // particles start, existing ones keep playing, and the object is destroyed 2 s later.
            m_ParticlesToDeparent.transform.parent = null;
            Destroy( m_ParticlesToDeparent, 2.0f );

            ParticleSystem[] particleSystems = m_ParticlesToDeparent.GetComponentsInChildren<ParticleSystem>();
            for( int i = 0; i < particleSystems.Length; ++i )
            {
                particleSystems[i].enableEmission = false;
            }
        }
	}

    protected void SpawnWallSegment()
    {
        RaycastHit hit;
        // Casts 20 units down from the point stored in Update against layer 15; the hit height is
        // used only in the m_LastWallPosition comparison at the end.
        Physics.Raycast( m_FinalPositionCastPosition, Vector3.down, out hit, 20.0f, 1 << 15 );

        ++m_WallsSpawned;
        // Segments are placed along the launch yaw from the flung tower. (sin a, 0, cos a) is a
        // unit vector, so with a = 90 the third segment sits 3 units along +X from
        // m_FlungTowerTransform.
        Vector3 currentWallPosition = m_FlungTowerTransform.position + ( new Vector3( Mathf.Sin( m_LaunchAngle * Mathf.Deg2Rad ), 0.0f, Mathf.Cos( m_LaunchAngle * Mathf.Deg2Rad ) ) * m_WallsSpawned );
        // Half a unit below the projectile's current height.
        currentWallPosition.y = m_Transform.position.y - 0.5f;

        GameObject wall = E3CrappyPoolManager.GetWallFlinger( GameManager.GetInstance().m_PlayerList[ m_PlayerID - 1 ].m_Race.m_PlayerRace, currentWallPosition, Quaternion.Euler( 0.0f, m_LaunchAngle, 0.0f ) );
        Collider wallCollider = wall.GetComponent<Collider>();
        // The wall shares the projectile's tag and is set to ignore collisions with it, so the
        // carrying projectile is not blocked by the walls it lays.
        wallCollider.tag = m_Transform.tag;
        Physics.IgnoreCollision( m_Collider, wallCollider );

        FlingProjectile newWall = wallCollider.GetComponent<FlingProjectile>();
        newWall.m_ParentProjectile = this;

        newWall.m_CurrentParentTower = m_CurrentParentTower;
        // Builds a chain of nodes: the new segment's node hangs off the current parent, then this
        // projectile adopts that node as its parent, so the next segment attaches to this one.
        newWall.m_MyNewTowerNode = TowerNode.NewTowerNode( null, true );
        newWall.m_MyNewTowerNode.SetParentNode( newWall.m_CurrentParentTower );

        newWall.m_BuildColor = m_BuildColor;
        newWall.m_PlayerID = m_PlayerID;
        m_CurrentParentTower = newWall.m_MyNewTowerNode;
        // The same list instance is handed on, so all segments share one set of ignored fields.
        newWall.m_IgnoreCollisionFields = m_IgnoreCollisionFields;
        // Moving the start onto this segment, flattened, is what lets the FixedUpdate loop end.
        m_StartPosition = currentWallPosition;
        m_StartPosition.y = 0;

        // A height jump over 0.5 leaves m_LastWallPosition at the previous ground height;
        // otherwise it tracks the new hit.
        if( Mathf.Abs( hit.point.y - m_LastWallPosition ) > 0.5f )
        {
            return;
        }
        m_LastWallPosition = hit.point.y;
    }
}
