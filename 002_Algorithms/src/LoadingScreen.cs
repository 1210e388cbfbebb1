/*
 * Shows and hides a persistent loading overlay through static calls that forward to a single scene
 * instance, and tracks outstanding load requests so it knows when a stage is done. A caller shows
 * the screen for a stage, receives a request ID, and later passes that ID to
 * NotifyLoadingComplete. When no IDs remain, the stage callbacks fire and are cleared. After the
 * game-setup stage, the fully-complete callback also fires and the screen either hides or offers a
 * dismiss button. Callbacks, progress handlers, the current stages and the ID list are static and
 * shared by every caller, and hiding by any route clears all of them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Object = UnityEngine.Object;
using Debug = UnityEngine.Debug;

public class LoadingScreen : MonoBehaviour
{    
    public static event Action LoadingScreenShown;
    public static event Action LoadingScreenHidden;
    
    /// <summary>
    /// Count is not a real stage: GetCurrentLoadingPercentage and the completion and hide paths use
    /// it as the sentinel meaning no database update is running.
    /// </summary>
    public enum DatabaseUpdateLoadingStage
    {
        CheckingForUpdates = 0,
        DownloadingFiles,
    
        Count,
    }
    
    /// <summary>
    /// Count is the number of stages, which splits the progress bar into equal bands; with two
    /// stages each band is 0.5 wide.
    /// </summary>
    public enum LoadingStage
    {
        LoadingResources = 0,
        LoadingGameSetup,
        
        Count,
    }
    
    /// <summary>
    /// Both values are passed by reference, so each handler in an event's invocation list can add
    /// its own work into the same running totals.
    /// </summary>
    public delegate void LoadingProgressDelegate(ref float amountComplete, ref float totalAmount);
    
    private static event Action<LoadingStage> LoadingStageCompleteCallback;
    private static event Action                    LoadingFullyCompleteCallback;
    public static  event LoadingProgressDelegate LoadingProgress;
    private static int NUM_STAGES { get { return (int)LoadingStage.Count; } }
    private static float STAGE_STEP_AMOUNT { get { return (1.0f / (float)NUM_STAGES); } }
    public static int NUM_FRAMES_TO_WAIT = 3; // We actually want a few frames before UIButtons register properly

    private static LoadingScreen m_Instance;
    public         GameObject    m_LoadingScreen;
    public         UISlider      m_ProgressBar;
    public         UILabel       m_LoadingDescriptionText;
    public         GameObject    m_Spinner;
    public         GameObject    m_SmallSpinner;
    public GameObject m_DismissLoadingScreenButtonParent;

    public FadeShift m_FadeShift;
    
    private int m_NumFramesWaited = 0;
    private bool m_IsActive = false;
    private bool m_IsShowingMiniSpinner = false;
    
    /// <summary>
    /// Set by every standard show call, even when the screen is already up, and reported to the
    /// stage callbacks when loading completes.
    /// </summary>
    private static LoadingStage m_CurrentLoadingStage;
    /// <summary>
    /// Count here means no database update is in progress; it is reset to Count when loading
    /// completes or the screen hides.
    /// </summary>
    private static DatabaseUpdateLoadingStage m_CurrentDatabaseUpdateLoadingStage = DatabaseUpdateLoadingStage.Count;

    /// <summary>
    /// Lower bound offered to the progress math for the current stage; the standard and
    /// database-update shows reset it to 0.
    /// </summary>
    private static float m_LastStageFinishedLoadingPoint = 0.0f;
    
    /// <summary>
    /// Outstanding request IDs handed out by ShowStandardLoadingScreen; loading only counts as
    /// finished when this list is empty.
    /// </summary>
    private static List<int> m_RemainingCallbacks = new List<int>();
   
    /// <summary>
    /// When false, finished loading shows the dismiss button instead of hiding the screen.
    /// </summary>
    private static bool m_AutoHideLoadingScreen = true;
    
    public LoadingScreen3DAnimations m_LoadingScreenAnimations;

    private static readonly bool DO_DEBUG = false;
    
    public static string GetDatabaseUpdateLoadingStageDescription( DatabaseUpdateLoadingStage stage )
    {
        switch ( stage )
        {
            case DatabaseUpdateLoadingStage.CheckingForUpdates:
            {
                return "Checking for Updates...";
            }
            
            case DatabaseUpdateLoadingStage.DownloadingFiles:
            {
                return "Downloading Updates...";
            }
            
            // Count or any other unlisted value logs a warning and falls back to a generic label.
            default:
            {
                Debug.LogWarning( "Default case for database update loading stage [" + stage + "]..." );
                return "Updating...";
            }
        }
    }
    
    public static string GetLoadingStageDescription( LoadingStage stage )
    {
        switch ( stage )
        {
            case LoadingStage.LoadingResources:
            {
                return "Loading Resources...";
            }
            
            case LoadingStage.LoadingGameSetup:
            {
                return "Loading Game Setup...";
            }
            
            // As above, Count or any unlisted stage logs a warning and gets the generic label.
            default:
            {
                Debug.LogWarning( "Default case for loading stage [" + stage + "]..." );
                return "Loading...";
            }
        }
    }
    
    /// <summary>
    /// During a database update the bar shows the plain ratio amountComplete / totalAmount across
    /// the whole bar; otherwise the ratio is mapped into the band of the current stage.
    /// </summary>
    private static float GetCurrentLoadingPercentage( LoadingStage loadingStage, 
                                                      DatabaseUpdateLoadingStage databaseLoadingStage,
                                                      float amountComplete, float totalAmount )
    {
        // if we're not loading a database, normal loading applies!
        if ( databaseLoadingStage == DatabaseUpdateLoadingStage.Count )
        {
            return GetCurrentLoadingPercentage( (int)loadingStage, amountComplete, totalAmount );    
        }
        
        return ( amountComplete / totalAmount );
        
    }
    
    /// <summary>
    /// Maps a stage's own progress into its band of the bar. Example with two stages (step 0.5):
    /// stage 1 with 3 of 4 done and last finished point 0 gives min(0, 0.5) = 0, span 1.0 - 0 =
    /// 1.0, result 0.75. With a last point of 0.3 it gives 0.3 + 0.75 * 0.7 = 0.825.
    /// </summary>
    private static float GetCurrentLoadingPercentage( int loadingStage, float amountComplete, float totalAmount )
    {
        // in the middle, need to work out where we're up to!
        float amountCompleteForStage = 0.0f;
        // A zero total counts as no progress in this stage rather than dividing by zero.
        if ( totalAmount != 0 )
        {
            amountCompleteForStage = ( amountComplete / totalAmount );
        }
        
        // Taking the smaller value lets the band start at the last finished point when that is
        // below the stage's nominal start, so the bar does not jump forward.
        float minLoadingValue = Mathf.Min( m_LastStageFinishedLoadingPoint, GetStageMinLoading( loadingStage ) );
        float totalStageLoadingValue = GetStageTotal( loadingStage ) - minLoadingValue;
        
        return minLoadingValue + ( amountCompleteForStage * totalStageLoadingValue );
    }
    
    private static float GetStageMinLoading( LoadingStage loadingStage )
    {
        return GetStageMinLoading( (int)loadingStage );
    }
    
    private static float GetStageMinLoading( int loadingStage )
    {
        // Stage i starts at i * step: with two stages, stage 0 starts at 0.0 and stage 1 at 0.5.
        return loadingStage * STAGE_STEP_AMOUNT;
    }
    
    private static float GetStageTotal( LoadingStage loadingStage )
    {
        return GetStageTotal( (int)loadingStage );
    }
    
    private static float GetStageTotal( int loadingStage )
    {
        // Stage i ends where stage i + 1 starts, so the last stage ends at 1.0.
        return ( loadingStage + 1 ) * STAGE_STEP_AMOUNT;
    }

    private static LoadingScreen Instance
    {
        get
        {
            // Falls back to a scene search when Awake has not yet run; the result stays null if no
            // LoadingScreen exists.
            if ( m_Instance == null )
            {
                m_Instance = FindObjectOfType( typeof( LoadingScreen ) ) as LoadingScreen;
            }
            
            return m_Instance;
        }
    }

    public static bool IsActive
    {
        get
        {
            // Reports false instead of failing when no instance exists.
            if (Instance == null)
            {
                return false;
            }

            return Instance.m_IsActive;
        }
    }

    /// <summary>
    /// Each event wrapper checks for null because invoking an event with no subscribers would
    /// throw.
    /// </summary>
    private static void LoadingScreenShownEvent()
    {
        if ( LoadingScreenShown != null )
        {
            LoadingScreenShown();
        }
    }
    
    private static void LoadingScreenHiddenEvent()
    {
        if ( LoadingScreenHidden != null )
        {
            LoadingScreenHidden();
        }
    }
    
    private static void LoadingStageCompleteCallbackEvent( LoadingStage stageCompleted )
    {
        if ( LoadingStageCompleteCallback != null )
        {
            LoadingStageCompleteCallback( stageCompleted );
        }
    }
    
    private static void LoadingFullyCompleteCallbackEvent()
    {
        if ( LoadingFullyCompleteCallback != null )
        {
            LoadingFullyCompleteCallback();
        }
    }
    
    /// <summary>
    /// Handlers receive the caller's variables by reference, so their additions are visible to the
    /// caller after this returns.
    /// </summary>
    private static void LoadingProgressEvent( ref float amountComplete, ref float totalAmount )
    {
        if ( LoadingProgress != null )
        {
            LoadingProgress( ref amountComplete, ref totalAmount );
        }
    }
    
    private void Awake()
    {
        // The overlay persists across scene loads, so its static state outlives the scene that
        // showed it.
        DontDestroyOnLoad( gameObject );
        
        // Set Instance to THIS in Awake() not Start(), fixes init issue
        m_Instance = this;

        // Initially, hide all the objects.
        HideAllElements();
    }
    
    private void HideAllElements()
    {
        m_LoadingScreen.SetActive( false );
        m_Spinner.SetActive( false );
        m_SmallSpinner.SetActive( false );
        
        // The dismiss button is optional; the other references must be assigned in the inspector.
        if ( m_DismissLoadingScreenButtonParent != null )
        {
            m_DismissLoadingScreenButtonParent.SetActive( false );    
        }
    }
    
    // add the level progress fractions here
    //      this is where you can hardcode the level data into code if you want.
    private void GetStreamingLevelProgress( ref float progressComplete, ref float totalAmount )
    {
        string levelStreamName = "TODO"; // the level name, level streaming GO in 'scenes' folder
        // A level found in the build adds its stream progress to progressComplete and one to
        // totalAmount, so the pair forms a ratio in the same shape LoadingProgressDelegate
        // handlers use.
        if ( jalvibexBuildHelper.HasSceneInBuild( levelStreamName ) )
        {
            progressComplete += JALVIBEXApplication.GetStreamProgressForLevel( levelStreamName );
            ++totalAmount;
        }
    }
    
    /// Shows the custom database update loading screen!
    public static void ShowDatabaseUpdateLoadingSceen( DatabaseUpdateLoadingStage loadingStage )
    {
        Instance.OnShowLoadingScreenDatabaseUpdate( loadingStage );
    }
    
    /// Shows the loading screen in a generic fashion, no texts or stage progress etc.
    public static void ShowGenericLoadingScreen()
    {
        Instance.OnShowLoadingScreenGeneric();
    }
    
    /// Shows the loading screen for a specific part of the game (e.g. resource loading, or database loading etc.)
    public static int ShowStandardLoadingScreen( LoadingStage loadingStage, Action<LoadingStage> loadingStageCompleteCallback = null, Action loadingFullyCompleteCallback = null )
    {
        // Callbacks are added to shared static events, so callbacks from several callers all fire
        // together when the last outstanding request completes, and are then dropped.
        if ( loadingStageCompleteCallback != null )
        {
            LoadingStageCompleteCallback += loadingStageCompleteCallback;
        }
        if ( loadingFullyCompleteCallback != null )
        {
            LoadingFullyCompleteCallback += loadingFullyCompleteCallback;
        }
        
        Instance.OnShowLoadingScreenStandard( loadingStage );
        
        // The new ID is one more than the largest outstanding ID, or 0 when none are outstanding:
        // outstanding {0, 2} gives 3. IDs can repeat once earlier ones have completed.
        int m_RequstID = 0;
        foreach ( int id in m_RemainingCallbacks )
        {
            m_RequstID = Mathf.Max( m_RequstID, id + 1 );
        }
        m_RemainingCallbacks.Add( m_RequstID );




        if ( DO_DEBUG )
        {
            string s = string.Empty;
            var st = new StackTrace( true );
            s = st.ToString();
        
            Debug.LogError( "Showing loading screen with index [" + m_RequstID + "].\n" + s );
        }


        return m_RequstID;
    }
    
    public static void NotifyLoadingComplete( int id )
    {
        // An unknown or repeated ID is logged but still falls through to the empty-list check
        // below.
        if ( !m_RemainingCallbacks.Remove( id ) )
        {
            Debug.LogError( "Notifying loading complete with ID [" + id + "], but this doesnt exist in the callbacks list!" );
        }
	
        if ( DO_DEBUG )
        {
            Debug.LogError( "Notify Loading Complete for index [" + id + "]." );
        }

        // Handlers are set to null after firing, so each subscription runs at most once, and the
        // database stage returns to its no-update sentinel.
        if ( m_RemainingCallbacks.Count == 0 )
        {
            LoadingStageCompleteCallbackEvent( m_CurrentLoadingStage );
            LoadingStageCompleteCallback = null;
            LoadingProgress = null;

            m_CurrentDatabaseUpdateLoadingStage = DatabaseUpdateLoadingStage.Count;
            
            // If it's the final callback, run the other callback.
            if ( m_CurrentLoadingStage == LoadingStage.LoadingGameSetup )
            {
                LoadingFullyCompleteCallbackEvent();
                LoadingFullyCompleteCallback = null;
                
                if ( m_AutoHideLoadingScreen )
                {
                    Debug.Log( "All loading is complete - hiding the loading screen now!" );
                    
                    Instance.OnForceHideLoadingScreen();
                }
                else
                {
                    Debug.Log( "All loading is complete - activating the loading screen dismiss button!" );
                    
                    if ( Instance.m_DismissLoadingScreenButtonParent != null )
                    {
                        Instance.m_DismissLoadingScreenButtonParent.SetActive( true );
                    }
                }
            }
        }
    }

    /// Hides the loading screen, only do this if all resources have been loaded!!!!
    public static void ForciblyHideLoadingScreen()
    {
        Instance.OnForceHideLoadingScreen();
    }
    
    public static void NotifyLoadingScene( string sceneName )
    {
        Instance.OnLoadingScene( sceneName );
    }

    public static void NotifySettingUpScene( string sceneName )
    {
        Instance.OnSettingUpScene( sceneName );
    }

    public static void UpdateProgressBarValue( float a_Value )
    {
        Instance.OnSetProgressBarValue( a_Value );
    }

    public static void DoShowMiniSpinner()
    {
        Instance.OnShowMiniSpinner();
    }

    public static void DoHideMiniSpinner()
    {
        Instance.OnHideMiniSpinner();
    }
    
    private void OnShowLoadingScreenStandard( LoadingStage loadingStage )
    {
        // Only allow Loading Screen to be shown once
        if ( !m_IsActive )
        {
            m_IsActive = true;
            m_LastStageFinishedLoadingPoint = 0.0f;

            m_NumFramesWaited = 0;

            // show the loading screen.
            m_LoadingScreen.SetActive( true );
            
            if ( m_LoadingScreenAnimations != null )
            {
                m_LoadingScreenAnimations.PlayAnimationIntro();
            }

            // show the loading text.
            m_LoadingDescriptionText.gameObject.SetActive( true );

            // start the small activty spinner under the progress bar.
            Instance.OnShowMiniSpinner();
            
            LoadingScreenShownEvent();
        }

        // Set outside the guard so a later stage can take over a screen that is already visible.
        m_CurrentLoadingStage = loadingStage;
    }
    
    private void OnShowLoadingScreenGeneric()
    {
        // Only allow Loading Screen to be shown once
        if ( !m_IsActive )
        {
            m_IsActive = true;
            
            // The generic screen has no stage, so the bar is simply reset to empty.
            UpdateProgressBarValue( 0.0f );
            
            // show the loading screen.
            m_LoadingScreen.SetActive( true );
            
            if ( m_LoadingScreenAnimations != null )
            {
                m_LoadingScreenAnimations.PlayAnimationIntro();
            }
            
            // set the loading text to be the first desription.
            m_LoadingDescriptionText.text = "Loading...";
            m_LoadingDescriptionText.gameObject.SetActive( true );

            // start the small activty spinner under the progress bar.
            Instance.OnShowMiniSpinner();

            LoadingScreenShownEvent();
        }
    }
    
    private void OnShowLoadingScreenDatabaseUpdate( DatabaseUpdateLoadingStage loadingStage )
    {
        // Only allow Loading Screen to be shown once
        if ( !m_IsActive )
        {
            m_IsActive = true;
            m_LastStageFinishedLoadingPoint = 0.0f;
            
            m_NumFramesWaited = 0;
            
            // show the loading screen.
            m_LoadingScreen.SetActive( true );
            
            if ( m_LoadingScreenAnimations != null )
            {
                m_LoadingScreenAnimations.PlayAnimationIntro();
            }
    
            // show the loading text.
            m_LoadingDescriptionText.gameObject.SetActive( true );
            
            // start the small activty spinner under the progress bar.
            Instance.OnShowMiniSpinner();

            LoadingScreenShownEvent();
        }
        
        // The large spinner shows only while checking for updates and is hidden once downloading
        // starts.
        if ( loadingStage == DatabaseUpdateLoadingStage.CheckingForUpdates )
        {
            m_Spinner.SetActive( true );
        }
        else
        {
            m_Spinner.SetActive( false );
        }

        m_CurrentDatabaseUpdateLoadingStage = loadingStage;
    }
    
    public void OnDismissLoadingScreenButtonPressed()
    {
        OnForceHideLoadingScreen();    
    }
    
    private void OnForceHideLoadingScreen()
    {
        // if the loading screen is active, fade it out.
        if ( m_IsActive )
        {
            if ( DO_DEBUG )
            {
                Debug.LogError( "Now Hiding the loading screen!" );
            }

            // With 3D animations, the outro plays and the screen is disabled at once, and the
            // outro hides its own object later. Otherwise the fade runs first, with
            // DisableLoadingScreen passed as its completion callback.
            if ( m_LoadingScreenAnimations != null )
            {
                m_LoadingScreenAnimations.PlayAnimationOutro();
                
                DisableLoadingScreen();
            }
            else
            {
                m_FadeShift.StartFade( 1.0f, DisableLoadingScreen );    
            }
        }
    }

    private void DisableLoadingScreen()
    {
        // Hiding ends every outstanding request: stage and fully-complete callbacks fire even if
        // their loads never reported completion, and all handlers are dropped.
        m_RemainingCallbacks.Clear();

        LoadingStageCompleteCallbackEvent( m_CurrentLoadingStage );
        LoadingStageCompleteCallback = null;
        LoadingProgress = null;
        LoadingFullyCompleteCallbackEvent();        
        LoadingFullyCompleteCallback = null;
        m_CurrentDatabaseUpdateLoadingStage = DatabaseUpdateLoadingStage.Count;

        m_IsActive = false;
        m_LoadingScreen.SetActive( false );
        m_LoadingDescriptionText.gameObject.SetActive( false );
        m_Spinner.SetActive( false );
    
        if ( m_DismissLoadingScreenButtonParent != null )
        {
            m_DismissLoadingScreenButtonParent.SetActive( false );
        }
        
        Instance.OnHideMiniSpinner();
        
        LoadingScreenHiddenEvent();
    }
    
    private void OnLoadingScene( string sceneName )
    {
        // The scene name is not used; the label is reset to the generic text.
        m_LoadingDescriptionText.text = "Loading...";
    }
    
    private void OnSettingUpScene( string sceneName )
    {
        m_LoadingDescriptionText.text = "Loading...";
    }

    private void OnSetProgressBarValue( float a_Value )
    {
        // The progress bar is optional; without it the value is ignored.
        if ( m_ProgressBar != null )
        {
            m_ProgressBar.value = a_Value;
        }
    }

    private void OnShowMiniSpinner()
    {
        // The flag makes showing and hiding the mini spinner idempotent, so the several show and
        // hide paths can call them freely.
        if ( m_IsShowingMiniSpinner )
        {
            return;
        }

        m_IsShowingMiniSpinner = true;        
        m_SmallSpinner.SetActive( true );
    }

    private void OnHideMiniSpinner()
    {
        if ( !m_IsShowingMiniSpinner )
        {
            return;
        }

        m_IsShowingMiniSpinner = false;
        m_SmallSpinner.SetActive( false );
    }
}
