/*
 * Drives a scripted single-player campaign mission as a scene-wide singleton: subclasses supply
 * the per-step behaviour through TriggerQuestStepEvent and the success and failure hooks, while
 * this base class tracks the step index, the current objective waypoint, camera moves and saved
 * progress. InitialiseQuest must run first, because it looks up the Mission and the player camera
 * that most other methods use; ActivateQuest then lets Update check fail conditions every frame.
 * Step changes go through ProceedToStep, which disables the build menu, waits, stores the new
 * index and calls TriggerQuestStepEvent. SetupNextWaypoint registers one occupy objective with the
 * Mission and every player, and OnProjectileLanded advances the quest when a landed tower sits
 * inside it. Completion raises the unlock progress in LocalPlayerPrefs and starts the next
 * campaign scene or returns to the main menu, while SerializeQuest and the Load methods write and
 * restore the home building, triggers and events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Fungus;

public abstract class CampaignQuest : MonoBehaviourSingleton<CampaignQuest>
{
    /// <summary>
    /// Static, so it outlives the instance; Awake resets it to false, and LoadQuestState sets it to
    /// true so a restored quest counts as past its intro.
    /// </summary>
    public static bool m_IntroCutsceneFinished = false;
    public string m_MissionTag = "Campaign";
    public float m_AutoGroundDefenseCooldownMod = 1;
    public float m_ShiledRegenMod = 1;
    public int m_BaseShieldStrength = 5;
    public float m_AIBuildSpeed = 12;
    public float m_AIMaxDeviation = 25;
    public float m_AIShotSpeed = 6;

    public string m_DiagToPlay;
    public OccupyWaypoint m_WaypointObjectivePrefab;
    public GameObject m_TargetPrefab;
    [HideInInspector]
    public CameraControl m_PlayerCamera;
    /// <summary>
    /// Indexed by WaypointPan and SetupNextWaypoint; an entry at the same index in
    /// m_WayPointObjectives is reused as the marker instead of instantiating
    /// m_WaypointObjectivePrefab under this transform.
    /// </summary>
    public Transform[] m_WayPointTransforms;
    public OccupyWaypoint[] m_WayPointObjectives;
    /// <summary>
    /// Records the index most recently passed to SetupNextWaypoint.
    /// </summary>
    protected int m_LastWaypointIndex;
    /// <summary>
    /// Indexed by CameraPan; NewWorldCameraTrack ignores out-of-range indices and null entries.
    /// </summary>
    public Transform[] m_CinematicTransforms;
    public List<EnemyAgentGroup> m_EnemyAgentGroups;

    public List<TargetGroup> m_TargetGroups;

    /// <summary>
    /// Coroutine_WaitForEndOfCombat waits until every unit in this list has been destroyed.
    /// </summary>
    protected List<TowerNode_Building> m_EnemyUnitsToDestroy = new List<TowerNode_Building>();

    public float m_AutoAirDefenseDelay;
    public int m_ShieldStrengthPerCrystal;
    public float m_GlobalCooldownMod;
    /// <summary>
    /// Left out of Unity serialization; LoadQuestState restores it from a tower ID, and
    /// FailConditionsMet treats null as a loss.
    /// </summary>
    [System.NonSerialized]
    public TowerNode_Building m_PlayerHomeBuilding;
    #region Protected Fields
    /// <summary>
    /// Either a scene objective from m_WayPointObjectives or an instantiated prefab; ClearWaypoint
    /// destroys it in both cases.
    /// </summary>
    protected OccupyWaypoint m_SpawnedWaypointMarker;
    protected Mission m_Mission;
    protected int m_HelpBoxIndex;
    protected bool m_CampaignActive;
    protected bool m_CampaignFailed;
    bool m_CampaignComplete;
    /// <summary>
    /// -1 means no step has started yet, so the first ProceedToNextStep moves to step 0.
    /// </summary>
    protected int m_QuestStepIndex = -1;
    #endregion


    #region Private Fields
    Coroutine m_DelayedDialogEnableCoroutine;
    Quaternion m_PlayerCameraOriginalRotation;
    List<TowerNode_Building> m_TowersBuilt = new List<TowerNode_Building>();
    /// <summary>
    /// Set by LoadQuestState so subclasses can tell a restored quest from a fresh one.
    /// </summary>
    protected bool m_QuestWasLoaded;
    #endregion


    #region Properties
    public int QuestStepIndex
    {
        get { return m_QuestStepIndex; }
    }

    /// <summary>
    /// Static so callers can ask without holding an instance; reports false when no instance
    /// exists.
    /// </summary>
    public static bool CampaignActive
    {
        get
        {
            if ( MonoBehaviourSingleton<CampaignQuest>.Instance == null )
            {
                return false;
            }
            
            return MonoBehaviourSingleton<CampaignQuest>.Instance.m_CampaignActive;
        }
    }



    /// <summary>
    /// Clears the singleton slot only while it still points at this object, so destroying a stale
    /// duplicate leaves the live instance registered.
    /// </summary>
    void OnDestroy()
    {
        if ( m_CurrentTutorialHelpPlate != null )
        {
            GameObject.Destroy( m_CurrentTutorialHelpPlate.gameObject );
        }
        if ( MonoBehaviourSingleton<CampaignQuest>.Instance == this )
        {
            MonoBehaviourSingleton<CampaignQuest>.m_Instance = null;
        }
    }


    protected abstract void TriggerQuestStepEvent();

    public string QuestName
    {
        get { return m_MissionTag; }
    }

    public bool CampaignComplete
    {
        get { return m_CampaignComplete; }
    }

    public bool CampaignFailed
    {
        get { return m_CampaignFailed; }
    }
    #endregion

    /// <summary>
    /// Returns false when MissionManager has no mission for m_MissionTag, leaving m_Mission null.
    /// Otherwise it resets the step to -1 and captures the camera rotation that DelayedWaypointPan
    /// later restores.
    /// </summary>
    public virtual bool InitialiseQuest()
    {
        Debug.LogError( "[" + this.name + "] Initialising quest", this.gameObject );
        m_Mission = MonoBehaviourSingleton<MissionManager>.Instance.getMission( m_MissionTag );
        if ( m_Mission == null )
        {
            return false;
        }

        m_QuestStepIndex = -1;

        m_PlayerCamera = ScreenManager.m_Instance.m_BookViewCameraControl;
        m_PlayerCameraOriginalRotation = m_PlayerCamera.ScreenCamera.transform.rotation;
        return true;
    }

    public virtual void OnProjectileLaunched( Projectile a_Projectile )
    {

    }

    /// <summary>
    /// Destroyed waypoints are pruned first and only the first remaining one is tested. The tower's
    /// height is replaced with the box transform's height, so containment depends on its horizontal
    /// placement whenever that height lies within the box's world bounds.
    /// </summary>
    public virtual void OnProjectileLanded( TowerNode_Building a_LandedTower )
    {
        bool bReachedObjective = false;
        if ( m_Mission != null )
        {

            m_Mission.m_OccupyObjectiveWaypoints.RemoveAll( ( waypoint ) => { return ( waypoint == null ); } );

            if ( m_Mission.m_OccupyObjectiveWaypoints.Count > 0 && a_LandedTower != null )
            {
                BoxCollider _BoundsObj = m_Mission.m_OccupyObjectiveWaypoints[0].GetComponent<BoxCollider>();
                Vector3 _TowerPos = a_LandedTower.transform.position;
                _TowerPos.y = _BoundsObj.transform.position.y;
                Debug.LogError( "Attempting box circle collision (not implemented)" );
                if ( EnvironmentHelper.BoxCircleCollisionCheck( _BoundsObj.transform.position, _BoundsObj.transform.rotation, _BoundsObj.size, _TowerPos, 2f ) )
                {

                }

                if ( _BoundsObj.bounds.Contains( _TowerPos ) )
                {
                    bReachedObjective = true;
                }
            }
        }

        if ( bReachedObjective )
        {
            Debug.LogError( "objective reached!" );
            // -1 means advance to the following step; any other value is the step to jump to.
            if ( m_Mission.m_OccupyObjectiveWaypoints[0].m_StepToProceedToWhenReached == -1 )
            {
                ProceedToNextStep();
            }
            else
            {
                ProceedToStep( m_Mission.m_OccupyObjectiveWaypoints[0].m_StepToProceedToWhenReached );
            }
        }
    }

    /// <summary>
    /// Fails when the home building is gone or its hit points are zero or below; Update calls this
    /// every frame while the quest runs.
    /// </summary>
    protected virtual bool FailConditionsMet()
    {

        if ( m_PlayerHomeBuilding == null )
        {
            return true;
        }

        if ( m_PlayerHomeBuilding.m_HitPoints.m_CurrentHP <= 0 )
        {
            return true;
        }
        return false;
    }

    #region Quest Management

    public virtual void ActivateQuest()
    {
        Debug.LogError( "[" + this.name + "] Activating quest", this.gameObject );
        m_CampaignActive = true;
    }

    public virtual void NextHelpBox()
    {
        m_HelpBoxIndex++;
    }

    public int CurrentHelpBoxIndex()
    {
        return m_HelpBoxIndex;
    }

    public void ChangeCooldownMod( float a_Mod )
    {
        m_GlobalCooldownMod = a_Mod;
    }

    /// <summary>
    /// A zero delay tracks at once; any other delay runs through the coroutine, which also blocks
    /// the build menu until it ends.
    /// </summary>
    public virtual void WaypointPan( int a_JumpTo, float a_ZoomAmount = 23, float a_Delay = 0 )
    {
        if ( a_Delay == 0 )
        {
            m_PlayerCamera.CinematicTrack( m_WayPointTransforms[a_JumpTo], a_ZoomAmount );
        }
        else
        {
            StartCoroutine( DelayedWaypointPan( a_JumpTo, a_ZoomAmount, a_Delay ) );
        }
    }

    /// <summary>
    /// Restores the rotation captured in InitialiseQuest before tracking, so the pan starts from
    /// the original camera angle.
    /// </summary>
    IEnumerator DelayedWaypointPan( int a_JumpTo, float a_ZoomAmount, float a_Delay )
    {
        ScreenManager.m_Instance.m_Screens[0].m_GUIScreen.m_BuildMenu.m_BuildMenuEnabled = false;
        yield return new WaitForSeconds( a_Delay );
        ScreenManager.m_Instance.m_Screens[0].m_GUIScreen.m_BuildMenu.m_BuildMenuEnabled = true;
        m_PlayerCamera.ScreenCamera.transform.rotation = m_PlayerCameraOriginalRotation;
        m_PlayerCamera.CinematicTrack( m_WayPointTransforms[a_JumpTo], a_ZoomAmount );
    }

    public virtual void CameraPan( int a_JumpTo, float a_ZoomAmount = 23, float a_Delay = 0 )
    {
        Debug.Log( "panning camera to node [" + a_JumpTo + "]" );
        if ( a_Delay == 0 )
        {
            NewWorldCameraTrack( a_JumpTo );
        }
        else
        {
            StartCoroutine( DelayedCameraPan( a_JumpTo, a_ZoomAmount, a_Delay ) );
        }
    }

    IEnumerator DelayedCameraPan( int a_JumpTo, float a_ZoomAmount, float a_Delay )
    {
        ScreenManager.m_Instance.m_Screens[0].m_GUIScreen.m_BuildMenu.m_BuildMenuEnabled = false;
        yield return new WaitForSeconds( a_Delay );
        ScreenManager.m_Instance.m_Screens[0].m_GUIScreen.m_BuildMenu.m_BuildMenuEnabled = true;
        NewWorldCameraTrack( a_JumpTo );
    }

    /// <summary>
    /// Briefly parents the camera rig to the cinematic transform and zeroes its local pose. Unity
    /// keeps world pose when the parent changes back, so the rig ends at the cinematic transform's
    /// world position and rotation under its old parent.
    /// </summary>
    private void NewWorldCameraTrack( int a_JumpTo )
    {
        if ( a_JumpTo >= 0 && a_JumpTo < m_CinematicTransforms.Length && m_CinematicTransforms[a_JumpTo] != null )
        {
            Transform _OldParent = m_PlayerCamera.transform.parent;
            m_PlayerCamera.transform.parent = m_CinematicTransforms[a_JumpTo];
            m_PlayerCamera.transform.localPosition = Vector3.zero;
            m_PlayerCamera.transform.localRotation = Quaternion.identity;
            m_PlayerCamera.transform.parent = _OldParent;
        }
    }

    /// <summary>
    /// Always goes through the coroutine and tracks with a fixed zoom of 40.
    /// </summary>
    public virtual void InstantPan( Transform a_JumpTo, float a_Delay )
    {
        StartCoroutine( DelayedInstantPan( a_JumpTo, a_Delay ) );
    }

    IEnumerator DelayedInstantPan( Transform a_JumpTo, float a_Delay )
    {
        ScreenManager.m_Instance.m_Screens[0].m_GUIScreen.m_BuildMenu.m_BuildMenuEnabled = false;
        yield return new WaitForSeconds( a_Delay );
        ScreenManager.m_Instance.m_Screens[0].m_GUIScreen.m_BuildMenu.m_BuildMenuEnabled = true;
        m_PlayerCamera.CinematicTrack( a_JumpTo, 40 );
    }

    /// <summary>
    /// Moves the screen camera itself rather than the camera rig, copying the target's world
    /// position and rotation.
    /// </summary>
    public virtual void SetStoryCamera( Transform a_TargetCamera )
    {
        m_PlayerCamera.ScreenCamera.transform.position = a_TargetCamera.position;
        m_PlayerCamera.ScreenCamera.transform.rotation = a_TargetCamera.rotation;
    }

    /// <summary>
    /// Does nothing when no built tower is still alive.
    /// </summary>
    public void LastTowerPan()
    {
        TowerNode_Building lastTower = GetLastBuiltTower();
        if(lastTower != null)
        {
            m_PlayerCamera.m_CampaignTrackTarget = lastTower.transform;
            m_PlayerCamera.TrackTower();
        }        
    }

    /// <summary>
    /// Ignores null and already-recorded towers, and prunes destroyed ones before appending, so the
    /// list stays in build order.
    /// </summary>
    public void NewTowerBuilt(TowerNode_Building a_refTower)
    {
        if(a_refTower == null)
        {
            return;
        }
        else if(m_TowersBuilt.Contains(a_refTower))
        {
            return;
        }
        else
        {
            m_TowersBuilt.RemoveAll((tower) => { return (tower == null); });
            m_TowersBuilt.Add(a_refTower);
        }
    }

    /// <summary>
    /// Returns the most recently recorded tower still alive; for example, after building A, B and C
    /// with C destroyed, this returns B.
    /// </summary>
    public TowerNode_Building GetLastBuiltTower()
    {
        m_TowersBuilt.RemoveAll((tower) => { return (tower == null); });
        return (m_TowersBuilt.Count == 0) ? null : m_TowersBuilt[m_TowersBuilt.Count-1];
    }

    /// <summary>
    /// Clearing the active flag also stops Update from checking fail conditions.
    /// </summary>
    public virtual void CloseQuest()
    {
        Debug.Log( "closing quest.." );
        m_CampaignActive = false;
    }

    /// <summary>
    /// Broadcasts only once the book is no longer both busy and active, checking once per frame.
    /// </summary>
    protected void BroadcastFungusMessage( string a_MessageName )
    {
        StartCoroutine( DelayedWaitForBookBeforeNextDialogue( a_MessageName ) );
    }

    IEnumerator DelayedWaitForBookBeforeNextDialogue( string a_MessageName )
    {
        while ( MonoBehaviourSingleton<BookManager>.Instance.IsBusy && MonoBehaviourSingleton<BookManager>.Instance.IsActive )
        {
            yield return null;
        }

        Flowchart.BroadcastFungusMessage( a_MessageName );
    }

    /// <summary>
    /// The static intro flag is reset here because statics survive scene loads and each new quest
    /// starts before its intro.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_IntroCutsceneFinished = false;
    }

    #endregion



    public void EndCinematic()
    {
        m_PlayerCamera.EndCinematic();
    }

    /// <summary>
    /// Moves relative to the stored index, so from step 3 this requests step 4.
    /// </summary>
    public void ProceedToNextStep()
    {
        ProceedToStep( m_QuestStepIndex + 1 );
    }

    /// <summary>
    /// Disables the build menu at once; the coroutine re-enables it. Until the coroutine sets the
    /// index, QuestStepIndex still reports the old step, and two calls within the wait trigger two
    /// step events.
    /// </summary>
    public void ProceedToStep( int a_StepIndex )
    {
        ScreenManager.m_Instance.m_Screens[0].m_GUIScreen.m_BuildMenu.m_BuildMenuEnabled = false;
        StartCoroutine( DelayedProceedToStep( a_StepIndex ) );
    }

    /// <summary>
    /// In level "SP_Knight_1_1" nothing is yielded before the step change, so StartCoroutine runs
    /// it to completion inside ProceedToStep; other levels wait two seconds.
    /// </summary>
    IEnumerator DelayedProceedToStep( int a_StepIndex )
    {
        if ( JALVIBEXApplication.loadedLevelName != "SP_Knight_1_1" )
        {
            yield return new WaitForSeconds( 2 );
        }
        ScreenManager.m_Instance.m_Screens[0].m_GUIScreen.m_BuildMenu.m_BuildMenuEnabled = true;
        m_QuestStepIndex = a_StepIndex;
        EndCinematic();
        TriggerQuestStepEvent();

    }

    /// <summary>
    /// Removing PauseInputs when it is not subscribed is harmless for a C# delegate.
    /// </summary>
    protected void ClearWaypoint()
    {
        if ( m_SpawnedWaypointMarker != null )
        {
            Destroy( m_SpawnedWaypointMarker.gameObject );
        }

        ScreenManager.m_Instance.m_Screens[0].m_GUIScreen.m_BuildMenu.m_OnBuildAttemptStart -= PauseInputs;
    }

    /// <summary>
    /// Runs in order: clears the old marker, cancels any pending dialog coroutine, picks or spawns
    /// the marker, calls SetupFromMarker, adds pips, then makes the marker the Mission's only
    /// occupy waypoint and each player's only objective. An index past the array end or a null
    /// transform only logs an error, after the old marker is already cleared.
    /// </summary>
    protected void SetupNextWaypoint( int a_Index, int a_StepToProceedToWhenReached = -1 )
    {
        ClearWaypoint();

        m_LastWaypointIndex = a_Index;
        if ( m_DelayedDialogEnableCoroutine != null )
        {
            StopCoroutine( m_DelayedDialogEnableCoroutine );
        }
        m_DelayedDialogEnableCoroutine = null;

        if ( m_WayPointTransforms != null && m_WayPointTransforms.Length > a_Index && m_WayPointTransforms[a_Index] != null )
        {
            // While a waypoint is up, each build attempt pauses input on screen 0 for 2.5 seconds.
            ScreenManager.m_Instance.m_Screens[0].m_GUIScreen.m_BuildMenu.m_OnBuildAttemptStart += PauseInputs;


            if ( m_WayPointObjectives != null && m_WayPointObjectives.Length > a_Index && m_WayPointObjectives[a_Index] != null )
            {
                m_SpawnedWaypointMarker = m_WayPointObjectives[a_Index];
                m_SpawnedWaypointMarker.m_StepToProceedToWhenReached = a_StepToProceedToWhenReached;
            }
            else
            {
                m_SpawnedWaypointMarker = GameObject.Instantiate( m_WaypointObjectivePrefab );
                m_SpawnedWaypointMarker.m_StepToProceedToWhenReached = a_StepToProceedToWhenReached;
                m_SpawnedWaypointMarker.transform.parent = m_WayPointTransforms[a_Index];
                m_SpawnedWaypointMarker.transform.localPosition = Vector3.zero;
                m_SpawnedWaypointMarker.transform.localRotation = Quaternion.identity;
                // Spawned markers are placed at the waypoint's origin and shrunk to half size.
                m_SpawnedWaypointMarker.transform.localScale = new Vector3( .5f, .5f, .5f );
            }
            m_SpawnedWaypointMarker.gameObject.SetActive( true );
            SetupFromMarker( a_Index );
            // One waypoint pip per screen, passing the screen index and the total count.
            for ( int i = 0; i < ScreenManager.m_Instance.m_Screens.Count; i++ )
            {
                ScreenManager.m_Instance.m_Screens[i].m_GUIScreen.m_PipManager.GenerateNewPip( m_SpawnedWaypointMarker.transform, PipType.WAYPOINT, i, ScreenManager.m_Instance.m_Screens.Count );
            }
            // Every previous occupy waypoint's game object is destroyed before the new marker
            // becomes the single entry.
            m_Mission.m_OccupyObjectiveWaypoints.RemoveAll( ( waypoint ) => { return ( waypoint == null ); } );

            for ( int i = 0; i < m_Mission.m_OccupyObjectiveWaypoints.Count; i++ )
            {
                Destroy( m_Mission.m_OccupyObjectiveWaypoints[i].gameObject );
            }
            m_Mission.m_OccupyObjectiveWaypoints.Clear();
            m_Mission.m_OccupyObjectiveWaypoints.Add( m_SpawnedWaypointMarker );

            // Each player's objective list is cleared and given a new OccupyObjective for this
            // marker.
            for ( int i = 0; i < GameManager.Instance.m_PlayerList.Count; i++ )
            {
                GameManager.Instance.m_PlayerList[i].m_PlayerObjectives.Clear();
                GameManager.Instance.m_PlayerList[i].m_PlayerObjectives.Add( new OccupyObjective( m_SpawnedWaypointMarker ) );
            }
        }
        else
        {
            Debug.LogError( "[" + this.name + "] TutorialHelpers.SetupNextWaypoint : Unable to set up waypoint because the passed index exceeds the waypoint array length", this.gameObject );
        }
    }

    /// <summary>
    /// Hook called after the marker is activated and before its pips are created; empty by default.
    /// </summary>
    protected virtual void SetupFromMarker( int a_WaypointIndex )
    {

    }

    /// <summary>
    /// For each non-null target in the group, spawns the target prefab one unit above it and adds
    /// an ALERT pip on every screen.
    /// </summary>
    protected void SetupTargetMarker( int a_TargetGroup )
    {
        if ( m_TargetGroups.Count - 1 >= a_TargetGroup && m_TargetGroups.Count > 0 )
        {
            for ( int i = 0; i < m_TargetGroups[a_TargetGroup].m_Targets.Count; i++ )
            {
                if ( m_TargetGroups[a_TargetGroup].m_Targets[i] != null )
                {
                    GameObject _TargetObj = GameObject.Instantiate( m_TargetPrefab );
                    _TargetObj.transform.parent = m_TargetGroups[a_TargetGroup].m_Targets[i].transform;
                    _TargetObj.transform.position = _TargetObj.transform.parent.transform.position + Vector3.up;
                    for ( int k = 0; k < ScreenManager.m_Instance.m_Screens.Count; k++ )
                    {
                        ScreenManager.m_Instance.m_Screens[k].m_GUIScreen.m_PipManager.GenerateNewPip( m_TargetGroups[a_TargetGroup].m_Targets[i].transform, PipType.ALERT, k, ScreenManager.m_Instance.m_Screens.Count );
                    }
                }
            }
        }
    }
    /// <summary>
    /// Null targets are ignored; otherwise adds a prefab above the transform and a TARGET pip per
    /// screen.
    /// </summary>
    public void SetupTargetMarkerOnTransform( Transform a_Target )
    {
        if ( a_Target == null )
        {
            return;
        }
        GameObject _TargetObj = GameObject.Instantiate( m_TargetPrefab );
        _TargetObj.transform.parent = a_Target;
        _TargetObj.transform.position = _TargetObj.transform.parent.transform.position + Vector3.up;
        for ( int k = 0; k < ScreenManager.m_Instance.m_Screens.Count; k++ )
        {
            ScreenManager.m_Instance.m_Screens[k].m_GUIScreen.m_PipManager.GenerateNewPip( a_Target, PipType.TARGET, k, ScreenManager.m_Instance.m_Screens.Count );
        }
    }

    /// <summary>
    /// Adds only waypoint pips, one per screen, with no marker object.
    /// </summary>
    public void SetupWaypointMarkerOnTransform( Transform a_Target )
    {
        if ( a_Target == null )
        {
            return;
        }
        for ( int k = 0; k < ScreenManager.m_Instance.m_Screens.Count; k++ )
        {
            ScreenManager.m_Instance.m_Screens[k].m_GUIScreen.m_PipManager.GenerateNewPip( a_Target, PipType.WAYPOINT, k, ScreenManager.m_Instance.m_Screens.Count );
        }
    }

    /// <summary>
    /// Serializable so groups can be filled in the Inspector; SetActive only changes agents whose
    /// active state differs from the request.
    /// </summary>
    [Serializable]
    public class EnemyAgentGroup
    {
        public List<TowerNode_Building> m_Agents = new List<TowerNode_Building>();

        public void SetActive( bool a_bState )
        {
            ClearNullAgents();
            for ( int i = 0; i < m_Agents.Count; i++ )
            {
                if ( m_Agents[i].gameObject.activeSelf != a_bState )
                {
                    m_Agents[i].gameObject.SetActive( a_bState );
                }
            }
        }

        /// <summary>
        /// Agents without a UnitAI are skipped; each one with it gets a fresh tracked ID before it
        /// is initialised.
        /// </summary>
        public void ActivateGroup()
        {
            ClearNullAgents();
            for ( int i = 0; i < m_Agents.Count; i++ )
            {
                UnitAI _UnitAI = m_Agents[i].GetComponent<UnitAI>();
                if ( _UnitAI != null )
                {
                    _UnitAI.TowerNode_Building.m_TowerID = GameManager.Instance.GetTrackedID( false );
                    _UnitAI.Initialize( true );
                }
            }
        }

        public void ClearNullAgents()
        {
            m_Agents.RemoveAll( ( agent ) => { return ( agent == null ); } );
        }

        /// <summary>
        /// Reading Count prunes destroyed agents, so it changes m_Agents as a side effect.
        /// </summary>
        public int Count
        {
            get
            {
                ClearNullAgents();
                return m_Agents.Count;
            }
        }
    }

    [Serializable]
    public class TargetGroup
    {
        public List<TowerNode_Building> m_Targets = new List<TowerNode_Building>();
    }


    /// <summary>
    /// Waits one frame, then marks the quest complete. Saved progress is only raised: a stored 2
    /// with next index 3 becomes 3, while a stored 5 stays 5. OnQuestSuccess runs before ClearGame,
    /// and player models are collected from the teams afterward.
    /// </summary>
    private IEnumerator DelayedCompleteQuest()
    {
        yield return null;
        m_CampaignComplete = true;

        string _CurrentScene = JALVIBEXApplication.loadedLevelName;
        string _SaveKey = HelperFunctions.GetSaveKey( _CurrentScene );
        string _NextScene = HelperFunctions.GetNextCampaignSceneName( _CurrentScene );
        string _NextMissionTag = HelperFunctions.GetNextCampaignMissionTag( _CurrentScene );
        int _NextMissionIndex = HelperFunctions.GetNextCampaignIndex( _CurrentScene );

        if ( LocalPlayerPrefs.HasKey( _SaveKey ) )
        {
            int _PlayerCampaignProgress = LocalPlayerPrefs.GetInt( _SaveKey );
            if ( _PlayerCampaignProgress < _NextMissionIndex )
            {
                LocalPlayerPrefs.SetInt( _SaveKey, _NextMissionIndex );
                LocalPlayerPrefs.Save();

                Debug.LogError( "Unlocking Level : " + _NextMissionIndex);
            }
        }
        else
        {
            Debug.LogError( "No Key Detected" );
            LocalPlayerPrefs.SetInt( _SaveKey, _NextMissionIndex );
            LocalPlayerPrefs.Save();
            Debug.LogError( "Unlocking Level : " + _NextMissionIndex);
        }
        OnQuestSuccess();

        GameManager.GetInstance().ClearGame();

        if ( _NextScene != null )
        {
            List<PlayerModel> _Players = new List<PlayerModel>();
            for ( int i = 0; i < GameManager.Instance.m_Teams.Count; i++ )
            {
                for ( int j = 0; j < GameManager.Instance.m_Teams[i].m_Players.Count; j++ )
                {
                    _Players.Add( GameManager.Instance.m_Teams[i].m_Players[j].PlayerModelData );
                }
            }
            // The next campaign scene is always started with the player count set to 2.
            GameManager.GetInstance().m_NumOfPlayers = 2;
            GameManager.GetInstance().StartGame( _NextScene, _NextMissionTag, _Players, null, false );
        }
        else
        {
            // With no next scene, returns to the main menu, leaves any multiplayer session and
            // ends voice chat.
            LoadingScreen.ShowGenericLoadingScreen();
            JALVIBEXApplication.LoadLevelThroughBlank( "scMainMenu", null );
            if ( MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.CurrentMultiplayerSession != null )
            {
                MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.LeaveSession( MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.PrimaryUser, MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.CurrentMultiplayerSession, null );
            }
            MonoBehaviourSingletonPersistent<VoiceChatManager>.Instance.EndVoiceChat();
        }
    }

    /// <summary>
    /// ContextMenu lets this be run from the Inspector.
    /// </summary>
    [ContextMenu( "Complete Quest" )]
    public void CompleteQuest()
    {
        DoCompleteQuest();
    }

    private void DoCompleteQuest()
    {
        StartCoroutine( DelayedCompleteQuest() );
    }

    /// <summary>
    /// The failed flag is set first so Update stops calling this, then the end screen is shown
    /// before the subclass hook runs.
    /// </summary>
    protected void FailQuest()
    {
        m_CampaignFailed = true;
        MonoBehaviourSingleton<CampaignEndscreen>.Instance.ShowCampaignEndScreen( this, false );
        OnQuestFailure();
    }

    protected abstract void OnQuestSuccess();

    protected abstract void OnQuestFailure();

    /// <summary>
    /// Subscribed to the build menu's build-attempt event by SetupNextWaypoint.
    /// </summary>
    void PauseInputs()
    {
        ScreenManager.m_Instance.m_Screens[0].PauseInputForInterval( 2.5f );
    }

    void DelayedDialogueEnable( float a_fDelay = 0.2f )
    {
        if ( m_DelayedDialogEnableCoroutine != null )
        {
            StopCoroutine( m_DelayedDialogEnableCoroutine );
        }
        m_DelayedDialogEnableCoroutine = null;
    }

    /// <summary>
    /// Fails the quest only while it is active and neither complete nor failed; once FailQuest sets
    /// its flag, this fires no more.
    /// </summary>
    void Update()
    {
        if ( m_CampaignActive && !m_CampaignComplete && !m_CampaignFailed && FailConditionsMet() )
        {
            FailQuest();
        }
    }

    /// <summary>
    /// Prunes destroyed units each frame until none remain; an empty list proceeds at once. It then
    /// ends the cinematic, waits 0.2 seconds and runs the callback when one is given.
    /// </summary>
    protected IEnumerator Coroutine_WaitForEndOfCombat( Action a_cbEvent  )
    {
        while ( m_EnemyUnitsToDestroy.Count > 0 )
        {
            m_EnemyUnitsToDestroy.RemoveAll( ( unit ) => { return ( unit == null ); } );
            yield return null;
        }
        EndCinematic();
        yield return new WaitForSeconds( 0.2f );
        if ( a_cbEvent != null )
        {
            a_cbEvent();
        }
    }

    /// <summary>
    /// Writes a flag saying whether a home building exists, its ID only when it does, then the
    /// trigger count and each trigger, then the event count and each event; reading must follow the
    /// same order.
    /// </summary>
    public void SerializeQuest( UnitySerializer a_US )
    {
        a_US.Serialize( m_PlayerHomeBuilding != null ); // to see if we need to get the main tower ID
        if ( m_PlayerHomeBuilding != null )
        {
            a_US.Serialize( m_PlayerHomeBuilding.m_TowerID );
        }
        a_US.Serialize( m_Triggers.Count );
        for ( int i = 0; i < m_Triggers.Count; i++ )
        {
            m_Triggers[i].SerializeTrigger( a_US );
        }
        a_US.Serialize( m_Events.Count );
        for ( int i = 0; i < m_Events.Count; i++ )
        {
            m_Events[i].SerializeEvent( a_US );
        }
    }

    /// <summary>
    /// Looks the home building up by ID in the first tower reference table and marks the intro as
    /// finished.
    /// </summary>
    public void LoadQuestState( string a_MainTowerID )
    {
        m_PlayerHomeBuilding = (GameManager.Instance.m_TowerReferences[0])[a_MainTowerID];
        m_IntroCutsceneFinished = true;
        m_QuestWasLoaded = true;
    }

    /// <summary>
    /// Filled through RegisterTrigger and RegisterEvent; registration order is the order
    /// SerializeQuest writes them.
    /// </summary>
    List<EventTriggerBase> m_Triggers = new List<EventTriggerBase>();
    List<CampaignCustomEvent> m_Events = new List<CampaignCustomEvent>();
    public void RegisterTrigger( EventTriggerBase a_Trigger )
    {
        m_Triggers.Add( a_Trigger );
    }

    public void RegisterEvent( CampaignCustomEvent a_Event )
    {
        m_Events.Add( a_Event );
    }

    /// <summary>
    /// Every non-null trigger with a matching ID is loaded, so duplicate IDs all receive the same
    /// state.
    /// </summary>
    public void LoadTrigger( int a_TriggerID, bool a_Triggered, int[] a_PlayerIDs, string[] a_TowerIDs )
    {
        for ( int i = 0; i < m_Triggers.Count; i++ )
        {
            if ( m_Triggers[i] != null && m_Triggers[i].TriggerID == a_TriggerID )
            {
                m_Triggers[i].LoadTrigger( a_Triggered, a_PlayerIDs, a_TowerIDs );
            }
        }
    }

    /// <summary>
    /// Every non-null event with a matching ID receives the same player and tower IDs.
    /// </summary>
    public void LoadEvents( int a_EventID, int[] a_PlayerIDs, string[] a_TowerIDs )
    {
        for ( int i = 0; i < m_Events.Count; i++ )
        {
            if ( m_Events[i] != null && m_Events[i].EventID == a_EventID )
            {
                m_Events[i].LoadEvent( a_PlayerIDs, a_TowerIDs );
            }
        }
    }

    /// <summary>
    /// Destroyed along with this quest in OnDestroy.
    /// </summary>
    [HideInInspector]
    public TutorialInfoPlate2D m_CurrentTutorialHelpPlate;
}
