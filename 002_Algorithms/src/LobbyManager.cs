using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//////////////////////////////////////////////////////////////////////////
// Code to handle the Siegecraft Lobby GUI
/////////////////////////////////////////////////////////////////////////

public class LobbyManager : MonoBehaviour
{
	public bool m_OnlineLobby;
	public enum RoomStates
    {
        Lobby,
        Starting,
        Running,
    }

    // Static Variables
    public static LobbyManager m_Instance;						// Instance of this script

    // Public Variables
    public System.Collections.Generic.List<Lobby_Team> m_Teams; // Teams of this Room
    public GameObject m_LobbyTeamPrefab;                        // Prefab to create a team
    public string m_MapName;                                    // Map name of room
    public string m_MissionID;                                  // Mission name of room
    public Transform m_TeamParent;                              // Transform that the teams parent themselves too
    public Transform m_TeamParentParentForTransformScale;       // Parent of m_TeamParent that sets the overall size of the teams, since the UIGrid.Reposition() stomps over any local scaling it had done
    public UILabel m_MapNameLabel;                              // Label that shows map name
    public UILabel m_MissionName;                               // Label that shows mission name
    public UILabel m_GameType;                                  // Label that shows the game type
    public UILabel m_TurnDuration;                              // Label that shows how long a turn lasts
    public GameObject m_TurnDurationPrefixParent;               // Turn Duration label prefix that shows how long a turn lasts
    public UITexture m_MapUITexture;                            // Thumbnail of map
    public Texture[] m_MapTextureOptions;                       // Texture options for maps that don't have thumbnails yet
    public UILabel m_ReadyStateLabel;							// Label that shows when either waiting on players, or ready to start
    public string m_CurrentHostID;                              // String of current host ID
    public Chat_GUI m_ChatPane;                                 // Chat Pane Controller
	public UILabel m_StartBtnLabel;            
    public UILabel m_GameStartingInLabel;                       // Shows Game starting in X if m_StartCountdown is true
    public int m_ActivePlayers;                                 // Number of active Players
	public NavigateTo m_LeaveLobbyNavigate;
    public MatchmakingManager m_MatchManager;
    public GameObject m_LobbyBodyParent;
    
    // Private Variables
    public bool m_StartCountdown = false;                       // Start counting down?
    public float m_CountdownTimer = 0.0f;                       // Seconds left
    private int m_CountdownSecs = 0;                            // Number of seconds left in current timer
    private int m_NumMultiplayerSessionAttempts = 0;

    // Active Region data we connected to
    public static string m_ActiveRegionCode;
    public static string m_ActiveServerID;
    public static string m_ActiveRoomID;

    private bool m_DidLeaveRoom;
    private bool m_HasGameLaunched;

    [SerializeField]
    private GameObject m_MutePlayerButtonParent;
    [SerializeField]
    private GameObject m_ViewGamercardButtonParent;
    [SerializeField]
    private UILabel m_ViewGamercardLabel;
    [SerializeField]
    private GameObject m_InviteFriendsButtonParent;
    [SerializeField]
    private GameObject m_InviteFriendsSpinnerParent;
    [SerializeField]
    private GameObject m_StartGameButtonParent;

    private float m_LastTimeSentStartGameNow = -1f;


    private UIGrid TeamParentUIGrid
    {
        // Fetched on every access rather than cached, so each use pays a GetComponent call;
        // RepositionUIGrid and CreateTeams read it twice in a row.
        get { return m_TeamParent.GetComponent<UIGrid>(); }
    }


    // Unity Functions
    //////////////////////////////////////////////////////////////////////////////

    private void Awake()
    {
        // Set static instance
        m_Instance = this;


        m_ViewGamercardLabel.text = "VIEW PROFILE";
        HideExtraButtonsForLobbyPlayers();

        // Without voice chat, the lower buttons move down 50 px so the gap of the hidden mute
        // button sits above them.
        if (!MonoBehaviourSingletonPersistent<VoiceChatManager>.Instance.IsVoiceChatPossible())
        {
            GameObject[] buttonObjectsToHide =
            {
                m_ViewGamercardButtonParent,
                m_InviteFriendsButtonParent,
                m_StartGameButtonParent
            };

            // Move away by 50 because there's padding above the top button
            const float kPixelsBetweenElements = 50f;
            for (int i = 0; i < buttonObjectsToHide.Length; i++)
            {
                Vector3 position = buttonObjectsToHide[i].transform.localPosition;
                position.y -= kPixelsBetweenElements;
                buttonObjectsToHide[i].transform.localPosition = position;
            }
        }
    }

    //////////////////////////////////////////////////////////////////////////////

    private void OnEnable()
    {
		NetworkManager.GameServerDisconnectedEvent += NetworkManager_GameServerDisconnectedEvent;

        m_LobbyBodyParent.SetActive(false);

        UpdateScaleForLobbyPlayers();

        ControllerManager.ControllerTypeChanged += OnControllerTypeChanged;
        if (ControllerManager.m_LastControllerUsed != null)
            OnControllerTypeChanged(ControllerManager.m_LastControllerUsed.GetType());

        // Remove then add, so re-enabling never subscribes the handler twice.
        if (MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance != null)
        {
            MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.OnMultiplayerSessionChanged -= MultiplayerSessionManager_OnMultiplayerSessionChanged;
            MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.OnMultiplayerSessionChanged += MultiplayerSessionManager_OnMultiplayerSessionChanged;
        }
    }

    //////////////////////////////////////////////////////////////////////////

    private void UpdateScaleForLobbyPlayers()
    {
        // Runs one frame later so the panel view size and grid cell width are settled before
        // scaling.
        HelperFunctions.CallFunctionDelayed(() =>
        {
            UIPanel team_Parent = m_TeamParent.GetComponent<UIPanel>();
            if (team_Parent != null)
            {
                // 1075 is used only when there is no UIGrid; otherwise the cell width plus 9 is
                // used.
                float cellsize = 1075;
                // Dynamically get UIGrid cell width.
                UIGrid grid = m_TeamParent.GetComponent<UIGrid>();
                if (grid != null)
                    cellsize = grid.cellWidth + 9f;

                float sz = team_Parent.GetViewSize().x;

                // Scale is the view width divided by the cell width, clamped to 0..1, so teams
                // only ever shrink. Example: a 900 px view with a 1075 px cell gives a scale of
                // about 0.84.
                float min_sz = sz / cellsize;

                min_sz = Mathf.Clamp01(min_sz);

                m_TeamParentParentForTransformScale.transform.localScale = new Vector3(min_sz, min_sz, min_sz);
            }
        }, 1);
    }

    //////////////////////////////////////////////////////////////////////////

    private void OnDisable()
    {
		NetworkManager.GameServerDisconnectedEvent -= NetworkManager_GameServerDisconnectedEvent;

        ControllerManager.ControllerTypeChanged -= OnControllerTypeChanged;

        if (MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance != null)
            MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.OnMultiplayerSessionChanged -= MultiplayerSessionManager_OnMultiplayerSessionChanged;
    }

    //////////////////////////////////////////////////////////////////////////

