/*
 * Carries a console game invite from the invite event to a joined network room. After leaving the
 * current room and user and waiting for the main menu scene, a chain of callbacks signs in a
 * primary user, loads their storage, connects to the account server, checks permission, leaves any
 * current multiplayer session, joins the invited one, waits for the routing server and joins the
 * room named in the session's properties. Most steps arm a shared check timer that fails the step
 * if its callback is late, and the callbacks return early once the give-up flag is set. Failures
 * restart the chain after one second, up to three times.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class SCCConsoleGameInviteManager : MonoBehaviourSingletonPersistent<SCCConsoleGameInviteManager>
{
    #region Private Variables

    /// <summary>
    /// Set after success or final failure so that late callbacks from a finished attempt stop the
    /// chain. It is reset to false when an attempt starts.
    /// </summary>
    private bool                     m_ShouldGiveUpJoiningGame = false;
    /// <summary>
    /// Static, so the public static property can report it without an instance. It is true from the
    /// start of an attempt until success or the final failure.
    /// </summary>
    private static bool              m_IsCurrentlyProcessingGameInvite = false;
    /// <summary>
    /// Counts failed attempts for the current invite and is reset to 0 for each new invite. It
    /// decides whether a failure retries, and it shortens the step timeouts.
    /// </summary>
    private int                      m_NumFailedJoinAttempts = 0;
    /// <summary>
    /// Kept across retries, because each retry starts again from the top of the chain.
    /// </summary>
    private IJoinMultiplayerSessionData m_JoinMultiplayerSessionData = null;
    /// <summary>
    /// Set by either network room handler. The 30-second timeout coroutine polls it to tell whether
    /// any answer came.
    /// </summary>
    private bool                     m_GotNetworkGameJoineResponse = false;

    [SerializeField] private string  m_Editor_ConsoleInvite_RegionCode = "AUS";
    [SerializeField] private string  m_Editor_ConsoleInvite_ServerID = "  \"";
    [SerializeField] private string  m_Editor_ConsoleInvite_RoomID = " ";
    [SerializeField] private string  m_Editor_ConsoleInvite_Password = "password";

    /// <summary>
    /// Token for the current check timer: -1 means no timer, otherwise it holds the real time at
    /// which the timer was armed. A timer coroutine keeps running only while this still holds the
    /// value it started with, so clearing the timer or arming a new one ends the older coroutine.
    /// </summary>
    private float                    m_TimeWaitingBeforeGivingUp = -1f;

    #endregion Private Variables

    #region MonoBehaviour Methods

    void Start()
    {
        // The handler is attached before readiness is signalled, so an invite that the manager
        // raises in response already finds it.
        MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.OnJoinMultiplayerFromInvite += ConsoleInvite_JoinFromInvite;
        MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.ReadyForGameInviteEvents();
    }

	void OnDestroy ()
    {
        // The session manager is checked for null before unsubscribing.
        if( MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance != null )
        {
            MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.OnJoinMultiplayerFromInvite -= ConsoleInvite_JoinFromInvite;
        }
    }

    #endregion MonoBehaviour Methods

    /// <summary>
    /// Per-step timeout in seconds: 10 minus the number of failed attempts, with a floor of 4. For
    /// example, after two failures a step gets 10 - 2 = 8 seconds.
    /// </summary>
    private float TimeToWaitForSigninProcess
    {
        get
        {
            float timeToWait = 10;

            timeToWait -= m_NumFailedJoinAttempts;
            return Mathf.Max( 4f, timeToWait );
        }
    }

    #region Properties

    public static bool IsCurrentlyProcessingGameInvite
    {
        get
        {
            return m_IsCurrentlyProcessingGameInvite;
        }
    }

    #endregion Properties

    #region Private Functions

    private void ConsoleInvite_JoinFromInvite( IJoinMultiplayerSessionData a_JoinSessionData )
    {
        Debug.Log( "Received event to join multiplayer invite. Going to start joining now" );

        // A new invite gets a full set of retries and the longest timeouts.
        m_NumFailedJoinAttempts = 0;
        m_JoinMultiplayerSessionData = a_JoinSessionData;
        ConsoleInvite_JoinStraightIntoInvitedGameNow();
    }

    /// <summary>
    /// Arms the shared timer and starts a coroutine that fails with a_ErrorMessage after
    /// a_TimeToWait real seconds, unless the timer is cleared or re-armed first.
    /// </summary>
    private void ConsoleInvite_StartNewCheckTimer( string a_ErrorMessage, float a_TimeToWait = 10 )
    {
        m_TimeWaitingBeforeGivingUp = Time.realtimeSinceStartup;
        StartCoroutine( ConsoleInvite_CheckToGiveUpJoiningGameCoroutine( a_ErrorMessage, a_TimeToWait ) );
    }
    private void ConsoleInvite_ClearCheckTimer()
    {
        // Changing the token to -1 makes any running timer coroutine exit on its next frame
        // without failing.
        m_TimeWaitingBeforeGivingUp = -1;
    }

    private IEnumerator ConsoleInvite_CheckToGiveUpJoiningGameCoroutine( string a_ErrorMessage, float a_TimeToWait )
    {
        if( m_TimeWaitingBeforeGivingUp < 0 )
        {
            yield break;
        }

        // Captures the token; the loop ends quietly as soon as another call changes it.
        float _TimeAtStart = m_TimeWaitingBeforeGivingUp;

        while( m_TimeWaitingBeforeGivingUp == _TimeAtStart )
        {
            // Real time is used, so Time.timeScale does not stretch the limit.
            if( (Time.realtimeSinceStartup - _TimeAtStart) >= a_TimeToWait )
            {
                ConsoleInvite_Failure( a_ErrorMessage );
                yield break;
            }

            yield return null;
        }
        yield break;
    }

    #region Private Custom Console Invite Stuff

    /// <summary>
    /// Starts or restarts an attempt. It marks an invite as in progress, clears the give-up flag
    /// and disarms any old timer, so a stale coroutine can't fail the new attempt.
    /// </summary>
    private void ConsoleInvite_JoinStraightIntoInvitedGameNow()
    {
        m_IsCurrentlyProcessingGameInvite = true;

        m_ShouldGiveUpJoiningGame = false;

        m_TimeWaitingBeforeGivingUp = -1;

        // The teardown coroutine runs on the StaticMonoBehaviourEvents singleton, not on this
        // component.
        MonoBehaviourSingletonPersistent<StaticMonoBehaviourEvents>.Instance.StartCoroutine( ConsoleInvite_QuitCurrentGameIfActive() );
    }

    private IEnumerator ConsoleInvite_QuitCurrentGameIfActive()
    {
        Debug.Log( "Removing all current users and returning to main menu..." );

        if( LobbyManager.m_Instance != null )
        {
            LobbyManager.m_Instance.LeaveRoom();
        }

        // Any current primary user is signed out before DoChangePrimaryUser runs.
        if( MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.PrimaryUser != null )
        {
            MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.ConsoleUserSignedOut( MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.PrimaryUser );
        }

        MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.DoChangePrimaryUser();

        // Polls each frame until the active scene is the main menu.
        while( SceneManager.GetActiveScene().name != "scMainMenu" )
        {
            yield return null;
        }

        yield return null; //Give the Main Menu Manager time to get to a good state

        if( MainMenuManager.Instance != null )
        {
            MonoBehaviourSingleton<MainMenuManager>.Instance.ShowConsoleUserJoiningGameByInvite( "JOINING GAME..." );
        }

        // Sign-in starts only after the main menu is up and showing its joining message.
        ConsoleInvite_SignInPrimaryUser();
    }

    private void ConsoleInvite_SignInPrimaryUser()
    {
        string primaryUserID = string.Empty;
        Debug.Log( "Signing in primary user with ID [" + primaryUserID + "]..." );
        // The timer is armed before the sign-in call, so a callback that never arrives still ends
        // in a failure.
        ConsoleInvite_StartNewCheckTimer( "Failed to sign in user", TimeToWaitForSigninProcess );
        MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.SignInPrimaryUser( ConsoleInvite_OnPrimaryUserSignedIn, primaryUserID );
    }

    private void ConsoleInvite_OnPrimaryUserSignedIn( bool a_Success, IConsoleUser a_ConsoleUser )
    {
        Debug.Log( "Signed in primary user with success [" + a_Success + "], loading storage..." );

        // Each step callback starts with this check, so a late reply after success or final
        // failure stops here.
        if( m_ShouldGiveUpJoiningGame == true )
        {
            Debug.Log( "Giving up joining game." );
            return;
        }

        if( a_Success == true )
        {
            // No timer covers storage loading: the sign-in timer is cleared here and nothing is
            // armed until the storage callback runs.
            ConsoleInvite_ClearCheckTimer();
            MonoBehaviourSingletonPersistent<StorageManager>.Instance.LoadStorageForUser( MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.PrimaryUser, ConsoleInvite_OnStorageDataLoaded );
        }
        else
        {
            ConsoleInvite_Failure( "Failed to find user" );
        }
    }

    private void ConsoleInvite_OnStorageDataLoaded( bool a_Success, byte[] a_DataLoaded )
    {
        Debug.Log( "Got storage data - now connecting to account server..." );

        if( m_ShouldGiveUpJoiningGame == true )
        {
            Debug.Log( "Giving up joining game." );
            return;
        }

        LocalPlayerPrefs.DeserializePlayerPrefs( a_DataLoaded );

        // This account-server timer stays armed until the permission step re-arms the timer, which
        // replaces its token.
        ConsoleInvite_StartNewCheckTimer( "Failed to connect to server", TimeToWaitForSigninProcess );

        // The handler removes itself when called. Removing before adding keeps a single
        // subscription even when an earlier attempt timed out before the connect.
        GameManager.OnAccountServerConnected -= ConsoleInvite_OnAccountServerConnected;
        GameManager.OnAccountServerConnected += ConsoleInvite_OnAccountServerConnected;
        MonoBehaviourSingletonPersistent<NetworkInstance>.Instance.ConnectToAccountServer();

        NetworkManager.OnConnected( ServerRole.AccountServer );
    }

    private void ConsoleInvite_OnAccountServerConnected()
    {
        // Unsubscribes before the give-up check, so an abandoned attempt also drops the handler.
        GameManager.OnAccountServerConnected -= ConsoleInvite_OnAccountServerConnected;
        Debug.Log( "Connected to account server - now checking for permissions to join...now joining MP session..." );

        if( m_ShouldGiveUpJoiningGame == true )
        {
            Debug.Log( "Giving up joining game." );
            return;
        }

        // Re-arming here ends the account-server timer and starts one for the permission check.
        ConsoleInvite_StartNewCheckTimer( "Failed to check user permissions", TimeToWaitForSigninProcess );
        MonoBehaviourSingletonPersistent<PermissionsManager>.Instance.CheckForPermission( PermissionsManager.PermissionType.JOIN_ONLINE_SESSION, "Join a multiplayer game", ConsoleInvite_OnPermissionCheck, true );
    }

    private void ConsoleInvite_OnPermissionCheck( bool a_CanProceed )
    {
        if( m_ShouldGiveUpJoiningGame == true )
        {
            Debug.Log( "Giving up joining game." );
            return;
        }

        if( a_CanProceed == true )
        {
            Debug.Log( "Got permission check callback [" + a_CanProceed + "] - now joining MP session..." );
            // The permission timer is cleared on success; the leave and join steps below arm their
            // own timers.
            ConsoleInvite_ClearCheckTimer();

            // An existing session is left first, and the join then continues in
            // ConsoleInvite_LeftCurrentSession; without an existing session the join starts at
            // once.
            if( MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.CurrentMultiplayerSession != null )
            {
                Debug.Log( "Leaving existing MP session..." );
                ConsoleInvite_StartNewCheckTimer( "Failed to clear existing multiplayer session.", TimeToWaitForSigninProcess );
                MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.LeaveSession( MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.PrimaryUser, MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.CurrentMultiplayerSession, ConsoleInvite_LeftCurrentSession );
            }
            else
            {
                Debug.LogError( "Joining new session..." );
                ConsoleInvite_JoinMPSessionInvitedTo();
            }
        }
        else
        {
            ConsoleInvite_Failure( "Your permissions don't allow you to join multiplayer games" );
        }
    }

    private void ConsoleInvite_LeftCurrentSession( bool a_Success )
    {
        if( m_ShouldGiveUpJoiningGame == true )
        {
            Debug.Log( "Giving up joining game." );
            return;
        }

        // The join goes ahead whatever a_Success reports.
        ConsoleInvite_ClearCheckTimer();
        Debug.Log( "Now joining new session..." );
        ConsoleInvite_JoinMPSessionInvitedTo();
    }

    private void ConsoleInvite_JoinMPSessionInvitedTo()
    {
        // The invite data comes from ConsoleInvite_JoinFromInvite; without it the attempt fails.
        if( m_JoinMultiplayerSessionData != null )
        {
            ConsoleInvite_StartNewCheckTimer( "Failed to join multiplayer session", TimeToWaitForSigninProcess );
            MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.JoinExistingMultiplayerSession( MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.PrimaryUser, m_JoinMultiplayerSessionData, ConsoleInvite_OnMPSessionJoined );
        }
        else
        {
            ConsoleInvite_Failure( "Couldn't find game invite data" );
        }
    }

    private void ConsoleInvite_OnMPSessionJoined( MultiplayerSessionErrorStatus a_Status, IMultiplayerSession a_MultiplayerSession )
    {
        Debug.LogError( "Joined MP session with status [" + a_Status + "]." );

        if( m_ShouldGiveUpJoiningGame == true )
        {
            Debug.Log( "Giving up joining game." );
            return;
        }

        ConsoleInvite_ClearCheckTimer();

        bool joinedMPSessionSuccessfully = ( a_Status == MultiplayerSessionErrorStatus.SUCCESS );

        if( joinedMPSessionSuccessfully == true )
        {
            // Connects to the routing server only if it is not already connected, then polls for
            // the connection in either case.
            if( MonoBehaviourSingletonPersistent<NetworkInstance>.Instance.ServerConnected( ServerRole.Routing_Server ) == false )
            {
                MonoBehaviourSingletonPersistent<NetworkInstance>.Instance.ConnectToRoutingServer();
            }

            StartCoroutine( ConsoleInvite_WaitForRoutingServer( a_MultiplayerSession ) );
        }
        else if( a_Status == MultiplayerSessionErrorStatus.SESSION_FULL )
        {
            ConsoleInvite_Failure( "The game is full" );
        }
        else
        {
            ConsoleInvite_Failure( "Failed to join the multiplayer session" );
        }
    }

    /// <summary>
    /// Polls the routing connection each frame and fails after 10 real seconds. This limit is
    /// separate from the shared check timer, so clearing that timer does not stop it.
    /// </summary>
    IEnumerator ConsoleInvite_WaitForRoutingServer( IMultiplayerSession a_MultiplayerSession )
    {
        float _TimeStarted = Time.realtimeSinceStartup;

        while( true )
        {
            if( MonoBehaviourSingletonPersistent<NetworkInstance>.Instance.ServerConnected( ServerRole.Routing_Server ) == true )
            {
                ConsoleInvite_OnRoutingConnected( a_MultiplayerSession );
                yield break;
            }
            else if( (Time.realtimeSinceStartup - _TimeStarted) >= 10f )
            {
                ConsoleInvite_Failure( "Failed to connect to server" );
                yield break;
            }
            else
            {
                // Still waiting...
            }

            yield return null;
        }

    }

    private void ConsoleInvite_OnRoutingConnected( IMultiplayerSession a_MultiplayerSession )
    {
        // Each value starts empty, so a missing property leaves it empty, and
        // ConsoleInvite_JoinNetworkGameNow turns that into a failure.
        string regionCode = string.Empty;
        string serverID = string.Empty;
        string roomID = string.Empty;
        string password = string.Empty;
        try
        {
            List<System.Collections.Generic.KeyValuePair<string, string>> _Props = a_MultiplayerSession.GetCustomProperties();
            for( int i = 0; i < _Props.Count; ++i )
            {
                System.Collections.Generic.KeyValuePair<string, string> _Prop = _Props[ i ];
                // Keys match only in their lowercase or capitalised form. If a key appears more
                // than once, the later entry in the list wins, and unknown keys are ignored.
                if( _Prop.Key == "region" || _Prop.Key == "Region" )
                {
                    regionCode = _Prop.Value;
                }
                else if( _Prop.Key == "server" || _Prop.Key == "Server" )
                {
                    serverID = _Prop.Value;
                }
                else if( _Prop.Key == "room" || _Prop.Key == "Room" )
                {
                    roomID = _Prop.Value;
                }
                else if( _Prop.Key == "password" || _Prop.Key == "Password" )
                {
                    password = _Prop.Value;
                }
                else
                { }
            }
        }
        catch( System.Exception e )
        {
            // An exception while reading the properties is logged, and the join goes on with
            // whatever values were read before it.
            Debug.LogWarning( "Exception getting custom properties [" + e + "]." );
        }

        // Only the password is masked in the log, shown as **** when present.
        Debug.LogError( "Joining network game now with data [" + regionCode + " | " + serverID + " | " + roomID + " | " + ( string.IsNullOrEmpty( password ) ? string.Empty : "****" ) + "]." );
        ConsoleInvite_JoinNetworkGameNow( regionCode, serverID, roomID, password );
    }

    private void ConsoleInvite_JoinNetworkGameNow( string a_RegionCode, string a_ServerID, string a_RoomID, string a_Password )
    {
        // All four values must be non-empty; any empty one fails the attempt.
        if( string.IsNullOrEmpty( a_RegionCode ) == false &&
            string.IsNullOrEmpty( a_ServerID ) == false &&
            string.IsNullOrEmpty( a_RoomID ) == false &&
            string.IsNullOrEmpty( a_Password ) == false )
        {
            Debug.LogError( "Joining room now..." );
            // The flag is reset and both handlers are attached before JoinGame is called, so a
            // reply raised during the call is still caught. Removing each handler before adding it
            // keeps a single subscription across retries.
            m_GotNetworkGameJoineResponse = false;
            TranslationSystem.OnNetworkMessage_JoinRoomReceived -= ConsoleInvite_NetworkGameJoined;
            TranslationSystem.OnNetworkMessage_JoinRoomReceived += ConsoleInvite_NetworkGameJoined;
            TranslationRouting.OnNetworkMessage_FailedJoin -= ConsoleInvite_NetworkJoinFailed;
            TranslationRouting.OnNetworkMessage_FailedJoin += ConsoleInvite_NetworkJoinFailed;
            // The 30-second watchdog starts before the join request is sent.
            StartCoroutine( ConsoleInvite_CheckForNetworkGameTimeout() );
            NetworkManager.JoinGame( a_RegionCode, a_ServerID, a_Password, a_RoomID, true, true );
        }
        else
        {
            ConsoleInvite_Failure( "Failed to find the multiplayer session" );
        }
    }

    IEnumerator ConsoleInvite_CheckForNetworkGameTimeout()
    {
        float _TimeStarted = Time.realtimeSinceStartup;

        // Waits up to 30 real seconds and checks the response flag after each frame. A response of
        // either kind ends the wait without a failure.
        while( (Time.realtimeSinceStartup - _TimeStarted) <= 30 )
        {
            yield return null;
            if( m_GotNetworkGameJoineResponse == true )
            {
                yield break;
            }
        }

        if( m_GotNetworkGameJoineResponse == false )
        {
            ConsoleInvite_Failure( "Failed to join - game timeout" );
        }
    }

    private void ConsoleInvite_NetworkJoinFailed( JoinRequestResponses a_FailResponse )
    {
        m_GotNetworkGameJoineResponse = true;
        TranslationRouting.OnNetworkMessage_FailedJoin -= ConsoleInvite_NetworkJoinFailed;
        TranslationSystem.OnNetworkMessage_JoinRoomReceived -= ConsoleInvite_NetworkGameJoined;

        string errorMessage = "Failed to join the game";

        switch( a_FailResponse )
        {
            case JoinRequestResponses.ROOM_FULL:
                errorMessage = "Failed to join - room full";
                break;

            case JoinRequestResponses.ROOM_NOT_ACCEPTING_CONNECTIONS:
                errorMessage = "Failed to join - room was closed";
                break;

            case JoinRequestResponses.ROOM_NOT_FOUND:
                errorMessage = "Failed to join - room no longer exists";
                break;

            case JoinRequestResponses.SUCCESSFUL:
                errorMessage = "Failed to join game";
                break;
        }

        // This goes through the normal retry path, so a rejected room is retried like any other
        // failed step.
        ConsoleInvite_Failure( errorMessage );
    }

    private void ConsoleInvite_NetworkGameJoined()
    {
        m_GotNetworkGameJoineResponse = true;
        TranslationRouting.OnNetworkMessage_FailedJoin -= ConsoleInvite_NetworkJoinFailed;
        TranslationSystem.OnNetworkMessage_JoinRoomReceived -= ConsoleInvite_NetworkGameJoined;

        Debug.LogError( "Network game joined! Time to update the game UI..." );

        if( MainMenuManager.Instance != null )
        {
            MonoBehaviourSingleton<MainMenuManager>.Instance.ConsoleUserFinishedSigningIn();

            if( MainMenuManager.Instance.m_MainMenuParent != null )
            {
                MonoBehaviourSingleton<MainMenuManager>.Instance.m_MainMenuParent.SetActive( false );
            }
        }

        if( LobbyManager.m_Instance != null )
        {
            LobbyManager.m_Instance.EndMatchmaking();
        }

        // Setting the give-up flag stops any late step callbacks. The processing flag is cleared
        // after success.
        m_ShouldGiveUpJoiningGame = true;
        m_IsCurrentlyProcessingGameInvite = false;
    }

    private void ConsoleInvite_Failure( string a_ErrorMessage )
    {
        Debug.LogError( "CoinsoleInvite Failure! [" + a_ErrorMessage + "]" );

        // The timer is cleared first, so no timer coroutine can raise a second failure for the
        // same attempt.
        ConsoleInvite_ClearCheckTimer();

        // Retries while 0, 1 or 2 failures have been counted, so an invite gets at most four
        // attempts. For example, the third failure raises the count from 2 to 3 and still retries
        // after 1 second; the fourth failure is final.
        if( m_NumFailedJoinAttempts <= 2 )
        {
            ++m_NumFailedJoinAttempts; 
            Debug.LogError( "Failed console invites [" + m_NumFailedJoinAttempts + "] times, gonna retry once more after a short delay..." );
            HelperFunctions.CallFunctionDelayedTime( ConsoleInvite_JoinStraightIntoInvitedGameNow, 1f );
        }
        else
        {
            // On the final failure both flags are set, so late callbacks stop and
            // IsCurrentlyProcessingGameInvite reports false. The UI then returns to the sign-in
            // screen and shows the error, where those screens exist.
            m_IsCurrentlyProcessingGameInvite = false;
            m_ShouldGiveUpJoiningGame = true;

            if( MainMenuManager.Instance != null )
            {
                MainMenuManager.Instance.ReturnToConsoleSignInScreen();
            }

            if( NotificationWindow.m_Instance != null )
            {
                NotificationWindow.m_Instance.SetupMessage( "Error joining game", a_ErrorMessage, NotificationWindow.MessageOptions.Single_Choice, false, "Dismiss" );
            }
        }
    }

    #endregion Private Custom Console Invite Stuff

    #endregion Private Functions
}
