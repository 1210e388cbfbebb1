/*
 * Runs a neutral cow that wanders to random nearby cells until it turns mad, then hunts the
 * nearest tower or player unit in its region and explodes, damaging towers and units around it.
 * Start adds the cow to GameManager's cow count and neutral list, and OnDestroy removes it from
 * both. When a calm cow goes mad, a new object built from m_MadCowPrefab replaces it; when a mad
 * cow goes mad, it explodes through DoAction and ExplodeDelayed. FindTarget reruns its search only
 * when m_Recalculate is set, and it uses an idle timer to keep roaming going. Repath and DoRoam
 * request paths from PathingManager, and online explosion damage goes through NetworkManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static GameConditions;

public class CowAI : UnitAI
{
    #region Variables
    /// <summary>
    /// Each tower and unit caught by the explosion takes this damage. The radius sets both the
    /// horizontal reach and the vertical band checked in ExplodeDelayed.
    /// </summary>
    public float m_ExplosionDamage;
    public float m_ExplosionRadius;

	public GameObject m_MadCowExplosion;
	public GameObject m_MadCowPrefab;

	/// <summary>
	/// Set this on the prefab to make a cow start mad. m_MadCowOwnerID is a 1-based player number,
	/// because every use subtracts one from it, either to index m_PlayerList or to name the
	/// damaging player.
	/// </summary>
	public bool m_StartMad = false;
    public int m_MadCowOwnerID = -1;

	/// <summary>
	/// Makes sure the explosion effect is spawned at most once per cow.
	/// </summary>
	private bool m_Exploding = false;
	private bool m_Roaming;
	/// <summary>
	/// Counts the seconds a roaming cow has stood on its reached roam point or on an unchanged
	/// cell. Once it passes m_IdleLimit (15.5), the cow picks a new roam point. m_PreviousPoint
	/// holds the cell from the last call, for the stuck check.
	/// </summary>
	private float m_IdleTimer;
    private Point m_PreviousPoint;
    
    private float m_IdleLimit = 15.5f;
    #endregion

    #region UnityMethods
    protected override void Start()
	{
        base.Start();
		// Adds the cow to the shared cow count and neutral list. OnDestroy undoes both, and
		// CowSpawner's cap relies on that count.
		GameManager.GetInstance().CowCount++;
        GameManager.GetInstance().m_NeutralUnits.Add( this );
        m_PreviousPoint = m_CurrentPoint;

		if (m_StartMad)
		{
			m_IsMad = true;
		}
	}

    protected override void InitialiseAfterGameIsReady()
    {
        // Runs the full setup in three cases: offline, online without unit syncing, or online for
        // a mad cow. A calm cow in a synced online game is skipped here, and SyncCow is the method
        // that calls Initialize for it.
        if( NetworkManager.m_UnitSyncingEnabled == false && GameManager.Instance.IsOnlineGame == true 
            || GameManager.Instance.IsOnlineGame == false 
            || ( GameManager.Instance.IsOnlineGame == true && IsMad ) )
        {
            base.InitialiseAfterGameIsReady();
            Initialize( true );

            if( NetworkManager.m_UnitSyncingEnabled == false && GameManager.Instance.IsOnlineGame == true )
            {
                // Without syncing, a cow that is already mad when the game becomes ready explodes
                // at once.
                if( IsMad == true )
                {
                    DoAction();
                }
            }

        }
    }
    #endregion

    #region Methods

    #region Mandatory Base Class Methods
    
    protected override void MovementEffect()
    {
        if (!m_IsMad)
        {
            m_Animator.BeginWalk();
            m_MovementSpeed = m_WalkSpeed;

        }
        else
        {
            m_Animator.BeginRun();
            m_MovementSpeed = m_RunSpeed;
        }
    }

    protected override void GoMad( bool a_Apply )
	{
        // A mad cow explodes. A calm cow is instead swapped for a new object made from
        // m_MadCowPrefab.
        if (m_IsMad)
        {
            DoAction();
        }
        else
        {
            // The replacement takes the same position and rotation and copies the book setting and
            // owner. It stays neutral (player -1 on both the unit and its hit points) and keeps
            // this cow's tower ID. Destroying this object runs OnDestroy, so CowCount drops here
            // and rises again in the new cow's Start.
            CowAI _Cow = (Instantiate(m_MadCowPrefab, transform.position, transform.rotation) as GameObject).GetComponent<CowAI>();
            _Cow.m_IsMad = true;
            _Cow.m_MoveWhileBookIsUp = m_MoveWhileBookIsUp;
            _Cow.m_MadCowOwnerID = m_MadCowOwnerID;
            _Cow.m_PlayerID = -1;

            _Cow.m_TowerNodeBuilding = _Cow.GetComponent<TowerNode_Building>();
            _Cow.m_TowerNodeBuilding.m_HitPoints.PlayerID = -1;
            _Cow.m_TowerNodeBuilding.m_TowerID = m_TowerNodeBuilding.m_TowerID;
            
            Destroy(gameObject);
        }
	}

	protected override void Repath()
	{	
		// If the target cell is closed and the cow is calm, it just picks a new roam point.
		// Otherwise a path is requested offline, or online only for a mad cow with syncing on
		// whose owner is the local player. In every other online case, no request is made.
		if(PathingManager.m_Instance.CheckClosedState(m_TargetPoint) 
            && m_IsMad == false)
		{
			DoRoam();
		}
        else if ( GameManager.Instance.IsOnlineGame == false 
            || ( GameManager.Instance.IsOnlineGame == true && NetworkManager.m_UnitSyncingEnabled == true && m_IsMad == true && GameManager.Instance.m_PlayerList[m_MadCowOwnerID - 1].m_IsLocalPlayer == true ) ) 
        {
            PathingManager.m_Instance.RequestPath( m_CurrentPoint, m_TargetPoint, OnRecievePath );
		}
	}

    public void SyncCow( string a_TowerID )
    {
        // Acts only when syncing online. It takes the given tower ID, makes the cow neutral, sets
        // its grid cell from its current local position and then initializes it.
        if( NetworkManager.m_UnitSyncingEnabled == true && GameManager.Instance.IsOnlineGame == true )
        {        
            m_TowerNodeBuilding.m_TowerID = a_TowerID;
            m_PlayerID = -1;

            m_CurrentPoint = EnvironmentHelper.ConvertWorldPointToMatrix( m_Transform.localPosition );

            Initialize( true );
        }
    }
	/// <summary>
	/// Runs once per new target. If the closest open slot is within one cell on both axes, the
	/// target is marked reached. Otherwise the closest vacant slot is assigned to m_TargetPoint
	/// before the repath check, so m_TargetPoint changes even while a repath is running, but
	/// SetTarget is called only when none is.
	/// </summary>
	private void OnTargetRecieved(TowerNode_Building a_Target)
	{
		if(a_Target != null)
		{
            m_CurrentTarget = a_Target;
            Point _OverallTarget = m_CurrentTarget.getClosestOpenPositionFromPoint(m_CurrentPoint);

			if( m_OldTarget != m_CurrentTarget )
			{
                m_OldTarget = m_CurrentTarget;

                if( Mathf.Abs( m_CurrentPoint.X - _OverallTarget.X ) <= 1 && Mathf.Abs( m_CurrentPoint.Y - _OverallTarget.Y ) <= 1 )
                {
                    m_TargetReached = true;
                    Debug.LogError("Target Reached");
                }
				else if( (m_TargetPoint = m_CurrentTarget.getClosestVacantPositionFromPoint( m_CurrentPoint ) ) != null && m_Repathing == false )
				{
					m_Repathing = true;

					SetTarget(m_TargetPoint);
				}
			}
		}	
	}

	/// <summary>
	/// The target search runs only for a mad cow with m_Recalculate set, and clears that flag at
	/// the end. The idle section below runs on every call while there is no target, and it drives
	/// roaming.
	/// </summary>
	protected override void FindTarget()
	{
		// If it's time to recalculate the target...
		if( m_Recalculate == true && m_IsMad == true )
		{
            m_TargetReached = false;
			// _Dist holds the best distance so far, and 0 means none yet, so the first eligible
			// candidate always wins. It starts at the distance to the current target point. For
			// example, if that is 5, a tower 3 cells away replaces the target, and after that a
			// unit 4 away does not.
			float _Dist = 0f;

            //Grabs the distance from current target
            if( m_CurrentTarget != null )
			{
                if( m_TargetPoint != null )
                {
					_Dist = Mathf.Sqrt( Mathf.Pow( (float)( m_CurrentPoint.X - m_TargetPoint.X ), 2 ) + Mathf.Pow( (float)( m_CurrentPoint.Y - m_TargetPoint.Y ), 2 ) );
                }
                else
                {
                    // A target that has no target point is dropped, so the loops below pick a
                    // target afresh.
                    m_CurrentTarget = null;
                }

			}
		
            for( int i = 0; i < GameManager.Instance.m_TowerList.Count; i++ )
			{
                // A tower counts only if it exists, has path slots around it, shares the cow's
                // region and has an origin. Its distance is the straight-line grid distance to
                // that origin.
                if( GameManager.Instance.m_TowerList[i] != null && GameManager.Instance.m_TowerList[i].m_SurroundingPathSlots.Count > 0 && GameManager.Instance.m_TowerList[i].IsSameRegionAsPoint( m_CurrentPoint ) && GameManager.Instance.m_TowerList[i].OriginPoint != null )
				{
                    float _Dist1 = Mathf.Sqrt( Mathf.Pow( (float)( m_CurrentPoint.X - GameManager.Instance.m_TowerList[i].OriginPoint.X ), 2 ) + Mathf.Pow( (float)( m_CurrentPoint.Y - GameManager.Instance.m_TowerList[i].OriginPoint.Y ), 2 ) );

                    if( _Dist > _Dist1 || _Dist == 0f )
					{
                        m_CurrentTarget = GameManager.Instance.m_TowerList[i];
						_Dist = _Dist1;
					}
				}
			}

            for( int j = 0; j < GameManager.Instance.m_PlayerList.Count; j++ )
            {
                foreach( IMoveable unit in GameManager.Instance.m_PlayerList[j].m_UnitList.Values )
                {
                    UnitAI _Unit = unit as UnitAI;
                    // Loop through all the units and calculate the distance between them.

                    if( _Unit == null || _Unit.GetComponent<TowerNode_Building>() == m_IgnoreTarget || _Unit == this )
                    {
                        // Do nothing.
                    }
                    else
                    {
                        // Entries that are not UnitAI, the ignored target and the cow itself were
                        // skipped above; here, units in another region are skipped. The chosen
                        // target is the unit's TowerNode_Building.
                        if( _Unit.TowerNode_Building.IsSameRegionAsPoint( m_CurrentPoint ) == false )
                        {
                            continue;
                        }

                        float _Dist1 = Mathf.Sqrt( Mathf.Pow( (float)( m_CurrentPoint.X - _Unit.m_CurrentPoint.X ), 2 ) + Mathf.Pow( (float)( m_CurrentPoint.Y - _Unit.m_CurrentPoint.Y ), 2 ) );
                        
                        // If it's less than the current distance, record a new shortest distance and say that's the new target.
                        if( _Dist > _Dist1 || _Dist == 0f )
                        {
                            m_CurrentTarget = _Unit.GetComponent<TowerNode_Building>();
                            _Dist = _Dist1;
                        }
                    }
                }
            }

            if( m_Path != null )
            {
                // Checks up to the last 20 path cells, counting back from the end and never
                // reaching index 0. With 30 cells it checks 29 down to 10. Repath runs once for
                // every closed cell it finds.
                for( int i = m_Path.Count - 1; i > Mathf.Max( 0, m_Path.Count - 21 ); i-- )
                {
                    if( PathingManager.m_Instance.CheckClosedState( m_Path[ i ] ) == true )
                    {
                        Repath();
                    }
                }
            }
            
            // If a new target has been found, attack it.
            if (m_CurrentTarget != null && m_OldTarget != m_CurrentTarget )
            {
                if(m_CurrentPoint == null)
                {
                    // Returning here skips resetting m_Recalculate, so the search runs again on
                    // the next call.
                    return;
                }

                // We need to get a destination for the cow. The destination is dependant on its distance from the overall target.

                m_IgnoreTarget = null; 
                m_OldTarget = m_CurrentTarget;
                m_IgnoreTarget = null;
                Point _OverallTarget = m_CurrentTarget.getClosestOpenPositionFromPoint( m_CurrentPoint );

                // If the cow is within two cells of the closest open slot on both axes, it counts
                // as arrived and needs no path (OnTargetRecieved uses one cell instead). Otherwise
                // the closest vacant slot becomes m_TargetPoint, and SetTarget runs only if no
                // repath is in progress.
                if( Mathf.Abs( m_CurrentPoint.X - _OverallTarget.X ) <= 2 && Mathf.Abs( m_CurrentPoint.Y - _OverallTarget.Y ) <= 2 )
                {
                    m_TargetPoint = _OverallTarget;
                    m_TargetReached = true;
                }
                else if( (m_TargetPoint = m_CurrentTarget.getClosestVacantPositionFromPoint( m_CurrentPoint ) ) != null && m_Repathing == false )
                {
                    m_Repathing = true;
                    SetTarget( m_TargetPoint );
                }
            }
            m_Recalculate = false;
        }



		if(m_CurrentTarget == null)
		{
            // Idle time grows while a roaming cow stands still on its reached roam point, or once
            // the timer is already past m_IdleLimit. Past the limit, the cow forces a target
            // recalculation and stops roaming, so DoRoam below picks a new point and resets the
            // timer. A roaming cow stuck on the same cell as the last call also builds up idle
            // time. Any other state resets the timer.
            if ((m_Roaming && m_TargetPoint != null && m_CurrentPoint.X == m_TargetPoint.X && m_CurrentPoint.Y == m_TargetPoint.Y && m_Moving == false) || m_IdleTimer > m_IdleLimit)
            {
                if(m_IdleTimer > m_IdleLimit)
                {
                    m_Recalculate = true;
                    m_Roaming = false;
                }

                m_IdleTimer += Time.deltaTime;
            }
            else if (m_Roaming && m_CurrentPoint.X == m_PreviousPoint.X && m_CurrentPoint.Y == m_PreviousPoint.Y)
            {
                m_IdleTimer += Time.deltaTime;
            }
            else
            {
                m_IdleTimer = 0;
            }

            if (!m_Roaming)
			{
				DoRoam();
			}

            m_PreviousPoint = m_CurrentPoint;

        }
	}

	protected override void DoAction()
	{
		// Only a mad cow explodes; a calm cow ignores the action.
		if(m_IsMad)
		{
			StartCoroutine(ExplodeDelayed());
		}
	}

    IEnumerator ExplodeDelayed()
	{
        GameObject explosionGO;

		// The effect is spawned only once, but the damage below runs every time this coroutine
		// runs.
		if(!m_Exploding)
		{
			explosionGO = (Instantiate(m_MadCowExplosion, m_Transform.position, Quaternion.identity) as GameObject);
			m_Exploding = true;
		}
       
        

        // Explosion force
        float _Distance = 0f;
        // Every collider in the sphere on this layer mask that has Hitpoints gets a push of
        // strength 15. The flag is true inside half the radius, so with radius 10 a target 4 away
        // gets true and one 6 away gets false.
        Collider[] _Hits = Physics.OverlapSphere( m_Transform.position, m_ExplosionRadius, 131072 );
        foreach ( Collider _Hit in _Hits )
        {
            Hitpoints _HP = _Hit.GetComponent<Hitpoints>();
            if ( _HP != null )
            {
                float _Dist = Vector3.Distance( transform.position, _HP.transform.position );
                _HP.ApplyExplosiveForce( transform.position, m_ExplosionRadius, 15f, _Dist < m_ExplosionRadius / 2f ? true : false );
            }

        }

        for( int i = 0; i < GameManager.Instance.m_TowerList.Count; i++ )
		{
            if( GameManager.Instance.m_TowerList[i] == null )
            {
                continue;
            }

            // Towers use the horizontal distance to their centre minus m_CollideRadius, so a
            // tower's edge counts. For example, with radius 10, a tower centre 12 away with
            // collide radius 3 gives 9, so it is hit.
            _Distance = ClassExtensions.HeightlessDistance( transform.position, GameManager.Instance.m_TowerList[i].transform.position ) - GameManager.Instance.m_TowerList[i].m_CollideRadius;

            if( _Distance < m_ExplosionRadius )
            {

                // Is the wall within the y range?
                // Fixed a bug where the explosion does not check to see if the y position of the cow vs the structure is at the right level.
                if( GameManager.Instance.m_TowerList[i].transform.position.y < transform.position.y + m_ExplosionRadius && GameManager.Instance.m_TowerList[i].transform.position.y > transform.position.y - m_ExplosionRadius )
                {
                    // Do Nothing.   
                } 
                else
                {
                    // If a tower's base lies outside the vertical band of plus or minus the
                    // radius, its top (base plus m_TowerHeight) must lie inside the band, or the
                    // tower is skipped.
                    if( !( GameManager.Instance.m_TowerList[i].transform.position.y + GameManager.Instance.m_TowerList[i].m_TowerHeight < transform.position.y + m_ExplosionRadius ) )
                    {
                        continue;
                    }

                    if( !( GameManager.Instance.m_TowerList[i].transform.position.y + GameManager.Instance.m_TowerList[i].m_TowerHeight > transform.position.y - m_ExplosionRadius ) )
                    {
                        continue;
                    }
                }

                // In online skirmish, damage is sent through NetworkManager only on the client
                // where the cow's owner is the local player. Other modes apply the damage
                // directly, credited to the owner's 0-based index.
                if( GameManager.Instance.m_GameRules.m_GameMode == GameModeType.Online_Skirmish )
                {
                    if( GameManager.Instance.m_PlayerList[m_MadCowOwnerID-1].m_IsLocalPlayer ) 
                    {
                        NetworkManager.DamageEntity( m_MadCowOwnerID - 1, GameManager.Instance.m_TowerList[i].m_HitPoints.PlayerID - 1, GameManager.Instance.m_TowerList[i].m_TowerID, m_ExplosionDamage );
                    }

                }
                else 
                {
                    // Local
                    GameManager.Instance.m_TowerList[i].m_HitPoints.ApplyDamage( m_MadCowOwnerID-1, m_ExplosionDamage, DamageType.EXPLOSIVE ); 
                }
			}
		}
            

        for( int i = 0; i < GameManager.Instance.m_UnitList.Count; i++ )
        {
            
            if( GameManager.Instance.m_UnitList[i] == null )
            {
                continue;
            }

            _Distance = ClassExtensions.HeightlessDistance( transform.position, GameManager.Instance.m_UnitList[i].transform.position );

            // A unit is hit only if its horizontal distance is under the radius and its base
            // height is within plus or minus the radius. Units without a TowerNode_Building are
            // logged and skipped, because damage goes through its hit points and tower ID.
            if( _Distance < m_ExplosionRadius )
            {
				// Is the unit within the y range?
				if( GameManager.Instance.m_UnitList[i].transform.position.y < transform.position.y + m_ExplosionRadius && GameManager.Instance.m_UnitList[i].transform.position.y > transform.position.y - m_ExplosionRadius )
				{
					if( GameManager.Instance.m_UnitList[i].TowerNode_Building == null )
					{
                        Debug.LogError( "TowerNode Null" );
						continue;
					}

                    if( GameManager.Instance.m_GameRules.m_GameMode == GameModeType.Online_Skirmish )
                    {		
						if( GameManager.Instance.m_PlayerList[m_MadCowOwnerID-1].m_IsLocalPlayer ) 
						{
							NetworkManager.DamageEntity( m_MadCowOwnerID-1, GameManager.Instance.m_UnitList[i].m_PlayerID-1, GameManager.Instance.m_UnitList[i].TowerNode_Building.m_TowerID, m_ExplosionDamage );
						}

    				}
					else
					{
		                GameManager.Instance.m_UnitList[i].TowerNode_Building.m_HitPoints.ApplyDamage( m_MadCowOwnerID-1, m_ExplosionDamage, DamageType.EXPLOSIVE ); 
					}
                }
            }
        }
                
        // Waits one frame after dealing damage. The cow then destroys itself only when online
        // without unit syncing.
        yield return null;

        if( GameManager.Instance.IsOnlineGame == true && NetworkManager.m_UnitSyncingEnabled == false )
        {
            Destroy( gameObject );
        }
	}

	private void OnDrawGizmos()
	{
		// Shows the explosion radius as a sphere in the editor.
		Gizmos.DrawSphere(transform.position, m_ExplosionRadius);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

        // Skips the bookkeeping when GetInstance returns null.
        if( GameManager.GetInstance() != null )
        {
            GameManager.GetInstance().CowCount--;
            GameManager.GetInstance().m_NeutralUnits.Remove( this );
        }
	}
	#endregion
	#endregion

	#region New Methods


	/// <summary>
	/// Gets a random valid position on the map and begins pathfinding to it.
	/// </summary>
	private void DoRoam()
	{
        // Roaming works only offline. Online, this returns without changing m_Roaming, the target
        // or the idle timer.
        if( GameManager.Instance.IsOnlineGame == true )
        {
            return;
        }

		// Picks a random valid cell within 10 of the current cell, resets the idle timer and paths
		// there with RepathLocal rather than the queued Repath.
		Point _Target = EnvironmentHelper.GetRandomValidPointAroundPoint( m_CurrentPoint, m_CurrentPoint, 10 );

		m_Roaming = true;
		m_IdleTimer = 0;
		m_TargetPoint = _Target;
		m_TargetReached = false;
		RepathLocal();
	}
    #endregion

    #region Interface Methods
    public override void PickupUnit( Transform a_PickupTransform, bool a_Lizard = false )
	{
		// Turns off any position tween so it no longer moves the cow. It then parents the cow to
		// the pickup transform at the same position and rotation so the cow follows it, and marks
		// the cow disabled while it is carried.
		TweenPosition _POS = GetComponent<TweenPosition>();
		if(_POS != null)
		{
			_POS.enabled = false;
		}

		transform.position = a_PickupTransform.position;
		transform.parent = a_PickupTransform;
		transform.rotation = a_PickupTransform.rotation;

		m_Disabled = true;
		StopCoroutine("CheckAltitude");
		m_Animator.BeginPickup( a_Lizard );
	}

    public override void ThrowUnit()
    {
		m_Animator.BeginThrow();
    }


	#endregion
}