    private void NetworkManager_GameServerDisconnectedEvent()
    {
        // Tell the server we left, and clean up stuff so we know we left this room
        LeaveRoom();

        // Show the disconnect notification
        NetworkManager.m_Instance.ShowDisconnectedNotificationAndClearGame();
    }

    //////////////////////////////////////////////////////////////////////////

    private void HideExtraButtonsForLobbyPlayers()
    {
        m_MutePlayerButtonParent.SetActive(false);
        m_ViewGamercardButtonParent.SetActive(false);
        m_InviteFriendsButtonParent.SetActive(false);
        m_StartGameButtonParent.SetActive(false);
    }



    // Public Functions
    /////////////////////////////////////////////////////////////////////////
    public void FindGame()
    {
        NetworkManager.m_Instance.MatchmakeGame("", UserSettings.CrossPlayEnabled, false, false, 15, false, "MP_1");
        m_ActivePlayers = 0;
		m_OnlineLobby = true;
    }

    //////////////////////////////////////////////////////////////////////////

    public void CreateLobby(string a_RoomName, string a_MapName, string a_MissionName, int a_NumberOfPlayers, List<Lobby_PlayerModel> a_PlayerModels, string a_CurrentHostID)
    {
        m_ActivePlayers = 0;
        HideExtraButtonsForLobbyPlayers();

        m_StartCountdown = false;

		try
		{
			// Trims the platform login segment from the room name, keeping the text before the
			// marker plus what follows "'s ". If the expected pieces are missing, the exception is
			// swallowed and the name is kept as it was.
			if (HelperFunctions.IsXBLLogin(a_RoomName))
			{
				string[] split = a_RoomName.Split(new string[]{"]XBL["}, 2, System.StringSplitOptions.None);
				string[] split2 = split[1].Split(new string[]{"'s "}, 2, System.StringSplitOptions.None);
				a_RoomName = split[0] + "'s " + split2[1];
			}
		}
		catch(System.Exception){}

        m_MapName = a_MapName;
        m_MapNameLabel.text = Temp_MapNameConverter(m_MapName);
        m_MissionID = a_MissionName;

        m_MapUITexture.mainTexture = Temp_GetMapTexture(m_MapName);

		// Store ID of current host
		m_CurrentHostID = a_CurrentHostID;

        // Clear existing teams
        for(int i = 0; i < m_Teams.Count; i++)
            Destroy(m_Teams[i].gameObject);
        m_Teams.Clear();
        
        // Create list of teams
        List<Lobby_TeamModel> l_Teams = new List<Lobby_TeamModel>();
        for(int i = 0; i < a_NumberOfPlayers; i++)
        {
            // Create list of players that populates the team
            List<Lobby_PlayerModel> l_Players = new List<Lobby_PlayerModel>();
            // Every slot first gets an empty placeholder model with its own index as the lobby
            // slot; AddPlayer later fills slot m_LobbySlot, so player slots must be below
            // a_NumberOfPlayers.
            l_Players.Add(new Lobby_PlayerModel("x", "Waiting for player...",CommanderCharacter.HUMAN_KNIGHT, -1, Lobby_Player_Type.Empty, ConsoleType.UNKNOWN,Race.RaceType.Unknown, i, false, true));
            l_Teams.Add(new Lobby_TeamModel("Team x", l_Players));
        }
        // Create teams in the UI
        CreateTeams(l_Teams);


        // Set keyboard selection navigation
        Lobby_Player a_LastPlayer = null;
        for(int i = 0; i < m_Teams.Count; i++)
        {
            for (int j = 0; j < m_Teams[i].m_Players.Count; j++)
            {
                Lobby_Player player = m_Teams[i].m_Players[j];

                // Don't continue if we're the first player
                if (a_LastPlayer != null)
                {
                    a_LastPlayer.KeyboardControls.m_SelectOnDown = player.KeyboardControls;
                    player.KeyboardControls.m_SelectOnUp = a_LastPlayer.KeyboardControls;
                }
                else
                {
                    player.KeyboardControls.m_StartsSelected = true;
                    player.KeyboardControls.ReselectIfNotSelected();
                }

                a_LastPlayer = player;
            }
        }


        // Color in the game rules
        GameConditions l_Rules = GameManager.GetInstance().m_GameRules;
        l_Rules.m_GameMode = GameConditions.GameModeType.Online_Skirmish;
        if(l_Rules.m_TurnBased == true)
        {
            m_GameType.text = "Turn Based";
            m_TurnDuration.gameObject.SetActive(true);
            m_TurnDuration.text = l_Rules.m_TurnDuration > 0 ? l_Rules.m_TurnDuration + " Seconds" : "Unlimited";
            m_TurnDurationPrefixParent.SetActive(true);
        }
        else
        {
            m_GameType.text = "Real Time";
            m_TurnDuration.gameObject.SetActive(false);
            m_TurnDurationPrefixParent.SetActive(false);
        }
        

        // Color in players
        for (int i = 0; i < a_PlayerModels.Count; i++)
            AddPlayer(a_PlayerModels[i]);

        // Set the room as not ready
        if(m_ActivePlayers <= 1)
            m_ReadyStateLabel.text = "Waiting For Players...";
        else
            m_ReadyStateLabel.text = "Not Ready";

        // Show the lobby matchmaking window
        m_MatchManager.ShowMatchmaking();
        // Room capacity is fixed at 4 here and in AddPlayer, RemovePlayer and the session creation
        // calls.
        m_MatchManager.m_PlayerCount.text = string.Format("{0} / {1}", m_ActivePlayers, 4);

        RepositionUIGrid();

        // The UIGrid doesn't always refresh straight away, so reposition again a few frames later
        HelperFunctions.CallFunctionDelayed(RepositionUIGrid, 2);

        HelperFunctions.CallFunctionDelayed(RepositionUIGrid, 4);

        HelperFunctions.CallFunctionDelayed(RepositionUIGrid, 6);


        // Host and first-on-platform state are read from the incoming models before they are
        // captured by the voice chat callbacks below.
        bool _IsHost = false;
        // Set to false when any online player is on the same platform as this one; local and AI
        // players are not counted.
        bool _IsFirstPlayerFromThisConsoleType = true;
        for (int i = 0; i < a_PlayerModels.Count; i++)
        {
            if (a_PlayerModels[i].m_PlayerType == Lobby_Player_Type.LocalPlayer)
            {
                _IsHost = a_PlayerModels[i].m_IsHost;
            }
            else if (a_PlayerModels[i].m_PlayerType == Lobby_Player_Type.OnlinePlayer &&
                     HelperFunctions.IsConsoleTypeSamePlatform(a_PlayerModels[i].m_Console, NetworkManager.GetConsole()) == true)
            {
                _IsFirstPlayerFromThisConsoleType = false;
            }
        }

        m_GameStartingInLabel.text = string.Empty;
        m_NumMultiplayerSessionAttempts = 0;
        m_DidLeaveRoom = false;

        // NOTE: When in patchwork (the last case there) this will be called every time someone joins a room, and quit
        // it can be useful to use the breakpoints on this callback and Debug.Log to control who joins and see what happens
		Debug.Log(string.Format("CreateLobby called! Is host = [{0}].", _IsHost));
        MonoBehaviourSingletonPersistent<VoiceChatManager>.Instance.StartVoiceChat(() =>
        {
            // If we left just before the lobby setup finished, then shutdown the multiplayer session that might be waiting to join and don't add voice chat after we left
            if (m_DidLeaveRoom)
            {
                ShutdownMultiplayerSessionsAndVoiceChat();
                return;
            }

            Debug.Log("Voice chat started - adding user now...");

            MonoBehaviourSingletonPersistent<VoiceChatManager>.Instance.AddUserToChatChannel(ConsoleUserManager.Instance.PrimaryUser, 1, () =>
            {
                // Verify yet again that we shouldn't be in voice chat before adding to a session
                if (m_DidLeaveRoom)
                {
                    ShutdownMultiplayerSessionsAndVoiceChat();
                    return;
                }

                Debug.Log(string.Format("User added to voice chat. Starting or joining MP session now. Is host = [{0}]. IsFirstPlayerFromThisConsoleType = [{1}].", _IsHost, _IsFirstPlayerFromThisConsoleType));
                // If we're the host
                if ((_IsHost == true) || (_IsFirstPlayerFromThisConsoleType == true))
                {
                    // Create Multiplayer Session, except set to a hidden session if it's a direct join
                    MultiplayerSessionVisibility l_Visibility = MultiplayerSessionVisibility.Visible;

                    bool l_IsDirectJoin = false;

                    // A private custom game counts as a direct join: matchmaking ends at once and
                    // the session is hidden.
                    if ((MultiplayerMenuManager.m_DidAccessCustomGame == true) && (CustomMatchUIManager.Instance != null))
                    {
                        if (CustomMatchUIManager.Instance.GameConnectivityType == GameConnectivityType.OnlinePrivateGame)
                        {
                            l_IsDirectJoin = true;

                            // End matchmaking since we're already in the lobby
                            EndMatchmaking();
                        }
                    }

                    if (l_IsDirectJoin == true)
                        l_Visibility = MultiplayerSessionVisibility.Hidden;

                    // NOTE: Calling this to create a session when one already exists might make the MP session manager leave the existing one and go into host already exists or something, don't think we should do that - this is called multiple times via different callbacks at certain times!
                    MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.CreateNewMultiplayerSession(ConsoleUserManager.Instance.PrimaryUser, l_Visibility, LobbyAndGameID, 4, MultiplayerSessionCustomProperties, OnMultiplayerSessionCreated);
                }
                else
                {
                    // Handle another user joining the room or the invalid case of room invites working in rooms that we didn't create a session for - only join if we aren't currently in one
                    if (MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.CurrentMultiplayerSession == null)
                    {
                        MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.JoinExistingMultiplayerSession(ConsoleUserManager.Instance.PrimaryUser, new GenericJoinMultiplayerSessionData(LobbyAndGameID), OnMultiplayerSessionJoined);
                    }
                    else
                    {
                        // Already in a session - update it for voice chat
                        MonoBehaviourSingletonPersistent<VoiceChatManager>.Instance.RefreshMultiplayerSession(MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.CurrentMultiplayerSession);
                    }
                }
            });
        });


    }

