/*
 * Runs a scripted campaign tutorial as a step machine. TriggerQuestStepEvent reacts to each value
 * of m_QuestStepIndex by placing waypoints and target markers, switching which projectile types
 * the player may fire, spawning dragon waves and broadcasting speech messages. NextHelpBox shows
 * the help plate chosen by m_HelpBoxIndex. OnProjectileLanded judges each landed building against
 * the first occupy-objective waypoint's collider: a miss destroys the building and may show a
 * failure message, while a hit advances the step after a delay. Flags set by the barracks and
 * outpost callbacks choose which follow-up speech plays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ch.sycoforge.Decal;
using UnityEngine;
using UnityEngine.UI;

public class TutorialHelpers : CampaignQuest
{
    /// <summary>
    /// Reset to zero on every successful landing and incremented after each failure message, so the
    /// failure speech only plays on the first miss of a streak.
    /// </summary>
    private int m_NumFailsInARow = 0; //Used to give the player leeway
    public CampaignEnabledProjectiles m_EnabledProjectiles; // GameObject with enabled/disabled projectile components
    /// <summary>
    /// Tower whose position wave spawns use. It is set from the last built tower at steps 8 and 20,
    /// and WaitForTowerDestroy polls it until it becomes null.
    /// </summary>
    public TowerNode_Building m_TowerTarget;
    public Campaign_01_DragonSpawn m_DragonSpawner;
    public GameObject m_IntroCutsceneObject;
    public GameObject m_HelperBoxPrefab;
    public GameObject m_TutorialHelperArrow;
    /// <summary>
    /// Start points for the helper arrow, indexed like m_WayPointTransforms. A successful landing
    /// overwrites entries that matched the previous waypoint target with the new tower's transform.
    /// </summary>
    public Transform[] m_WaypointFroms;
    public Transform m_BoardTransform;

    // XR Controllers
    [Header("Steam VR Tutorial")]
    public Animation m_VRControllerAnim;
    public AnimationClip m_VRTouchpadClip;
    public AnimationClip m_VRMoveClip;
    public AnimationClip m_VRRotateClip;
    public AnimationClip m_VRScaleClip;

    [Header("Oculus VR Tutorial")]
    public GameObject m_OculusVRParent;
    public Animation m_OculusVRControllerAnimLeft;
    public Animation m_OculusVRControllerAnimRight;
    public AnimationClip m_OculusVRTouchpadClipLeft;
    public AnimationClip m_OculusVRMoveClipLeft;
    public AnimationClip m_OculusVRRotateClipLeft;
    public AnimationClip m_OculusVRScaleClipLeft;
    public AnimationClip m_OculusVRTouchpadClipRight;
    public AnimationClip m_OculusVRMoveClipRight;
    public AnimationClip m_OculusVRRotateClipRight;
    public AnimationClip m_OculusVRScaleClipRight;

    [Header("PS VR Tutorial")]
    public GameObject m_PSVRParent;
    public Animation m_PSVRControllerAnimLeft;
    public Animation m_PSVRControllerAnimRight;
    public AnimationClip m_PSVRTouchpadClipLeft;
    public AnimationClip m_PSVRMoveClipLeft;
    public AnimationClip m_PSVRRotateClipLeft;
    public AnimationClip m_PSVRScaleClipLeft;
    public AnimationClip m_PSVRTouchpadClipRight;
    public AnimationClip m_PSVRMoveClipRight;
    public AnimationClip m_PSVRRotateClipRight;
    public AnimationClip m_PSVRScaleClipRight;

    //Dialogue
    private bool m_BarracksAwake = false;
    /// <summary>
    /// Together with m_BarracksAwake, these flags pick the speech in BarracksDestroyed and
    /// OutpostDestroyed. Only those callbacks write them.
    /// </summary>
    private bool m_OutpostDestroyed = false;
    private bool m_BarracksDestroyed = false;

    protected override void OnQuestSuccess()
    {
    }

    protected override void OnQuestFailure()
    {
    }

    public override void ActivateQuest()
    {
        base.ActivateQuest();
        // Motion-controller players skip the automatic intro and get their starting indices from
        // SetupForMotionVR.
        if ( !ControllerManager.IsVRMotionController )
        {
            StartCoroutine( StartIntro() );
        }
    }

    public void StartCutscene()
    {
        StartCoroutine( StartIntro() );
    }

    public void SetupForMotionVR()
    {
        // Neither value matches a handled case: help index -4 has no case in NextHelpBox, step -2
        // has no case, and step -1 is an explicit no-op.
        m_HelpBoxIndex = -4;
        m_QuestStepIndex = -2;
    }

    /// <summary>
    /// Hides the home building and the player frame, waits one frame, then starts the cinematic
    /// with OnIntroFinished as its completion callback.
    /// </summary>
    private IEnumerator StartIntro()
    {
        if ( CampaignQuest.Instance != null )
        {
            CampaignQuest.Instance.m_PlayerHomeBuilding.gameObject.SetActive( false );
        }

        PlayerFrameManager.m_Instance.gameObject.SetActive( false );

        yield return null;

        // OnIntroFinished runs when the cinematic ends and advances the quest. Without this
        // callback the tutorial would stay at its current step.
        m_PlayerCamera.m_CutsceneHelper.StartCinematic( OnIntroFinished, new GameObject[]
        {
            m_IntroCutsceneObject
        } );
    }

    public void WakeBarracks()
    {
        m_BarracksAwake = true;
    }

    /// <summary>
    /// The barracks being awake is not checked here. Destroying the barracks first plays Speech05c,
    /// and an outpost destroyed afterwards plays Speech06a only if WakeBarracks was called.
    /// </summary>
    public void BarracksDestroyed()
    {
        m_BarracksDestroyed = true;

        if ( m_OutpostDestroyed )
        {
            BroadcastFungusMessage( "Speech06a" );
        } else
        {
            BroadcastFungusMessage( "Speech05c" );
        }
    }

    /// <summary>
    /// Example: if WakeBarracks is called and then the outpost falls, Speech05a plays. If the
    /// barracks then falls, Speech06a plays. If the outpost falls before any wake, Speech05b plays.
    /// </summary>
    public void OutpostDestroyed()
    {
        m_OutpostDestroyed = true;

        if ( m_BarracksAwake )
        {
            if ( m_BarracksDestroyed )
            {
                BroadcastFungusMessage( "Speech06a" );
            } else
            {
                BroadcastFungusMessage( "Speech05a" );
            }
        } else
        {
            BroadcastFungusMessage( "Speech05b" );
        }
    }

    private void OnIntroFinished()
    {
        // Sets a static flag on CampaignQuest, so the flag is shared by every quest instance
        // rather than this one only.
        CampaignQuest.m_IntroCutsceneFinished = true;
        m_PlayerCamera.m_CutsceneHelper.m_StopTowerGrowth = false;
        ProceedToNextStep();
    }

    public override void OnProjectileLanded( TowerNode_Building a_LandedTower )
    {


        bool _IsInside = false;
        // Returns early when the mission has a first waypoint entry that is null.
        if (m_Mission != null && m_Mission.m_OccupyObjectiveWaypoints.Count > 0 && m_Mission.m_OccupyObjectiveWaypoints[0] == null)
            return;

        if ( m_Mission != null && m_Mission.m_OccupyObjectiveWaypoints.Count > 0 && a_LandedTower != null )
        {
            // Only the first occupy-objective waypoint's collider serves as the build zone.
            Collider _DisableZoneCollider = m_Mission.m_OccupyObjectiveWaypoints[0].GetComponent<Collider>();
            Vector3 _LandedPoint = a_LandedTower.transform.position;
            // Moves the test point to the collider's height so only horizontal position matters. A
            // tower at (5, 0, 3) tested against a collider centred at y = 2 is checked as (5, 2,
            // 3).
            _LandedPoint.y = _DisableZoneCollider.transform.position.y;

            if ( _DisableZoneCollider.bounds.Contains( _LandedPoint ) )
            {
                _IsInside = true;
            }
        }

        // At step 18 a landing counts as a miss while the first player has zero gems, wherever it
        // lands.
        if (m_QuestStepIndex == 18 && GameManager.Instance.m_PlayerList[0].m_GemCount == 0)
        {
            _IsInside = false;
        }

        if ( !_IsInside )
        {
            // From step 22 on, misses are ignored: the building is kept and no message is queued.
            if ( m_QuestStepIndex >= 22 )
            {
                return;
            }

            // The build menu stays disabled until DelayedBuildFailedMessage turns it back on,
            // which blocks further builds during the delay.
            ScreenManager.m_Instance.m_Screens[0].m_GUIScreen.m_BuildMenu.m_BuildMenuEnabled = false;
            if ( a_LandedTower != null )
            {
                a_LandedTower.m_ThisTowerNode.DestroyThisNode();
            }

            StartCoroutine( DelayedBuildFailedMessage() );
        } else
        {
            m_NumFailsInARow = 0;
            //Cycle from location
            Transform _OldFrom = m_WayPointTransforms[m_LastWaypointIndex];
            for ( int i = 0; i < m_WaypointFroms.Length; i++ )
            {
                if ( m_WaypointFroms[i] == _OldFrom )
                {
                    m_WaypointFroms[i] = a_LandedTower.transform;
                }
            }
            m_TutorialHelperArrow.SetActive(false);
            ScreenManager.m_Instance.m_Screens[0].m_GUIScreen.m_BuildMenu.m_BuildMenuEnabled = false;
            // Advancing is delayed 2.5 seconds, and the build menu is re-enabled only when the
            // step changes.
            StartCoroutine( DelayedNextStep() );
        }
    }

    private IEnumerator DelayedBuildFailedMessage()
    {
        yield return new WaitForSeconds( 2f );

        // Waits while the book is both busy and active, so the failure speech does not overlap it.
        while ( BookManager.Instance.IsBusy && BookManager.Instance.IsActive )
        {
            yield return null;
        }

        if ( m_NumFailsInARow == 0 )
        {
            // The int overload of Random.Range excludes its upper bound, so the index is 0 or 1
            // and one of the two cases always runs.
            int _RandomIndex = UnityEngine.Random.Range( 0, 2 );
            switch ( _RandomIndex )
            {
                case 0:
                    BroadcastFungusMessage( "CantBuild02" );
                    break;
                case 1:
                    BroadcastFungusMessage( "CantBuild03" );
                    break;
            }
        }

        m_NumFailsInARow++;
        ScreenManager.m_Instance.m_Screens[0].m_GUIScreen.m_BuildMenu.m_BuildMenuEnabled = true;
    }

    private IEnumerator DelayedNextStep()
    {
        yield return new WaitForSeconds(2.5f);
        ScreenManager.m_Instance.m_Screens[0].m_GUIScreen.m_BuildMenu.m_BuildMenuEnabled = true;
        ProceedToNextStep();
    }

    public void WaitForTowerDestroyed()
    {
        StartCoroutine( WaitForTowerDestroy() );
    }

    private void TestDestroy()
    {
        if ( m_TowerTarget != null )
        {
            m_TowerTarget.m_ThisTowerNode.DestroyThisNode();
        }
    }

    /// <summary>
    /// Unity's equality operator reports destroyed objects as null, so this loop ends once the
    /// target tower is destroyed, or at once if it was never set.
    /// </summary>
    private IEnumerator WaitForTowerDestroy()
    {
        while ( m_TowerTarget != null )
        {
            yield return null;
        }

        EndCinematic();

        yield return new WaitForSeconds(0.2f);

        BroadcastFungusMessage("Speech06");
    }

    protected override void TriggerQuestStepEvent()
    {
        // Every step logs at warning level with the object as context, which helps trace progress
        // through the tutorial.
        UnityEngine.Debug.LogWarning("[" + name + "] Triggering quest step [" + m_QuestStepIndex + "]", gameObject);
        switch ( m_QuestStepIndex )
        {
            case -1:
                break;
            case 0:
                ScreenManager.m_Instance.RemoveAllTutorialPlates();
                BroadcastFungusMessage("Speech01");
                break;
            case 1:
                // Waypoint-only steps rely on a landing inside the zone to advance. Steps that
                // show a help box schedule NextHelpBox one second later, so it reads
                // m_HelpBoxIndex at that later moment.
                SetupNextWaypoint( 0 );
                HelperFunctions.CallFunctionDelayedTime( NextHelpBox, 1f );
                break;
            case 2:
                SetupNextWaypoint( 1 );
                break;

            case 3: //Build Outpost
                ClearWaypoint();
                BroadcastFungusMessage( "Speech02" );
                break;
            case 4:
                SetupNextWaypoint( 2 );
                break;

            case 5: //Build Keg
                ClearWaypoint();
                BroadcastFungusMessage( "Speech03" );
                // Only one projectile type is enabled at a time in most steps, so each enable is
                // paired with disabling the previous type.
                m_EnabledProjectiles.DisableProjectile( ProjectileIdentifier.Human_Outpost );
                break;
            case 6:
                m_EnabledProjectiles.EnableProjectile( ProjectileIdentifier.General_Keg );
                SetupTargetMarker( 0 );
                HelperFunctions.CallFunctionDelayedTime( NextHelpBox, 1f );
                m_DragonSpawner.ShowWave(1);
                break;
            case 7:
                SetupNextWaypoint( 3 );
                m_EnabledProjectiles.EnableProjectile( ProjectileIdentifier.Human_Ballista );
                m_EnabledProjectiles.DisableProjectile( ProjectileIdentifier.General_Keg );
                HelperFunctions.CallFunctionDelayedTime( NextHelpBox, 1f );
                break;

            case 8: // Wait For tower destroyed
                ClearWaypoint();
                m_EnabledProjectiles.DisableProjectile( ProjectileIdentifier.Human_Ballista );
                // m_TowerTarget is captured here and reused by step 14's spawn and wait. Step 14
                // therefore depends on this step having set it.
                m_TowerTarget = GetLastBuiltTower();
                for ( int i = 0; i < m_DragonSpawner.m_FirstWave.Length; i++ )
                {
                    // Adds the first wave's buildings to the kill list that
                    // Coroutine_WaitForEndOfCombat presumably watches. Speech04 plays only from
                    // its callback.
                    m_EnemyUnitsToDestroy.Add( m_DragonSpawner.m_FirstWave[i].GetComponent<TowerNode_Building>() );
                }
                m_DragonSpawner.SpawnWave( 1, m_TowerTarget.transform.position );
                m_EnemyAgentGroups[0].SetActive( true);
                StartCoroutine( Coroutine_WaitForEndOfCombat(() =>
                {
                    BroadcastFungusMessage("Speech04");
                } ) );
                break;

            case 9:
                SetupNextWaypoint( 4 );
                m_EnabledProjectiles.EnableProjectile( ProjectileIdentifier.Human_Armoury );
                HelperFunctions.CallFunctionDelayedTime( NextHelpBox, 1f );
                break;
            case 10:
                ClearWaypoint();
                m_EnabledProjectiles.DisableProjectile( ProjectileIdentifier.Human_Armoury );
                m_EnabledProjectiles.EnableProjectile( ProjectileIdentifier.Human_Mortar );
                SetupNextWaypoint( 5 );
                HelperFunctions.CallFunctionDelayedTime( NextHelpBox, 1f );
                break;

            case 11: // Kill Some Dragons
                m_EnabledProjectiles.DisableProjectile( ProjectileIdentifier.Human_Mortar );
                BroadcastFungusMessage( "Speech05" );
                break;

            case 12:
                SetupNextWaypoint( 6 );
                SetupTargetMarker( 1 );
                // Assigns the group's agent collection to the kill list instead of adding to it,
                // so the earlier first-wave entries are not carried over by this line.
                m_EnemyUnitsToDestroy = m_EnemyAgentGroups[0].m_Agents;
                m_EnemyAgentGroups[0].ActivateGroup();
                m_EnabledProjectiles.EnableProjectile( ProjectileIdentifier.Human_Outpost );
                // Forces the next plate to index 11, out of the usual order. Step 13 then jumps to
                // 7 and step 21 to 12.
                m_HelpBoxIndex = 11;
                HelperFunctions.CallFunctionDelayedTime( NextHelpBox, 1f );
                break;
            case 13:
                ClearWaypoint();
                m_EnabledProjectiles.EnableProjectile( ProjectileIdentifier.General_Keg );
                m_EnabledProjectiles.DisableProjectile( ProjectileIdentifier.Human_Outpost );
                m_HelpBoxIndex = 7;
                HelperFunctions.CallFunctionDelayedTime(NextHelpBox, 1f);
                break;

            case 14:  // Wait for destroy for more dragons
                ScreenManager.m_Instance.RemoveAllTutorialPlates();

                for (int i = 0; i < m_DragonSpawner.m_SecondWave.Length; i++)
                {
                    TowerNode_Building _Target = m_DragonSpawner.m_SecondWave[i].GetComponent<TowerNode_Building>();
                    // The Contains check stops a unit that is already listed from being counted
                    // twice. The same check appears for the third wave at step 20.
                    if (! m_EnemyUnitsToDestroy.Contains( _Target ))
                    {
                        m_EnemyUnitsToDestroy.Add(_Target);
                    }
                }
                // Spawns at the tower captured in step 8. WaitForTowerDestroyed then waits for
                // that tower to die before ending the cinematic and playing Speech06.
                m_DragonSpawner.SpawnWave( 2, m_TowerTarget.transform.position );
                WaitForTowerDestroyed();
                m_EnabledProjectiles.DisableProjectile( ProjectileIdentifier.General_Keg );
                ClearWaypoint();
                break;

            case 15:
                m_EnabledProjectiles.EnableProjectile( ProjectileIdentifier.Human_Temple );
                SetupNextWaypoint( 7 );
                HelperFunctions.CallFunctionDelayedTime( NextHelpBox, 1f );
                break;
            case 16:
                BroadcastFungusMessage("Speech07");
                break;

            case 17:
                ClearWaypoint();
                m_EnabledProjectiles.EnableProjectile( ProjectileIdentifier.Human_Outpost );
                m_EnabledProjectiles.DisableProjectile( ProjectileIdentifier.Human_Temple );
                SetupNextWaypoint( 8 );
                HelperFunctions.CallFunctionDelayedTime( NextHelpBox, 1f );
                break;
            case 18:
                BroadcastFungusMessage( "Speech08" );
                break;
            case 19:
                m_EnabledProjectiles.DisableProjectile( ProjectileIdentifier.Human_Outpost );
                m_EnabledProjectiles.EnableProjectile( ProjectileIdentifier.Human_Shield);
                SetupNextWaypoint( 9 );
                HelperFunctions.CallFunctionDelayedTime( NextHelpBox, 1f );
                break;

            case 20:
                m_EnabledProjectiles.DisableProjectile( ProjectileIdentifier.Human_Shield );
                ClearWaypoint();
                // Re-captures the target from the latest build, so the third wave spawns around
                // the newly built tower.
                m_TowerTarget = GetLastBuiltTower();
                for ( int i = 0; i < m_DragonSpawner.m_ThirdWave.Length; i++ )
                {
                    TowerNode_Building _Target = m_DragonSpawner.m_ThirdWave[i].GetComponent<TowerNode_Building>();
                    if ( !m_EnemyUnitsToDestroy.Contains( _Target ) )
                    {
                        m_EnemyUnitsToDestroy.Add( _Target );
                    }
                }
                m_DragonSpawner.SpawnWave( 3, m_TowerTarget.transform.position );
                StartCoroutine( Coroutine_WaitForEndOfCombat(() =>
                {
                    BroadcastFungusMessage("Speech10");
                } ) );
                break;

            case 21:
                ClearWaypoint();
                SetupTargetMarker( 2 );
                // The final step before completion re-enables tower plates and both outpost and
                // keg projectiles, leaving the player free to attack target group 2.
                ScreenManager.m_Instance.ShowTowerPlates( true );
                m_EnabledProjectiles.EnableProjectile( ProjectileIdentifier.Human_Outpost );
                m_EnabledProjectiles.EnableProjectile( ProjectileIdentifier.General_Keg );
                m_HelpBoxIndex = 12;
                HelperFunctions.CallFunctionDelayedTime( NextHelpBox, 1f );
                break;

            case 22:
                Debug.LogError( "Campaign finished!" );
                CompleteQuest();
                break;
        }
    }

    public void HideVRControllerTutorial()
    {
    }

    public override void NextHelpBox()
    {
        // Values with no case, such as the -4 set for motion controllers, show no plate, but
        // base.NextHelpBox still runs afterwards.
        switch ( m_HelpBoxIndex )
        {
            case 0: // Build keep
                Transform _PlayerTower = null;
                try
                {
                    // Anchors to the first player's first tower. If that lookup throws, the
                    // exception is logged and the plate is created with a null anchor.
                    _PlayerTower = GameManager.Instance.m_PlayerList[0].m_Towers[0].transform;
                }
                catch ( Exception _Ex)
                {
                    Debug.LogError( _Ex );
                }
                string _HelperMessage = "Tutorial.Help.01.Diag_01";
                _HelperMessage = "Tutorial.Help.01.Diag_01_TouchAndController_ShowBtn";

                // Cases 0 and 1 pass NextHelpBox as the close callback, so closing one plate opens
                // the next automatically. Later cases pass null and rely on a quest step to
                // schedule them.
                m_CurrentTutorialHelpPlate = ScreenManager.m_Instance.NewTutorialPlate(_PlayerTower, _HelperMessage, "icon-human-keep", 3f, NextHelpBox, TutorialInfoPlate2D.CloseCondition.SELECTTOWER);
                break;
            case 1: // Build keg
                string _HelperMessage1 = "Tutorial.Help.01.Diag_02";
                _HelperMessage1 = "Tutorial.Help.01.Diag_02_TouchAndController";
                m_CurrentTutorialHelpPlate = ScreenManager.m_Instance.NewTutorialPlate( m_SpawnedWaypointMarker.transform, _HelperMessage1, "icon-human-keep", 6f, NextHelpBox, TutorialInfoPlate2D.CloseCondition.SELECTPROJECTILE );
                break;

            case 2: // Keg fire
                string _HelperMessageIPreceision = "Tutorial.Help.01.Diag_03";
                // Both precision control types get the precision wording, and every other control
                // type gets the default button text.
                if ( UserSettings.ControlType == ControlTypes.PRECISION || UserSettings.ControlType == ControlTypes.IPRECISION )
                {
                    _HelperMessageIPreceision = "Tutorial.Help.01.Diag_03_TouchAndController_Precision_ShowBtn";
                } else {
                    _HelperMessageIPreceision = "Tutorial.Help.01.Diag_03_TouchAndController_ShowBtn";
                }

                m_CurrentTutorialHelpPlate = ScreenManager.m_Instance.NewTutorialPlate( m_SpawnedWaypointMarker.transform, _HelperMessageIPreceision, "icon-human-keep", 6f, null, TutorialInfoPlate2D.CloseCondition.TARGET );
                break;

            case 3:
                ScreenManager.m_Instance.ShowTowerPlateFromTarget( m_TargetGroups[0].m_Targets[0].transform );
                // Marks the same target as the plate to ignore, separate from the tower plate just
                // shown for it. Case 7 repeats this for target group 1.
                ScreenManager.m_Instance.m_PlateToIgnore = m_TargetGroups[0].m_Targets[0].transform;
                m_CurrentTutorialHelpPlate = ScreenManager.m_Instance.NewTutorialPlate( m_TargetGroups[0].m_Targets[0].transform, "Tutorial.Help.01.Diag_11", "icon-human-keg", 1f, null, TutorialInfoPlate2D.CloseCondition.FORCED );
                break;
            case 4: //Build Ballista
                m_CurrentTutorialHelpPlate = ScreenManager.m_Instance.NewTutorialPlate( m_SpawnedWaypointMarker.transform, "Tutorial.Help.01.Diag_04", "icon-human-ballista", 2f, null, TutorialInfoPlate2D.CloseCondition.TARGET );
                break;
            case 5: //Build Armoury
                m_CurrentTutorialHelpPlate = ScreenManager.m_Instance.NewTutorialPlate( m_SpawnedWaypointMarker.transform, "Tutorial.Help.01.Diag_05", "icon-human-armory", 1.5f, null, TutorialInfoPlate2D.CloseCondition.TARGET );
                break;
            case 6: //Build Mortar
                m_CurrentTutorialHelpPlate = ScreenManager.m_Instance.NewTutorialPlate( m_SpawnedWaypointMarker.transform, "Tutorial.Help.01.Diag_06", "icon-human-morter", 1.5f, null, TutorialInfoPlate2D.CloseCondition.TARGET );
                break;

            case 7:
                ScreenManager.m_Instance.ShowTowerPlateFromTarget( m_TargetGroups[1].m_Targets[0].transform );
                ScreenManager.m_Instance.m_PlateToIgnore = m_TargetGroups[1].m_Targets[0].transform;
                m_CurrentTutorialHelpPlate = ScreenManager.m_Instance.NewTutorialPlate( m_TargetGroups[1].m_Targets[0].transform, "Tutorial.Help.01.Diag_10", "icon-human-keg", 1.5f, null, TutorialInfoPlate2D.CloseCondition.FORCED );
                break;

            case 8: // Build science temple
                m_CurrentTutorialHelpPlate = ScreenManager.m_Instance.NewTutorialPlate( m_SpawnedWaypointMarker.transform, "Tutorial.Help.01.Diag_07", "icon-human-academy", 1.5f, null, TutorialInfoPlate2D.CloseCondition.TARGET );
                break;
            case 9: // Build outpost
                m_CurrentTutorialHelpPlate = ScreenManager.m_Instance.NewTutorialPlate( m_SpawnedWaypointMarker.transform, "Tutorial.Help.01.Diag_08", "icon-human-outpost", 1.5f, null, TutorialInfoPlate2D.CloseCondition.TARGET );
                break;
            case 10: // Build Shield
                m_CurrentTutorialHelpPlate = ScreenManager.m_Instance.NewTutorialPlate( m_SpawnedWaypointMarker.transform, "Tutorial.Help.01.Diag_09", "icon-human-tesla", 1.5f, null, TutorialInfoPlate2D.CloseCondition.TARGET );
                break;
            case 11:
                m_CurrentTutorialHelpPlate = ScreenManager.m_Instance.NewTutorialPlate( m_SpawnedWaypointMarker.transform, "Tutorial.Help.01.Diag_12", "icon-human-outpost", 1.5f, null, TutorialInfoPlate2D.CloseCondition.TARGET );
                break;

            case 12: // Keg usage reminder
                // Anchors to the first target of group 2, which step 21 marks just before setting
                // this index.
                m_CurrentTutorialHelpPlate = ScreenManager.m_Instance.NewTutorialPlate( m_TargetGroups[2].m_Targets[0].transform, "Tutorial.Help.01.Diag_13", "icon-human-keg", 1.5f, null, TutorialInfoPlate2D.CloseCondition.TARGET );
                break;
        }

        base.NextHelpBox();
    }

    protected override void SetupFromMarker( int a_WaypointIndex )
    {
        // Base setup runs first. The arrow is then placed one unit above the start point for the
        // same index and turned to face that index's waypoint: index 3 uses m_WaypointFroms[3] and
        // m_WayPointTransforms[3].
        base.SetupFromMarker( a_WaypointIndex );

        m_TutorialHelperArrow.transform.position = m_WaypointFroms[a_WaypointIndex].position + new Vector3(0,1,0);
        m_TutorialHelperArrow.transform.LookAt( m_WayPointTransforms[a_WaypointIndex], Vector3.up );

        // The arrow stays visible until a successful landing hides it in OnProjectileLanded.
        m_TutorialHelperArrow.SetActive( true );
    }
}
