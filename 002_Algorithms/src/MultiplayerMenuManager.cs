/*
 * Drives the multiplayer menu: it shows the quick-play buttons as usable or grayed out according
 * to the routing server connection, and runs quick matchmaking for realtime and turn-based games.
 * A quick-join click shows a permissions notice and asks PermissionsManager. On approval it
 * subscribes the failed-join and join-room handlers, stamps m_TimeSearchingForGame and calls
 * MatchmakeGame. Update treats that stamp as a ten-second timer, and a join-room message or a
 * failure resets it to -1. Disconnect events from NetworkManager gray the buttons and return the
 * player to the main menu when a lobby is open.
 */
using UnityEngine;

public class MultiplayerMenuManager : MonoBehaviourSingleton<MultiplayerMenuManager>
{
	[SerializeField]
	GameObject m_MultiplayerMenuParent;

	/// <summary>
	/// Static, so every instance shares it. Both quick-join methods set it to false.
	/// </summary>
	public static bool m_DidAccessCustomGame = false;

	public UILabel m_Username;
	public UILabel m_RegionName;

	public UIWidget m_QuickPlayRTButton;
	public UIWidget m_QuickPlayTBButton;

	public GameObject m_NoInternetParent;
    
    public NavigateTo m_LobbyNavigation;

    public UIWidgetKeyboardControls m_CustomGameButtonControl;
    public UIWidgetKeyboardControls m_QuickPlayRTButtonControl;

	/// <summary>
	/// Set while a permission check is pending, so repeated clicks on either quick-join button are
	/// dropped. Both permission callbacks clear it.
	/// </summary>
	bool m_IgnoreButtonEvents = false;

    /// <summary>
    /// Realtime second at which the current search started, or -1 when no search is being timed.
    /// </summary>
    float m_TimeSearchingForGame = -1.0f;
	
	/// <summary>
	/// Subscribes first, then applies the current connection state once, so the buttons are correct
	/// even if no event fires later.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
        NetworkManager.RoutingServerDisconnectedEvent += OnDisconnected;
        NetworkManager.GameServerDisconnectedEvent += ReturnToRoot;