    //////////////////////////////////////////////////////////////////////////
    
    private void RepositionUIGrid()
    {
        TeamParentUIGrid.Reposition();
        TeamParentUIGrid.repositionNow = true;
    }

    //////////////////////////////////////////////////////////////////////////

    private void ShutdownMultiplayerSessionsAndVoiceChat()
    {
        // Just leave the session (shutting down voice chat manager is enough to leave that room), and return or else it might callback to AddUserToChatChannel and add the channel afterwards
        if (MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.CurrentMultiplayerSession != null)
            MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.LeaveSession(ConsoleUserManager.Instance.LastValidPrimaryUser, MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.CurrentMultiplayerSession);

        MonoBehaviourSingletonPersistent<VoiceChatManager>.Instance.EndVoiceChat();
    }

    /// <summary>
    /// Host and guests must derive the same string from the same three static fields, since guests
    /// join the session by this ID rather than by a handle from the host.
    /// </summary>
    private string LobbyAndGameID
    {
        get
        {
            string l_RegionStr = string.Empty;
            string l_ServerStr = string.Empty;
            string l_RoomStr = string.Empty;

            if (m_ActiveRegionCode != null)
                l_RegionStr = ConvertStringToHexadecimalString(m_ActiveRegionCode);

            if (m_ActiveServerID != null)
                l_ServerStr = ConvertStringToHexadecimalString(m_ActiveServerID);

            if (m_ActiveRoomID != null)
                l_RoomStr = ConvertStringToHexadecimalString(m_ActiveRoomID);

            // A null region, server or room becomes an empty segment, so the result still has
            // three dashes. Example: region "eu", server "1", room "ab" gives "6575-31-6162-g".
            string l_LobbyAndGameIDStr = l_RegionStr + "-" + l_ServerStr + "-" + l_RoomStr + "-g";
            return l_LobbyAndGameIDStr;
        }
    }

    /// <summary>
    /// Each char is cast to byte, so only the low 8 bits are kept; characters above U+00FF lose
    /// their high byte. Example: "eu" becomes "6575", two hex digits per character.
    /// </summary>
    private static string ConvertStringToHexadecimalString(string a_InputString)
    {
        // Create a new StringBuilder object and preallocate its capacity for better performance
        System.Text.StringBuilder hex = new System.Text.StringBuilder(a_InputString.Length * 2);

        for(int i = 0; i < a_InputString.Length; i++)
            // Append each byte of the input string as a hexadecimal value to the StringBuilder
            hex.AppendFormat("{0:x2}", (byte)a_InputString[i]);

        // Return the resulting hexadecimal string
        return hex.ToString();
    }

    private List<KeyValuePair<string, string>> MultiplayerSessionCustomProperties
    {
        get
        {
            List<KeyValuePair<string, string>> l_CustomProperties = new List<KeyValuePair<string, string>>();

            l_CustomProperties.Add(new KeyValuePair<string, string>("region", m_ActiveRegionCode));
            l_CustomProperties.Add(new KeyValuePair<string, string>("server", m_ActiveServerID));
            l_CustomProperties.Add(new KeyValuePair<string, string>("room", m_ActiveRoomID));
            l_CustomProperties.Add(new KeyValuePair<string, string>("password", "password"));

            return l_CustomProperties;
        }
    }

    //////////////////////////////////////////////////////////////////////////

