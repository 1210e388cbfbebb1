/*
 * Static handlers that turn incoming network message bodies into game and lobby actions. Each
 * takes the message string and the receiving NetworkManager and reads fields by passing the same
 * string by reference to decodeAttrib in a fixed sequence. Tagged sub-blocks are pulled out with
 * NetworkManager.extractMsg, which yields an empty string when no block is left. Decoded data goes
 * to GameManager, LobbyManager and the menu and notification singletons, while chat is passed on
 * through static events that fire only when they have subscribers. Because fields are read by
 * position, each handler's call order has to match the order in which the sender wrote them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TranslationSystem : TranslationBase
{
    //----------------------------------------------------------------------------------------
    //                                      EVENTS
    //----------------------------------------------------------------------------------------
    public static event Action OnNetworkMessage_JoinRoomReceived;
    /// <summary>
    /// Each chat event receives the sender ID and the text; the hidden variant also gets a target
    /// ID parsed from the text, and the team variant gets the team number.
    /// </summary>
    public static event Action<string, string> OnRoomChatMessageReceived;
    public static event Action<string, string> OnGlobalChatMessageReceived;
    public static event Action<string, int, string> OnHiddenChatMessageReceived;
    public static event Action<string, string, int> OnTeamChatMessageReceived;

    //-------------------------------------------------------
    //                      MESSAGE RECEIVING
    //-------------------------------------------------------
    public static void NetworkMessage_JoinRoom(string a_MessageBody, NetworkManager a_NetworkManager)
    {
        string _HostName = string.Empty;
        string _Map = string.Empty;
        string _Mission = string.Empty;
        int _MaxPlayers = 0;
        string _Encoded = string.Empty;

        // The room-info block is optional; without it the host name, map and mission stay empty,
        // max players stays 0, and the stored host ID and game rules are left unchanged.
        if ((_Encoded = NetworkManager.extractMsg(ref a_MessageBody, NetworkCodes.REQUEST_ROOM_INFO)).Length > 0)
        {
            _HostName = TranslationBase.decodeAttrib<string>(ref _Encoded);
            _Map = TranslationBase.decodeAttrib<string>(ref _Encoded);
            _Mission = TranslationBase.decodeAttrib<string>(ref _Encoded);
            _MaxPlayers = TranslationBase.decodeAttrib<int>(ref _Encoded);
            GameManager.GetInstance().m_GameRules.m_TurnBased = TranslationBase.decodeAttrib<bool>(ref _Encoded);
            GameManager.GetInstance().m_GameRules.m_TurnDuration = TranslationBase.decodeAttrib<int>(ref _Encoded);
            // The host ID is decoded before any player because the loop below compares each player
            // ID with it to set m_IsHost.
            a_NetworkManager.m_HostID = TranslationBase.decodeAttrib<string>(ref _Encoded);
        }

        string _Player = string.Empty;
        List<Lobby_PlayerModel> _Players = new List<Lobby_PlayerModel>();
        // Takes one ADD_PLAYER block per pass until extractMsg returns an empty string; each
        // player is registered with GameManager and also collected for CreateLobby.
        while ((_Player = NetworkManager.extractMsg(ref a_MessageBody, NetworkCodes.ADD_PLAYER)).Length > 0)
        {
            // Decode the player
            Lobby_PlayerModel _NewPlayer = TranslationBase.decodeAttrib<Lobby_PlayerModel>(ref _Player);
            _NewPlayer.m_IsHost = _NewPlayer.m_PlayerID == a_NetworkManager.m_HostID;
            GameManager.Instance.AddPlayerController(_NewPlayer, 0);
            _Players.Add(_NewPlayer);
        }

        // open lobby
        MonoBehaviourSingleton<MainMenuManager>.Instance.m_LobbyNavigator.OnClick();
        LobbyManager.m_Instance.CreateLobby(_HostName, _Map, _Mission, _MaxPlayers, _Players, a_NetworkManager.m_HostID);

        // Close Window
        NotificationWindow.m_Instance.CloseWindow(false);

        // Raised last, after the lobby has been created and the notification window closed.
        if(OnNetworkMessage_JoinRoomReceived != null)
        {
            OnNetworkMessage_JoinRoomReceived();
        }
    }

    public static void NetworkMessage_CreateRoom(string a_MessageBody, NetworkManager a_NetworkManager)
    {
        Debug.LogError("Network Message - Not Implemented");
    }

    public static void NetworkMessage_LeaveRoom(string a_MessageBody, NetworkManager a_NetworkManager)
    {
        Debug.LogError("Network Message - Not Implemented");
    }

    public static void NetworkMessage_Logout(string a_MessageBody, NetworkManager a_NetworkManager)
    {
        Debug.LogError("Network Message - Not Implemented");
    }

    public static void NetworkMessage_SendMessage(string a_MessageBody, NetworkManager a_NetworkManager)
    {
        // Every chat body starts with context, sender ID and text; only the Team case reads a
        // further field.
        ChatContext _Context = (ChatContext)TranslationBase.decodeAttrib<int>(ref a_MessageBody);
        string _PlayerID = TranslationBase.decodeAttrib<string>(ref a_MessageBody);
        string _Message = TranslationBase.decodeAttrib<string>(ref a_MessageBody);
        switch (_Context)
        {
            case ChatContext.Hidden:
                {
                    int _TargetPlayerID = -1;
                    // Hidden text holds a target ID and the message as two split values;
                    // int.TryParse writes 0 on failure, so an unparsable target arrives as 0, not
                    // -1.
                    int.TryParse(HelperFunctions.GetSplitValue(_Message, 0), out _TargetPlayerID);
                    string _TargetMessage = HelperFunctions.GetSplitValue(_Message, 1);
                    if(OnHiddenChatMessageReceived != null)
                    {
                        OnHiddenChatMessageReceived(_PlayerID, _TargetPlayerID, _TargetMessage);
                    }
                 }
                break;
            case ChatContext.Room:
                if(OnRoomChatMessageReceived != null)
                {
                    OnRoomChatMessageReceived(_PlayerID, _Message);
                }
                break;
            case ChatContext.Global:
                if(OnGlobalChatMessageReceived != null)
                {
                    OnGlobalChatMessageReceived(_PlayerID, _Message);
                }
                break;
            case ChatContext.Team:
                int _TeamNumber = TranslationBase.decodeAttrib<int>(ref a_MessageBody);
                if(OnTeamChatMessageReceived != null)
                {
                    OnTeamChatMessageReceived(_PlayerID, _Message, _TeamNumber);
                }
                break;
            // Private and unknown contexts are ignored.
            case ChatContext.Private:
            default:
                break;
        }
    }

    public static void NetworkMessage_AddPlayer(string a_MessageBody, NetworkManager a_NetworkManager)
    {
        Lobby_PlayerModel _Model = null;
        // Slot and player type come before the optional details block; without a PLAYER_DETAILS
        // block no model is built and nothing is added.
        int _Slot = TranslationBase.decodeAttrib<int>(ref a_MessageBody);
        Lobby_Player_Type _Type = TranslationBase.decodeAttrib<Lobby_Player_Type>(ref a_MessageBody);

        string _Details = string.Empty;
        if ((_Details = NetworkManager.extractMsg(ref a_MessageBody, NetworkCodes.PLAYER_DETAILS)).Length > 0)
        {
            ConsoleType _Console = TranslationBase.decodeAttrib<ConsoleType>(ref _Details);
            string _DisplayName = TranslationBase.decodeAttrib<string>(ref _Details);
            string _PlayerID = TranslationBase.decodeAttrib<string>(ref _Details);
            int _Rank = TranslationBase.decodeAttrib<int>(ref _Details);
            int _Race = TranslationBase.decodeAttrib<int>(ref _Details);
            int _PublicRank = TranslationBase.decodeAttrib<int>(ref _Details);
            int _MemberLevel = TranslationBase.decodeAttrib<int>(ref _Details);
            int _AccountID = TranslationBase.decodeAttrib<int>(ref _Details);
            CommanderCharacter _CommanderID = (CommanderCharacter)TranslationBase.decodeAttrib<int>(ref _Details);
            CommanderData _CommanderData = null;
            List<CommanderData> _Commanders = TranslationBase.decodeAttrib<List<CommanderData>>(ref _Details);
            // When the chosen commander is in the decoded list, its race replaces the decoded
            // race; otherwise the decoded race stands and m_CurrentCommander stays null.
            for(int i = 0; i < _Commanders.Count; ++i)
            {
                if(_Commanders[i].CommanderID == _CommanderID)
                {
                    _CommanderData = _Commanders[i];
                    _Race = (int)CommanderInfoHelper.GetRace(_CommanderData.CommanderID);
                    break;
                }
            }

            // The player is marked host when its ID equals the host ID already stored on the
            // NetworkManager, such as one set by the join-room handler.
            _Model = new Lobby_PlayerModel(_PlayerID, _DisplayName, _CommanderID, _Rank,
                   _Type, _Console, (Race.RaceType)_Race, _Slot, _PlayerID == a_NetworkManager.m_HostID, false);

            _Model.m_CurrentCommander = _CommanderData; 
            _Model.m_Commanders = _Commanders;
        }

        if(_Model != null)
        {
            GameManager.Instance.AddPlayerController(_Model, 0);
            if(_Type == Lobby_Player_Type.LocalPlayer)
            {
                // Only the LocalPlayer type sets the local user ID.
                NetworkManager.UserID = _Model.m_PlayerID;
            }
            LobbyManager.m_Instance.AddPlayer(_Model);
        }
    }

    public static void NetworkMessage_RemovePlayer(string a_MessageBody, NetworkManager a_NetworkManager)
    {
        string _ID = TranslationBase.decodeAttrib<string>(ref a_MessageBody);
        // An unknown ID is ignored; a known controller is queued for destruction through
        // GameManager instead of being destroyed immediately.
        PlayerController _Controller = GameManager.Instance.GetPlayerControllerByID(_ID);
        if(_Controller != null)
        {
            if (GameManager.Instance != null)
            {
                GameManager.Instance.AddPlayerControllerToBeDestroyed(_Controller);
            }
            else
            {
                _Controller.DestroySelf();
            }
        }
    }

    public static void NetworkMessage_RequestRoomInfo(string a_MessageBody, NetworkManager a_NetworkManager)
    {
        Debug.LogError("Network Message - Not Implemented");
    }

    public static void NetworkMessage_UpdatePlayerState(string a_MessageBody, NetworkManager a_NetworkManager)
    {
        Debug.LogError("Network Message - Not Implemented");
    }

    public static void NetworkMessage_UpdateRoomState(string a_MessageBody, NetworkManager a_NetworkManager)
    {
        GameStates _State = TranslationBase.decodeAttrib<GameStates>(ref a_MessageBody);
        GameManager.Instance.SetGameState(_State);
    }

    public static void NetworkMessage_ChangeHost(string a_MessageBody, NetworkManager a_NetworkManager)
    {
        string _NewHost = TranslationBase.decodeAttrib<string>(ref a_MessageBody);
        // With no lobby open, the new host ID is dropped.
        if(LobbyManager.m_Instance != null)
        {
            LobbyManager.m_Instance.ChangeHost(_NewHost);
        }
    }

    public static void NetworkMessage_SetReady(string a_MessageBody, NetworkManager a_NetworkManager)
    {
        string _ID = TranslationBase.decodeAttrib<string>(ref a_MessageBody);
        bool _Ready = TranslationBase.decodeAttrib<bool>(ref a_MessageBody);
        // Ready state is applied by the controller's slot, so an ID with no controller is ignored.
        PlayerController _Controller = GameManager.Instance.GetPlayerControllerByID(_ID);
        if(_Controller != null)
        {
            LobbyManager.m_Instance.SetPlayerReady(_Controller.PlayerSlot, _Ready);
        }
    }

    public static void NetworkMessage_PlayerDetails(string a_MessageBody, NetworkManager a_NetworkManager)
    {
        Debug.LogError("Network Message - Not Implemented");
    }

    public static void NetworkMessage_TriggerGameStart(string a_MessageBody, NetworkManager a_NetworkManager)
    {
        // Starts the lobby countdown at the decoded number of seconds and ends matchmaking;
        // nothing happens when no lobby exists.
        float _seconds = TranslationBase.decodeAttrib<float>(ref a_MessageBody);
        if(LobbyManager.m_Instance != null)
        {
            LobbyManager.m_Instance.m_CountdownTimer = _seconds;
            LobbyManager.m_Instance.m_StartCountdown = true;
            LobbyManager.m_Instance.EndMatchmaking();
        }
    }

    public static void NetworkMessage_LaunchGame(string a_MessageBody, NetworkManager a_NetworkManager)
    {
        bool _WasCancelled = TranslationBase.decodeAttrib<bool>(ref a_MessageBody);
        // A true flag calls LaunchGame; a false flag stops the countdown and shows the
        // about-to-start label instead.
        if(_WasCancelled)
        {
            if(LobbyManager.m_Instance != null)
            {
                LobbyManager.m_Instance.LaunchGame();
            }
        }
        else
        {
            if(LobbyManager.m_Instance != null)
            {
                LobbyManager.m_Instance.m_StartCountdown = false;
                LobbyManager.m_Instance.m_GameStartingInLabel.text = "Game About to Start";
            }
        }
    }

    public static void NetworkMessage_InitializeTime(string a_MessageBody, NetworkManager a_NetworkManager)
    {
        // Fields arrive as the sender's DateTime ticks followed by hour, minute and second.
        long _Ticks = TranslationBase.decodeAttrib<long>(ref a_MessageBody);
        int _Hour = TranslationBase.decodeAttrib<int>(ref a_MessageBody);
        int _Minute = TranslationBase.decodeAttrib<int>(ref a_MessageBody);
        int _Second = TranslationBase.decodeAttrib<int>(ref a_MessageBody);

        double _MSecs = (System.DateTime.UtcNow - new System.DateTime(_Ticks)).TotalMilliseconds;

        // Use the Ping Callback Time as the offset
        _MSecs = BaseTCPModule.PingTime;

        // The int cast truncates the millisecond offset, e.g. 37.8 becomes 37.
        FrameManager.InitializeTimer((int)_MSecs, _Hour, _Minute, _Second);
    }
}