		// Determine whether the routing server is connected or not
		if (!MonoBehaviourSingletonPersistent<NetworkInstance>.Instance.ServerConnected (ServerRole.Routing_Server))
			OnDisconnected ();
		else
			OnLoggedIn ();
	}

    /// <summary>
    /// Removes the handlers added in Awake. Without this, the network events would keep calling
    /// into a destroyed menu.
    /// </summary>
    public void OnDestroy()
    {
        NetworkManager.RoutingServerDisconnectedEvent -= OnDisconnected;
        NetworkManager.GameServerDisconnectedEvent -= ReturnToRoot;
    }

    /// <summary>
    /// Example: a search stamped at 100.0 s reaches this branch at 110.0 s or later.
    /// </summary>
    void Update()
    {
        // Check for a game connection timeout
        if (m_TimeSearchingForGame >= 0 && (Time.realtimeSinceStartup - m_TimeSearchingForGame >= 10.0f))
        {
            // Both branches reset the stamp first, so the message appears once per search. The
            // routing connection only picks the wording, and Cancel clears NetworkManager's search
            // flag.
            if (MonoBehaviourSingleton<NetworkInstance>.m_Instance.ServerConnected(ServerRole.Routing_Server))
            {
                m_TimeSearchingForGame = -1.0f;
                NotificationWindow.m_Instance.SetupMessage("Matchmaking", "Finding suitable games", NotificationWindow.MessageOptions.Single_Choice, true, "Cancel", CancelFindingGames);
            }
            else
            {
                m_TimeSearchingForGame = -1.0f;
                NotificationWindow.m_Instance.SetupMessage("Matchmaking", "Unable to connect to game server", NotificationWindow.MessageOptions.Single_Choice, true, "Cancel", CancelFindingGames);
            }
        }
    }

	public void OnLoggedIn()
	{
		SetUIWidgetToActive (m_QuickPlayRTButton);
		SetUIWidgetToActive (m_QuickPlayTBButton);
		m_NoInternetParent.SetActive (false);
	}

	/// <summary>
	/// Reverses OnDisconnected's alpha and collider changes. It also sets the default and hover
	/// colors to white on each UIButton attached to the widget that tweens the widget's own
	/// GameObject; buttons tweening other objects are left as they are.
	/// </summary>
	void SetUIWidgetToActive(UIWidget a_UIWidget)
	{
		a_UIWidget.alpha = 1.0f;
		a_UIWidget.GetComponent<BoxCollider> ().enabled = true;
        UIButton[] l_UIButtonColor = a_UIWidget.GetComponents<UIButton>();
        for (int counter = 0; counter < l_UIButtonColor.Length; counter++)
        {
            if (l_UIButtonColor[counter].tweenTarget == a_UIWidget.gameObject)
            {
                l_UIButtonColor[counter].defaultColor = Color.white;
                l_UIButtonColor[counter].hover = Color.white;
            }
        }
	}

	/// <summary>
	/// Also the RoutingServerDisconnectedEvent handler. Alpha 0.45 plus a disabled collider makes
	/// each button look inactive and stops clicks.
	/// </summary>
	public void OnDisconnected()
	{
		// Gray out both buttons
		m_QuickPlayRTButton.alpha = 0.45f;
		m_QuickPlayRTButton.GetComponent<BoxCollider> ().enabled = false;
		m_QuickPlayTBButton.alpha = 0.45f;
		m_QuickPlayTBButton.GetComponent<BoxCollider> ().enabled = false;
		// Show no internet connection
		m_NoInternetParent.SetActive (true);
        // Make sure the game is back in root in case there was a mid-game disconnection
        ReturnToRoot();
	}
    
    /// <summary>
    /// Acts only when a GameManager exists and its server state is OPEN_LOBBY; otherwise it does
    /// nothing. Also handles GameServerDisconnectedEvent.
    /// </summary>
    void ReturnToRoot()
    {
		// If the user is actually in a game, they need to return to main menu
        if (GameManager.Instance != null && GameManager.Instance.m_ServerState == GameStates.OPEN_LOBBY)
        {
			MonoBehaviourSingleton<MainMenuManager>.Instance.ReturnToRoot ();
			NetworkManager.m_Instance.ShowDisconnectedNotificationAndClearGame ();
        }
    }
	
	public void HideAllUI()
	{
		m_MultiplayerMenuParent.SetActive (false);
	}

	/// <summary>
	/// When cross-play is toggleable and the popup has not been seen, navigation waits for OK.
	/// AcceptedCrossPlayPopupMenu then records the popup as seen, so it appears only until first
	/// accepted.
	/// </summary>
	public void ShowMultiplayerMenu()
	{
		if (Constants.IS_CROSS_PLAY_TOGGLEABLE)
		{
			if (!UserSettings.HasSeenCrossPlayPopup)
			{
				NotificationWindow.m_Instance.SetupMessage("Cross-Platform Multiplayer", "Siegecraft Commander is cross-platform compatible with PC. You can disable this in the options menu.", NotificationWindow.MessageOptions.Single_Choice, false, "OK", AcceptedCrossPlayPopupMenu);
			}
			else
				DoNavigateToMultiplayerMenu();
		}
		else
			DoNavigateToMultiplayerMenu();
	}

	void AcceptedCrossPlayPopupMenu()
	{
		UserSettings.HasSeenCrossPlayPopup = true;
		DoNavigateToMultiplayerMenu();
	}

	/// <summary>
	/// Starts a routing server connection if none is open, then swaps the main menu panel for the
	/// multiplayer panel.
	/// </summary>
	void DoNavigateToMultiplayerMenu()
	{
		if (!MonoBehaviourSingleton<NetworkInstance>.m_Instance.m_RoutingServer.Connected)
			MonoBehaviourSingletonPersistent<NetworkInstance>.Instance.ConnectToRoutingServer(true);

		m_MultiplayerMenuParent.SetActive(true); 
        MonoBehaviourSingleton<MainMenuManager>.Instance.m_MainMenuParent.SetActive(false);
	}
	
	/// <summary>
	/// Stops the search timer so Update reports no timeout, then reopens the menu through the
	/// cross-play check.
	/// </summary>
	public void OnRegionUnavailable()
	{
        m_TimeSearchingForGame = -1.0f;
        ShowMultiplayerMenu();
	}

	public void SetUsername(string a_UserName)
	{
	}

	public void SetRegion(string a_Region)
	{
	}

	/// <summary>
	/// Blocks further quick-join clicks, shows a no-input permissions notice with animated dots,
	/// and hands off to PermissionsManager. Matchmaking starts only in the callback.
	/// </summary>
	public void QuickJoinRealtimeGame()
	{
		if (m_IgnoreButtonEvents)
			return;
        m_DidAccessCustomGame = false;
        m_IgnoreButtonEvents = true;
        NotificationWindow.m_Instance.SetupMessage("Permissions", "Checking permissions", NotificationWindow.MessageOptions.No_Input, true);
        MonoBehaviourSingletonPersistent<PermissionsManager>.Instance.CheckForPermission(PermissionsManager.PermissionType.JOIN_ONLINE_SESSION, "Join an Online Game", QuickJoinRealtimeGamePermissionCallback);
	}

	/// <summary>
	/// Closes the permission notice and re-enables clicks whether or not permission was granted. On
	/// approval it marks the search as realtime without AI, subscribes the handlers that end the
	/// timer, and starts the timeout clock before matchmaking.
	/// </summary>
	void QuickJoinRealtimeGamePermissionCallback(bool a_Allowed)
	{
		NotificationWindow.m_Instance.CloseWindow();
		m_IgnoreButtonEvents = false;
		if (a_Allowed)
        {
			NetworkManager.m_StartTurnBasedGame = false;
			NetworkManager.m_AIActive = false;
			TranslationRouting.OnNetworkMessage_FailedJoin += TranslationRouting_OnNetworkMessage_FailedJoin;
            TranslationSystem.OnNetworkMessage_JoinRoomReceived += TranslationSystem_OnNetworkMessage_JoinRoomReceived;
			m_TimeSearchingForGame = Time.realtimeSinceStartup;
            NotificationWindow.m_Instance.SetupMessage("Matchmaking", "Finding suitable games", NotificationWindow.MessageOptions.No_Input);
			// The realtime search passes NetworkManager.m_TurnTimer as the turn timer; the
			// turn-based path passes -2 instead.
			NetworkManager.m_Instance.MatchmakeGame(string.Empty, UserSettings.CrossPlayEnabled, false, NetworkManager.m_StartTurnBasedGame, NetworkManager.m_TurnTimer, NetworkManager.m_AIActive);
        }
	}

	/// <summary>
	/// Unsubscribes itself first, so each search attempt handles one failure; a retry subscribes
	/// again. On REATTEMPT_SEARCH it leaves any lobby room and shuts down the game server module.
	/// It then matchmakes again with the turn-based, timer and AI settings still held in
	/// NetworkManager. Any other response shows a dismissable error.
	/// </summary>
	void TranslationRouting_OnNetworkMessage_FailedJoin(JoinRequestResponses a_JoinRequestResponses)
	{
		m_TimeSearchingForGame = -1.0f;
		TranslationRouting.OnNetworkMessage_FailedJoin -= TranslationRouting_OnNetworkMessage_FailedJoin;
		NetworkManager.m_Instance.m_LookingForGames = false;

		if (a_JoinRequestResponses.HasFlag (JoinRequestResponses.REATTEMPT_SEARCH))
		{
			if (LobbyManager.m_Instance != null)
				LobbyManager.m_Instance.LeaveRoom ();
			if (MonoBehaviourSingletonPersistent<NetworkInstance>.Instance.m_GameServer != null)
                MonoBehaviourSingletonPersistent<NetworkInstance>.Instance.m_GameServer.ShutdownModule();
			
            TranslationRouting.OnNetworkMessage_FailedJoin += TranslationRouting_OnNetworkMessage_FailedJoin;
            TranslationSystem.OnNetworkMessage_JoinRoomReceived += TranslationSystem_OnNetworkMessage_JoinRoomReceived;
			m_TimeSearchingForGame = Time.realtimeSinceStartup;
            NotificationWindow.m_Instance.SetupMessage("Matchmaking", "Finding suitable games", NotificationWindow.MessageOptions.No_Input);
			NetworkManager.m_Instance.MatchmakeGame(string.Empty, UserSettings.CrossPlayEnabled, false, NetworkManager.m_StartTurnBasedGame, NetworkManager.m_TurnTimer, NetworkManager.m_AIActive);
		}
		else
		{
            NotificationWindow.m_Instance.SetupMessage("Matchmaking", "Error finding game", NotificationWindow.MessageOptions.Single_Choice, false, "Dismiss", CancelFindingGames);
        }
	}

	public void QuickJoinTurnBasedGame()
	{
		if (m_IgnoreButtonEvents)
			return;
        m_DidAccessCustomGame = false;
		m_IgnoreButtonEvents = true;
        NotificationWindow.m_Instance.SetupMessage("Permissions", "Checking permissions", NotificationWindow.MessageOptions.No_Input, true);
        MonoBehaviourSingletonPersistent<PermissionsManager>.Instance.CheckForPermission(PermissionsManager.PermissionType.JOIN_ONLINE_SESSION, "Join an Online Game", QuickJoinTurnBasedGamePermissionCallback);
	}

	/// <summary>
	/// Same flow as the realtime callback, but it flags a turn-based game and passes -2 as the turn
	/// timer.
	/// </summary>
	public void QuickJoinTurnBasedGamePermissionCallback(bool a_Allowed)
	{
		NotificationWindow.m_Instance.CloseWindow();
		m_IgnoreButtonEvents = false;
		if (a_Allowed)
        {
			NetworkManager.m_StartTurnBasedGame = true;
			NetworkManager.m_AIActive = false;
			TranslationRouting.OnNetworkMessage_FailedJoin += TranslationRouting_OnNetworkMessage_FailedJoin;
            TranslationSystem.OnNetworkMessage_JoinRoomReceived += TranslationSystem_OnNetworkMessage_JoinRoomReceived;
			m_TimeSearchingForGame = Time.realtimeSinceStartup;
            NotificationWindow.m_Instance.SetupMessage("Matchmaking", "Finding suitable games", NotificationWindow.MessageOptions.No_Input);
			NetworkManager.m_Instance.MatchmakeGame(string.Empty, UserSettings.CrossPlayEnabled, false, NetworkManager.m_StartTurnBasedGame, -2, NetworkManager.m_AIActive);
        }
	}

    /// <summary>
    /// Runs when a room join arrives. It unsubscribes itself and stops the timeout clock, so Update
    /// shows no timeout message.
    /// </summary>
    private void TranslationSystem_OnNetworkMessage_JoinRoomReceived()
    {
        TranslationSystem.OnNetworkMessage_JoinRoomReceived -= TranslationSystem_OnNetworkMessage_JoinRoomReceived;
        m_TimeSearchingForGame = -1.0f;
    }

	/// <summary>
	/// Also the Cancel and Dismiss callback of the matchmaking notices. It only clears
	/// NetworkManager's search flag.
	/// </summary>
	public void CancelFindingGames()
	{
		NetworkManager.m_Instance.m_LookingForGames = false;
	}

    /// <summary>
    /// Triggers the lobby NavigateTo as if its button were clicked, including any one-frame delay
    /// set on it.
    /// </summary>
    public void LoadGameLobby()
    {
        m_LobbyNavigation.OnClick();
    }
}