    private void OnMultiplayerSessionCreated(MultiplayerSessionErrorStatus a_Status, IMultiplayerSession a_MultiplayerSession)
    {
        // If leave just before the lobby setup finished, then shutdown the multiplayer session that just got created and return
        if (m_DidLeaveRoom)
        {
            ShutdownMultiplayerSessionsAndVoiceChat();
            return;
        }

        bool l_IsDirectJoin = false;

        if ((MultiplayerMenuManager.m_DidAccessCustomGame == true) && (CustomMatchUIManager.Instance != null))
        {
            if (CustomMatchUIManager.Instance.GameConnectivityType == GameConnectivityType.OnlinePrivateGame)
            {
                l_IsDirectJoin = true;
            }
        }

        if (a_Status == MultiplayerSessionErrorStatus.SUCCESS)
        {
            Debug.LogError(string.Format("Successfully created Multiplayer Session [{0}].", a_MultiplayerSession));

            SetInviteFriendsVisible(l_IsDirectJoin, false);
            SetStartGameButtonVisible(l_IsDirectJoin, (m_ActivePlayers > 1));
        }
        else
        {
            // Retry on failure
            const int kMaxAttempts = 10;
            // The counter goes up inside the delayed retry, so with kMaxAttempts of 10 this branch
            // runs for counts 0 through 10, giving up to 11 retries after the first failure.
            if(m_NumMultiplayerSessionAttempts <= kMaxAttempts)
            {
                Debug.LogError("Failed to create Multiplayer Session! Retrying after a short delay (maybe clearing out existing MP session still)...");

                MultiplayerSessionVisibility _Visibility = MultiplayerSessionVisibility.Visible;

                if(l_IsDirectJoin == true)
                    _Visibility = MultiplayerSessionVisibility.Hidden;

                // Retries after 2 seconds of time. Each retry reads LobbyAndGameID again, so a
                // room change in the meantime points the retry at the new room.
                HelperFunctions.CallFunctionDelayedTime(() =>
                {
                    // NOTE: Calling this to create a session when one already exists might make the MP session manager leave the existing one and go into host already exists or something, don't think we should do that - this is called multiple times via different callbacks at certain times!
                    m_NumMultiplayerSessionAttempts++;
                    MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.CreateNewMultiplayerSession(ConsoleUserManager.Instance.PrimaryUser, _Visibility, LobbyAndGameID, 4, MultiplayerSessionCustomProperties, OnMultiplayerSessionCreated);

                }, 2.0f);
            }
            else
            {
                Debug.LogError("Failed to create multiplayer session multiple times! Giving up...");
            }
        }
    }

    //////////////////////////////////////////////////////////////////////////

    private void OnMultiplayerSessionJoined(MultiplayerSessionErrorStatus a_Status, IMultiplayerSession a_MultiplayerSession)
    {
        // If leave just before the lobby setup finished, then shutdown the multiplayer session that just got joined and return
        if (m_DidLeaveRoom)
        {
            ShutdownMultiplayerSessionsAndVoiceChat();
            return;
        }

        if (a_Status == MultiplayerSessionErrorStatus.SUCCESS)
        {
            Debug.Log(string.Format("Successfully joined Multiplayer Session [{0}].", a_MultiplayerSession));

            bool l_IsDirectJoin = false;

            if (MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.LastJoinedMultiplayerSessionData != null)
                l_IsDirectJoin = MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.LastJoinedMultiplayerSessionData.IsFromAGameInvite;

            SetInviteFriendsVisible(l_IsDirectJoin, false);
        }
        else
        {
            // Retry on failure
            const int kMaxAttempts = 10;
            // Shares m_NumMultiplayerSessionAttempts with the create path; CreateLobby resets it
            // to 0, so each lobby gets its own retry budget.
            if (m_NumMultiplayerSessionAttempts <= kMaxAttempts)
            {
                Debug.LogError("Failed to join Multiplayer Session! Retrying after a short delay (waiting for host to create the session)...");

                // The retry calls back into this method, so the m_DidLeaveRoom check at the top
                // still stops the chain once the player has left.
                HelperFunctions.CallFunctionDelayedTime(() =>
                {
                    m_NumMultiplayerSessionAttempts++;
                    MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.JoinExistingMultiplayerSession(ConsoleUserManager.Instance.PrimaryUser, new GenericJoinMultiplayerSessionData(LobbyAndGameID), OnMultiplayerSessionJoined);

                }, 2.0f);
            }
            else
            {
                Debug.LogError("Failed to join multiplayer session multiple times! giving up...");
            }
        }
    }

    //////////////////////////////////////////////////////////////////////////

    public static string Temp_MapNameConverter(string a_MapName)
    {
        switch (a_MapName)
        {
            case "MP_1":
                return "Crater's Valley";

            case "MP_2":
                return "Monument";

            case "MP_3":
                return "Gold Rush";

            case "MP_4":
                return "Desert Storm";

            case "MP_5":
                return "Dragon Temple";
            case "MP_6":
                return "Tattooine";
            case "MP_4_rtx":
                return "Desert Storm RTX";
        }
        return a_MapName;
    }

    //////////////////////////////////////////////////////////////////////////

    public Texture Temp_GetMapTexture(string a_MapName)
    {
        // NOTE: This is the *only* place this mapping is defined, all UI display uses this to lookup the mapping from name to texture index 
        int l_TextureIndex = 0;
        
        switch (a_MapName)
        {
            default:
            case "MP_1":
                l_TextureIndex = 0;
                break;
            case "MP_2":
                l_TextureIndex = 1;
                break;
            case "MP_3":
                l_TextureIndex = 2;
                break;
            case "MP_4":
            case "MP_4_rtx":
                l_TextureIndex = 3;
                break;
            case "MP_5":
                l_TextureIndex = 4;
                break;
            case "MP_6":
                l_TextureIndex = 4; 
                break;
        }

        if (m_MapTextureOptions != null)
        {
            if (l_TextureIndex < m_MapTextureOptions.Length)
            {
                return m_MapTextureOptions[l_TextureIndex];
            }
            else
            {
                return null;
            }
        }

        // FAILED
        return null;
    }

    //////////////////////////////////////////////////////////////////////////

    public void CreateTeams(List<Lobby_TeamModel> a_Teams)
    {
        for(int i = 0; i < a_Teams.Count; i++)
        {
            Lobby_Team l_Team = Instantiate(m_LobbyTeamPrefab).GetComponent<Lobby_Team>();
            l_Team.name = "0" + i + "_PlayerBanner";
            l_Team.PopulateTeam(a_Teams[i]);
            l_Team.transform.parent = m_TeamParent;
            l_Team.transform.localScale = Vector3.one;
            l_Team.transform.localPosition = Vector3.zero;
            m_Teams.Add(l_Team);
        }
        // Reposition 
        TeamParentUIGrid.Reposition();
        TeamParentUIGrid.repositionNow = true;
    }

    //////////////////////////////////////////////////////////////////////////

    public void PostChatMessage(int a_SenderID, string a_ChatMessage)
    {
    }

    //////////////////////////////////////////////////////////////////////////

    // DEBUG / TEST CODE
    public void CreateTeams(int m_Teams)
    {
        for (int i = 0; i < m_Teams; i++)
        {
            Lobby_Team l_Team = Instantiate(m_LobbyTeamPrefab).GetComponent<Lobby_Team>();
            l_Team.name = "0" + i + "_PlayerBanner";
            l_Team.transform.parent = m_TeamParent;
            l_Team.transform.localScale = Vector3.one;
        }
    }

    //////////////////////////////////////////////////////////////////////////

