/*
 * Runs the client side of messaging with three server roles: routing, game and account. Public
 * request methods build a payload with GenerateNetworkString and hand it to SendQueuedMessage.
 * That method sends at once when the role is connected, and otherwise parks the payload in a
 * per-role static outbound list that Update flushes after the connection comes up. Inbound
 * payloads land in per-role static lists filled outside this class; the HandleInput coroutine
 * drains them each frame and dispatches on the character at index 1 to the handler registered for
 * that role in InitializeNetworkCallbacks. OnConnected and OnDisconnect only set flags or record
 * roles, and Update acts on them inside the frame loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using System.Linq;

public class NetworkManager : MonoBehaviour {
    /// <summary>
    /// Sent as the first field of both the routing join request and the matchmaking request.
    /// </summary>
    public const string NETWORKING_VERSION_COMPLETE = "0.2";
    /// <summary>
    /// Built once, when the type initializes, from NetworkInstance.IP_ADDRESS; Start downloads it
    /// to read feature flags.
    /// </summary>
    private static readonly string NETWORK_VERSION_JSON_URL = "http://" + NetworkInstance.IP_ADDRESS + "/game/NetworkVersion_ANDROID.JSON";

    /// <summary>
    /// Set in Awake. OnConnected and MatchmakeGame dereference it, so an instance must have woken
    /// before either runs.
    /// </summary>
    public static NetworkManager m_Instance;

    public bool m_LoggedIn = false;
    public bool m_VersionMatch = false;
    /// <summary>
    /// These login flags are set by OnConnected and consumed by Update, which clears each one
    /// before acting, so one connection event leads to at most one login attempt.
    /// </summary>
    public bool m_AttemptGameLogin = false;
    public bool m_AttemptAccountLogin = false;
    public bool m_AttemptRoutingLogin = false;
    public bool m_RoutingServerActive = false;

    /// <summary>
    /// Set to true by MatchmakeGame through the singleton.
    /// </summary>
    public bool m_LookingForGames = false;

    public string m_HostID = string.Empty;

    //=========================================================================================
    // New Network code stuff
    //=========================================================================================
    public Dictionary<string, Action<string, NetworkManager>> m_GameNetworkSubscritpion = new Dictionary<string, Action<string, NetworkManager>>();
    /// <summary>
    /// Each table maps a one-character message code to a handler that gets the extracted payload
    /// and this manager. HandleInput chooses the table by server role, so the same code can reach
    /// different handlers on different connections.
    /// </summary>
    public Dictionary<string, Action<string, NetworkManager>> m_RoutingNetworkSubscription = new Dictionary<string, Action<string, NetworkManager>>();
    public Dictionary<string, Action<string, NetworkManager>> m_AccountServerSubscription = new Dictionary<string, Action<string, NetworkManager>>();

    /// <summary>
    /// These events are raised from Update, not from OnDisconnect, so subscribers run inside the
    /// frame loop whatever thread reported the drop.
    /// </summary>
    public static event Action RoutingServerDisconnectedEvent;
    public static event Action AccountServerDisconnectedEvent;
    public static event Action GameServerDisconnectedEvent;

    /// <summary>
    /// Filled in Awake from SystemInfo.deviceUniqueIdentifier. Login builds its own id from the
    /// console type and the user id rather than reading this.
    /// </summary>
    public static string _UniqueDeviceID = string.Empty;


    /// <summary>
    /// Inbound lists are appended to outside this class and drained oldest-first (index 0) by the
    /// HandleInput coroutine.
    /// </summary>
    public static List<NetworkMessage> InboundRoutingMessages = new List<NetworkMessage>();
    public static List<NetworkMessage> InboundGameMessages = new List<NetworkMessage>();
    public static List<NetworkMessage> InboundAccountMessages = new List<NetworkMessage>();
    /// <summary>
    /// Outbound lists hold payloads that SendQueuedMessage could not deliver. Update flushes them
    /// through PurgeMessageQueue once the role is connected, and OnConnected empties the game list
    /// when a game connection opens.
    /// </summary>
    public static List<StringBuilder> OutboundGameMessages = new List<StringBuilder>();
    public static List<StringBuilder> OutboundRoutingMessages = new List<StringBuilder>();
    public static List<StringBuilder> OutboundAccountMessages = new List<StringBuilder>();

    public static string UserID = string.Empty;
    public static string m_UserNameFull = "Guest";
    /// <summary>
    /// Returns segment 0 of m_UserNameFull as split by HelperFunctions.GetSplitValue.
    /// </summary>
    public static string UserDisplayName {
        get {
            return HelperFunctions.GetSplitValue(m_UserNameFull, 0);
        }
    }

    /// <summary>
    /// Starts at -1, and ShowDisconnectedNotificationAndClearGame sets it back to -1.
    /// </summary>
    public static int m_SessionID = -1;
    public static bool m_AttemptReconnect = false;
    /// <summary>
    /// OnConnected sets this to true and OnDisconnect sets it to false for any role, so it reflects
    /// the most recent event on any connection rather than all three.
    /// </summary>
    static bool m_Connected = false;
    /// <summary>
    /// OnDisconnect adds roles here under a lock, skipping duplicates. Update handles the list
    /// under the same lock and then clears it, so each role gets at most one disconnect pass per
    /// frame.
    /// </summary>
    static List<ServerRole> m_ServerDisconnectedRoles = new List<ServerRole>();

    public static bool m_StartTurnBasedGame = false;
    public static bool m_AIActive = false;
    /// <summary>
    /// Defaults to true. Start overwrites it from the JSON key "UnitSync", or sets it to false when
    /// the download fails.
    /// </summary>
    public static bool m_UnitSyncingEnabled = true;
    /// <summary>
    /// Start may set this from the JSON key "TurnBasedFlyerFix"; otherwise it stays false.
    /// </summary>
    public static bool m_TurnBasedFlyingUnitFix = false;

    /// <summary>
    /// Sent, together with m_AIActive, as a field of CreateRandomGame.
    /// </summary>
    public static int m_TurnTimer = 15;


    //====================================================================================
    //  List management
    //====================================================================================
    public static event Action OnNoRoomsFound;

    /// <summary>
    /// Raises OnNoRoomsFound only when it has subscribers; invoking a null event would throw
    /// NullReferenceException.
    /// </summary>
    public static void OnNoRoomsFoundEvent() {
        if(OnNoRoomsFound != null) {
            OnNoRoomsFound();
        }
    }

    /// <summary>
    /// Editor context-menu entries push a disconnection through OnDisconnect, the same path a real
    /// drop takes, so Update's disconnect handling can be exercised by hand.
    /// </summary>
    [ContextMenu("Test Disconnection Game Server")]
    void TestDisconnectionGameServer() {
        OnDisconnect(ServerRole.Game_Server);
    }

    [ContextMenu("Test Disconnection Routine Server")]
    void TestDisconnectionRoutingServer() {
        OnDisconnect(ServerRole.Routing_Server);
    }

    //====================================================================================

    public static bool IsConnected { get { return m_Connected; } }

    void OnDestroy() {
    }

    void Awake() {
        try { 
            // The singleton is registered first because the static helpers and the connection
            // callbacks reach this instance through m_Instance.
            m_Instance = this;

            // The tables must be filled before the coroutine starts, because StartCoroutine runs
            // HandleInput at once up to its first yield and may dispatch queued messages then.
            InitializeNetworkCallbacks();
            StartCoroutine(HandleInput());
            _UniqueDeviceID = SystemInfo.deviceUniqueIdentifier;
        } catch( Exception e) {
            // An exception here is logged, and every step after the failing one in this block is
            // skipped.
            UnityEngine.Debug.LogError("Exception in awake: " + e);
        }
    }

    /// <summary>
    /// Start runs as a coroutine: it waits for the download to finish, then reads optional feature
    /// flags from the decoded JSON object.
    /// </summary>
    IEnumerator Start() {
        WWW _WWW = new WWW(NETWORK_VERSION_JSON_URL);
        yield return _WWW;
        if(string.IsNullOrEmpty(_WWW.error)) {
            Dictionary<string, object> NetworkVer = MiniJSON.jsonDecode(_WWW.text) as Dictionary<string, object>;
            // A reply that is not a JSON object decodes to null and leaves both flags at their
            // current values; a missing key leaves just that flag unchanged.
            if(NetworkVer != null ) {

                if(NetworkVer.ContainsKey("UnitSync")) {
                    // bool.Parse accepts only "true" or "false" in any letter case, so a value
                    // such as 1 throws and stops the coroutine before the next flag is read.
                    m_UnitSyncingEnabled = bool.Parse(NetworkVer["UnitSync"].ToString());
                }
                if(NetworkVer.ContainsKey("TurnBasedFlyerFix")) {
                    m_TurnBasedFlyingUnitFix = bool.Parse(NetworkVer["TurnBasedFlyerFix"].ToString());
                }
            }
        } else {
            UnityEngine.Debug.LogError("Error Downloading Network JSON");
            // On a failed download, unit syncing is turned off, while the flyer flag keeps its
            // default of false.
            m_UnitSyncingEnabled = false;
        }
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key. A collision, or a second call of this method,
    /// lands in the catch and skips every registration after the failing one, including the routing
    /// and account tables.
    /// </summary>
    public void InitializeNetworkCallbacks() {
        try {
            //=========================================================================================
            // Messages to send to the game server
            m_GameNetworkSubscritpion.Add(NetworkCodes.LOGIN.m_Key, TranslationRouting.NetworkMessage_GSLogin);
            m_GameNetworkSubscritpion.Add(NetworkCodes.JOIN_ROOM.m_Key, TranslationSystem.NetworkMessage_JoinRoom);
            m_GameNetworkSubscritpion.Add(NetworkCodes.CREATE_ROOM.m_Key, TranslationSystem.NetworkMessage_CreateRoom);
            m_GameNetworkSubscritpion.Add(NetworkCodes.LEAVE_ROOM.m_Key, TranslationSystem.NetworkMessage_LeaveRoom);
            m_GameNetworkSubscritpion.Add(NetworkCodes.LOGOUT.m_Key, TranslationSystem.NetworkMessage_Logout);
            m_GameNetworkSubscritpion.Add(NetworkCodes.SEND_MESSAGE.m_Key, TranslationSystem.NetworkMessage_SendMessage);
            m_GameNetworkSubscritpion.Add(NetworkCodes.ADD_PLAYER.m_Key, TranslationSystem.NetworkMessage_AddPlayer);
            m_GameNetworkSubscritpion.Add(NetworkCodes.REMOVE_PLAYER.m_Key, TranslationSystem.NetworkMessage_RemovePlayer);
            m_GameNetworkSubscritpion.Add(NetworkCodes.REQUEST_ROOM_INFO.m_Key, TranslationSystem.NetworkMessage_RequestRoomInfo);
            m_GameNetworkSubscritpion.Add(NetworkCodes.UPDATE_PLAYER_STATE.m_Key, TranslationSystem.NetworkMessage_UpdatePlayerState);
            m_GameNetworkSubscritpion.Add(NetworkCodes.UPDATE_ROOM_STATE.m_Key, TranslationSystem.NetworkMessage_UpdateRoomState);
            m_GameNetworkSubscritpion.Add(NetworkCodes.CHANGE_HOST.m_Key, TranslationSystem.NetworkMessage_ChangeHost);
            m_GameNetworkSubscritpion.Add(NetworkCodes.SET_READY.m_Key, TranslationSystem.NetworkMessage_SetReady);
            m_GameNetworkSubscritpion.Add(NetworkCodes.PLAYER_DETAILS.m_Key, TranslationSystem.NetworkMessage_PlayerDetails);
            m_GameNetworkSubscritpion.Add(NetworkCodes.TIME_SYNC.m_Key, TranslationSystem.NetworkMessage_InitializeTime);
            m_GameNetworkSubscritpion.Add(NetworkCodes.FIRE_SHOT_REQUEST.m_Key, TranslationGameplay.NetworkMessage_FireShotRequest);
            m_GameNetworkSubscritpion.Add(NetworkCodes.FIRE_AT_TARGET.m_Key, TranslationGameplay.NetworkMessage_FireShotAtTarget);
            m_GameNetworkSubscritpion.Add(NetworkCodes.TOGGLE_PLAYER_SLOT.m_Key, TranslationGameplay.NetworkMessage_TogglePlayerSlot);
            m_GameNetworkSubscritpion.Add(NetworkCodes.DAMAGE_ENTITY.m_Key, TranslationGameplay.NetworkMessage_DamageEntity);
            m_GameNetworkSubscritpion.Add(NetworkCodes.CHANGE_TURN_STATE.m_Key, TranslationGameplay.NetworkMessage_ChangeTurn);
            m_GameNetworkSubscritpion.Add(NetworkCodes.CREATE_TOWER.m_Key, TranslationGameplay.NetworkMessage_ForceCreateTower);
            m_GameNetworkSubscritpion.Add(NetworkCodes.TRIGGER_GAME_START.m_Key, TranslationSystem.NetworkMessage_TriggerGameStart);
            m_GameNetworkSubscritpion.Add(NetworkCodes.LAUNCH_GAME.m_Key, TranslationSystem.NetworkMessage_LaunchGame);
            // A routing code is registered in the game table as well, so a failed-join reply
            // reaches the same handler whether it comes over the game connection or the routing
            // connection.
            m_GameNetworkSubscritpion.Add(RoutingCodes.FAILED_JOIN_REQUEST.m_Key, TranslationRouting.NetworkMessage_FailedJoin);
            m_GameNetworkSubscritpion.Add(NetworkCodes.END_GAME.m_Key, TranslationGameplay.NetworkMessage_EndGame);
            m_GameNetworkSubscritpion.Add(NetworkCodes.SHOT_ACTION_RESULT.m_Key, TranslationGameplay.NetworkMessage_ShotAction);
            m_GameNetworkSubscritpion.Add(NetworkCodes.DAMAGE_ROCK.m_Key, TranslationGameplay.NetworkMessage_DamageRock);
            m_GameNetworkSubscritpion.Add(NetworkCodes.SPAWN_UNIT.m_Key, TranslationGameplay.NetworkMessage_SpawnUnit);
            m_GameNetworkSubscritpion.Add(NetworkCodes.HEAL_ENTITY.m_Key, TranslationGameplay.NetworkMessage_HealEntity);
            m_GameNetworkSubscritpion.Add(NetworkCodes.REMOTE_LIGHTNING.m_Key, TranslationGameplay.NetworkMessage_RemoteLightningStrike);
            m_GameNetworkSubscritpion.Add(NetworkCodes.DESTROY_TOWER.m_Key, TranslationGameplay.NetworkMessage_DestroyTower);
            m_GameNetworkSubscritpion.Add(NetworkCodes.ANTI_AIR_SHOT.m_Key, TranslationGameplay.NetworkMessage_AntiAirShot);
            m_GameNetworkSubscritpion.Add(NetworkCodes.SYNC_UNIT.m_Key, TranslationGameplay.NetworkMessage_UnitSync);
            m_GameNetworkSubscritpion.Add(NetworkCodes.SYNC_COWS.m_Key, TranslationGameplay.NetworkMessage_SyncCows);

            //=========================================================================================
            // Messages to send to the router
            m_RoutingNetworkSubscription.Add(NetworkCodes.LOGIN.m_Key, TranslationRouting.NetworkMessage_Login);
            m_RoutingNetworkSubscription.Add(RoutingCodes.MATCHMAKE_GAME.m_Key, TranslationRouting.NetworkMessage_MatchMakeGame);
            m_RoutingNetworkSubscription.Add(RoutingCodes.ROOM_READY_RESPONSE.m_Key, TranslationRouting.NetworkMessage_JoinRoomNow);
            m_RoutingNetworkSubscription.Add(RoutingCodes.FAILED_JOIN_REQUEST.m_Key, TranslationRouting.NetworkMessage_FailedJoin);

            // The account table holds only the login handler, so any other code from the account
            // server is logged as unregistered by HandleInput.
            m_AccountServerSubscription.Add(NetworkCodes.LOGIN.m_Key, TranslationAccount.NetworkMessage_AccountLogin);
            
        } catch(Exception e) {
            UnityEngine.Debug.LogError("Error Initializing callbacks " + e);
        }
    }

    // Update is called once per frame
    void Update() {
        // Each flag is cleared before Login runs. A login that fails, for example with no console
        // user yet, is therefore not retried until OnConnected sets the flag again.
        if (m_AttemptRoutingLogin == true) {
            m_AttemptRoutingLogin = false;
            NetworkManager.Login(ServerRole.Routing_Server);
        }

        if (m_AttemptAccountLogin == true) {
            m_AttemptAccountLogin = false;
            NetworkManager.Login(ServerRole.AccountServer);
        }

        if (m_AttemptGameLogin == true) {
            m_AttemptGameLogin = false;
        }

        if(m_AttemptReconnect == true) {
            m_AttemptReconnect = false;

        }


        // Each queue is flushed only while ServerConnected reports the role as up.
        // PurgeMessageQueue then checks the module's own state as well.
        if( NetworkInstance.Instance.ServerConnected(ServerRole.Routing_Server) == true && OutboundRoutingMessages.Count > 0) {
            PurgeMessageQueue(ServerRole.Routing_Server);
        }

        if( NetworkInstance.Instance.ServerConnected(ServerRole.Game_Server) == true && OutboundGameMessages.Count > 0) {
            PurgeMessageQueue(ServerRole.Game_Server);
        }

        if (NetworkInstance.Instance.ServerConnected(ServerRole.AccountServer) == true && OutboundAccountMessages.Count > 0) {
            PurgeMessageQueue(ServerRole.AccountServer);
        }

        // The Count check outside the lock only avoids taking the lock on most frames; the list is
        // read again under the lock.
        if(m_ServerDisconnectedRoles.Count > 0) {
            lock(m_ServerDisconnectedRoles) {
                for(int i = 0;i < m_ServerDisconnectedRoles.Count;i++) {
                    // A routing drop raises its event and then starts a reconnect with
                    // ConnectToRoutingServer(true). Account and game drops only raise their
                    // events.
                    if(m_ServerDisconnectedRoles[i] == ServerRole.Routing_Server) {
                        if(RoutingServerDisconnectedEvent != null) {
                            RoutingServerDisconnectedEvent();
                        }
                        NetworkInstance.Instance.ConnectToRoutingServer(true);
                    } else if(m_ServerDisconnectedRoles[i] == ServerRole.AccountServer) {
                        if(AccountServerDisconnectedEvent != null) {
                            AccountServerDisconnectedEvent();
                        }
                    } else if(m_ServerDisconnectedRoles[i] == ServerRole.Game_Server) {
                        if(GameServerDisconnectedEvent != null) {
                            GameServerDisconnectedEvent();
                        }
                    }
                }
                // The list is cleared once every entry has been handled, so each recorded
                // disconnection is reported once.
                m_ServerDisconnectedRoles.Clear();
            }
        }
    }

    public void ShowDisconnectedNotificationAndClearGame() {
        // The game is cleared before the dismissable single-button notice is shown. After that,
        // the identity fields go back to empty, with m_UserNameFull empty rather than its initial
        // "Guest", and the session goes back to -1.
        GameManager.GetInstance().ClearGame();
        NotificationWindow.m_Instance.SetupMessage("Disconnected", "You have lost connection with the server, Please try again in a moment...", NotificationWindow.MessageOptions.Single_Choice, false, "Dismiss", null, string.Empty, null, true);
        
        UserID = string.Empty;
        m_UserNameFull = string.Empty;

        m_SessionID = -1;
    }
    //========================================================================================
    //  Login
    //========================================================================================
    public static void Login(ServerRole a_Role) {
        // Login needs the primary console user; without one it logs the problem and sends nothing.
        IConsoleUser user = ConsoleUserManager.Instance.PrimaryUser;
        if(user == null) {
            UnityEngine.Debug.LogError("Cannot login to [" + a_Role + "] because you have no console user yet!");
            return;
        }
        ConsoleType consoletype = GetConsole();
        // For the account server only, a Windows 10 client identifies as Xbox. This changes the
        // console field, the prefix of uniquedeviceid and segment 2 of displayname.
        if(a_Role == ServerRole.AccountServer && consoletype == ConsoleType.WINDOWS_10) {
            consoletype = ConsoleType.XBOX;
        }
        // The enum's name is used here; for example, XBOX with user id "123" gives "XBOX_123".
        string uniquedeviceid = consoletype + "_" + user.UserUniqueID;
        string displayname = string.Empty;
        // displayname ends up with three segments: display name at 0, unique id at 1, and the
        // console type's integer value (not its name) at 2.
        HelperFunctions.SetSplitValue(ref displayname, user.UserDisplayName, 0);
        HelperFunctions.SetSplitValue(ref displayname, user.UserUniqueID, 1);
        HelperFunctions.SetSplitValue(ref displayname, ((int)consoletype).ToString(), 2);

        // Routing gets name and console type; game adds the device id and the current commander's
        // id; account adds the device id. Any other role sends nothing.
        switch(a_Role) {
            case ServerRole.Routing_Server: {
                    SendQueuedMessage(a_Role, NetworkCodes.LOGIN.GenerateNetworkString(new object[] { displayname, consoletype }));
                    break;
                }
            case ServerRole.Game_Server: {
                    // CommanderDataUI.m_CurrentCommander must be set before a game-server login,
                    // or reading CommanderID throws NullReferenceException.
                    SendQueuedMessage(a_Role, NetworkCodes.LOGIN.GenerateNetworkString(new object[] { displayname, consoletype, uniquedeviceid, CommanderDataUI.m_CurrentCommander.CommanderID }));
                    break;
                }
            case ServerRole.AccountServer: {
                    SendQueuedMessage(a_Role, NetworkCodes.LOGIN.GenerateNetworkString(new object[] { displayname, consoletype, uniquedeviceid }));
                    break;
                }
        }
    }

    //========================================================================================
    //  JoinGame -  request to the routing server to join a room
    //========================================================================================
    public static void JoinGame(string a_RegionCode,string a_ServerID, string a_Password,string a_RoomID,bool a_CrossPlayEnabled,bool a_VROnly) {
        // This request goes to the routing server. If that server is not connected, the payload is
        // queued and SendQueuedMessage starts a routing connection.
        SendQueuedMessage(ServerRole.Routing_Server,
            RoutingCodes.ROUTING_JOIN_REQUEST.GenerateNetworkString(new object[] { NETWORKING_VERSION_COMPLETE, 43291, a_RegionCode, a_ServerID, a_Password, a_RoomID, a_CrossPlayEnabled, a_VROnly}));
    }


    //========================================================================================
    //  ForceLaunchGame -  request to the game server to force all players to launch the game
    //========================================================================================

    public static void ForceLaunchGame() {
        // Sends a single true field to the game server.
        SendQueuedMessage(ServerRole.Game_Server,NetworkCodes.LAUNCH_GAME.GenerateNetworkString(new object[] {true}));
    }

    //========================================================================================
    //  Ready - network call that indiactes this player is ready to jump in, routing server 
    //  will start the game server when it gets max players set to ready and host starts
    //========================================================================================
    public void ToggleReady(string a_PlayerID) {
        // Identifies the player by id only; the server decides the resulting ready state.
        SendQueuedMessage(ServerRole.Game_Server, NetworkCodes.SET_READY.GenerateNetworkString(new object[] { a_PlayerID }));
    }

    //========================================================================================
    //  GetNewColor - request the next or previous available player colour
    //========================================================================================
    public void GetNewColor(bool a_ForwardSearch, string a_PlayerID){
        // Convert.ToInt16 turns the direction flag into 1 for a forward search and 0 for a
        // backward one.
        SendQueuedMessage(ServerRole.Game_Server, NetworkCodes.CHANGE_COLOUR.GenerateNetworkString(new object[] { a_PlayerID,Convert.ToInt16(a_ForwardSearch)}));
    }

    public void LeaveRoom() {
        // The payload carries a fixed value of 1.
        SendQueuedMessage(ServerRole.Game_Server, NetworkCodes.LEAVE_ROOM.GenerateNetworkString(new object[] { 1 }));
    }

    public void Request_ChangeRace(Race.RaceType a_Race, string a_PlayerID) {
        // The race is sent as its enum's integer value.
        SendQueuedMessage(ServerRole.Game_Server, NetworkCodes.CHANGE_RACE.GenerateNetworkString(new object[] { a_PlayerID, (int)a_Race }));
    }

    public void SetTraitPoints(string a_TraitTreeData, CommanderCharacter a_Commander) {
        // Goes to the account server. The commander is passed as an object, so its text form is
        // whatever GenerateNetworkString produces for it.
        SendQueuedMessage(ServerRole.AccountServer, NetworkCodes.CHANGE_TRAIT_POINTS.GenerateNetworkString(new object[] { a_Commander, a_TraitTreeData }));
    }

    //========================================================================================

    public static void HealEntity(int a_PlayerID,string a_TowerID,float a_HealAmount) {
        // Sends the player id, tower id and heal amount to the game server.
        SendQueuedMessage(ServerRole.Game_Server, NetworkCodes.HEAL_ENTITY.GenerateNetworkString(new object[] { a_PlayerID, a_TowerID, a_HealAmount }));
    }

    public void TogglePlayerSlot(int a_PlayerSlot,PlayerSlot_State stateChange)
    {
        // The slot state is sent as its enum's integer value.
        SendQueuedMessage(ServerRole.Game_Server, NetworkCodes.TOGGLE_PLAYER_SLOT.GenerateNetworkString(new object[] { a_PlayerSlot,(int)stateChange }));
    }


    //========================================================================================
    public static void CreateRoom(GameConditions a_GameRules) {
        // Each bool rule becomes 0 or 1 through Convert.ToInt16, and numeric rules are passed as
        // they are. The position of each value in this array is the order on the wire.
        SendQueuedMessage(ServerRole.Game_Server, NetworkCodes.CREATE_ROOM.GenerateNetworkString(new object[] { Convert.ToInt16(a_GameRules.m_TurnBased), Convert.ToInt16(a_GameRules.m_TurnTimeLimits), a_GameRules.m_TurnDuration, a_GameRules.m_UnitSpeed, a_GameRules.m_CooldownMod, Convert.ToInt16(a_GameRules.m_OrphanMode), Convert.ToInt16(a_GameRules.m_FogOfWar), Convert.ToInt16(a_GameRules.m_FriendlyFire), a_GameRules.m_ShotLimit, Convert.ToInt16(a_GameRules.m_MysteryTowers) }));
    }
    //========================================================================================

    public static void DamageRock(Vector3 a_Pos, float a_Damage) {
        // The Vector3 is passed as an object, so its text form is whatever GenerateNetworkString
        // produces for it.
        SendQueuedMessage(ServerRole.Game_Server, NetworkCodes.DAMAGE_ROCK.GenerateNetworkString(new object[] { a_Pos, a_Damage }));
    }

    public static void HaxorsExperience(CommanderCharacter a_CommanderID, int a_Experience) {
    }

    //========================================================================================
    public static void FireShot(string a_UserID, string a_TowerID, int a_ProjectileID, float a_Direction, float a_Force) {
        // Sends the firing user, tower, projectile id, direction and force as one request to the
        // game server.
        SendQueuedMessage(ServerRole.Game_Server, NetworkCodes.FIRE_SHOT_REQUEST.GenerateNetworkString(new object[] { a_UserID, a_TowerID, a_ProjectileID, a_Direction, a_Force }));
    }



    //========================================================================================
    public static void SendChatMessage(string a_Msg) {
        // Tags the chat message with ChatContext.Room and the sender's UserID.
        SendQueuedMessage(ServerRole.Game_Server, NetworkCodes.SEND_MESSAGE.GenerateNetworkString(new object[] { ChatContext.Room, UserID, a_Msg }));
    }

    public static void SendHiddenChatMessage(int a_HiddenMessageId, string a_Message) {
        // Packs the hidden message id into segment 0 and the text into segment 1 of a single
        // field. For example, id 7 with "hi" becomes a two-segment string sent with
        // ChatContext.Hidden.
        string message = string.Empty;
        HelperFunctions.SetSplitValue(ref message, a_HiddenMessageId.ToString(), 0);
        HelperFunctions.SetSplitValue(ref message, a_Message, 1);
        SendQueuedMessage(ServerRole.Game_Server, NetworkCodes.SEND_MESSAGE.GenerateNetworkString(new object[] { ChatContext.Hidden, UserID, message }));
    }

    //========================================================================================
    public static void DamageEntity(int a_AttackerID,int a_TargetPlayerID, string a_TowerID, float a_Damage) {
        // Sends attacker id, target player id, tower id and damage amount as one game-server
        // message.
        SendQueuedMessage(ServerRole.Game_Server, NetworkCodes.DAMAGE_ENTITY.GenerateNetworkString(new object[] { a_AttackerID, a_TargetPlayerID, a_TowerID, a_Damage }));
    }


    //========================================================================================
    public void MatchmakeGame(string a_Password = "", bool a_CrossPlay = true, bool a_VROnly = false,bool a_TurnBased = false,int a_TurnDuration = 15,bool a_AIEnabled = false,string a_MapID = "MP_1") {
        // This goes through the singleton, so it needs Awake to have run.
        NetworkManager.m_Instance.m_LookingForGames = true;
        // The region is the fixed "AUS", and some positional fields are literals; the order of the
        // array is the wire order.
        SendQueuedMessage(ServerRole.Routing_Server, RoutingCodes.MATCHMAKE_GAME.GenerateNetworkString(new object[] { NetworkManager.NETWORKING_VERSION_COMPLETE, 43291, "AUS", 1,a_CrossPlay, a_VROnly, a_Password,a_TurnBased, a_TurnDuration,a_AIEnabled,a_MapID,a_Password }));
    }

    public static void CreateRandomGame(bool a_TurnBased) {
        // Reads the statics m_AIActive and m_TurnTimer rather than taking them as parameters, and
        // sends a "~" as the first field.
        SendQueuedMessage(ServerRole.Game_Server, NetworkCodes.FIND_RANDOM_GAME.GenerateNetworkString(new object[] { "~", a_TurnBased, m_AIActive, m_TurnTimer }));
    }

    public void RoomListRecieved(List<NModel_Room> _RoomList) {
    }

    public static void CreateMatch(string a_MapID, bool a_TurnBased, int a_TurnLength,bool a_AIEnabled) {
        // Uses the same code as CreateRandomGame but a different field layout, ending with two
        // literal true values.
        SendQueuedMessage(ServerRole.Game_Server, NetworkCodes.FIND_RANDOM_GAME.GenerateNetworkString(new object[] { a_TurnBased, a_TurnLength, a_AIEnabled,a_MapID ,true, true }));
    }

    public static void DestroyTowerFromClient(string a_TowerID) {
        // Sends the tower id alone to the game server.
        SendQueuedMessage(ServerRole.Game_Server, NetworkCodes.DESTROY_TOWER.GenerateNetworkString(new object[] { a_TowerID }));
    }

    public static void SyncUnit(string a_TowerID, int a_PlayerID, string a_PathString) {
        // Sends the tower id, player id and path string to the game server.
        SendQueuedMessage(ServerRole.Game_Server, NetworkCodes.SYNC_UNIT.GenerateNetworkString(new object[] { a_TowerID, a_PlayerID, a_PathString }));
    }

    IEnumerator HandleInput() {
        // Each frame drains the routing, game and account queues completely, in that order, then
        // yields. If the component is disabled, the loop ends and the coroutine stops for good.
        while (enabled) {

            while(InboundRoutingMessages.Count > 0) {
                // Each message is handled inside a try, so a throwing handler is logged and the
                // message is still removed rather than blocking the queue.
                try {
                    HandleInput(ServerRole.Routing_Server, InboundRoutingMessages[0].m_Message);
                } catch(Exception e) {
                    UnityEngine.Debug.LogError(e.Message + " " + e.StackTrace);

                }
                InboundRoutingMessages.RemoveAt(0);
            }

            while (InboundGameMessages.Count > 0) {
                // The game and account queues are read and trimmed while holding a lock on the
                // list object itself.
                lock(InboundGameMessages) {
                    try {
                        HandleInput(ServerRole.Game_Server, InboundGameMessages[0].m_Message);
                    } catch(Exception e) {
                        UnityEngine.Debug.LogError(e.Message + " " + e.StackTrace);
                    }
                    InboundGameMessages.RemoveAt(0);
                }
            }

            while (InboundAccountMessages.Count > 0) {
                lock (InboundAccountMessages) {
                    try {
                        HandleInput(ServerRole.AccountServer, InboundAccountMessages[0].m_Message);
                    } catch (Exception e) {
                        UnityEngine.Debug.LogError(e);
                    }
                    InboundAccountMessages.RemoveAt(0);
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Dispatches one raw message: picks the code, looks it up in the role's table, and passes the
    /// extracted payload to the handler.
    /// </summary>
    public void HandleInput(ServerRole a_Role, string a_NetworkInput) {
        // Null or empty input is ignored.
        if (string.IsNullOrEmpty(a_NetworkInput)) { return; }

        string msgCode = string.Empty;

        try {
            // The message code is the single character at index 1 of the raw input.
            msgCode = a_NetworkInput[1].ToString();

            switch(a_Role) {
                case ServerRole.Routing_Server: {
                    if (m_RoutingNetworkSubscription.ContainsKey(msgCode)) {
                        // extractMsg removes the tag pair built from the code and returns the text
                        // between the tags, which the handler receives along with this manager.
                        m_RoutingNetworkSubscription[msgCode](extractMsg(ref a_NetworkInput, new NetworkCodePair(msgCode)), this);
                    } else {
                        // An unregistered code is logged as its character value in two hex digits;
                        // for example, 'A' prints [0x41].
                        UnityEngine.Debug.LogError("Expected network message for [0x" + ((int)msgCode[0]).ToString("X2") + "] but none registered");
                    }
                    break;
                }
                case ServerRole.Game_Server: {
                    if (m_GameNetworkSubscritpion.ContainsKey(msgCode)) {
                        m_GameNetworkSubscritpion[msgCode](extractMsg(ref a_NetworkInput, new NetworkCodePair(msgCode)), this);
                    } else {
                        UnityEngine.Debug.LogError("Expected network message for [0x" + ((int)msgCode[0]).ToString("X2") + "] but none registered");
                    }
                    break;
                }
                case ServerRole.AccountServer: {
                        if (m_AccountServerSubscription.ContainsKey(msgCode)) {
                            m_AccountServerSubscription[msgCode](extractMsg(ref a_NetworkInput, new NetworkCodePair(msgCode)), this);
                        } else {
                            UnityEngine.Debug.LogError("Expected network message for [0x" + ((int)msgCode[0]).ToString("X2") + "] but none registered");
                        }
                        break;
                    }
            }
        } catch(Exception e) {
            UnityEngine.Debug.LogError("Network Message Exception With [0x" + ((int)msgCode[0]).ToString("X2") + "] " + e);
        }
    }

    public static string extractMsg(ref string a_Source, NetworkCodePair a_MessageID) {
        // Builds the start and end tags from the pair's opening and closing strings.
        return extractMsg(ref a_Source, a_MessageID.m_Opening, a_MessageID.m_Closing);
    }

    //========================================================================================================
    // Extract a message from the incoming network stream
    //========================================================================================================
    public static string extractMsg(ref string a_Source, string a_StartTag, string a_EndTag) {
        // Uses the first occurrence of each tag. Example: source "xx<A>payload</A>yy" with tags
        // "<A>" and "</A>" gives start 2 and end 12, so the length is 12-2+4=14 and the cut is
        // "<A>payload</A>". The source becomes "xxyy" and "payload" is returned. If the end tag
        // first appears before the start tag, the length is negative and Substring throws.
        if (a_Source.Contains(a_StartTag) && a_Source.Contains(a_EndTag)) {
            string FinalString = a_Source.Substring(a_Source.IndexOf(a_StartTag), (a_Source.IndexOf(a_EndTag) - a_Source.IndexOf(a_StartTag)) + a_EndTag.Length);
            if (FinalString.Length > 0) {
                a_Source = a_Source.Substring(0, a_Source.IndexOf(a_StartTag)) + a_Source.Substring((a_Source.IndexOf(a_EndTag)) + a_EndTag.Length);
            }
            // Replace strips every copy of either tag from the cut text, including any inside the
            // payload.
            return FinalString.Replace(a_StartTag, string.Empty).Replace(a_EndTag, string.Empty);
        }
        // If either tag is missing, a_Source is left untouched and an empty string is returned.
        return string.Empty;
    }

    public static string getNextAttrib(ref string a_Source) {
        string nextAttrib = null;
        // An empty source returns null, not an empty string.
        if (a_Source.Length > 0) {

            // Splits at the first delimiter: "A<d>B<d>C" returns "A" and leaves "B<d>C". The last
            // field "C" is returned on its own and empties the source, and a call after that
            // returns null.
            if (a_Source.Contains(NetworkCodes.MESSAGE_DELIMITER.ToString())) {
                // the source string contains more than one attribute,
                // so take the first one and leave the rest
                nextAttrib = a_Source.Substring(0, a_Source.IndexOf(NetworkCodes.MESSAGE_DELIMITER));
                a_Source = a_Source.Substring(a_Source.IndexOf(NetworkCodes.MESSAGE_DELIMITER) + 1);
            } else {
                // source string only contains one attribute
                nextAttrib = a_Source;
                a_Source = string.Empty;
            }
        }
        return nextAttrib;
    }

    public static bool getNextBool(ref string a_Source) {
        string tmp = getNextAttrib(ref a_Source);
        // Only the exact text "1" counts as true, so "true" or "0" give false. At the end of input
        // getNextAttrib returns null, and calling Equals on it throws NullReferenceException.
        if (tmp.Equals("1") == true) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The three fields are read in argument order: x, then y, then z. They are parsed with the
    /// invariant culture, so the decimal separator is '.' whatever the device locale.
    /// </summary>
    public static Vector3 getNextVector3(ref string a_Source) {
        // Each getNextAttrib call consumes one field, so three fields are removed from a_Source. A
        // missing field passes null to float.Parse, which throws ArgumentNullException.
        return new Vector3(float.Parse(getNextAttrib(ref a_Source), CultureInfo.InvariantCulture), float.Parse(getNextAttrib(ref a_Source), CultureInfo.InvariantCulture), float.Parse(getNextAttrib(ref a_Source), CultureInfo.InvariantCulture));
    }

    //========================================================================================
    //  Connected
    //========================================================================================
    public static void OnConnected(ServerRole a_Role) {
        // Only sets flags here; Update sends the login on its next run, inside the frame loop.
        switch(a_Role) {
            case ServerRole.Routing_Server: {
                    m_Instance.m_AttemptRoutingLogin = true;
                    break;
                }
            case ServerRole.Game_Server: {
                    // Payloads queued for the game server before this connection opened are
                    // discarded, not flushed.
                    OutboundGameMessages.Clear();
                    m_Instance.m_AttemptGameLogin = true;
                    break;
                }
            case ServerRole.AccountServer: {
                    m_Instance.m_AttemptAccountLogin = true;
                    break;
                }
        }
        UnityEngine.Debug.Log(a_Role + " - Connection Established");
        // Set to true for any role, whatever the state of the other connections.
        m_Connected = true;
    }

    static void PurgeMessageQueue(ServerRole a_Role) {
        BaseTCPModule module = NetworkInstance.Instance.GetRoleModule(a_Role);

        // Sends nothing unless the module exists, is not still connecting and reports Connected;
        // otherwise the queue waits for a later Update.
        if (module != null && module.m_AttemptingConnection == false && module.Connected == true) {
            switch(a_Role) {
                case ServerRole.Routing_Server: {
                        // Sends oldest-first and removes each payload only after its send returns.
                        // If SendMessage throws, that payload stays at index 0 and the exception
                        // goes up to Update.
                        while(OutboundRoutingMessages.Count > 0) {
                            module.SendMessage(OutboundRoutingMessages[0], true, false);
                            OutboundRoutingMessages.RemoveAt(0);
                        }
                        break;
                    }
                case ServerRole.Game_Server: {
                        while(OutboundGameMessages.Count > 0) {
                            module.SendMessage(OutboundGameMessages[0], true, false);
                            OutboundGameMessages.RemoveAt(0);
                        }
                        break;
                    }
                case ServerRole.AccountServer:
                    {
                        while (OutboundAccountMessages.Count > 0) {
                            module.SendMessage(OutboundAccountMessages[0], true, false);
                            OutboundAccountMessages.RemoveAt(0);
                        }
                        break;
                    }
            }
        }
    }


    //========================================================================================
    //  JoinGame
    //========================================================================================
    public static void JoinGame(string a_RoomID, string a_UserID) {
        // This overload shares its name with the routing JoinGame but sends the room and user ids
        // straight to the game server.
        SendQueuedMessage(ServerRole.Game_Server, NetworkCodes.JOIN_ROOM.GenerateNetworkString(new object[] { a_RoomID, a_UserID }));
    }


    //========================================================================================
    //  Disconnect server detected a disconnection so the end user should recontiue 
    //========================================================================================
    public static void OnDisconnect(ServerRole a_Role) {
        BaseTCPModule module = NetworkInstance.Instance.GetRoleModule(a_Role);
        if (module != null) {
        }
        // The role is recorded under the same lock that Update holds while reading and clearing,
        // so this Add cannot interleave with that pass.
        lock (m_ServerDisconnectedRoles) {
            if(m_ServerDisconnectedRoles.Contains(a_Role) == false) {
                m_ServerDisconnectedRoles.Add(a_Role);
            }
        }
        // NetworkInstance's static connecting flag and m_Connected are both reset whatever role
        // dropped.
        NetworkInstance.m_AttemptingConnection = false;
        m_Connected = false;
    }


    //========================================================================================
    //  Standard functions used in all network functions to ensure we're connected and ready
    //  to do the message
    //========================================================================================
    public static void SendQueuedMessage(ServerRole a_Role, StringBuilder a_OutboundMessage) {
        // Three outcomes: connected and sent; connected but the send throws, so the payload is
        // logged and queued for Update to retry; or not connected, so it is queued and a
        // connection may be started.
        if (NetworkInstance.Instance.ServerConnected(a_Role) == true) {
            try {
                NetworkInstance.Instance.GetRoleModule(a_Role).SendMessage(a_OutboundMessage, true, false);
            } catch(Exception e) {
                UnityEngine.Debug.LogError(e.Message + " " + e.StackTrace);
                switch(a_Role) {
                    case ServerRole.Routing_Server: {
                        OutboundRoutingMessages.Add(a_OutboundMessage);
                        break;
                    }
                    case ServerRole.Game_Server: {
                        OutboundGameMessages.Add(a_OutboundMessage);
                        break;
                    }
                    case ServerRole.AccountServer: {
                        OutboundAccountMessages.Add(a_OutboundMessage);
                        break;
                    }
                }
            }
        } else {
            switch(a_Role) {
                case ServerRole.Routing_Server: {
                        OutboundRoutingMessages.Add(a_OutboundMessage);
                        break;
                    }
                case ServerRole.Game_Server: {
                        OutboundGameMessages.Add(a_OutboundMessage);
                        break;
                    }
                case ServerRole.AccountServer: {
                        OutboundAccountMessages.Add(a_OutboundMessage);
                        break;
                    }
            }
            // A connection is started only for the routing server, and only when it has no module
            // or is not already connecting. A game payload just logs a warning, and an account
            // payload waits in its queue with no action here.
            if (NetworkInstance.Instance.GetRoleModule(a_Role) == null || NetworkInstance.Instance.GetRoleModule(a_Role).m_AttemptingConnection == false) {
                switch(a_Role) {
                    case ServerRole.Routing_Server: {
                            NetworkInstance.Instance.ConnectToRoutingServer(true);
                            break;
                        }
                    case ServerRole.Game_Server: {
                            UnityEngine.Debug.LogWarning("Attempted to send message to game server but not connected or attempting to connect");
                            break;
                        }
                }
            }
        }
    }

    public static ConsoleType GetConsole() {
        // Maps groups of Unity platform values to a console type; any platform not listed, such as
        // a Linux player, gives UNKNOWN, whose integer value Login then sends.
        switch(JALVIBEXApplication.platform) {
            case RuntimePlatform.OSXDashboardPlayer:
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.OSXWebPlayer: {
                    return ConsoleType.MAC;
                }
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsWebPlayer: {
                    return ConsoleType.WINDOWS;
                }
            case RuntimePlatform.MetroPlayerARM:
            case RuntimePlatform.MetroPlayerX64:
            case RuntimePlatform.MetroPlayerX86:
            case RuntimePlatform.WP8Player: {
                    return ConsoleType.WINDOWS_10;
                }
            case RuntimePlatform.XBOX360:
            case RuntimePlatform.XboxOne: {
                    return ConsoleType.XBOX;
                }
            case RuntimePlatform.PS3:
            case RuntimePlatform.PS4: {
                    return ConsoleType.PLAYSTATION;
                }
            case RuntimePlatform.Android: {
                    return ConsoleType.ANDROID;
                }
            case RuntimePlatform.IPhonePlayer: {
                    return ConsoleType.IPHONE;
                }
        }
        return ConsoleType.UNKNOWN;
    }
}
