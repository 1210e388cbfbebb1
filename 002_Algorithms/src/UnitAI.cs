/*
 * Base behaviour for grid-walking units: after Start scales the unit in and waits for the
 * environment, Initialize registers the unit and starts the MoveUnit coroutine, which steps one
 * grid cell at a time along m_Path. RepathLocal asks PathingManager for a path, and OnRecievePath
 * stores it reversed, so the next cell is always the last element. In online games with unit
 * syncing, the path is sent through NetworkManager instead, and SyncUnit installs a path given as
 * a string. Subclasses plug in targeting and actions through FindTarget, DoAction and
 * MovementEffect, which share m_Recalculate, m_TargetReached, m_CurrentTarget and m_TargetPoint
 * with the movement loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Owns stepping, path state, the per-turn move budget and grid-cell occupancy; target choice and
/// what happens on arrival come from the virtual hooks overridden in subclasses.
/// </summary>
public class UnitAI : MonoBehaviour, IMoveable 
{
    /// <summary>
    /// One-based player number: the player list is indexed with m_PlayerID - 1, and Initialize
    /// registers the unit only when that index falls in 0..Count-1.
    /// </summary>
    public int m_PlayerID;
    /// <summary>
    /// In turn-based play an action needs m_CurrentMovesLeft strictly greater than this value.
    /// </summary>
    public int m_ActionCost = 1;
    public bool m_Recalculate = true; // Don't Change this to False, will break all enemies
    /// <summary>
    /// Seconds waited after each real-time DoAction; SpeedModifier subtracts from it, so a faster
    /// unit also acts sooner.
    /// </summary>
    public float m_ActionSpeed = 1f;
    /// <summary>
    /// Multiplies granted move points into a step budget: 3 points * 0.8 = 2.4, and since a step is
    /// allowed while the budget is above 0, the unit steps at 2.4, 1.4 and 0.4, which is three
    /// steps, and stops at -0.6.
    /// </summary>
    public float m_WalkSpeed = 0.8f;
    public float m_RunSpeed = 2.8f;
    
    /// <summary>
    /// When false, MoveUnit neither steps nor requests paths, even with budget left.
    /// </summary>
    protected bool m_UsePathing = true;
    protected bool m_IsMad;
    protected bool m_IsFrozen;

    /// <summary>
    /// Grid cell the unit stands on; first set from the world position once the environment is
    /// ready, then moved forward one cell per step.
    /// </summary>
    public Point m_CurrentPoint;

    protected bool m_Repathing;
    protected bool m_Charging;            
    protected bool m_Moving;

    public UnitType m_UnitType;

    public bool m_Disabled; 

    public UnitAnimator m_Animator;
    /// <summary>
    /// Starts true; Initialize and SetTarget clear it, and it is set again once the unit is within
    /// 2 cells of m_TargetPoint on both axes.
    /// </summary>
    protected bool m_TargetReached = true;
    public bool TargetReached
    {
        get { return m_TargetReached; }
    }

    protected bool m_UseLocalPathOnly;
    protected float m_MadnessDuration = 0;
    protected float m_FreezeDuration = 0;
    protected float m_Altitude; 

    /// <summary>
    /// Steps per second: each cell move is tweened and waited for 1/8 = 0.125 seconds.
    /// </summary>
    protected float m_MovementSpeed = 8;
    protected Point m_TargetPoint;
    protected Transform m_Transform;
    protected TowerNode_Building m_CurrentTarget;

    public Spawner MySpawner { get; set; }

    protected TowerNode_Building m_IgnoreTarget = null;
    protected TowerNode_Building m_OldTarget = null;

    private int m_MoveTimes;
    private bool m_Dying = false;

    /// <summary>
    /// Held in reverse order, so the next cell is at the end of the list and steps remove from the
    /// end.
    /// </summary>
    [SerializeField]
    protected List<Point> m_Path = new List<Point>();
    protected List<Point> m_AbstractPath = new List<Point>();
    protected List<Transform> m_IgnoreList = new List<Transform>();

    /// <summary>
    /// Turn-based step budget, filled from m_MoveTimes and reduced by one per step; it is ignored
    /// when m_UseMoveCounter is false.
    /// </summary>
    private float m_CurrentMovesLeft;
    /// <summary>
    /// Builds up while the next cell is not pathable; past 1.2 seconds the target cell is picked
    /// again and a new path is requested.
    /// </summary>
    private float m_BlockedWaitTimer = 0;
    /// <summary>
    /// Last cell this unit marked occupied, so DeathEvent can free it.
    /// </summary>
    private Point m_LastOccupiedPoint;

    private Vector3 m_NextMove;
    private Vector3 m_RotationDirection = Vector3.zero;

    protected TowerNode_Building m_TowerNodeBuilding;

    /// <summary>
    /// Blocks a second path request while one is pending; OnRecievePath clears it.
    /// </summary>
    private bool m_PathRequested;
    
    /// <summary>
    /// Cleared in Start for real-time games, so steps and actions there do not consume
    /// m_CurrentMovesLeft.
    /// </summary>
    private bool m_UseMoveCounter = true;
    private GameObject m_MadnessEffect;
    public GameObject m_MadnessEffectPrefab;

    private Transform m_TransformToScale;

    float m_SpeedModifier = 0;
    /// <summary>
    /// The setter adds instead of assigning: setting 0.5 twice adds 1.0 in total. For example, 0.5
    /// turns walk 0.8 into 1.3, run 2.8 into 3.3 and the action delay 1 into 0.5.
    /// </summary>
    public float SpeedModifier 
    {
        get { return m_SpeedModifier; }
        set { 
            m_SpeedModifier += value;
            m_WalkSpeed += value;
            m_RunSpeed += value;
            m_ActionSpeed += -value;
        }
    }

    float m_DamageModifier = 0;
    /// <summary>
    /// Also adds to the value stored, and for a CombatAI the same amount is added straight onto
    /// m_Damage.
    /// </summary>
    public float DamageModifier 
    {
        get { return m_DamageModifier; }
        set 
        {
            m_DamageModifier += value;
            if (this is CombatAI)
            {
                (this as CombatAI).m_Damage += value;
            }
        }
    }

    public bool IsMad
    {
        get { return m_IsMad; }
    }

    public TowerNode_Building TowerNode_Building
    {
        get { return m_TowerNodeBuilding; }
    }

    public bool m_PickedUp = false; // check if player is holding me
    public bool m_MoveWhileBookIsUp = false;
    bool m_TutorialGoIdle;

    bool DrawPath = false;

    /// <summary>
    /// Set while TempIgnore runs; the base FindTarget returns early and MoveUnit skips repathing on
    /// an empty path while it is set.
    /// </summary>
    protected bool m_TempHaltCalculations;

    #region Unity Events

    protected virtual void Start () 
    {
        // scaling in the unit.
        m_TransformToScale = GetComponentInChildren<Transform>();
        // The unit starts at zero scale and is tweened up to full size over 2 seconds.
        m_TransformToScale.localScale = Vector3.zero;
        TweenScale.Begin(m_TransformToScale.gameObject, 2f, Vector3.one);

        // Holds off target finding for half a second, then asks for a recalculation.
        StartCoroutine(TempIgnore(0.5f, true));
        if (m_TowerNodeBuilding == null)
        {
            m_TowerNodeBuilding = GetComponent<TowerNode_Building>();
        }
       if (m_Animator == null) 
        {
           m_Animator = gameObject.GetComponent<UnitAnimator>();
        }

        m_Transform = transform;
        // Reading the grid position needs the pathing grid, so it waits until the environment
        // reports it is initialised.
        EnvironmentManager.Instance.FireOnInitialisedOrNow(InitialiseAfterGameIsReady);
        // Started by name so that OnDestroy and PickedUp can stop it with
        // StopCoroutine("CheckAltitude").
        StartCoroutine("CheckAltitude");
        m_Animator.BeginWait();

        if(!GameManager.GetInstance().m_GameRules.m_TurnBased)
        {
            m_UseMoveCounter = false;
        }
        // Madness applied through Hitpoints calls GoMad, which turns m_IsMad on or off.
        GetComponent<Hitpoints>().OnMadnessEffect += GoMad;
    }
    protected virtual void InitialiseAfterGameIsReady()
    {
        m_CurrentPoint = EnvironmentHelper.ConvertWorldPointToMatrix(m_Transform.localPosition);
        // Seeds the path with the current cell; MoveUnit removes path ends equal to
        // m_CurrentPoint, so this entry is dropped before any step.
        m_Path.Add(m_CurrentPoint);

        // check if location unit is spawned on can be walked upon
        if (PathingManager.m_Instance.m_PathingMatrixGround1D[m_CurrentPoint.X + m_CurrentPoint.Y * PathingManager.m_Instance.m_GridX] == 0)
        {
            Debug.LogError("Spawned on Bad Spot");
            // A disabled unit leaves the MoveUnit loop.
            m_Disabled = true;
        }
    }
    /// <summary>
    /// After two seconds this forces the idle animation and ends the MoveUnit loop through
    /// m_TutorialGoIdle.
    /// </summary>
    private IEnumerator TutorialGoIdle()
    {
        yield return new WaitForSeconds(2);
        m_TutorialGoIdle = true;
        m_Animator.GoIdle();
        m_Recalculate = false;
    }
    /// <summary>
    /// With the default argument, a unit created while a save is loading is destroyed; Unity's
    /// Destroy takes effect at the end of the frame, so the rest of this method still runs.
    /// </summary>
    public void Initialize(bool a_DestroyIfLoading = true)
    {
        if(a_DestroyIfLoading && SaveLoadManager.m_LoadingGame)
        {
            Destroy(gameObject);
        }
        m_TargetReached = false;
        m_TutorialGoIdle = false;
        m_Recalculate = true;
        // The movement loop runs until the unit is disabled, dying, forced idle or the component
        // is disabled.
        StartCoroutine(MoveUnit());

        // Cows are never added to a player's unit list or coloured.
        if (!(this is CowAI))
        {
            if (m_PlayerID - 1 < GameManager.GetInstance().m_PlayerList.Count &&
                m_PlayerID - 1 >= 0)
            {
                GameManager.GetInstance().m_PlayerList[m_PlayerID - 1].AddUnit(transform, this);

                // Any exception from colouring is swallowed, so registration with GameManager
                // below still happens.
                try
                {
                    m_TowerNodeBuilding.SetColor(m_PlayerID, true);
                }
                catch
                {

                }
            }
        }

        // Covers Initialize being called before Start has filled this reference.
        if (m_TowerNodeBuilding == null)
        {
            m_TowerNodeBuilding = GetComponent<TowerNode_Building>();
        }
        GameManager.Instance.RegisterNewUnit(this);       
        
    }
   
    void Update()
    {
        // temp? fix for start interal.
        if(EnvironmentManager.Instance.IsInitialised == false)
        {
            return;
        }

        // && binds tighter than ||, so this reads as (turn-based and moves left) or (real-time and
        // Running and not disabled); in turn-based play m_Disabled is not checked here.
        if ((GameManager.GetInstance().m_GameRules.m_TurnBased && m_CurrentMovesLeft > 0) ||
            GameManager.GetInstance().m_GameRules.m_TurnBased == false &&
            GameManager.GetInstance().m_CurrentState == GameManager.GameState.Running &&
            m_Disabled == false)
        {
            FindTarget();
        }

        if (m_RotationDirection != Vector3.zero && m_Moving && m_Disabled == false)
        {
            Quaternion _LookAt = Quaternion.LookRotation(m_RotationDirection);
            float _Angle = Quaternion.Angle(transform.rotation, _LookAt);
            // The angle is capped at 2 degrees, so the Slerp fraction angle/2 * deltaTime is at
            // most deltaTime. For a 90-degree turn at 60 fps, each frame covers about 1/60 of the
            // remaining rotation, which gives a gradual turn.
            _Angle = Mathf.Min(2f, _Angle);

            Quaternion _CurrentLookAt = Quaternion.Slerp(transform.rotation, _LookAt, _Angle / 2f * Time.deltaTime);
            transform.rotation = _CurrentLookAt;
        }
    }
    #endregion

    #region AI Functions
    protected virtual void FindTarget()
    {
        if (m_TempHaltCalculations)
        {
            return;
        }
    }
    protected virtual void DoAction() { }
    protected virtual void MovementEffect() { }
    #endregion

    #region Running Effect
    /// <summary>
    /// When madness ends, the target is dropped and a recalculation is requested, so the unit picks
    /// a new target.
    /// </summary>
    protected virtual void GoMad(bool a_Apply) 
    {
        m_IsMad = a_Apply;
        if (!m_IsMad)
        {
            m_CurrentTarget = null;
            m_TargetPoint = null;
            m_Recalculate = true;
        }
    }
    /// <summary>
    /// MoveUnit idles on every pass while m_IsFrozen is set; only the duration is stored here.
    /// </summary>
    protected virtual void FreezeUnit(float a_Duration) 
    {
        m_IsFrozen = true;
        m_FreezeDuration = a_Duration;
    }
    #endregion

    #region Pathing
    protected virtual void Repath() 
    { }

    protected virtual void OnDestroy() 
    {
        // GameManager may be gone during shutdown, in which case unregistering is skipped.
        if (GameManager.GetInstance() != null)
        {
            StopCoroutine("CheckAltitude");
            // Removes the unit only when the ID is in range, the player exists and the player's
            // list holds this transform.
            if (m_PlayerID > 0 && m_PlayerID <= GameManager.Instance.m_PlayerList.Count &&
                GameManager.GetInstance().m_PlayerList[m_PlayerID - 1] != null &&
                GameManager.GetInstance().m_PlayerList[m_PlayerID - 1].m_UnitList.ContainsKey(m_Transform))
            {
                GameManager.GetInstance().m_PlayerList[m_PlayerID - 1].RemoveUnit(m_Transform);
            }

            GameManager.Instance.m_UnitList.Remove(this);
        }
    }

    public virtual void PickedUp()
    {
        // Stops ground snapping while the unit is carried, and m_Disabled ends the MoveUnit loop.
        StopCoroutine("CheckAltitude");
        m_Disabled = true;
        
        if (GetComponent<TweenPosition>())
        {
            GetComponent<TweenPosition>().enabled = false;
        }
    }
    public void SetTarget(Point a_targetlocation)
    {
        // will cause to calculate new path
        m_TargetPoint = a_targetlocation;
        m_TargetReached = false;
        // Returns early when the new target is already within 2 cells, or when a request is
        // pending.
        RepathLocal();
    }

    protected void RepathLocal()
    {
        // In synced online games only the owning client computes paths: the unit's player for
        // normal units, and the player in m_MadCowOwnerID (one-based) for a mad cow.
        if (GameManager.Instance.IsOnlineGame &&
            NetworkManager.m_UnitSyncingEnabled)
        {
            // If Unit is a Cow
            if (this is CowAI)
            {
                // Don't want to sync a mad cow if I'm not the owner of last Corrupter touched
                CowAI _cow = this as CowAI;
                if (_cow.IsMad && GameManager.Instance.m_PlayerList[(_cow.m_MadCowOwnerID - 1)].m_IsLocalPlayer == false)
                {
                    return;
                }
            }
            else
            {
                // Don't want to sync if I'm not the owner of the unit
                if (GameManager.Instance.m_PlayerList[m_PlayerID - 1].m_IsLocalPlayer == false)
                {
                    return;
                }
            }
        }

        if (m_CurrentPoint != null && m_TargetPoint != null && m_PathRequested == false)
        {
            //Target point is nearby
            if (Mathf.Abs(m_CurrentPoint.X - m_TargetPoint.X) <= 2 && Mathf.Abs(m_CurrentPoint.Y - m_TargetPoint.Y) <= 2) 
            {
                m_TargetReached = true;
                return;
            }
            m_Path.Clear();
            // Paths are only requested inside one region; a target in another region is dropped
            // and a new one is asked for through m_Recalculate.
            if (PathingManager.m_Instance.m_Regions.IsSameRegion(m_CurrentPoint, m_TargetPoint)) //if in same region find local path
            {
                // The request is asynchronous; OnRecievePath receives the result and clears
                // m_PathRequested.
                PathingManager.m_Instance.RequestPath(m_CurrentPoint, m_TargetPoint, OnRecievePath);
                m_PathRequested = true;
            }
            else
            {
                if (m_TargetPoint != null)
                {
                    m_TargetPoint = null;
                    m_Recalculate = true;
                }
            }
            m_Animator.BeginWait();
        }
    }
    /// <summary>
    /// Receives a path whose first element is the start cell; reversing it puts the next step at
    /// the end, where MoveUnit reads it.
    /// </summary>
    protected void OnRecievePath(List<Point> a_Path)
    {
        m_Repathing = false;
        m_PathRequested = false;
        if (a_Path != null && a_Path.Count > 0)
        {
            // In synced online games the received path is not stored locally; the owner sends it,
            // with player index -2 for a mad cow, and the unit waits for SyncUnit to supply its
            // path.
            if (GameManager.Instance.IsOnlineGame &&
                NetworkManager.m_UnitSyncingEnabled)
            {
                // If Unit is a Cow
                if (this is CowAI)
                {
                    // Don't want to sync a mad cow if I'm not the owner of last Corrupter touched
                    CowAI _cow = this as CowAI;
                    if (_cow.IsMad && GameManager.Instance.m_PlayerList[(_cow.m_MadCowOwnerID - 1)].m_IsLocalPlayer)
                    {
                        NetworkManager.SyncUnit(m_TowerNodeBuilding.m_TowerID, -2, PathingManager.m_Instance.ConvertPathToPathString(a_Path));
                    }
                }
                else
                {
                    //Don't want to sync if I'm not the owner of the unit
                    if (GameManager.Instance.m_PlayerList[m_PlayerID - 1].m_IsLocalPlayer)
                    {
                        NetworkManager.SyncUnit(m_TowerNodeBuilding.m_TowerID, m_PlayerID - 1, PathingManager.m_Instance.ConvertPathToPathString(a_Path));
                    }
                }                

                m_Animator.BeginWait();
            }
            else
            {
                a_Path.Reverse();
                m_Path = a_Path;
            }
        }
        else
        {
            //Turret is stuck! :(
            m_Animator.BeginWait();
            m_Recalculate = true;
            m_Path.Clear();
            if (m_CurrentTarget != null)
            {
                m_CurrentTarget = null;
            }
            else
            {
                m_Recalculate = true;
            }
        }
        
    }
    /// <summary>
    /// Stops the current step and replaces the path from a direction string.
    /// </summary>
    public void SyncUnit(Vector3 a_Position, string a_PathString)
    {
        m_Moving = false;
        m_TargetReached = false;
        if (GetComponent<TweenPosition>())
        {
            GetComponent<TweenPosition>().enabled = false;
        }

        List<Point> _Path = PathingManager.m_Instance.ConvertDirectionString(a_PathString);
        // A first point of (0,0) marks the points as offsets: from current cell (5,7), offsets
        // (0,0),(1,0),(1,1) become (5,7),(6,7),(6,8).
        if(_Path[0].X == 0 && _Path[0].Y == 0)
        {
            for(int i = 0; i < _Path.Count; i++)
            {
                _Path[i].X += m_CurrentPoint.X;
                _Path[i].Y += m_CurrentPoint.Y;
            }
        }
        m_Path = _Path;
        // Reversed so (5,7) ends up last, where MoveUnit prunes it as the current cell.
        m_Path.Reverse();
    }
    /// <summary>
    /// Pauses target calculation for the given time, then sets m_Recalculate to the given value.
    /// </summary>
    protected IEnumerator TempIgnore(float a_IgnoreTime, bool a_Recalculate)
    {
        m_TempHaltCalculations = true;
        yield return new WaitForSeconds(a_IgnoreTime);
        m_Recalculate = a_Recalculate;
        m_TempHaltCalculations = false;
    }
    #endregion

    #region Turn Base Numbered Events
    /// <summary>
    /// Points are banked in m_MoveTimes and turned into the step budget by MoveUnit the next time
    /// the unit is not mid-step.
    /// </summary>
    public void AddMovePoints(int m_Moves)
    {
        RepathLocal();
        m_MoveTimes += m_Moves;
    }
    #endregion

    /// <summary>
    /// Returns true when current and target cells share a zone; otherwise it clears the target,
    /// asks for recalculation and calls FindTarget at once.
    /// </summary>
    private bool CheckPathRegions()
    {
        if (AbstractPathfinder.m_Instance.SameZone(m_CurrentPoint, m_TargetPoint))
        {
            return true;
        }
        else
        {
            m_Recalculate = true;
            m_Animator.BeginWait();
            m_TargetPoint = null;
            m_CurrentTarget = null;
            FindTarget();
            return false;
        }
    }
    /// <summary>
    /// Runs one pass per frame (or longer when it waits), handling either one step along the path
    /// or one action at the target.
    /// </summary>
    IEnumerator MoveUnit()
    {        
        while(enabled && m_Dying == false && m_TutorialGoIdle == false && m_Disabled == false)
        {
            // Marks the tile the unit stands on as occupied at the start of every pass; the tile
            // being stepped onto is marked occupied after each move.
            PathingManager.m_Instance.TogglePositionState(m_CurrentPoint.X, m_CurrentPoint.Y, false);
            // In any other game state the loop only yields, so the unit stands still.
            if ((GameManager.GetInstance().m_CurrentState == GameManager.GameState.Running || 
                GameManager.GetInstance().m_CurrentState == GameManager.GameState.Unit_Movement))
            {
                // During a campaign the unit pauses while the book UI is open, unless
                // m_MoveWhileBookIsUp allows movement.
                if (!m_MoveWhileBookIsUp && MonoBehaviourSingleton<BookManager>.Instance.IsActive &&
                    CampaignQuest.CampaignActive)
                {
                    yield return null;
                    continue;
                }
                if (m_IsFrozen)
                {
                    yield return null;
                    continue;
                }
                // Without a target, a recalculation is requested on every pass.
                if (m_CurrentTarget == null)
                {
                    m_Recalculate = true;
                }
                if (m_Moving == false)
                {
                    if (m_MoveTimes > 0)
                    {
                        // The whole bank is converted at once and reset, replacing any leftover
                        // budget.
                        m_CurrentMovesLeft = m_MoveTimes * m_WalkSpeed;
                        m_MoveTimes = 0;
                    }
                    if (m_TargetReached == false)
                    {
						if (m_CurrentMovesLeft > 0 || m_UseMoveCounter == false)
						{
							if (m_UsePathing)
							{
								// Prune lower paths anyway
								if (m_Path.Count > 0)
								{
									// Don't want to be at current spot, cause then will just be walking in spot
									while (m_Path.Count > 0 && m_CurrentPoint != null && m_Path[m_Path.Count - 1].Equals(m_CurrentPoint))
									{
										// Drops path ends equal to the current cell, so the next
										// step always moves to another cell.
										m_Path.Remove(m_Path[m_Path.Count - 1]);
									}

                                    // The next cell must be pathable right now; otherwise the
                                    // blocked branch below counts wait time.
                                    if (m_Path.Count > 0 && PathingManager.m_Instance.VerifyPathableState(m_Path[m_Path.Count - 1]) == true) 
                                    {
                                        MovementEffect();
                                        m_BlockedWaitTimer = 0;

                                        m_NextMove = EnvironmentHelper.ConvertMatrixPointToWorldPoint(m_Path[m_Path.Count - 1]);
                                    
                                        Point _PreviousPoint = m_CurrentPoint;
                                        m_RotationDirection = (m_NextMove + new Vector3(0, m_Transform.position.y, 0) - transform.position).normalized;
                                        m_CurrentPoint = m_Path[m_Path.Count - 1];

                                        m_Path.Remove(m_Path[m_Path.Count - 1]);

										m_Moving = true;

										// Moves occupancy from the previous cell to the new one
										// and stores the returned surrounding slots on the
										// building.
										gameObject.GetComponent<TowerNode_Building>().m_SurroundingPathSlots = PathingManager.m_Instance.MoveToPosition(m_CurrentPoint.X, m_CurrentPoint.Y, _PreviousPoint.X, _PreviousPoint.Y);
										m_LastOccupiedPoint = m_CurrentPoint;
                                        // Claims the new cell before the tween starts, so other
                                        // units treat it as taken during the move.
                                        PathingManager.m_Instance.TogglePositionState(m_LastOccupiedPoint.X, m_LastOccupiedPoint.Y, false);

                                        m_CurrentMovesLeft--;

                                        m_NextMove.y = transform.position.y;
                                        // The tween length matches the wait below:
                                        // 1/m_MovementSpeed seconds.
                                        TweenPosition.Begin(gameObject, 1f / m_MovementSpeed, m_NextMove);

                                        float _movingTimer = 0;

										// Waits frame by frame until the step time has passed;
										// SyncUnit can also clear m_Moving early.
										while (m_Moving)
										{
                                            yield return null;
                                            _movingTimer += Time.deltaTime;

                                            if (_movingTimer > (1f / m_MovementSpeed))
                                            {
                                                m_Moving = false;
                                            }
										}
										if (m_CurrentTarget != null)
										{
											// The cells around the target may have filled up, so
											// the closest vacant one is picked again after each
											// step; with none free, the target is remembered in
											// m_IgnoreTarget.
											m_TargetPoint = m_CurrentTarget.getClosestVacantPositionFromPoint(m_CurrentPoint);
											if (m_TargetPoint == null)
											{
												m_IgnoreTarget = m_CurrentTarget;
											}
										}

										// target location is close enough, then stop.
                                        if (m_CurrentPoint != null && m_TargetPoint != null &&
                                            Mathf.Abs(m_CurrentPoint.X - m_TargetPoint.X) <= 2 && Mathf.Abs(m_CurrentPoint.Y - m_TargetPoint.Y) <= 2)
                                        {
                                            m_TargetReached = true;
                                        }
                                        else
                                        {
                                            m_Recalculate = true;
                                            if (m_TargetPoint != null)
                                            {
                                                // GetDistance uses 10 per straight and 14 per
                                                // diagonal cell: dx=6,dy=1 gives 14+50=64 and
                                                // charges, while dx=7,dy=0 gives 70 and ends a
                                                // charge.
                                                int _Distance = GetDistance(m_CurrentPoint, m_TargetPoint);
                                                if (_Distance < 65)
                                                {
                                                    m_Charging = true;
                                                }
                                                else if (m_Charging == true)
                                                {
                                                    m_Charging = false;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        m_Recalculate = true;
                                        m_Animator.BeginWait();

                                        if (m_Path.Count > 0)
                                        {
                                            // Only one frame's time is added per blocked pass, and
                                            // only while a path still exists.
                                            m_BlockedWaitTimer += Time.deltaTime;
                                        }
                                        if (m_BlockedWaitTimer > 1.2)
                                        {
                                            m_BlockedWaitTimer = 0;
                                            m_Recalculate = true;

                                            if (m_CurrentTarget != null)
                                            {
                                                m_TargetPoint = m_CurrentTarget.getClosestVacantPositionFromPoint(m_CurrentPoint);
                                            }
                                            RepathLocal();
                                        }
                                    }
                                }
                                else
                                {
                                    // An empty path asks for a new one, unless TempIgnore is
                                    // holding calculations off.
                                    if (!m_TempHaltCalculations)
                                    {
                                        RepathLocal();
                                    }
                                }
                            }							
						}
						else
						{
							// Out of turn budget: the unit idles until AddMovePoints grants more.
							m_Animator.GoIdle();
						}
                    }
                    else
                    {
                        if (m_Animator.m_State == UnitAnimator.UnitAnimtions.Walking || m_Animator.m_State == UnitAnimator.UnitAnimtions.Running)
                        {
                            m_Animator.GoIdle();
                        }
                        if (m_CurrentTarget != null)
                        {
                            // Faces the target but keeps only the yaw, so the unit stays upright.
                            m_Transform.LookAt(m_CurrentTarget.transform.position);
                            m_Transform.rotation = Quaternion.Euler(0, m_Transform.rotation.eulerAngles.y, 0);

                            if (m_CurrentTarget.GetComponent<UnitAI>() != null)
                            {
                                // update point if unit is mad cow is moving around;

                                UnitAI _Unit = m_CurrentTarget.GetComponent<UnitAI>();


                                // A moving target unit restarts the chase once it is at least 2
                                // cells away on both axes; a move along only one axis does not
                                // trigger this.
                                if ((Mathf.Abs(m_CurrentPoint.X - _Unit.m_CurrentPoint.X) >= 2 && Mathf.Abs(m_CurrentPoint.Y - _Unit.m_CurrentPoint.Y) >= 2))
                                {
                                    m_TargetReached = false;
                                    m_Recalculate = true;
                                }
                            }
                        }

                        if (m_Animator.m_State == UnitAnimator.UnitAnimtions.Idle)
                        {
                            // Reads as (moves left > m_ActionCost) or (real-time and a target
                            // exists): with cost 1, a budget of 1.4 can act and a budget of 1.0
                            // cannot.
                            if (m_CurrentMovesLeft > m_ActionCost || m_UseMoveCounter == false && m_CurrentTarget != null)
                            {
                                if (m_TargetPoint != null && Mathf.Abs(m_CurrentPoint.X - m_TargetPoint.X) <= 2 && Mathf.Abs(m_CurrentPoint.Y - m_TargetPoint.Y) <= 2)
                                {
                                    m_Animator.BeginAttack();
                                    yield return new WaitForSeconds(0.5f);// temp fix for animation timing
                                    // turn based based games
                                    if (GameManager.Instance.m_GameRules.m_TurnBased)
                                    {
                                        // Turn-based attacks run DoAction up to three times,
                                        // stopping early if the target is cleared, and then zero
                                        // the budget, which ends this unit's turn.
                                        for (int i = 0; i < 3; i++)
                                        {
                                            if (m_CurrentTarget == null)
                                            {
                                                break;
                                            }
                                            DoAction();
                                        }

                                        // After a kill, a CombatAI goes back to waiting with an
                                        // empty path, so it looks for a new target.
                                        if (m_CurrentTarget != null && this is CombatAI && m_CurrentTarget.m_HitPoints.m_CurrentHP <= 0)
                                        {
                                            m_Charging = false;
                                            m_Animator.BeginWait();
                                            m_Path.Clear();
                                            m_TargetReached = false;
                                        }

                                        m_CurrentMovesLeft = 0;
                                    }
                                    else
                                    {
                                        if (m_CurrentTarget != null && !m_Dying)
                                        {
                                            DoAction();
                                            if (m_CurrentTarget != null && this is CombatAI && m_CurrentTarget.m_HitPoints.m_CurrentHP <= 0)
                                            {
                                                m_Charging = false;
                                                m_Animator.BeginWait();
                                                m_Path.Clear();
                                                m_TargetReached = false;
                                            }
                                            // In real time, one action is followed by a pause of
                                            // m_ActionSpeed seconds.
                                            yield return new WaitForSeconds(m_ActionSpeed);
                                        }
                                    }
                                }
                                else
                                {
                                    // Idle but out of range: after 1.5 seconds the target is
                                    // dropped and the chase restarts.
                                    yield return new WaitForSeconds(1.5f);
                                    m_CurrentTarget = null;
                                    m_Recalculate = true;
                                    m_TargetReached = false;
                                }
                            }
                        }
                    }
                }
                if (m_Moving)
                {
                    m_Moving = false;
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Frees the last claimed cell, ends the MoveUnit loop through m_Dying and plays the death
    /// animation for the last damage type.
    /// </summary>
    public void DeathEvent()
    {
        if(m_LastOccupiedPoint != null)
        {
            PathingManager.m_Instance.TogglePositionState(m_LastOccupiedPoint.X, m_LastOccupiedPoint.Y, true);
        }
        m_Dying = true;
        m_Animator.DeathEvent(m_TowerNodeBuilding.m_HitPoints.LastDamageType);
    }
    public virtual void PickupUnit(Transform a_PickupTransform, bool a_Lizard = false) { }
    public virtual void ThrowUnit() { }

    IEnumerator CheckAltitude()
    {
        do
        {
            RaycastHit hit;
            // Casts down from 20 units above, with a reach of 100, against layer 15 only; on a
            // miss, hit keeps its default, so the unit is placed at height 0.
            Physics.Raycast(m_Transform.position + Vector3.up * 20.0f, Vector3.down, out hit, 100, 1 << 15);
            m_Altitude = hit.point.y;
            m_Transform.position = new Vector3(m_Transform.position.x, m_Altitude, m_Transform.position.z);
            yield return null;
        } while (enabled);
    }
    /// <summary>
    /// Grid distance with straight steps costing 10 and diagonal steps 14; a null point returns
    /// 100, which is at least 65, so the unit does not charge.
    /// </summary>
    int GetDistance(Point a_PointA, Point a_PointB)
    {
        // temp hax for stupid lizard.
        if (a_PointA == null || a_PointB == null)
        {
            return 100;
        }
        int dstX = Mathf.Abs(a_PointA.X - a_PointB.X);
        int dstY = Mathf.Abs(a_PointA.Y - a_PointB.Y);

        if (dstX > dstY)
            return 14 * dstY + 10 * (dstX - dstY);
        return 14 * dstX + 10 * (dstY - dstX);
    }
    /// <summary>
    /// Always logs an error and returns -1, whatever point is passed.
    /// </summary>
    int GetPointIndexFromPath(Point a_Point)
    {
        Debug.LogError("Point Not Found on Path");
        return -1;
    }
    /// <summary>
    /// Writes, in this order: x, z, current HP, player ID, tower ID and unit type as an int; height
    /// is not written.
    /// </summary>
    public void SerializeUnit(UnitySerializer a_US)
    {
        a_US.Serialize(transform.position.x);
        a_US.Serialize(transform.position.z);
        a_US.Serialize(m_TowerNodeBuilding.m_HitPoints.m_CurrentHP);
        a_US.Serialize(m_PlayerID);
        a_US.Serialize(m_TowerNodeBuilding.m_TowerID);
        a_US.Serialize((int)m_UnitType);
    }
}