    private void SetMuteButtonVisible(bool a_IsVisible)
    {
        // Be sure that voice chat is actually possible also
        a_IsVisible &= MonoBehaviourSingletonPersistent<VoiceChatManager>.Instance.IsVoiceChatPossible();

        m_MutePlayerButtonParent.SetActive(a_IsVisible);
    }

    //////////////////////////////////////////////////////////////////////////

    private void SetInviteFriendsVisible(bool a_IsVisible, bool a_IsStillLoading)
    {
        // NOTE: When it's still loading the spinner graphic shows as well
        m_InviteFriendsButtonParent.SetActive(a_IsVisible);
        // While loading, a spinner shows and the button is half transparent; once loaded, it is
        // fully opaque.
        m_InviteFriendsSpinnerParent.SetActive(a_IsStillLoading);

        // Lower opacity when still loading
        UIRect l_UIRect = m_InviteFriendsButtonParent.GetComponent<UIRect>();
        if (l_UIRect != null)
            l_UIRect.alpha = a_IsStillLoading ? 0.5f : 1.0f;
    }

    //////////////////////////////////////////////////////////////////////////

    private void SetStartGameButtonVisible(bool a_IsVisible, bool a_IsAvailable)
    {
        m_StartGameButtonParent.SetActive(a_IsVisible);

        // Make this transparent if not available at the moment (still visible)
        UIRect l_UIRect = m_StartGameButtonParent.GetComponent<UIRect>();
        if (l_UIRect != null)
            l_UIRect.alpha = a_IsAvailable ? 1.0f : 0.5f;
    }

    //////////////////////////////////////////////////////////////////////////

    public bool IsHost()
    {
        int l_NumTeams = m_Teams.Count;

        // Go through each team
        for (int i = 0; i < l_NumTeams; ++i)
        {
            int l_NumPlayers = m_Teams[i].m_Players.Count;

            // Find the player
            for (int j = 0; j < l_NumPlayers; ++j)
            {
                Lobby_PlayerModel l_Player = m_Teams[i].m_Players[j].LobbyPlayerModel;
                if (l_Player != null)
                {
                    if (l_Player.m_PlayerType == Lobby_Player_Type.LocalPlayer)
                    {
                        // The slot's flag, which ChangeHost updates (the model keeps the state at join).
                        return m_Teams[i].m_Players[j].m_IsHost;
                    }
                }
            }
        }

        return false;
    }

    //////////////////////////////////////////////////////////////////////////

    public void ShowLobbyWindow()
    {
        SCCPresenceHelper.UpdatePresence(SCCPresenceHelper.SCCPresenceOption.InLobby);

        m_LobbyBodyParent.SetActive(true);
        UpdateScaleForLobbyPlayers();

        SetMuteButtonVisible(true);
        m_ViewGamercardButtonParent.SetActive(true);

        bool l_IsDirectJoin = false;

        // Make sure we saw the local player - should always be true!
        bool l_FoundLocalPlayer = false;

        bool l_IsHost = false;

        // Go through each team
        for (int i = 0; i < m_Teams.Count; ++i)
        {
            int l_NumPlayers = m_Teams[i].m_Players.Count;

            // Find the player
            for (int j = 0; j < l_NumPlayers; ++j)
            {
                Lobby_PlayerModel l_Player = m_Teams[i].m_Players[j].LobbyPlayerModel;
                if (l_Player != null)
                {
                    if (l_Player.m_PlayerType == Lobby_Player_Type.LocalPlayer)
                    {
                        // Found the local Player!
                        l_FoundLocalPlayer = true;
                        l_IsHost = l_Player.m_IsHost;
                        break;
                    }
                }
            }

            // Stops at the first local player, so a second local player would never be read.
            if (l_FoundLocalPlayer == true)
                break;
        }

        if (l_IsHost == true)
        {
            if ((MultiplayerMenuManager.m_DidAccessCustomGame == true) && (CustomMatchUIManager.Instance != null))
            {
                if (CustomMatchUIManager.Instance.GameConnectivityType == GameConnectivityType.OnlinePrivateGame)
                {
                    l_IsDirectJoin = true;
                }
            }
        }
        else
        {
            if (MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.LastJoinedMultiplayerSessionData != null)
                l_IsDirectJoin = MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.LastJoinedMultiplayerSessionData.IsFromAGameInvite;
        }

        // If the multiplayer session isn't created yet, show the button as still loading (can happen from direct join)
        SetInviteFriendsVisible(l_IsDirectJoin, (MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.CurrentMultiplayerSession == null));
        SetStartGameButtonVisible(false, false);
    }

    //////////////////////////////////////////////////////////////////////////

    void OnSlotReservedForPlayer(bool a_Success, string a_ReservationID, string a_UserUniqueID)
    {
        if (a_Success == true)
        {
            // Update the chat message for all players - from there this will update PlayerModel's reservation IDs
            string l_ChatMessageValue = string.Empty;
            // The reservation ID goes in split field 0 and the user ID in field 1, sent with
            // hidden chat id 99 so every client, newcomers included, gets the reservation.
            HelperFunctions.SetSplitValue(ref l_ChatMessageValue, a_ReservationID, 0);
            HelperFunctions.SetSplitValue(ref l_ChatMessageValue, a_UserUniqueID, 1);
            
            NetworkManager.SendHiddenChatMessage(99, l_ChatMessageValue);
        }
    }

    //////////////////////////////////////////////////////////////////////////

    public void AddPlayer(Lobby_PlayerModel a_Player)
    {
        bool l_IsDirectJoin = false;

        if (MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.LastJoinedMultiplayerSessionData != null)
            l_IsDirectJoin = MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.LastJoinedMultiplayerSessionData.IsFromAGameInvite;

        if ((MultiplayerMenuManager.m_DidAccessCustomGame == true) && (CustomMatchUIManager.Instance != null))
        {
            if (CustomMatchUIManager.Instance.GameConnectivityType == GameConnectivityType.OnlinePrivateGame)
            {
                l_IsDirectJoin = true;
            }
        }

        // First go through and reserve a spot for the player (by player's console unique ID), but only if we're the host and this is a regular join
        // NOTE: On Xbox One, if a guest joins while the host hasn't even started the session then it will try to join the Xbox session that doesn't exist, and then "BecomeHost()" will be called for the guest.
        // We don't want to reserve the slot then, so keep that in mind here as well as the middle of LobbyManager.CreateHost()
        if(HelperFunctions.IsConsoleTypeSamePlatform(a_Player.m_Console, NetworkManager.GetConsole()) == true &&
            IsHost() == true &&
            l_IsDirectJoin == false)
        {
            // The UI code automatically adds this player to this instance of the lobby the instance that's running the server we joined, even though other users in the lobby already might have reserved a slot
            // Looking at base Steam API they have a userUID for each user and then double check against userUID when adding them to a Session, but we'll just use the reservation slot manager to reserve a slot
            // and store the player's array index from our reservation. Then we send it with our chat handling commands so that all users can have the reservation, including newcomers.
            // Then later when LaunchGame() gets called we can use this same reservation ID to instead move them into their new spot.
            string l_PlayerUniqueConsoleUserID = HelperFunctions.GetSplitValue(a_Player.m_PlayerNameFull, 1);

            // Ignore this player since they're the host (local Player)
            // There's something funky on Console when you don't wrap this with a string conversion, probably a null to null what?!?! comparison
            string l_LocalPlayerUniqueID = null;
            if(ConsoleUserManager.Instance != null && ConsoleUserManager.Instance.LastValidPrimaryUser != null)
                l_LocalPlayerUniqueID = ConsoleUserManager.Instance.LastValidPrimaryUser.UserUniqueID;

            // Skips the local user so the host never reserves a slot for itself.
            if ((l_LocalPlayerUniqueID != l_PlayerUniqueConsoleUserID))
            {
                MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.ReserveSlotForUser(ConsoleUserManager.Instance.PrimaryUser, MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.CurrentMultiplayerSession, l_PlayerUniqueConsoleUserID, OnSlotReservedForPlayer);
            }
        }

        // Assumes one player per team; the slot index picks the team, and player 0 in it is
        // filled.
        m_Teams[a_Player.m_LobbySlot].m_Players[0].AddPlayer(a_Player);

        m_Teams[a_Player.m_LobbySlot].m_Players[0].UpdateColor();

        // Color in their name
        string l_LoginName = m_Teams[a_Player.m_LobbySlot].m_Players[0].m_PlayerName.text;
        if (HelperFunctions.IsXBLLogin(l_LoginName) == true)
            l_LoginName = HelperFunctions.GetXBLGamerTagFromLogin(l_LoginName);

        m_ActivePlayers++;
        m_MatchManager.m_PlayerCount.text = string.Format("{0} / {1}", m_ActivePlayers, 4);

        // Stop matchmaking if we have found all our people
        if (m_ActivePlayers == 4)
        {
            EndMatchmaking();
        }

        // Don't make the start game button available unless you have at least 2 players in the game
        SetStartGameButtonVisible(m_StartGameButtonParent.activeSelf, (m_ActivePlayers > 1));
    }

    //////////////////////////////////////////////////////////////////////////

    public void EndMatchmaking()
    {
        m_MatchManager.HideMatchmaking(ShowLobbyWindow);
    }

    //////////////////////////////////////////////////////////////////////////

    public void RemovePlayer(int a_PlayerID)
    {
        // Go through all teams until the player is found
        for(int i = 0; i < m_Teams.Count; i++)
        {
            for(int j = 0; j < m_Teams[i].m_Players.Count; j++)
            {
                // Find the player based on id
                if(m_Teams[i].m_Players[j].m_PlayerSlot == a_PlayerID)
                {
                    // Cache their name
                    string l_LoginName = m_Teams[i].m_Players[j].m_PlayerName.text;
                    if (HelperFunctions.IsXBLLogin(l_LoginName) == true)
                        l_LoginName = HelperFunctions.GetXBLGamerTagFromLogin(l_LoginName);

                    // Remove the player
                    m_Teams[i].m_Players[j].ClearSlot();
                    // The count drops only when a slot with the given id is found. The break
                    // leaves just the inner loop, so matching slots in other teams would also be
                    // cleared.
                    m_ActivePlayers--;
                    break;
                }
            }
        }
        m_MatchManager.m_PlayerCount.text = string.Format("{0} / {1}", m_ActivePlayers, 4);

        // Don't make the start game button available unless you have at least 2 players in the game
        SetStartGameButtonVisible(m_StartGameButtonParent.activeSelf, (m_ActivePlayers > 1));
    }

    //////////////////////////////////////////////////////////////////////////

    // Toggle the state of the button to ready and send info to server
    public void ToggleReady()
    {
        // Readiness can only be set once per lobby, and only when another player is present.
        if(m_ReadyStateLabel.text == "Ready")
            return;

        if (m_ActivePlayers > 1)
        {
            m_ReadyStateLabel.text = "Ready";

            // Send ready up state to server
            NetworkManager.m_Instance.ToggleReady(NetworkManager.UserID);
        }
    }

    //////////////////////////////////////////////////////////////////////////

    public void ChangeHost(string a_HostID)
    {
        m_CurrentHostID = a_HostID;

        PlayerController l_Controller = GameManager.Instance.GetPlayerControllerByID(a_HostID);
        if (l_Controller != null)
        {
            // Tell the Invite Friends button it can be shown again since there will be a multiplayer session now that we're host (but a remote host changed our multiplayer session)
            if (l_Controller.IsLocalPlayer == true)
            {
                // When the local player becomes host, it takes over the platform session so
                // invites keep working.
                MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.BecomeHost(ConsoleUserManager.Instance.PrimaryUser, MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.CurrentMultiplayerSession);

                bool l_IsDirectJoin = false;

                if (MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.LastJoinedMultiplayerSessionData != null)
                    l_IsDirectJoin = MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.LastJoinedMultiplayerSessionData.IsFromAGameInvite;

                if ((MultiplayerMenuManager.m_DidAccessCustomGame == true) && (CustomMatchUIManager.Instance != null))
                {
                    if (CustomMatchUIManager.Instance.GameConnectivityType == GameConnectivityType.OnlinePrivateGame)
                    {
                        l_IsDirectJoin = true;
                    }
                }

                if (l_IsDirectJoin == true)
                {
                    // Show the Start Game button because we're now host!
                    SetStartGameButtonVisible(l_IsDirectJoin, (m_ActivePlayers > 1));
                }
            }

            // Second make sure their host variable is updated
            int l_PlayerID = l_Controller.PlayerSlot;
            for (int i = 0; i < m_Teams.Count; i++)
            {
                for (int j = 0; j < m_Teams[i].m_Players.Count; j++)
                {
                    if (m_Teams[i].m_Players[j].m_PlayerSlot == l_PlayerID)
                    {
                        m_Teams[i].m_Players[j].SetHostState(true);

                        string l_LoginName = l_Controller.PlayerName;
                        if (HelperFunctions.IsXBLLogin(l_LoginName) == true)
                            l_LoginName = HelperFunctions.GetXBLGamerTagFromLogin(l_LoginName);

                        // Returns once the first matching slot is marked host; if no slot matches,
                        // only the host ID is updated.
                        return;
                    }
                }
            }
        }
    }

    //////////////////////////////////////////////////////////////////////////

    public void SetPlayerReady(int a_PlayerID, bool a_Ready)
    {
        // Go through all teams until the player is found
        for (int i = 0; i < m_Teams.Count; i++)
        {
            for (int j = 0; j < m_Teams[i].m_Players.Count; j++)
            {
                // Find the player based on id
                if (m_Teams[i].m_Players[j].m_PlayerSlot == a_PlayerID)
                {
                    // Cache their name
                    string l_LoginName = m_Teams[i].m_Players[j].m_PlayerName.text;
                    if (HelperFunctions.IsXBLLogin(l_LoginName) == true)
                        l_LoginName = HelperFunctions.GetXBLGamerTagFromLogin(l_LoginName);

                    return;
                }
            }
        }
    }

    //////////////////////////////////////////////////////////////////////////

    private void Update()
    {
        if(m_StartCountdown == true)
        {
            m_CountdownTimer -= Time.deltaTime;

            // The label changes only when the whole second changes, not every frame. At 3 seconds
            // or fewer it shows a fixed message instead of a number.
            if(Mathf.FloorToInt(m_CountdownTimer) != m_CountdownSecs)
            {
                m_CountdownSecs = Mathf.FloorToInt(m_CountdownTimer);

                // Launch in less than 3s
                if(m_CountdownSecs <= 3)
                {
                    m_GameStartingInLabel.text = "Game About to Start";
                }
                else
                {
                    m_GameStartingInLabel.text = "Game Starting in " + m_CountdownSecs;
                }
            }
        }
    }

    //////////////////////////////////////////////////////////////////////////

    public void LeaveRoom()
    {
        // Leaving is ignored once the game has launched
        if (m_HasGameLaunched)
        {
            Debug.LogWarning("Wanted to leave room, but you can't because the game has launched!");
        }
        else
        {
            // Set first so that async session and voice chat callbacks still pending see the leave
            // and undo their work.
            m_DidLeaveRoom = true;

            // Leave the Matchmaking queue
            NetworkManager.m_Instance.LeaveRoom();

            // Shut down old data and end the module early
            // NOTE: This is to make sure both the Multiplayer Lobby code and Single Player Lobby code can share the same code path and not encounter weird issues
            // By disabling the server it will prevent GameServer.Update() from finishing up the SP lobby join countdown, which is ok!
			MonoBehaviourSingletonPersistent<NetworkInstance>.Instance.m_GameServer.ShutdownModule();
            GameManager.Instance.ClearGame();
            
            ShutdownMultiplayerSessionsAndVoiceChat();

			// Go back to the last screen - this has to be here because the code above shuts down any other lobbies running
			// but because LeaveRoom() is a public method, we call OnClick from navigate to popGrouper which was also calling this
			// causing a stack overflow. 
			if(m_LeaveLobbyNavigate != null)
				m_LeaveLobbyNavigate.OnClick();

            SCCPresenceHelper.UpdatePresence(SCCPresenceHelper.SCCPresenceOption.MainMenu);
        }
    }

    //////////////////////////////////////////////////////////////////////////

    public void StartCountdown(int a_Seconds)
    {
    }

    //////////////////////////////////////////////////////////////////////////

    private IEnumerator Countdown(int a_Seconds)
    {
        int l_SecondsLeft = a_Seconds;
        // Stops counting early if this component is disabled, but still goes on to launch after
        // the final 1 second wait.
        while (base.enabled == true && l_SecondsLeft > 0)
        {
            m_StartBtnLabel.text = "Starting in " + l_SecondsLeft + " seconds...";
            yield return new WaitForSeconds(1f);
            l_SecondsLeft--;
        }

        m_StartBtnLabel.text = "Starting...";
        yield return new WaitForSeconds(1f);
        LaunchGame();
        yield return null;
    }

    //////////////////////////////////////////////////////////////////////////

    public void LaunchGame()
    {
        // Set a local flag that causes LeaveRoom() to ignore further calls (i.e. leaving does nothing now)
        m_HasGameLaunched = true;

        bool _IsHost = false;

        // Set Host Controller per player
        List<PlayerModel> a_PlayerModels = new List<PlayerModel>();
        for (int i = 0; i < m_Teams.Count; i++)
        {
            for (int j = 0; j < m_Teams[i].m_Players.Count; j++)
            {
                // Give all players who aren't empty and don't have a closed slot a player model
                if (m_Teams[i].m_Players[j].m_PlayerType != Lobby_Player_Type.Empty && m_Teams[i].m_Players[j].m_PlayerType != Lobby_Player_Type.Closed)
                {
                    // Make Player Model
                    PlayerModel l_PlayerModel = new PlayerModel(
                        m_Teams[i].m_Players[j].m_PlayerID,                         // Player ID
                        m_Teams[i].m_Players[j].m_PlayerName.text,					// Player Name
						m_Teams[i].m_Players[j].LobbyPlayerModel.m_PlayerNameFull,	// Player Name Full
                        m_Teams[i].m_Players[j].m_PlayerType == Lobby_Player_Type.LocalPlayer, // If they're local player or not
                        m_Teams[i].m_Players[j].m_PlayerType == Lobby_Player_Type.AIPlayer, // If their AI, it means they are not Local Player
                        m_Teams[i].m_Players[j].m_PlayerColorID,                              // Color ID of player
                        null,					// Preferred Game Controls of Player

                        (m_Teams[i].m_Players[j].m_CommanderData != null) ?  
                        m_Teams[i].m_Players[j].m_CommanderData :

                        CommanderInfoHelper.GenerateBaseCommander(m_Teams[i].m_Players[j].m_CurrentCommander)
                        );                                                          // Player Model Information

                    // If the local player is this player
                    if(l_PlayerModel.m_LocalPlayer == true)
                    {
                        // Set the controls to be the keyboard and what ever joysticks are connected, and connect the reparenter scripts to allow keyboards to be owned by anyone playing
                        List<Controller> l_Controls = new List<Controller>();
                        // Add all joystick controllers of this player
						foreach(var ctrl in ControllerManager.Instance.GetAllJoystickControllers()) l_Controls.Add(ctrl);

						// Add keyboard controller of this player
						l_Controls.Add(ControllerManager.Instance.GetKeyboardMouseController());
                        l_PlayerModel.m_PlayerControls = l_Controls;
                    }
                    a_PlayerModels.Add(l_PlayerModel);

                    try
                    {
                        if (m_Teams[i].m_Players[j].m_PlayerType == Lobby_Player_Type.LocalPlayer)
                        {
                            if (m_Teams[i].m_Players[j].m_IsHost == true)
                            {
                                _IsHost = true;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        // Analytics are sent only by the host, and any exception is swallowed so launch still goes
        // ahead.
        try
        {
            if(_IsHost == true)
            {
                bool _IsCrossPlay = false;
                List<ConsoleType> _ConsoleType = new List<ConsoleType>();
                string _ConsoleTypeValues = string.Empty;
                for(int i = 0; i < a_PlayerModels.Count; i++)
                {
                    // Field 2 of the full name is read as a platform enum value; anything that
                    // fails to parse counts as 0.
                    string l_RawValue = HelperFunctions.GetSplitValue(a_PlayerModels[i].m_PlayerNameFull, 2);
                    int l_Enum = 0;
                    int.TryParse(l_RawValue, out l_Enum);

                    // Check if Crossplay
                    if (_ConsoleType.Count > 0)
                    {
                        // Cross-play is flagged as soon as any player's platform differs from
                        // those seen before.
                        if(_ConsoleType.Contains((ConsoleType)l_Enum) == false)
                        {
                            _IsCrossPlay = true;
                        }
                    }
                    _ConsoleType.Add((ConsoleType)l_Enum);

                    // Store consoles separated by comma
                    _ConsoleTypeValues += ((ConsoleType)l_Enum).ToString();
                    if(i < a_PlayerModels.Count - 1)
                        _ConsoleTypeValues += ",";
                }

                // The order of this array fixes the column order of the comma-separated counts
                // sent in the analytics event; changing it changes what each column means.
                ConsoleType[] l_QueueColumns =
                {
                    ConsoleType.UNKNOWN,
                    ConsoleType.MAC,
                    ConsoleType.WINDOWS,
                    ConsoleType.IPHONE,
                    ConsoleType.ANDROID,
                    ConsoleType.XBOX,
                    ConsoleType.PLAYSTATION,
                    ConsoleType.PLAYSTATION_VR,
                    ConsoleType.SERVER,
                    ConsoleType.LINUX,
                    ConsoleType.WII,
                    ConsoleType.WINDOWS_10,
                    ConsoleType.STEAM_VR,
                };

                string l_Queuing = string.Empty;
                for (int i = 0; i < l_QueueColumns.Length; i++)
                {
                    l_Queuing += GetCountForConsoleType(_ConsoleType, l_QueueColumns[i]).ToString();
                    if (i < l_QueueColumns.Length - 1)
                        l_Queuing += ",";
                }

                GoogleAnalytics.analytics.logPlainEvent("EV6-CPa=" + l_Queuing);
                GoogleAnalytics.analytics.logPlainEvent("EV6-CPb=" + _ConsoleTypeValues);
                GoogleAnalytics.analytics.logPlainEvent("EV7-CP=" + (_IsCrossPlay ? "YES" : "NO"));
            }
        }
        catch(System.Exception)
        {
        }
        // ---------------------------------------------------

        // Tell GameManager to Start game with map ID
        GameManager.GetInstance().m_NumOfPlayers = a_PlayerModels.Count;
        GameManager.GetInstance().StartGame(m_MapName, m_MissionID, a_PlayerModels, null, false);

        // Hide our MP session so no new people can accidentally try to join now that we started the game - bug fix!
        // NOTE: After a game ends have the Host create a new session by calling MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.CreateNewMultiplayerSession() 
        // and all guests will follow the host when the new session is first found via the Lobby's regular update loop
        if (MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.CurrentMultiplayerSession != null)
            MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.MakeSessionHiddenFromFriends(ConsoleUserManager.Instance.PrimaryUser, MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.CurrentMultiplayerSession);
    }

    //////////////////////////////////////////////////////////////////////////

    private int GetCountForConsoleType(List<ConsoleType> a_ConsoleTypesList, ConsoleType a_TypeToCount)
    {
        int l_Count = 0;
        // This function could be done faster via Dictionaries, but who really cares about doing it super quickly in this case
        for(int i = 0; i < a_ConsoleTypesList.Count; i++)
        {
            if (a_ConsoleTypesList[i] == a_TypeToCount)
                l_Count++;
        }

        return l_Count;
    }

    //////////////////////////////////////////////////////////////////////////

    public void InviteFriends()
    {
        // Open Game Friends Invite Window
        MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.InviteFriendsToSession(ConsoleUserManager.Instance.PrimaryUser, MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.CurrentMultiplayerSession, "Let's play Siegecraft Commander!");
    }

    //////////////////////////////////////////////////////////////////////////

    public void StartGameNow()
    {
        // Communicate to all clients to start their games.
        const float kConstantFloatRoundingError = 1.0f;
        // Sends at most once per second of real time, so repeated presses don't send the start
        // command again and again.
        if (m_ActivePlayers > 1 && ((Time.realtimeSinceStartup - m_LastTimeSentStartGameNow) >= kConstantFloatRoundingError))
        {
            m_LastTimeSentStartGameNow = Time.realtimeSinceStartup;
            NetworkManager.ForceLaunchGame();
        }
    }

    //////////////////////////////////////////////////////////////////////////

    public void ViewSelectedUserProfile()
    {
        UIWidgetKeyboardControls l_ActiveSelection = UIWidgetKeyboardControls.CurrentlySelectedKeyboardControls;
        if(l_ActiveSelection != null)
        {
            Lobby_Player l_Player = l_ActiveSelection.GetComponent<Lobby_Player>();
            if (l_Player != null)
                l_Player.ShowUserProfile();
        }
    }

    //////////////////////////////////////////////////////////////////////////

    public void AddAIPlayer()
    {
        // Go through each team
        for (int i = 0; i < m_Teams.Count; ++i)
        {
            int l_NumPlayers = m_Teams[i].m_Players.Count;

            // Find the first empty slot
            for (int j = 0; j < l_NumPlayers; ++j)
            {
                // Fills the first empty slot in team order; if no slot is empty nothing happens.
                if(m_Teams[i].m_Players[j].m_PlayerType == Lobby_Player_Type.Empty)
                {
                    // Set it to an AI
                    NetworkManager.m_Instance.TogglePlayerSlot(m_Teams[i].m_Players[j].m_PlayerSlot, PlayerSlot_State.AI);
                    return;
                }
            }
        }
    }

    //////////////////////////////////////////////////////////////////////////

    public void RemoveAIPlayer()
    {
        // Go through each team (Last to first team)
        for (int i = 0; i < m_Teams.Count; ++i)
        {
            // Walks the teams from last to first, so the most recently filled AI slot is freed
            // first.
            int l_NumPlayers = m_Teams[m_Teams.Count - 1 - i].m_Players.Count;

            // Find the first AI slot
            for (int j = 0; j < l_NumPlayers; ++j)
            {
                if (m_Teams[m_Teams.Count - 1 - i].m_Players[j].m_PlayerType == Lobby_Player_Type.AIPlayer)
                {
                    // Set it to be open slot
                    NetworkManager.m_Instance.TogglePlayerSlot(m_Teams[m_Teams.Count - 1 - i].m_Players[j].m_PlayerSlot, PlayerSlot_State.Open);
                    return;
                }
            }
        }
    }

    //////////////////////////////////////////////////////////////////////////

    private void OnControllerTypeChanged(System.Type a_NewType)
    {
        // Specialized case
        if (a_NewType == typeof(KeyboardMouseController))
        {
            m_ViewGamercardButtonParent.SetActive(false);
        }
        else if (a_NewType == typeof(JoystickController))
        {
            m_ViewGamercardButtonParent.SetActive(true);
        }
    }

    //////////////////////////////////////////////////////////////////////////

    private void MultiplayerSessionManager_OnMultiplayerSessionChanged(IMultiplayerSession a_MultiplayerSession)
    {
        // If we just left our multiplayer session then that session wasn't found, and we were a direct join we're in trouble! We need to leave the Lobby and the Game Server we attempted to join
        if (m_DidLeaveRoom == false && // If we haven't left already
            a_MultiplayerSession == null && // Session changed to null from a valid one
            GameManager.Instance.m_GameRules.m_GameMode == GameConditions.GameModeType.Online_Skirmish &&
            MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.LastJoinedMultiplayerSessionData != null && // We actually joined a valid session
            MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.LastJoinedMultiplayerSessionData.IsFromAGameInvite == true) // We were trying to join a game through a gamer invite
        {
            LeaveRoom();

            // Notify
            NotificationWindow.m_Instance.SetupMessage("No Session", "The session is now gone. The host may have left.", NotificationWindow.MessageOptions.Single_Choice, false, "Okay", null, string.Empty, null, true);
        }
    }

}
