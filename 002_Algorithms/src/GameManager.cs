/*
 * Runs one match from scene load to game over. StartGame or LoadGame resets the per-match lists,
 * loads the map, and builds one team object holding one player per slot; InitializeGame then calls
 * SortTeams to spawn keeps, register towers, configure screens and objectives, and starts the turn
 * or real-time loops. Turn-based local games cycle through TurnCounter, NextTurn, NextTurnEvent,
 * SetTurn and NextRound, while ObjectiveChecker polls victory until GameOver sets Ended. Firing
 * looks the tower up in m_TowerReferences, spends shots and raises m_WaitEvents, which Update
 * turns into the input lock and which turn changes wait on. Tracked IDs come from a counter plus a
 * recycle list, and saves write fields through UnitySerializer in a fixed order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class GameManager : MonoBehaviour
{
	private const float DELAY_BETWEEN_TURNS = 3f;

	/// <summary>
	/// Values of m_CurrentState as the code moves through them: Initializing while InitializeGame
	/// runs, Waiting after setup, Running once AllPlayersReady or a turn starts, Changing_Turns and
	/// Unit_Movement between turns, Ended after GameOver or a campaign result, and Inactive after
	/// ClearGame.
	/// </summary>
	public enum GameState : int
	{
		Initializing,
		Waiting,
		Unit_Movement,
		Changing_Turns,
		Running,
		Paused,
		Ended,
		Inactive
	}

    public GameObject m_Team_Prefab;

	public GameObject m_Player_Prefab;

	/// <summary>
	/// Count of open wait events, such as projectiles in flight after a turn-based shot. Update
	/// locks input while it is above zero, and TurnCounter will not end or change a turn until it
	/// is back to zero.
	/// </summary>
	public int m_WaitEvents;

	[SerializeField]
	private GameObject m_PlayerControllerPrefab;

	public Mission m_Mission;

	public GameConditions m_GameRules;

	public List<Team> m_Teams = new List<Team>();

	/// <summary>
	/// Registered towers and units, keyed first by owner index (Hitpoints.PlayerID minus one, so it
	/// matches Player.m_PlayerID) and then by tower ID string. Owner 1 towers live under key 0; an
	/// owner of 0 lands under key -1.
	/// </summary>
	public Dictionary<int, Dictionary<string, TowerNode_Building>> m_TowerReferences = new Dictionary<int, Dictionary<string, TowerNode_Building>>();

	public List<TowerNode_Building> m_TowerList = new List<TowerNode_Building>();

	public List<UnitAI> m_UnitList = new List<UnitAI>();

	public List<FlyerBehaviour> m_FlyingList = new List<FlyerBehaviour>();

	public List<Projectile> m_Projectiles = new List<Projectile>();

	public List<UnitAI> m_NeutralUnits = new List<UnitAI>();

	public List<BaseBuffNode> m_BuffNodes = new List<BaseBuffNode>();

    public Dictionary<int, List<AIWaypoint>> m_AIWaypoints = new Dictionary<int, List<AIWaypoint>>();

    /// <summary>
    /// Source of new tracked IDs. It is reset to zero on each StartGame and LoadGame, and
    /// GetTrackedID increments before converting, so the first fresh ID of a match comes from the
    /// value 1.
    /// </summary>
    private uint m_IDCounter;

    /// <summary>
    /// Pre-placed towers queued by RegisterPrePlacedTower; SortTeams either starts their
    /// pre-placement or, when a save is being loaded, destroys them.
    /// </summary>
    private List<TowerNode_Building> m_TowersToAssign = new List<TowerNode_Building>();

    public List<TowerNode_Building> m_RockList = new List<TowerNode_Building>();

    public List<CowAI> m_CowList = new List<CowAI>();

    /// <summary>
    /// IDs handed back through RecycleTrackedID, reused first-in first-out before the counter is
    /// advanced again.
    /// </summary>
    private List<string> m_IDValues = new List<string>();

	public List<PlayerController> m_PlayerControllers;

	/// <summary>
	/// Set in Awake; Instance returns it as is, while GetInstance also searches the scene if it is
	/// still null.
	/// </summary>
	private static GameManager m_GameManagerInstance;

	private string m_MissionName;

	/// <summary>
	/// Shots the current player may still fire this turn; reset to the rule's shot limit at every
	/// turn start, and reaching zero ends the turn in TurnCounter.
	/// </summary>
	public int m_ShotsRemaining = 1;

	/// <summary>
	/// m_Round and m_Turn are both 1-based; m_Turn indexes m_PlayerList as m_Turn - 1 everywhere in
	/// this class.
	/// </summary>
	public int m_Round = 1;

	public int m_Turn = 1;

	public float m_CurrentTurnTimeRemaining;

	/// <summary>
	/// Update rewrites this every frame from m_WaitEvents, so a value assigned elsewhere holds only
	/// until the next Update.
	/// </summary>
	public bool m_InputLocked = true;

	public GameManager.GameState m_CurrentState = GameManager.GameState.Inactive;

	public List<Player> m_PlayerList = new List<Player>();

	public List<Player> m_LocalPlayers = new List<Player>();

	public int m_NumOfPlayers = 2;

	public GameStates m_ServerState;

    /// <summary>
    /// Handle of the loading screen this class opened, or -1 when none is open. StartGame refuses
    /// to run while it is not -1, and it goes back to -1 when InitializeGame or the load-game path
    /// completes loading.
    /// </summary>
    private int m_LoadingScreenID = -1;

    public List<Player> m_DefeatedPlayers = new List<Player>();

    /// <summary>
    /// Players still in play. It is set by the team-building loops, lowered by DeactivatePlayer and
    /// by the score rules in ObjectiveChecker, and at one or less ObjectiveChecker ends the game.
    /// </summary>
    public int m_ActivePlayers;

    /// <summary>
    /// 0-based index of the player whose turn it is, set by SetTurn as a_Turn - 1.
    /// </summary>
    public int m_CurrentPlayer;

    public List<SCCAction> m_ActionLog = new List<SCCAction>();

    /// <summary>
    /// Local shots that fired successfully, in order. The Minus key writes it to shotlog.xml and
    /// the LeftBracket key reads it back and replays it.
    /// </summary>
    public SCCActionLog m_FireLog = new SCCActionLog();

	private string m_SceneName;

    public System.DateTime StartTime { get; set; }

	private static bool m_GamePaused;

	/// <summary>
	/// Controllers asked to be destroyed while the match is still initialising; they are destroyed
	/// when SetHasFinishedInitialising(true) runs.
	/// </summary>
	private List<PlayerController> m_PlayerControllersToDestroyAfterInitialising = new List<PlayerController>();

	private bool m_HasFinishedInitialising;

	public float m_ScreenRatio = 1f;

    public int CowCount { get; set; }

	public static int CurrentController = 3;

	/// <summary>
	/// Static callback raised at the start of NextRound, before m_Round is incremented.
	/// </summary>
	public static Action OnRoundEnded;

	public bool IsOnlineGame
	{
		get
		{
			return m_GameRules.m_GameMode == GameConditions.GameModeType.Online_Skirmish;
		}
	}

	public static GameManager Instance
	{
		get
		{
			return GameManager.m_GameManagerInstance;
		}
	}

	/// <summary>
	/// Returns a recycled ID when one is waiting, otherwise advances m_IDCounter and converts it
	/// with TranslationBase.ConvertUintToSegs. With an empty recycle list and the counter at 4, the
	/// result is the conversion of 5.
	/// </summary>
	public string GetTrackedID(bool a_CheckOnline = true)
	{
		if (a_CheckOnline)
		{
			// The exception is thrown and caught at once so the log shows the stack trace of the
			// caller that asked for a local ID in an online game; the method then carries on and
			// still returns an ID.
			try
			{
				if (IsOnlineGame)
				{
					throw new Exception();
				}
			}
			catch (Exception exception)
			{
				UnityEngine.Debug.LogError("WARNING: REQUESTING LOCAL PROJECTILE ID IN AN ONLINE GAME, DON'T DO THIS");
				UnityEngine.Debug.LogError("Callstack [" + exception.StackTrace + "]");
			}
		}
		string result = string.Empty;
		if (m_IDValues.Count == 0)
		{
			m_IDCounter++;
			result = TranslationBase.ConvertUintToSegs(m_IDCounter);
		}
		else
		{
			// Only the branch that takes from the recycle list holds the lock; index 0 is the
			// oldest recycled ID.
			lock (m_IDValues)
			{
				result = m_IDValues[0];
				m_IDValues.Remove(result);
			}
		}
		return result;
	}

	/// <summary>
	/// Null or empty IDs and IDs already in the list are ignored, so an ID is never queued twice.
	/// </summary>
	public void RecycleTrackedID(string a_ID)
	{
		if (!string.IsNullOrEmpty(a_ID) && !m_IDValues.Contains(a_ID))
		{
			m_IDValues.Add(a_ID);
		}
	}

    public static event Action OnAccountServerConnected;

    /// <summary>
    /// Raises the static account-server event only when something has subscribed; without
    /// subscribers the call does nothing.
    /// </summary>
    public static void OnAccountServerConnectedEvent()
    {
        if (GameManager.OnAccountServerConnected != null)
        {
            GameManager.OnAccountServerConnected();
            return;
        }
    }

    /// <summary>
    /// Both turn events pass the round, the 1-based turn and the player; the finished event fires
    /// from NextTurn before the turn advances and the started event at the end of SetTurn.
    /// </summary>
    public event Action<int, int, Player> OnTurnStartedE;

    public event Action<int, int, Player> OnTurnFinishedE;

    private void OnTurnStartedEvent(int a_Round, int a_Turn, Player a_ActivePlayer)
    {
        if (this.OnTurnStartedE != null)
        {
            this.OnTurnStartedE(a_Round, a_Turn, a_ActivePlayer);
            return;
        }
    }

    private void OnTurnFinishedEvent(int a_Round, int a_Turn, Player a_ActivePlayer)
    {
        if (this.OnTurnFinishedE != null)
        {
            this.OnTurnFinishedE(a_Round, a_Turn, a_ActivePlayer);
            return;
        }
    }

    /// <summary>
    /// Registers this object as the shared instance and hooks the prefs-save, server-disconnect,
    /// error-message and hidden-chat handlers. It also gives DisableGameObject a delegate so it can
    /// ask whether splitscreen is active without referencing this class.
    /// </summary>
    private void Awake()
	{
		GameManager.m_GameManagerInstance = this;
		LocalPlayerPrefs.OnLocalPlayerPrefsSaved += this.HandleLocalPlayerPrefsSaved;
		NetworkManager.GameServerDisconnectedEvent += this.OnGameServerDisconnected;
		DisableGameObject.m_IsInSplitScreenMode = new Func<bool>(this.IsInSplitScreenMode);
		PermissionsManager.OnErrorMessageToBeDisplayed += this.HandleOnErrorMessageToBeDisplayed;
		TranslationSystem.OnHiddenChatMessageReceived += this.TranslationSystem_OnHiddenChatMessageReceived;
	}

	/// <summary>
	/// Only hidden chat messages with id 99 are handled: the first two split fields of the body are
	/// passed on to the session manager's slot reservation.
	/// </summary>
	private void TranslationSystem_OnHiddenChatMessageReceived(string a_UserSession, int a_HiddenChatMessageId, string a_MessageBody)
	{
		if (a_HiddenChatMessageId == 99)
		{
			string splitValue = HelperFunctions.GetSplitValue(a_MessageBody, 0);
			string splitValue2 = HelperFunctions.GetSplitValue(a_MessageBody, 1);
			MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.ReceivedSlotReservationData(splitValue, splitValue2);
		}
	}

	/// <summary>
	/// Clears player statistics when the statistics manager still exists and removes the
	/// server-disconnect handler added in Awake.
	/// </summary>
	private void OnDestroy()
	{
		if (MonoBehaviourSingleton<GameStatisticsManager>.Instance != null)
		{
			MonoBehaviourSingleton<GameStatisticsManager>.Instance.ClearPlayerStats();
		}
		NetworkManager.GameServerDisconnectedEvent -= this.OnGameServerDisconnected;
	}

	public bool IsInSplitScreenMode()
	{
		return m_GameRules != null && m_GameRules.m_GameMode == GameConditions.GameModeType.Local_Splitscreen;
	}

	/// <summary>
	/// Applies the quality settings and caps the target frame rate at 60 when the manager starts.
	/// </summary>
	private void Start()
	{
		JALVIBEXQuality.ApplySettings();
		JALVIBEXApplication.targetFrameRate = 60;
	}

	/// <summary>
	/// Runs each frame: derives the input lock from the wait-event count, and handles two keys that
	/// export and replay the shot log.
	/// </summary>
	private void Update()
	{
		if (m_WaitEvents > 0)
		{
			m_InputLocked = true;
		}
		else
		{
			m_InputLocked = false;
		}
		// Serializes m_FireLog to XML, loads the text into an XmlDocument and saves it as
		// shotlog.xml in the working directory.
		if (Input.GetKeyDown(KeyCode.Minus))
		{
			XmlSerializer serializer = new XmlSerializer(m_FireLog.GetType());
			StringWriter stringWriter = new StringWriter();
			XmlWriter xmlWriter = XmlWriter.Create(stringWriter);
			serializer.Serialize(xmlWriter, m_FireLog);
			string xml = stringWriter.ToString();
			XmlDocument document = new XmlDocument();
			document.LoadXml(xml);
			document.Save("shotlog.xml");
		}
		// Reads shotlog.xml back into m_FireLog, replacing the current log, with no external
		// resolver on the XML reader, then replays it with PlaybackShotlog.
		if (Input.GetKeyDown(KeyCode.LeftBracket))
		{
			string path = "shotlog.xml";
			XmlSerializer serializer = new XmlSerializer(typeof(SCCActionLog));
			StreamReader reader = new StreamReader(path);
			XmlReaderSettings readerSettings = new XmlReaderSettings();
			readerSettings.XmlResolver = null;
			XmlReader xmlReader = XmlReader.Create(reader, readerSettings);
			m_FireLog = (SCCActionLog)serializer.Deserialize(xmlReader);
			reader.Close();
			StartCoroutine(PlaybackShotlog(m_FireLog));
		}
	}

	/// <summary>
	/// Replays logged shots against elapsed time. Each frame adds deltaTime and fires the current
	/// shot once the running time reaches its m_TimeOfEvent, so at most one shot fires per frame; a
	/// shot whose tower is not registered for its player is skipped but still consumed.
	/// </summary>
	public System.Collections.IEnumerator PlaybackShotlog(SCCActionLog a_Log)
	{
		int shotIndex = 0;
		int shotCount = a_Log.m_ProjectileShots.Count;
		float _PlaybackTime = 0f;
		while (shotIndex < shotCount)
		{
			_PlaybackTime += UnityEngine.Time.deltaTime;
			// Rebuilds m_TowerID from m_TowerIDMixed by dropping the first and the last character;
			// a five-character value "xabcx" becomes "abc".
			a_Log.m_ProjectileShots[shotIndex].m_TowerID = a_Log.m_ProjectileShots[shotIndex].m_TowerIDMixed.Remove(a_Log.m_ProjectileShots[shotIndex].m_TowerIDMixed.Length - 1).Substring(1);
			if (_PlaybackTime >= a_Log.m_ProjectileShots[shotIndex].m_TimeOfEvent)
			{
				if (m_TowerReferences[a_Log.m_ProjectileShots[shotIndex].m_PlayerID].ContainsKey(a_Log.m_ProjectileShots[shotIndex].m_TowerID))
				{
					FireProjectile(a_Log.m_ProjectileShots[shotIndex]);
				}
				shotIndex++;
			}
			yield return null;
		}
	}

	private void HandleOnErrorMessageToBeDisplayed(string a_Title, string a_Body)
	{
		NotificationWindow.m_Instance.SetupMessage(a_Title, a_Body, NotificationWindow.MessageOptions.Single_Choice, false, "OK", null, string.Empty, null, true);
	}

	/// <summary>
	/// Whenever local prefs are saved, serializes them to bytes and writes them to storage for the
	/// last valid primary user; OnStorageSaved only logs a failure.
	/// </summary>
	private void HandleLocalPlayerPrefsSaved()
	{
		if (MonoBehaviourSingletonPersistent<StorageManager>.Instance != null)
		{
			MonoBehaviourSingletonPersistent<StorageManager>.Instance.SaveStorageForUser(MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.LastValidPrimaryUser, LocalPlayerPrefs.SerializePlayerPrefsToBytes(), OnStorageSaved);
		}
	}

	private void OnStorageSaved(bool a_Success)
	{
		if (!a_Success)
		{
			UnityEngine.Debug.LogError("SaveStorage FAILED!");
		}
	}

	/// <summary>
	/// Marks a player as out. Out-of-range IDs, a null list or a null entry return at once.
	/// </summary>
	public void DeactivatePlayer(int a_PlayerID)
	{
		if (a_PlayerID < 0 || m_PlayerList == null || a_PlayerID >= m_PlayerList.Count || m_PlayerList[a_PlayerID] == null)
		{
			return;
		}
		// The inactive flag guards the bookkeeping, so calling this twice for the same player adds
		// it to the defeated list once and lowers m_ActivePlayers once.
		if (!m_PlayerList[a_PlayerID].m_InActive)
		{
			m_PlayerList[a_PlayerID].m_InActive = true;
			GetInstance().m_DefeatedPlayers.Add(m_PlayerList[a_PlayerID]);
			m_ActivePlayers--;
		}
		// Tower owners are 1-based in Hitpoints, so player index 2 matches towers whose PlayerID
		// is 3; those towers are set to colour 0.
		foreach (TowerNode_Building item in m_TowerList)
		{
			if (item.m_HitPoints.PlayerID - 1 == a_PlayerID)
			{
				item.SetColor(0, false);
			}
		}
		string text = m_PlayerList[a_PlayerID].m_PlayerName;
		if (HelperFunctions.IsXBLLogin(text))
		{
			text = HelperFunctions.GetXBLGamerTagFromLogin(text);
		}
	}

	public void PostChatMessage(int a_SenderID, string a_ChatMessage)
	{
		if (m_PlayerList[a_SenderID] != null)
		{
			string text = m_PlayerList[a_SenderID].m_PlayerName;
			if (HelperFunctions.IsXBLLogin(text))
			{
				text = HelperFunctions.GetXBLGamerTagFromLogin(text);
			}
		}
	}

	/// <summary>
	/// Applies a server-side state. CHANGING_MAPS starts a three-second lobby countdown when a
	/// lobby exists, and IN_GAME starts play through AllPlayersReady.
	/// </summary>
	public void SetGameState(GameStates a_GameState)
	{
		switch (a_GameState)
		{
		case GameStates.PRE_LOBBY:
			break;
		case GameStates.CHANGING_MAPS:
			if (LobbyManager.m_Instance != null)
			{
				LobbyManager.m_Instance.StartCountdown(3);
			}
			break;
		case GameStates.IN_GAME:
			AllPlayersReady();
			break;
		default:
			break;
		}
		// The state is stored after the switch, so anything AllPlayersReady calls still sees the
		// previous m_ServerState.
		m_ServerState = a_GameState;
	}

	/// <summary>
	/// Starts play: sets Running, closes the waiting window, drops the disconnect handler used only
	/// while initialising, swings each local player's camera back to that player's first tower over
	/// two seconds, and starts statistics tracking. Each local player needs at least one tower for
	/// the camera step.
	/// </summary>
	public void AllPlayersReady()
	{
		m_CurrentState = GameManager.GameState.Running;
		NotificationWindow.m_Instance.CloseWindow(false);
		NetworkManager.GameServerDisconnectedEvent -= NetworkManager_GameServerDisconnectedEvent_DuringInitialise;
		for (int i = 0; i < m_LocalPlayers.Count; i++)
		{
			ScreenManager.m_Instance.m_Screens[m_LocalPlayers[i].m_ScreenID].m_LocalCamera.TrackBackToTower(m_LocalPlayers[i].m_Towers[0].transform, 2f);
		}
		MonoBehaviourSingleton<GameStatisticsManager>.Instance.StartGameTracking();
	}

	/// <summary>
	/// Creates a controller from the prefab, names it "PC_" plus the full player name, parents it
	/// under this object and sets it up from the lobby model; it is local only when the lobby type
	/// is LocalPlayer.
	/// </summary>
	public void AddPlayerController(Lobby_PlayerModel a_Player, int a_Team)
	{
		PlayerController component = UnityEngine.Object.Instantiate(m_PlayerControllerPrefab).GetComponent<PlayerController>();
		component.name = "PC_" + a_Player.m_PlayerNameFull;
		component.transform.parent = base.transform;
		component.SetupPlayerController(a_Player.m_Console, a_Player.m_PlayerID, a_Player.m_PlayerNameFull, a_Player.m_PlayerColor, a_Player.m_Race, a_Player.m_PlayerType == Lobby_Player_Type.LocalPlayer, a_Team, a_Player.m_LobbySlot, a_Player);
		m_PlayerControllers.Add(component);
	}

	public void RemovePlayerController(PlayerController a_PC)
	{
		m_PlayerControllers.Remove(a_PC);
	}

	/// <summary>
	/// Linear search returning the first controller whose PlayerID equals the string, or null when
	/// none matches.
	/// </summary>
	public PlayerController GetPlayerControllerByID(string a_UserID)
	{
		for (int i = 0; i < m_PlayerControllers.Count; i++)
		{
			if (m_PlayerControllers[i].PlayerID == a_UserID)
			{
				return m_PlayerControllers[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Like Instance, but when the cached reference is null it looks the component up in the loaded
	/// scene and caches the result.
	/// </summary>
	public static GameManager GetInstance()
	{
		if (GameManager.m_GameManagerInstance == null)
		{
			GameManager.m_GameManagerInstance = (UnityEngine.Object.FindObjectOfType(typeof(GameManager)) as GameManager);
		}
		return GameManager.m_GameManagerInstance;
	}

	/// <summary>
	/// Begins a new match. It resets the per-match lists and counters, sets Initializing, opens a
	/// loading screen, and then continues in OnGameSceneWasLoaded either after a scene load or
	/// immediately.
	/// </summary>
	public void StartGame(string a_MapName, string a_MissionName, List<PlayerModel> a_Players, UIWidget a_refUIBlockerWidget = null, bool a_ForceLoadScene = false)
	{
		// A loading screen handle means a start or load is already in progress, so a second call
		// is ignored.
		if (m_LoadingScreenID != -1)
		{
			return;
		}
		StopCoroutine("ObjectiveChecker");
		FlammableSubstance.m_ActiveFlammable.Clear();
		FlammableSubstance.m_DormantFlammable.Clear();
		// Team objects are destroyed before m_Teams is cleared below, because the list is the only
		// reference this class keeps to them.
		foreach (Team m_Team in m_Teams)
		{
			UnityEngine.Object.Destroy(m_Team.gameObject);
		}
		m_IDCounter = 0u;
		m_CowList.Clear();
		m_IDValues.Clear();
		m_TowersToAssign.Clear();
		m_Teams.Clear();
		m_Projectiles.Clear();
		// Buff zones leave this list only when they expire, not with their scene.
		m_BuffNodes.Clear();
		m_TowerReferences.Clear();
		m_TowerList.Clear();
		m_DefeatedPlayers.Clear();
		m_ActivePlayers = 0;
		m_CurrentState = GameManager.GameState.Initializing;
		m_MissionName = a_MissionName;
		m_SceneName = a_MapName;
        m_LoadingScreenID = LoadingScreen.ShowStandardLoadingScreen(LoadingScreen.LoadingStage.LoadingGameSetup, null);
		// Outside online skirmish the game, account and routing server connections are all closed.
		if (m_GameRules.m_GameMode != GameConditions.GameModeType.Online_Skirmish)
		{
			MonoBehaviourSingletonPersistent<NetworkInstance>.Instance.CloseServerConnection(ServerRole.Game_Server);
			MonoBehaviourSingletonPersistent<NetworkInstance>.Instance.CloseServerConnection(ServerRole.AccountServer);
			MonoBehaviourSingletonPersistent<NetworkInstance>.Instance.CloseServerConnection(ServerRole.Routing_Server);
		}
		// The scene is reloaded only when forced or when a different level is loaded; otherwise
		// setup runs synchronously within this call.
		if (a_ForceLoadScene || JALVIBEXApplication.loadedLevelName != a_MapName)
		{
			MonoBehaviourSingleton<JALVIBEXApplicationHelper>.Instance.FadeScreenAndLoadLevelThroughBlank(a_MapName, delegate
			{
				OnGameSceneWasLoaded(a_Players);
			}, null, a_refUIBlockerWidget);
		}
		else
		{
			OnGameSceneWasLoaded(a_Players);
		}
	}

	/// <summary>
	/// Resets the same per-match state as StartGame except the buff nodes, with an empty mission
	/// name, and always loads the map before building the fixed players for a loaded game.
	/// </summary>
	public void LoadGame(string a_MapName)
	{
		FlammableSubstance.m_ActiveFlammable.Clear();
		FlammableSubstance.m_DormantFlammable.Clear();
		foreach (Team m_Team in m_Teams)
		{
			UnityEngine.Object.Destroy(m_Team.gameObject);
		}
		m_IDCounter = 0u;
		m_IDValues.Clear();
		m_CowList.Clear();
		m_TowersToAssign.Clear();
		m_Teams.Clear();
		m_Projectiles.Clear();
		m_TowerReferences.Clear();
		m_TowerList.Clear();
		m_DefeatedPlayers.Clear();
		m_ActivePlayers = 0;
		m_CurrentState = GameManager.GameState.Initializing;
		m_MissionName = string.Empty;
		m_SceneName = a_MapName;
        m_LoadingScreenID = LoadingScreen.ShowStandardLoadingScreen(LoadingScreen.LoadingStage.LoadingGameSetup, null);
		MonoBehaviourSingleton<JALVIBEXApplicationHelper>.Instance.FadeScreenAndLoadLevelThroughBlank(a_MapName, delegate
		{
			OnGameSceneLoadedForLoadingGame();

        }, null, null);
	}

    /// <summary>
    /// Builds two local player models, one on keyboard and mouse and one on controller 1, creates
    /// one team and player per slot up to m_NumOfPlayers, then closes the loading screen and marks
    /// initialisation finished without running InitializeGame.
    /// </summary>
    private void OnGameSceneLoadedForLoadingGame()
    {
        MonoBehaviourSingleton<GameStatisticsManager>.Instance.ClearPlayerStats();
        List<PlayerModel> playerModels = new List<PlayerModel>();
        int i;
        Team team;
        Player player;
        List<Controller> _Controllers;
        List<PlayerModel> _PlayerModels = new List<PlayerModel>();
        List<PlayerModel> _Players = _PlayerModels;
        string _UserCode = "0";
        string _PlayerName = "Player 1";
        string _PlayerIP = string.Empty;
        bool _IsLocalPlayer = true;
        bool _IsAIController = false;
        int _SlotPosition = 1;
        _Controllers = new List<Controller>();
        _Controllers.Add(MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetKeyboardMouseController());
        _Players.Add(new PlayerModel(_UserCode, _PlayerName, _PlayerIP, _IsLocalPlayer, _IsAIController, _SlotPosition, _Controllers, CommanderInfoHelper.GenerateBaseCommander(CommanderCharacter.HUMAN_KNIGHT)));
        List<PlayerModel> _PlayerModels2 = _PlayerModels;
        string _UserCode2 = "1";
        string _PlayerName2 = "Player 2";
        string _PlayerIP2 = string.Empty;
        bool _IsLocalPlayer2 = true;
        bool _IsAIController2 = false;
        int _SlotPosition2 = 2;
        _Controllers = new List<Controller>();
        _Controllers.Add(MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetXboxController(1));
        _PlayerModels2.Add(new PlayerModel(_UserCode2, _PlayerName2, _PlayerIP2, _IsLocalPlayer2, _IsAIController2, _SlotPosition2, _Controllers, CommanderInfoHelper.GenerateBaseCommander(CommanderCharacter.HUMAN_PEON)));
        playerModels = _PlayerModels;
        // Each slot gets its own team named "Team - " plus its 1-based number, holding exactly one
        // player; the player object is parented under the team and the team under this manager.
        for (i = 0; i < m_NumOfPlayers; i++)
        {
            team = ((UnityEngine.Object.Instantiate(m_Team_Prefab, Vector3.zero, Quaternion.identity) as GameObject).GetComponent(typeof(Team)) as Team);
            team.name = "Team - " + (i + 1);
            player = ((UnityEngine.Object.Instantiate(m_Player_Prefab, Vector3.zero, Quaternion.identity) as GameObject).GetComponent(typeof(Player)) as Player);
            if (m_MissionName == "Campaign")
            {
                playerModels[i].m_CommanderData = CommanderInfoHelper.GenerateBaseCommander(CommanderCharacter.HUMAN_KNIGHT);
            }
            player.Initialize(playerModels[i]);
            player.name = player.m_PlayerName;
            team.m_Players.Add(player);
            player.gameObject.transform.parent = team.gameObject.transform;
            team.gameObject.transform.parent = base.gameObject.transform;
            m_Teams.Add(team);
            m_ActivePlayers++;
        }
        // Clearing the handle back to -1 lets a later StartGame run.
        LoadingScreen.NotifyLoadingComplete(m_LoadingScreenID);
        m_LoadingScreenID = -1;
        SetHasFinishedInitialising(true);
    }
        

	/// <summary>
	/// Continues StartGame once the map is present: collects flagged rocks and cows, builds teams
	/// and players from the given models, then starts InitializeGame.
	/// </summary>
	private void OnGameSceneWasLoaded(List<PlayerModel> a_Players)
	{
		if (RTXHelper.m_Instance != null)
		{
			RTXHelper.m_Instance.PreInitialize(a_Players);
		}
		// Rocks and cows are found by their flag components, and each flagged object's tower or
		// cow component is added to the list.
		RockFlag[] array = UnityEngine.Object.FindObjectsOfType<RockFlag>();
		for (int i = 0; i < array.Length; i++)
		{
			TowerNode_Building component = array[i].GetComponent<TowerNode_Building>();
			m_RockList.Add(component);
		}
		CowFlag[] array2 = UnityEngine.Object.FindObjectsOfType<CowFlag>();
		for (int j = 0; j < array2.Length; j++)
		{
			CowAI component2 = array2[j].GetComponent<CowAI>();
			m_CowList.Add(component2);
		}
		List<PlayerModel> list = new List<PlayerModel>();
		int k;
		Team team;
		Player player;
		// With no models passed in, four local players are made, on controllers 1 to 4, with fixed
		// names, slots and commanders.
		if (a_Players == null)
		{
			List<PlayerModel> list2 = new List<PlayerModel>();
			List<Controller> list3 = new List<Controller>();
			list3.Add(MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetXboxController(1));
			list2.Add(new PlayerModel("0", "Player 1", string.Empty, true, false, 1, list3, CommanderInfoHelper.GenerateBaseCommander(CommanderCharacter.HUMAN_KNIGHT)));
			List<PlayerModel> list4 = list2;
			List<Controller> list5 = new List<Controller>();
			list5.Add(MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetXboxController(2));
			list4.Add(new PlayerModel("1", "Player 2", string.Empty, true, false, 2, list5, CommanderInfoHelper.GenerateBaseCommander(CommanderCharacter.HUMAN_PEON)));
			List<PlayerModel> list6 = list2;
			List<Controller> list7 = new List<Controller>();
			list7.Add(MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetXboxController(3));
			list6.Add(new PlayerModel("2", "Player 3", string.Empty, true, false, 3, list7, CommanderInfoHelper.GenerateBaseCommander(CommanderCharacter.LIZARD_KNIGHT)));
			List<PlayerModel> list8 = list2;
			List<Controller> list9 = new List<Controller>();
			list9.Add(MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetXboxController(4));
			list8.Add(new PlayerModel("3", "Player 4", string.Empty, true, false, 4, list9, CommanderInfoHelper.GenerateBaseCommander(CommanderCharacter.LIZARD_SHAMAN)));
			list = list2;
		}
		else
		{
			list = a_Players;
		}
		MonoBehaviourSingleton<GameStatisticsManager>.Instance.ClearPlayerStats();
		// Only the first m_NumOfPlayers models are used, so the list must hold at least that many.
		for (k = 0; k < m_NumOfPlayers; k++)
		{
			team = ((UnityEngine.Object.Instantiate(m_Team_Prefab, Vector3.zero, Quaternion.identity) as GameObject).GetComponent(typeof(Team)) as Team);
			team.name = "Team - " + (k + 1);
			player = ((UnityEngine.Object.Instantiate(m_Player_Prefab, Vector3.zero, Quaternion.identity) as GameObject).GetComponent(typeof(Player)) as Player);
			player.Initialize(list[k]);
			player.name = player.m_PlayerName;
			team.m_Players.Add(player);
			player.gameObject.transform.parent = team.gameObject.transform;
			team.gameObject.transform.parent = base.gameObject.transform;
			m_Teams.Add(team);
			m_ActivePlayers++;
		}
        StartCoroutine(InitializeGame(m_MissionName));
	}

	/// <summary>
	/// Runs once: it unsubscribes itself before quitting to the menu and showing the disconnect
	/// message.
	/// </summary>
	private void NetworkManager_GameServerDisconnectedEvent_DuringInitialise()
	{
		NetworkManager.GameServerDisconnectedEvent -= NetworkManager_GameServerDisconnectedEvent_DuringInitialise;
		PauseGamePanel_TEMP.DoQuitGame();
		NotificationWindow.m_Instance.SetupMessage("Disconnected", "You have lost connection with the server, Please try again in a moment...", NotificationWindow.MessageOptions.Single_Choice, false, "Dismiss", null, string.Empty, null, true);
	}

	/// <summary>
	/// Coroutine that finishes match setup once the scene and its managers are ready. The outer
	/// loop body runs once and ends with a break, and only restarts while a level is still loading.
	/// </summary>
	private System.Collections.IEnumerator InitializeGame(string a_MissionName)
	{
		SetHasFinishedInitialising(false);
        if (m_LoadingScreenID == -1)
        {
            m_LoadingScreenID = LoadingScreen.ShowStandardLoadingScreen(LoadingScreen.LoadingStage.LoadingGameSetup, null);
        }
		// Half a second, then every frame until the environment manager reports it is initialised,
		// then one more frame before setup starts.
		yield return new WaitForSeconds(0.5f);
		while (!MonoBehaviourSingleton<EnvironmentManager>.Instance.IsInitialised)
		{
			yield return null;
		}
		yield return null;
		m_CurrentState = GameManager.GameState.Initializing;
		while (m_CurrentState == GameManager.GameState.Initializing)
		{
			UnityEngine.Debug.LogWarning("InitRoutine Running");
			if (JALVIBEXApplication.isLoadingLevel)
			{
				yield return null;
				continue;
			}
			float fMaxWaitDuration = 30f;
			// Waits for the mission manager for up to 30 seconds of frame time.
			while (MonoBehaviourSingleton<MissionManager>.Instance == null && fMaxWaitDuration > 0f)
			{
				fMaxWaitDuration -= Time.deltaTime;
				yield return null;
			}
			// If it never appears the coroutine stops here, leaving the state at Initializing and
			// the loading screen open.
			if (MonoBehaviourSingleton<MissionManager>.Instance == null)
			{
				UnityEngine.Debug.LogError("Mission manager is null! Scene: [" + JALVIBEXApplication.loadedLevelName + "]");
				yield break;
			}
			m_WaitEvents = 0;
			m_Mission = MonoBehaviourSingleton<MissionManager>.Instance.getMission(a_MissionName);
			m_PlayerList.Clear();
			m_IDValues.Clear();
			// m_PlayerList and m_IDValues are cleared just before SortTeams rebuilds the list, so
			// player IDs start again at zero.
			SortTeams();
			string gameTypeString = string.Empty;
			string controlType = "CT=" + ((!UserSettings.IsTriggerControlType) ? "S" : "P") + ((!UserSettings.IsInvertedControlType) ? "N" : "I");
			int numRealPlayers = 0;
			int numAIPlayers = 0;
			// The commander code is "CC", the player count and "=", followed by each commander ID
			// in player order; two players with IDs 3 and 7 give "CC2=37".
			string commanderConfig = "CC" + m_PlayerList.Count + "=";
			for (int j = 0; j < m_PlayerList.Count; j++)
			{
				if (m_PlayerList[j].m_isAIController)
				{
					numAIPlayers++;
				}
				else
				{
					numRealPlayers++;
				}
				commanderConfig += (int)m_PlayerList[j].m_Commander.CommanderID;
			}
			// Campaign matches are reported as one real player and no AI, and skip the two
			// player-count events.
			if (m_GameRules.m_GameMode == GameConditions.GameModeType.Campaign || m_Mission.m_Type == Mission.MissionType.Campaign)
			{
				gameTypeString = "CMP";
				numRealPlayers = 1;
				numAIPlayers = 0;
			}
			else
			{
				switch (m_GameRules.m_GameMode)
				{
				case GameConditions.GameModeType.Local_Hotseat:
					gameTypeString = "LTB";
					break;
				case GameConditions.GameModeType.Local_Splitscreen:
					gameTypeString = "LRT";
					break;
				case GameConditions.GameModeType.Online_Skirmish:
					gameTypeString = ((!m_GameRules.m_TurnBased) ? "ORT" : "OTB");
					break;
				}
				string numRealPlayersStr = "NRP=" + numRealPlayers;
				string numAIPlayersStr = "NAP=" + numAIPlayers;
				GoogleAnalytics.analytics.logPlainEvent("EV3-" + numRealPlayersStr);
				GoogleAnalytics.analytics.logPlainEvent("EV5-" + numAIPlayersStr);
			}
			GoogleAnalytics.analytics.logPageView("SG-" + gameTypeString + "=" + m_SceneName + "," + commanderConfig + "," + controlType);
			GoogleAnalytics.analytics.logPlainEvent("EV1-" + controlType);
			GoogleAnalytics.analytics.logPlainEvent("EV2-" + gameTypeString);
			// Per-map play counts are kept in LocalPlayerPrefs under the scene name; the
			// first-play event is sent only when the stored count is 0, and the count is then
			// incremented by one.
			int _numPlays = 0;
			int _numPlays2;
			_numPlays = (_numPlays2 = LocalPlayerPrefs.GetInt(m_SceneName, 0));
			if (_numPlays2 == 0)
			{
				GoogleAnalytics.analytics.logPlainEvent("EV4-" + m_SceneName);
			}
			string m_SceneName2 = m_SceneName;
			int _numPlays3;
			_numPlays = (_numPlays3 = _numPlays + 1);
			LocalPlayerPrefs.SetInt(m_SceneName2, _numPlays3);
			// Each occupy waypoint is activated and every player gets an OccupyObjective for it,
			// so two waypoints and three players add six objectives.
			foreach (OccupyWaypoint wp in m_Mission.m_OccupyObjectiveWaypoints)
			{
				wp.gameObject.SetActive(true);
				foreach (Player player in m_PlayerList)
				{
					player.m_PlayerObjectives.Add(new OccupyObjective(wp));
				}
			}
			Resource[] resources = m_Mission.m_Resources;
			for (int i = 0; i < resources.Length; i++)
			{
				resources[i].gameObject.SetActive(true);
			}
			if (m_GameRules.m_GameMode != GameConditions.GameModeType.Local_Splitscreen || m_GameRules.m_GameMode == GameConditions.GameModeType.Online_Skirmish)
			{
				PlayerFrameManager.m_Instance.SetupFrames(m_PlayerList);
			}
			// Turn-based setup: timer and shot limit from the rules; local games also start
			// TurnCounter and open turn 1 for player 1.
			if (m_GameRules.m_TurnBased)
			{
				ScreenManager.m_Instance.SetupTimer(m_GameRules.m_TurnDuration, 0, 0);
				m_CurrentTurnTimeRemaining = m_GameRules.m_TurnDuration;
				if (TurnInformationManager.GetInstance() != null)
				{
					TurnInformationManager.GetInstance().ActivateTimer(m_GameRules.m_TurnBased, m_GameRules.m_TurnTimeLimits);
				}
				m_ShotsRemaining = m_GameRules.m_ShotLimit;
				if (!IsOnlineGame)
				{
					StartCoroutine(TurnCounter());
					PlayerFrameManager.m_Instance.ActivatePlayer(m_PlayerList[m_Turn - 1].m_PlayerName);
					SetTurn(1, 1);
				}
			}
			else
			{
				// Real-time games activate every player frame and run RealTimeTickCounter instead
				// of turns.
				PlayerFrameManager.m_Instance.ActivateAllPlayers();
				StartCoroutine(RealTimeTickCounter());
			}
			m_CurrentState = GameManager.GameState.Waiting;
			StartCoroutine(ObjectiveChecker());
			// Local and campaign modes start immediately. Online modes mark this client ready and
			// wait for the server, quitting if the game server has disconnected.
			if (m_GameRules.m_GameMode != GameConditions.GameModeType.Online_Skirmish)
			{
				AllPlayersReady();
			}
			else
			{
				NetworkManager.m_Instance.ToggleReady(NetworkManager.UserID);
				NotificationWindow.m_Instance.SetupMessage("Initializing", "Waiting for other players", NotificationWindow.MessageOptions.No_Input, false, string.Empty, null, string.Empty, null, true);
				NetworkManager.GameServerDisconnectedEvent += NetworkManager_GameServerDisconnectedEvent_DuringInitialise;
				// If the game server is already gone, the disconnect handler is run straight away
				// rather than waiting for the event.
				if (!MonoBehaviourSingletonPersistent<NetworkInstance>.Instance.ServerConnected(ServerRole.Game_Server))
				{
					UnityEngine.Debug.LogError("Server already disconnected!");
					NetworkManager_GameServerDisconnectedEvent_DuringInitialise();
				}
			}
			if (m_Mission.m_Type == Mission.MissionType.Campaign)
			{
				m_Mission.GetComponent<CampaignQuest>().InitialiseQuest();
				ScreenManager.m_Instance.m_Screens[0].m_Player = m_PlayerList[0];
			}
			if (m_GameRules.m_GameMode == GameConditions.GameModeType.Online_Skirmish)
			{
				SCCPresenceHelper.UpdatePresence(SCCPresenceHelper.SCCPresenceOption.PlayingOnline);
			}
			else if (m_GameRules.m_GameMode == GameConditions.GameModeType.Campaign || m_Mission.m_Type == Mission.MissionType.Campaign)
			{
				SCCPresenceHelper.UpdatePresence(SCCPresenceHelper.SCCPresenceOption.PlayingCampaign);
			}
			else
			{
				SCCPresenceHelper.UpdatePresence(SCCPresenceHelper.SCCPresenceOption.PlayingLocal);
			}
			StartTime = System.DateTime.UtcNow;
			break;
        }
        // In online skirmish the first local player found is attached to screen 0.
        switch (m_GameRules.m_GameMode)
        {
 
            case GameConditions.GameModeType.Local_Hotseat:
                break;
            case GameConditions.GameModeType.Online_Skirmish:
				for (int i = 0; i < m_PlayerList.Count; i++)
				{
					if (m_PlayerList[i].m_IsLocalPlayer)
					{
						ScreenManager.m_Instance.m_Screens[0].AttachPlayer(m_PlayerList[i], false);
						break;
					}
				}
                break;
            case GameConditions.GameModeType.Local_Splitscreen:
                break;
        }       
		// Online games report the round start to the session manager; other modes start statistics
		// tracking here.
		if (IsOnlineGame)
		{
			int _GameplayMode = 0;
			MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.MultiplayerRoundStarted(MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.PrimaryUser, _GameplayMode);
		}
		else
		{
			MonoBehaviourSingleton<GameStatisticsManager>.Instance.StartGameTracking();
		}
		// When restoring a save, the coroutine waits one frame, sets the ID counter, asks the save
		// manager to finish loading and waits until its loading flag clears.
		if (SaveLoadManager.m_LoadingGame)
		{
			yield return null;
			m_IDCounter = 10u;
			MonoBehaviourSingletonPersistent<SaveLoadManager>.Instance.LoadGameStateFinal();
			while (SaveLoadManager.m_LoadingGame)
			{
				yield return null;
			}
			// SortTeams skipped the objectives while the towers were still to be rebuilt.
			SetupObjectives();
		}
		// Campaign quests are activated only after both the characters and dialogues databases
		// report they have loaded.
		if (m_Mission.m_Type == Mission.MissionType.Campaign && MonoBehaviourSingleton<CampaignQuest>.Instance != null)
		{
			UnityEngine.Debug.LogWarning("Initialising quest");
			while (!MonoBehaviourSingleton<CharactersDatabase>.Instance.LoadedFromDB)
			{
				yield return null;
			}
			while (!MonoBehaviourSingleton<DialoguesDatabase>.Instance.LoadedFromDB)
			{
				yield return null;
			}
			MonoBehaviourSingleton<CampaignQuest>.Instance.ActivateQuest();
		}
		if (RTXHelper.m_Instance != null)
		{
			RTXHelper.m_Instance.CheckTowerSetup();
		}
		// The loading screen is closed and initialisation marked finished, which also destroys any
		// controllers queued while setting up.
		LoadingScreen.NotifyLoadingComplete(m_LoadingScreenID);
		m_LoadingScreenID = -1;
		LoadingScreen.ForciblyHideLoadingScreen();
		SetHasFinishedInitialising(true);
		yield return null;
		yield return null;
		// Two frames later an online game with at most one controller left shows a message whose
		// Quit button returns to the main menu.
		if (IsOnlineGame && m_PlayerControllers.Count <= 1)
		{
			UnityEngine.Debug.LogError("You are the only player left!");
			yield return new WaitForSeconds(1f);
			NotificationWindow.m_Instance.SetupMessage("Game Empty", "All players have left this game", NotificationWindow.MessageOptions.Single_Choice, false, "Quit", QuitGameNow, string.Empty, null, true);
		}
	}

	private void QuitGameNow()
	{
		EndScreenGUI_MatchStats.ExitToMainMenu();
	}

	/// <summary>
	/// Destroys the controller now once initialisation has finished or while the server is in a
	/// lobby state; otherwise it is queued until initialisation ends.
	/// </summary>
	public void AddPlayerControllerToBeDestroyed(PlayerController a_PlayerController)
	{
		if (m_HasFinishedInitialising || m_ServerState == GameStates.PRE_LOBBY || m_ServerState == GameStates.OPEN_LOBBY)
		{
			a_PlayerController.DestroySelf();
		}
		else
		{
			m_PlayerControllersToDestroyAfterInitialising.Add(a_PlayerController);
		}
	}

	/// <summary>
	/// Setting true destroys every queued controller that still exists and empties the queue;
	/// setting false only records the flag.
	/// </summary>
	private void SetHasFinishedInitialising(bool a_Value)
	{
		if (a_Value)
		{
			for (int i = 0; i < m_PlayerControllersToDestroyAfterInitialising.Count; i++)
			{
				if (m_PlayerControllersToDestroyAfterInitialising[i] != null)
				{
					m_PlayerControllersToDestroyAfterInitialising[i].DestroySelf();
				}
			}
			m_PlayerControllersToDestroyAfterInitialising.Clear();
		}
		m_HasFinishedInitialising = a_Value;
	}

	/// <summary>
	/// Expects entries separated by '+', each as "id,x,y,z". Every cow within one unit of the given
	/// position receives that ID, so two cows close together can both be synced to one entry.
	/// </summary>
	public void SyncCows(string a_CowSyncString)
	{
		string[] array = a_CowSyncString.Split("+"[0]);
		for (int i = 0; i < array.Length; i++)
		{
			string[] array2 = array[i].Split(","[0]);
			string id = array2[0];
			Vector3 pos = new Vector3(float.Parse(array2[1]), float.Parse(array2[2]), float.Parse(array2[3]));
			for (int j = 0; j < m_CowList.Count; j++)
			{
				if (Vector3.Distance(m_CowList[j].transform.position, pos) <= 1f)
				{
					UnityEngine.Debug.LogError("Syncing Cow with ID [" + id + "]");
					m_CowList[j].SyncCow(id);
				}
			}
		}
	}

	/// <summary>
	/// Flattens teams into m_PlayerList, gives each player a sequential ID, spawns keeps, registers
	/// towers, configures screens and pips, and finally sets up objectives.
	/// </summary>
	private void SortTeams()
	{
		for (int i = 0; i < m_Teams.Count; i++)
		{
			for (int j = 0; j < m_Teams[i].m_Players.Count; j++)
			{
				m_PlayerList.Add(m_Teams[i].m_Players[j]);
				// IDs run across teams in order: teams of two and one players give IDs 0, 1 and 2.
				m_PlayerList[m_PlayerList.Count - 1].m_PlayerID = m_PlayerList.Count - 1;

				// Team i's rules and spawnpoint j are read for player j, so each team rule needs
				// at least as many spawnpoints as that team has players. Keeps are skipped when
				// flagged not to spawn or when a save is being loaded.
				if (!m_Mission.m_TeamRules[i].m_Spawnpoints[j].m_DontSpawnKeep && !SaveLoadManager.m_LoadingGame)
				{
					m_Mission.m_TeamRules[i].Setup(m_PlayerList[m_PlayerList.Count - 1].m_Race);
					m_PlayerList[m_PlayerList.Count - 1].AddTower(m_Mission.m_TeamRules[i].m_Spawnpoints[j].SpawnTower(m_PlayerList[m_PlayerList.Count - 1].m_Race));
					m_PlayerList[m_PlayerList.Count - 1].m_Towers[0].SetColor(m_PlayerList[m_PlayerList.Count - 1].m_PlayerColor, true);
					// Hitpoints owners are 1-based, so the player with ID 0 owns keeps marked 1;
					// RegisterNewTower subtracts one to get back to the player index.
					m_PlayerList[m_PlayerList.Count - 1].m_Towers[0].gameObject.GetComponent<Hitpoints>().PlayerID = m_PlayerList.Count;
					m_PlayerList[m_PlayerList.Count - 1].m_Towers[0].TowerDestroyed += m_PlayerList[m_PlayerList.Count - 1].TowerDestroyed;
					// Online keeps are registered under the PlayerID of the controller whose slot
					// equals the player's ID, so all clients use the same key; local games take a
					// fresh tracked ID.
					if (IsOnlineGame)
					{
						for (int k = 0; k < m_PlayerControllers.Count; k++)
						{
							if (m_PlayerControllers[k].PlayerSlot == m_Teams[i].m_Players[j].m_PlayerID)
							{
								RegisterNewTower(m_Teams[i].m_Players[j].m_Towers[0], m_PlayerControllers[k].PlayerID);
								break;
							}
						}
					}
					else
					{
						RegisterNewTower(m_Teams[i].m_Players[j].m_Towers[0], GetTrackedID());
					}
				}
				MonoBehaviourSingleton<GameStatisticsManager>.Instance.AddPlayer(m_PlayerList[m_PlayerList.Count - 1]);
			}
		}
		// Campaign quests use the first player's first tower as the home building when one exists.
		if (MonoBehaviourSingleton<CampaignQuest>.Instance != null && !SaveLoadManager.m_LoadingGame && m_PlayerList.Count > 0 && m_PlayerList[0] != null && m_PlayerList[0].m_Towers != null && m_PlayerList[0].m_Towers.Count > 0)
		{
			MonoBehaviourSingleton<CampaignQuest>.Instance.m_PlayerHomeBuilding = m_PlayerList[0].m_Towers[0];
			if (ControllerManager.IsVRMotionController && JALVIBEXApplication.loadedLevelName == "SP_Knight_1_1")
			{
				MonoBehaviourSingleton<CampaignQuest>.Instance.m_PlayerHomeBuilding.gameObject.SetActive(false);
			}
		}
		// Splitscreen gives each local player a screen and frame; in real-time every local frame
		// is activated at once.
		if (m_GameRules.m_GameMode == GameConditions.GameModeType.Local_Splitscreen)
		{
			List<Player> list = new List<Player>();
			for (int l = 0; l < m_PlayerList.Count; l++)
			{
				if (m_PlayerList[l].m_IsLocalPlayer)
				{
					list.Add(m_PlayerList[l]);
				}
			}
			ScreenManager.m_Instance.ConfigureSplitScreen(list);
			PlayerFrameManager.m_Instance.SetupSplitScreenFrame(list);
			if (!m_GameRules.m_TurnBased)
			{
				for (int m = 0; m < list.Count; m++)
				{
					PlayerFrameManager.m_Instance.ActivatePlayer(list[m].m_PlayerName);
				}
			}
			if (!SaveLoadManager.m_LoadingGame && m_PlayerList[0].m_Towers.Count > 0)
			{
				ScreenManager.m_Instance.getCameraControl(0).TrackBackToTower(m_PlayerList[0].m_Towers[0].GetComponent<Collider>().transform, 2f);
			}
		}
		else
		{
			// Outside splitscreen the last local player found owns the single screen and gets
			// every joystick plus keyboard and mouse; all other players are shown as remote
			// players.
			Player player = null;
			List<Player> list2 = new List<Player>();
			for (int n = 0; n < m_PlayerList.Count; n++)
			{
				if (m_PlayerList[n].m_IsLocalPlayer)
				{
					player = m_PlayerList[n];
				}
				else
				{
					list2.Add(m_PlayerList[n]);
				}
			}
			if (player != null)
			{
				player.m_ControllerList.Clear();
				Controller[] allJoystickControllers = MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetAllJoystickControllers();
				for (int num = 0; num < allJoystickControllers.Length; num++)
				{
					player.m_ControllerList.Add(allJoystickControllers[num]);
				}
				player.m_ControllerList.Add(MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetKeyboardMouseController());
			}
			ScreenManager.m_Instance.ConfigureSingleScreen(player);
			// With no local player, the joysticks and keyboard are attached to screen 0 directly.
			if (player == null)
			{
				Controller[] allJoystickControllers2 = MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetAllJoystickControllers();
				for (int num2 = 0; num2 < allJoystickControllers2.Length; num2++)
				{
					ScreenManager.m_Instance.m_Screens[0].m_Controllers.Add(allJoystickControllers2[num2]);
				}
				ScreenManager.m_Instance.m_Screens[0].m_Controllers.Add(MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetKeyboardMouseController());
			}
			ScreenManager.m_Instance.m_GlobalScreenGUI.SetupOtherPlayers(list2);
		}
		// Pre-placed towers wait for placement in a new game; in a loaded game they are destroyed.
		for (int num3 = 0; num3 < m_TowersToAssign.Count; num3++)
		{
			if (!SaveLoadManager.m_LoadingGame)
			{
				if (m_TowersToAssign[num3] != null)
				{
					m_TowersToAssign[num3].WaitForPrePlacement();
				}
			}
			else
			{
				UnityEngine.Object.Destroy(m_TowersToAssign[num3].gameObject);
			}
		}
		// One pip per player on every screen, placed on the player's keep when one is found and
		// otherwise on the first tower. Pips are skipped when loading a save.
		for (int num4 = 0; num4 < m_PlayerList.Count; num4++)
		{
			Player player2 = m_PlayerList[num4];
			Color32 playerColor = TeamColorPicker.GetPlayerColor(player2.m_PlayerColor, player2.m_Race.m_PlayerRace);
			for (int num5 = 0; num5 < ScreenManager.m_Instance.m_Screens.Count; num5++)
			{
				PlayerUIManager playerUIManager = ScreenManager.m_Instance.m_Screens[num5];
				if (!SaveLoadManager.m_LoadingGame)
				{
					TowerNode_Building towerNode_Building = player2.m_Towers[0];
					for (int num6 = 0; num6 < player2.m_Towers.Count; num6++)
					{
						if (HelperFunctions.IsAKeep(player2.m_Towers[num6]))
						{
							towerNode_Building = player2.m_Towers[num6];
							break;
						}
					}
					playerUIManager.m_GUIScreen.m_PipManager.GenerateNewPip(towerNode_Building.transform, playerColor, PipType.TOWER, num5, ScreenManager.m_Instance.m_Screens.Count, towerNode_Building.m_RaceType);
				}
			}
		}
		SetupObjectives();
	}

	/// <summary>
	/// Drives local turn-based play: after a three-second locked start it counts down the turn time
	/// while Running, and switches turns when time runs out or the shots are used, once no wait
	/// events remain.
	/// </summary>
	private IEnumerator TurnCounter()
	{
		if (m_GameRules.m_GameMode == GameConditions.GameModeType.Online_Skirmish)
		{
			UnityEngine.Debug.LogError("Turn Counter Break");
			yield break;
		}
		m_InputLocked = true;
		yield return new WaitForSeconds(3f);
		TurnInformationManager.GetInstance().UpdateTime(Mathf.CeilToInt(m_CurrentTurnTimeRemaining));
		m_InputLocked = false;
		// Loops until the component is disabled or the game has ended.
		while (enabled && m_CurrentState != GameManager.GameState.Ended)
		{
			if (m_CurrentState == GameManager.GameState.Running)
			{
				if (m_GameRules.m_TurnTimeLimits)
				{
					m_CurrentTurnTimeRemaining -= Time.deltaTime;
					TurnInformationManager.GetInstance().UpdateTime(Mathf.CeilToInt(m_CurrentTurnTimeRemaining));
					// The slider shows the fraction of the turn left: 15 of 30 seconds gives 0.5.
					ScreenManager.m_Instance.m_Screens[0].m_GUIScreen.m_InfoPanel.m_TimerSlider.value = m_CurrentTurnTimeRemaining / m_GameRules.m_TurnDuration;
					ScreenManager.m_Instance.UpdateTimer(m_CurrentTurnTimeRemaining);
				}
				// Either the timeout (only when turn limits are on) or zero shots ends the turn,
				// and only when no wait events are open.
				if ((m_GameRules.m_TurnTimeLimits && m_CurrentTurnTimeRemaining <= 0f || m_ShotsRemaining == 0) && m_WaitEvents == 0)
				{
					m_InputLocked = true;
					if (m_CurrentState == GameManager.GameState.Running)
					{
						if (m_GameRules.m_GameMode == GameConditions.GameModeType.Local_Hotseat || m_GameRules.m_GameMode == GameConditions.GameModeType.Online_Skirmish)
						{
							ScreenManager.m_Instance.m_Screens[0].DettachPlayer();
							ScreenManager.m_Instance.m_Screens[0].m_InputLocked = true;
						}
						m_CurrentState = GameManager.GameState.Changing_Turns;
					}
				}
			}
			// NextTurn starts NextTurnEvent, which runs up to its first yield inside this call, so
			// the state has already left Changing_Turns when the delay below begins and the turn
			// is not advanced twice.
			if (m_CurrentState == GameManager.GameState.Changing_Turns && m_WaitEvents == 0)
			{
				NextTurn();
				if (m_GameRules.m_GameMode == GameConditions.GameModeType.Local_Hotseat)
				{
					yield return new WaitForSeconds(1.5f);
				}
				else
				{
					yield return new WaitForSeconds(3f);
				}
				// m_Turn has already moved on here, so this unlocks the new player's screen and
				// resets the turn timer for them.
				ScreenManager.m_Instance.m_Screens[m_PlayerList[m_Turn - 1].m_ScreenID].m_InputLocked = false;
				m_CurrentTurnTimeRemaining = m_GameRules.m_TurnDuration;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Each frame reduces every tower's stun by the frame time, until the component is disabled or
	/// the state is Ended or Inactive.
	/// </summary>
	public IEnumerator RealTimeTickCounter()
	{
		while (enabled && m_CurrentState != GameManager.GameState.Ended && m_CurrentState != GameManager.GameState.Inactive)
		{
			float deltaTime = Time.deltaTime;
			// A non-zero campaign cooldown modifier scales the reduction: 0.02 seconds with a
			// modifier of 2 reduces stun by 0.04.
			if (CampaignQuest.CampaignActive && MonoBehaviourSingleton<CampaignQuest>.Instance.m_GlobalCooldownMod != 0f)
			{
				deltaTime *= MonoBehaviourSingleton<CampaignQuest>.Instance.m_GlobalCooldownMod;
			}
			for (int i = 0; i < m_PlayerList.Count; i++)
			{
				if (m_PlayerList[i] != null)
				{
					for (int j = 0; j < m_PlayerList[i].m_Towers.Count; j++)
					{
						if (m_PlayerList[i].m_Towers[j] != null)
						{
							m_PlayerList[i].m_Towers[j].ReduceStun(deltaTime);
						}
					}
				}
			}
			yield return null;
		}
		yield return null;
	}

	/// <summary>
	/// Every two seconds checks for the end of an offline match. The loop condition ends this
	/// coroutine at once in online games.
	/// </summary>
	public IEnumerator ObjectiveChecker()
	{
		while (enabled && m_CurrentState != GameManager.GameState.Ended && !IsOnlineGame)
		{
			yield return new WaitForSeconds(2f);
            if (m_GameRules.VictoryCondition == GameConditions.VictoryConditionType.ScoreLimit)
            {
                bool _gameover = false;
                // Match time is measured from the statistics manager's start time.
                float _Duration = Time.time - MonoBehaviourSingleton<GameStatisticsManager>.Instance.GetStartTime();
                if (m_GameRules.m_TimeLimit > 0f && _Duration >= m_GameRules.m_TimeLimit)
                {
                    // Time limit reached: a first pass finds the highest scorer, with ties going
                    // to the lower index because the test is strict, then i is set to -1 so the
                    // loop restarts and a second pass marks every other player inactive.
                    KeyValuePair<int, int> m_TopPlayer = new KeyValuePair<int, int>(0, 0);
                    for (int i = 0; i < m_PlayerList.Count; i++)
                    {
                        if (!_gameover)
                        {
                            if (i == 0 || m_PlayerList[i].CurrentPoints > m_TopPlayer.Value)
                            {
                                m_TopPlayer = new KeyValuePair<int, int>(i, m_PlayerList[i].CurrentPoints);
                            }

                            if (i == m_PlayerList.Count - 1)
                            {
                                i = -1;
                                _gameover = true;
                            }
                        }
                        else if (i != m_TopPlayer.Key)
                        {
                            m_PlayerList[i].m_InActive = true;
                            m_ActivePlayers -= 1;
                        }
                    }
                }
                else
                {
                    // Score limit: the first player at or above the limit restarts the loop at -1,
                    // and the second pass marks every player below the limit inactive. With a
                    // limit of 100 and points 50, 120 and 80, players 0 and 2 are marked inactive.
                    for (int i = 0; i < m_PlayerList.Count; i++)
                    {
                        if (m_PlayerList[i].CurrentPoints >= m_GameRules.m_ScoreLimit)
                        {
                            if (!_gameover)
                            {
                                _gameover = true;
                                i = -1;
                            }
                        }
                        else if (_gameover)
                        {
                            m_PlayerList[i].m_InActive = true;
                            m_ActivePlayers -= 1;
                        }
                    }
                }
            }

            // With one or fewer active players, a non-campaign game ends with the first active
            // player as winner; campaigns instead end on the quest's complete or failed flag.
            if (m_ActivePlayers <= 1)
            {
                if (m_Mission.m_Type != Mission.MissionType.Campaign)
                {
                    for (int i = 0; i < m_PlayerList.Count; i++)
                    {
                        if (!m_PlayerList[i].m_InActive)
                        {
                            GameOver(m_PlayerList[i]);
                            break;
                        }
                    }
                }
                else if (MonoBehaviourSingleton<CampaignQuest>.Instance != null && m_PlayerList != null && m_PlayerList.Count > 0)
                {
                    if (MonoBehaviourSingleton<CampaignQuest>.Instance.CampaignComplete)
                    {
                        CampaignComplete(m_PlayerList[0]);
                    }
                    else if (MonoBehaviourSingleton<CampaignQuest>.Instance.CampaignFailed)
                    {
                        CampaignFailed(m_PlayerList[0]);
                    }
                }
            }
            else
			{
				// Otherwise the first player whose objectives are all met wins.
				foreach (Player _player in m_PlayerList)
				{
					if (_player.CheckObjectives())
					{
						GameOver(_player);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Spawns a tower of the given type at the position, rotated a_Rotation degrees about the
	/// vertical axis, owned by the 1-based slot of the controller with a_OwnerID, and registers it
	/// under a_TowerID. a_OwnerID must match a controller because its result is used directly.
	/// </summary>
	public void ForceCreateTower(TowerType a_TowerDef, string a_OwnerID, string a_TowerID, Vector3 a_Position, float a_Rotation, bool a_CreateWalls, string a_ParentTower)
	{
		TowerNode_Building towerPrefab = MonoBehaviourSingleton<TowerDefManager>.Instance.GetTowerPrefab(a_TowerDef);
		if (towerPrefab != null)
		{
			TowerNode_Building component = (UnityEngine.Object.Instantiate(towerPrefab.gameObject, a_Position, Quaternion.Euler(new Vector3(0f, a_Rotation, 0f))) as GameObject).GetComponent<TowerNode_Building>();
			component.m_PlayerToAssignTo = GetPlayerControllerByID(a_OwnerID).PlayerSlot + 1;
			component.m_SelfPreplace = true;
			RegisterNewTower(component, a_TowerID);
		}
	}

	/// <summary>
	/// In last-man-standing missions, each player gets a DestroyObjective for every other player's
	/// first tower, so three players get six objectives in all.
	/// </summary>
	public void SetupObjectives()
	{
		if (m_Mission.m_LastManStanding && !SaveLoadManager.m_LoadingGame)
		{
			for (int i = 0; i < m_PlayerList.Count; i++)
			{
				for (int j = 0; j < m_PlayerList.Count; j++)
				{
					if (j != i)
					{
						m_PlayerList[i].m_PlayerObjectives.Add(new DestroyObjective(m_PlayerList[j].m_Towers[0]));
					}
				}
			}
		}
	}

	/// <summary>
	/// Reports the turn that is ending, then hands the switch to NextTurnEvent.
	/// </summary>
	public void NextTurn()
	{
		OnTurnFinishedEvent(m_Round, m_Turn, CurrentPlayer());
		StartCoroutine(NextTurnEvent());
	}

	/// <summary>
	/// Moves units, checks for victory, ticks buffs, advances the turn and round, then opens the
	/// next turn and runs per-turn tower effects.
	/// </summary>
	private IEnumerator NextTurnEvent()
	{
		// The movement phase runs only when the current player owns units or neutral units exist;
		// it lasts three seconds in Unit_Movement.
		if (m_PlayerList[m_Turn - 1].m_UnitList.Keys.Count > 0 || m_NeutralUnits.Count > 0)
		{
			if (I18nManager.StaticLanguage.m_Locale == "ja")
			{
				TurnInformationManager.GetInstance().UpdateRoundInfo("部隊移動のフェーズ");
			}
			else
			{
				TurnInformationManager.GetInstance().UpdateRoundInfo("Units Movement Phase...");
			}
			m_CurrentState = GameManager.GameState.Unit_Movement;
            // A flyer gets move points when its PlayerID equals the 1-based m_Turn, or when
            // NetworkManager's flag is off, in which case every flyer gets them.
            for (int i = 0; i < m_FlyingList.Count; i++)
            {
                bool _DoAddFlyingUnitMovementPoints = false;
                if (m_FlyingList[i].PlayerID == m_Turn)
                {
                    UnityEngine.Debug.LogError("Flyer [" + i + "] is owned by [" + m_FlyingList[i].PlayerID + "] and it is now turn [" + m_Turn + "].");
                    _DoAddFlyingUnitMovementPoints = true;
                }

                if (!NetworkManager.m_TurnBasedFlyingUnitFix)
                {
                    _DoAddFlyingUnitMovementPoints = true;
                }

                if (_DoAddFlyingUnitMovementPoints)
                {
                    m_FlyingList[i].AddMovePoints();
                }
            }

            for (int j = 0; j < m_NeutralUnits.Count; j++)
			{
				m_NeutralUnits[j].AddMovePoints(3);
			}
			m_PlayerList[m_Turn - 1].MoveUnits(3);
			yield return new WaitForSeconds(3f);
		}
		ScreenManager.m_Instance.getGUIManager(m_PlayerList[m_Turn - 1].m_ScreenID).DeactivateBuildMenu();
        foreach (Player _player in m_PlayerList)
        {
            if (_player.CheckObjectives())
            {
                GameOver(_player);
                break;
            }
        }
		// Stops here if an objective check above ended the game.
		if (m_CurrentState == GameManager.GameState.Ended)
		{
			yield break;
		}
		// Buffs tick for the player whose turn is ending, before m_Turn moves on.
		m_PlayerList[m_Turn - 1].TickBuffs();
		m_Turn++;
		// Turns wrap after the last player: with three players, turn 3 becomes 4, which triggers
		// NextRound and resets to turn 1.
		if (m_Turn == m_PlayerList.Count + 1)
		{
			NextRound();
			m_Turn = 1;
		}
		// NextRound can end the game through its own objective check.
		if (m_CurrentState == GameManager.GameState.Ended)
		{
			yield break;
		}
		m_ShotsRemaining = m_GameRules.m_ShotLimit;
		// SetTurn can skip an inactive player by calling NextTurn again, and that happens before
		// the state below is set to Running.
		SetTurn(m_Round, m_Turn);
		m_CurrentState = GameManager.GameState.Running;
		m_InputLocked = false;
		ScreenManager.m_Instance.m_Screens[0].m_GUIScreen.m_InfoPanel.RecheckResources(CurrentPlayer());
		if (m_GameRules.m_TurnBased)
		{
			PlayerFrameManager.m_Instance.ActivatePlayer(m_PlayerList[m_Turn - 1].m_PlayerName);
		}
		// Every registered tower checks stun and saboteurs once per turn, and towers with a
		// Spawner spawn for the turn.
		lock (m_TowerList)
		{
			foreach (TowerNode_Building tb in m_TowerList)
			{
				if (tb != null)
				{
					tb.CheckStunAndSaboteurs();
					if (tb.gameObject.GetComponent<Spawner>() != null)
					{
						tb.gameObject.GetComponent<Spawner>().SpawnTurn();
					}
				}
			}
		}
	}

	/// <summary>
	/// Raises OnRoundEnded, increments the round, heals every tower receiving a bolstering glyph by
	/// calling ApplyHeal with 0.25, advances each occupy waypoint, and checks objectives.
	/// </summary>
	private void NextRound()
	{
		if (GameManager.OnRoundEnded != null)
		{
			GameManager.OnRoundEnded();
		}
		m_Round++;
		foreach (TowerNode_Building item in m_TowerList)
		{
			if (item != null && item.m_isReceivingBolsteringGlyph)
			{
				Hitpoints component = item.gameObject.GetComponent<Hitpoints>();
				if (component != null)
				{
					component.ApplyHeal(0.25f);
				}
			}
		}
		foreach (OccupyWaypoint m_OccupyObjectiveWaypoint in m_Mission.m_OccupyObjectiveWaypoints)
		{
			m_OccupyObjectiveWaypoint.UpdateIncrement();
		}
		foreach (Player item2 in m_PlayerList)
		{
			if (item2.CheckObjectives())
			{
				GameOver(item2);
				break;
			}
		}
	}

	/// <summary>
	/// Opens turn a_Turn (1-based) of round a_Round for m_PlayerList[a_Turn - 1]: frames, round
	/// text, screens, camera focus and input locks, ending with the turn-started event.
	/// </summary>
	public void SetTurn(int a_Round, int a_Turn)
	{
		m_CurrentPlayer = a_Turn - 1;
		// Each turn starts with the configured shot limit.
		m_ShotsRemaining = m_GameRules.m_ShotLimit;
		Player player = m_PlayerList[a_Turn - 1];
		// In hotseat the player is attached to screen 0 before the inactive check, so a skipped
		// player is briefly attached.
		if (m_GameRules.m_GameMode == GameConditions.GameModeType.Local_Hotseat)
		{
			ScreenManager.m_Instance.m_Screens[0].AttachPlayer(player);
		}
		// Inactive players are skipped by moving straight to the next turn, and no turn-started
		// event is raised for them.
		if (player.m_InActive)
		{
			NextTurn();
            return;
		}
		if (m_GameRules.m_TurnBased)
		{
			PlayerFrameManager.m_Instance.ActivatePlayer(player.m_PlayerName);
		}
		if (TurnInformationManager.GetInstance() != null)
		{
            if (I18nManager.StaticLanguage.m_Locale == "ja")
            {
                TurnInformationManager.GetInstance().UpdateRoundInfo("第 " + m_Round + " ラウンド - \n" + player.m_PlayerName + "のターン");
            }
            else
            {
                TurnInformationManager.GetInstance().UpdateRoundInfo("Round " + m_Round + " - \n" + player.m_PlayerName + "'s Turn ");
            }
		}
		ScreenManager.m_Instance.StartNewTurn(a_Round, player, m_CurrentPlayer);
		// Human players get their camera moved to a tower: the last one shot from when set,
		// otherwise the last one built, and "-1" when nothing was built yet.
		if (!player.m_isAIController)
		{
			string text = "-1";
            if (player.m_LastBuilt != "-1")
            {
                text = player.m_LastBuilt;
                if (player.m_LastShotFrom != "-1")
                {
                    text = player.m_LastShotFrom;
                }
                // If that ID is not registered for the player or its entry is null, the first key
                // of the player's tower dictionary is used instead.
                if (!m_TowerReferences.ContainsKey(m_CurrentPlayer) || !m_TowerReferences[m_CurrentPlayer].ContainsKey(text) || m_TowerReferences[m_CurrentPlayer][text] == null)
                {
                    List<string> list = new List<string>(m_TowerReferences[m_CurrentPlayer].Keys);
                    text = list[0];
                }
            }
			if (m_GameRules.m_GameMode == GameConditions.GameModeType.Local_Hotseat)
			{
				SelectTower(text, m_PlayerList[m_Turn - 1], false, 4f);
			}
			else if (m_GameRules.m_GameMode == GameConditions.GameModeType.Online_Skirmish && player.m_IsLocalPlayer)
			{
				SelectTower(text, player, false, 4f);
			}
		}
		// In turn-based splitscreen every screen not showing the current player has its input
		// locked.
		if (m_GameRules.m_GameMode == GameConditions.GameModeType.Local_Splitscreen && m_GameRules.m_TurnBased)
		{
			for (int i = 0; i < ScreenManager.m_Instance.m_Screens.Count; i++)
			{
				if (ScreenManager.m_Instance.m_Screens[i].m_Player != player)
				{
					ScreenManager.m_Instance.m_Screens[i].m_InputLocked = true;
				}
			}
		}
		OnTurnStartedEvent(a_Round, a_Turn, player);
	}

	/// <summary>
	/// Records a tower or unit under its owner and ID. Objects without Hitpoints are ignored
	/// entirely.
	/// </summary>
	public void RegisterNewTower(TowerNode_Building a_TowerToAdd, string a_RegisteredID)
	{
		if (a_TowerToAdd.GetComponent<Hitpoints>() != null)
		{
			// Owner index is Hitpoints.PlayerID - 1; an owner of 0 gives -1, which is outside the
			// player list, so no player's tower count changes but the object is still registered
			// under key -1.
			int num = a_TowerToAdd.GetComponent<Hitpoints>().PlayerID - 1;
			if (num >= 0 && num < m_PlayerList.Count)
			{
				Player player = m_PlayerList[num];
				player.m_TowerCount++;
				// SortTeams has already added the keep it registers; it is listed once.
				if (!player.m_Towers.Contains(a_TowerToAdd))
				{
					player.AddTower(a_TowerToAdd);
				}
			}
			a_TowerToAdd.m_TowerID = a_RegisteredID;
			if (!m_TowerReferences.ContainsKey(num))
			{
				m_TowerReferences.Add(num, new Dictionary<string, TowerNode_Building>());
			}
			// Dictionary.Add throws on a repeated key, so each ID must be unique within its owner.
			m_TowerReferences[num].Add(a_RegisteredID, a_TowerToAdd);
			// Objects carrying UnitAI go to the unit list instead of the tower list.
			UnitAI component = a_TowerToAdd.gameObject.GetComponent<UnitAI>();
			if (component == null)
			{
				m_TowerList.Add(a_TowerToAdd);
			}
			else
			{
				m_UnitList.Add(component);
			}
		}
	}

	/// <summary>
	/// Adds a unit to the unit list and, when its tower has an ID and at least one owner is already
	/// registered, to the reference table as well.
	/// </summary>
	public void RegisterNewUnit(UnitAI a_Unit)
	{
		if (a_Unit != null)
		{
			m_UnitList.Add(a_Unit);
			if (!string.IsNullOrEmpty(a_Unit.TowerNode_Building.m_TowerID))
			{
				int key = a_Unit.TowerNode_Building.m_HitPoints.PlayerID - 1;
				if (m_TowerReferences.Count > 0)
				{
					if (!m_TowerReferences.ContainsKey(key))
					{
						m_TowerReferences.Add(key, new Dictionary<string, TowerNode_Building>());
					}
					// A mad cow only replaces an entry that already exists under its ID; every
					// other unit is added, which throws if the ID is already present.
					if (a_Unit is CowAI && (a_Unit as CowAI).IsMad)
					{
						if (m_TowerReferences[key].ContainsKey(a_Unit.TowerNode_Building.m_TowerID))
						{
							m_TowerReferences[key][a_Unit.TowerNode_Building.m_TowerID] = a_Unit.TowerNode_Building;
						}
					}
					else
					{
						m_TowerReferences[key].Add(a_Unit.TowerNode_Building.m_TowerID, a_Unit.TowerNode_Building);
					}
				}
			}
		}
	}

	/// <summary>
	/// Fires at a point when the caller holds the turn and has shots left, or in real-time or
	/// online play. It does not spend a shot.
	/// </summary>
	public void FireProjectileAtTarget(Player a_Player, string a_TowerID, int a_Projectile, Vector3 a_Target, int _CollisionPoint, string a_ShotID)
	{
		if ((m_ShotsRemaining > 0 && a_Player == m_PlayerList[m_Turn - 1]) || !m_GameRules.m_TurnBased || m_GameRules.m_GameMode == GameConditions.GameModeType.Online_Skirmish)
		{
			m_PlayerList[m_Turn - 1].m_LastTargetted = a_TowerID;
			m_TowerReferences[a_Player.m_PlayerID][a_TowerID].gameObject.GetComponent<TowerNode_Flinger>().FireProjectileAtTarget(a_Projectile, a_Target, a_ShotID);
		}
	}

	/// <summary>
	/// Fires with a direction and force. Outside online skirmish this needs the caller's turn and a
	/// remaining shot; real-time play has no exception here.
	/// </summary>
	public void FireProjectile(Player a_Player, string a_TowerID, int a_Projectile, float a_Direction, float a_Force, int _CollisionPoint, string a_ShotID, float a_TimeSinceShot = 0f, int a_RandSeed = 0)
	{
		if ((m_ShotsRemaining > 0 && a_Player == m_PlayerList[m_Turn - 1]) || m_GameRules.m_GameMode == GameConditions.GameModeType.Online_Skirmish)
		{
			m_PlayerList[m_Turn - 1].m_LastTargetted = a_TowerID;
			bool a_bIsNetworked = false;
			if (m_GameRules.m_TurnBased || a_Player.m_IsLocalPlayer)
			{
				a_bIsNetworked = true;
			}
			// In turn-based play a successful shot opens a wait event, and costs one shot unless
			// the tower is a human or lizardmen cannon.
			if (m_TowerReferences[a_Player.m_PlayerID][a_TowerID].gameObject.GetComponent<TowerNode_Flinger>().FireProjectile(a_Projectile, a_Direction, a_Force, a_bIsNetworked, !m_GameRules.m_TurnBased, a_ShotID, _CollisionPoint, a_TimeSinceShot, a_RandSeed) && m_GameRules.m_TurnBased)
			{
				if (m_TowerReferences[a_Player.m_PlayerID][a_TowerID].m_eTechType != TowerType.eHuman_Building_Cannon && m_TowerReferences[a_Player.m_PlayerID][a_TowerID].m_eTechType != TowerType.eLizardmen_Building_Cannon)
				{
					m_ShotsRemaining--;
				}
				StartNewWaitEvent();
			}
		}
	}

	/// <summary>
	/// Fires from a recorded action; used by the shot-log replay. Turn-based play with no shots
	/// left ignores it.
	/// </summary>
	public void FireProjectile(SCCAction_FireProjectile m_FireProjectileAction)
	{
		if (m_ShotsRemaining <= 0 && m_GameRules.m_TurnBased)
		{
			return;
		}
		m_PlayerList[m_FireProjectileAction.m_PlayerID].m_LastTargetted = m_FireProjectileAction.m_TowerID;
		// Online shots are sent to the server and only aiming and selection are cleared locally;
		// nothing is fired here.
		if (m_GameRules.m_GameMode == GameConditions.GameModeType.Online_Skirmish)
		{
			NetworkManager.FireShot(m_PlayerList[m_FireProjectileAction.m_PlayerID].m_UserCode, m_FireProjectileAction.m_TowerID, m_FireProjectileAction.m_ProjectileID, m_FireProjectileAction.m_Angle, m_FireProjectileAction.m_Force);
			ScreenManager.m_Instance.getCameraControl(m_PlayerList[m_FireProjectileAction.m_PlayerID].m_ScreenID).m_isAiming = false;
			ScreenManager.m_Instance.m_Screens[m_PlayerList[m_FireProjectileAction.m_PlayerID].m_ScreenID].DeselectTower();
			return;
		}
		bool a_bIsNetworked = false;
		if (m_GameRules.m_TurnBased || m_PlayerList[m_FireProjectileAction.m_PlayerID].m_IsLocalPlayer)
		{
			a_bIsNetworked = true;
		}
		// A random seed from 1 to 9000 is passed, since Random.Range with integers excludes the
		// upper bound.
		if (m_TowerReferences[m_FireProjectileAction.m_PlayerID][m_FireProjectileAction.m_TowerID].GetComponent<TowerNode_Flinger>().FireProjectile(m_FireProjectileAction.m_ProjectileID, m_FireProjectileAction.m_Angle, m_FireProjectileAction.m_Force, a_bIsNetworked, !m_GameRules.m_TurnBased, m_FireProjectileAction.m_ShotID, -1, 0f, UnityEngine.Random.Range(1, 9001)))
		{
			if (m_GameRules.m_TurnBased)
			{
				m_ShotsRemaining--;
				if (m_ShotsRemaining == 0)
				{
					m_InputLocked = true;
				}
				StartNewWaitEvent();
			}
			// Only shots that actually fired are added to the replay log.
			m_FireLog.m_ProjectileShots.Add(m_FireProjectileAction);
		}
	}

	/// <summary>
	/// Deselects the current tower and moves the camera to the given tower, optionally making it
	/// the selected node.
	/// </summary>
	public void SelectTower(string a_TowerID, Player a_Player, bool a_Activate = false, float a_TrackTime = 2f)
	{
		ScreenManager.m_Instance.m_Screens[a_Player.m_ScreenID].DeselectTower();
		CameraControl.m_DelayedDestructionsInProgress = 0;
		if (a_Player.m_IsLocalPlayer)
		{
			a_Player.m_LastTargetted = a_TowerID;
			// A local player's target is recorded even when the selection is then refused because
			// input is locked offline outside a turn change.
			if (!IsOnlineGame && m_InputLocked && m_CurrentState != GameManager.GameState.Changing_Turns)
			{
				return;
			}
		}
		// Unknown owners, unknown IDs and null entries are ignored. During a campaign the camera
		// is not moved.
		if (m_TowerReferences.ContainsKey(a_Player.m_PlayerID) && m_TowerReferences[a_Player.m_PlayerID].ContainsKey(a_TowerID) && m_TowerReferences[a_Player.m_PlayerID][a_TowerID] != null)
        {
			if (!CampaignQuest.CampaignActive)
			{
				ScreenManager.m_Instance.getCameraControl(a_Player.m_ScreenID).TrackBackToTower(m_TowerReferences[a_Player.m_PlayerID][a_TowerID].transform, a_TrackTime);
			}
			else if (!DialogueManager.InDialogue)
			{
				UnityEngine.Debug.LogError("Movement unlocking (disabled)");
			}
			if (a_Activate)
			{
				ScreenManager.m_Instance.getCameraControl(a_Player.m_ScreenID).m_CurrentlySelectedNode = m_TowerReferences[a_Player.m_PlayerID][a_TowerID].GetComponent<TowerNode_Building>().m_ThisTowerNode;
			}
		}
	}

	public void SelectTower(TowerNode_Flinger a_TowerInstance, int a_CameraID)
	{
		ScreenManager.m_Instance.getCameraControl(a_CameraID).TrackBackToTower(a_TowerInstance.transform, 2f);
	}

	/// <summary>
	/// m_Turn is 1-based, so turn 1 returns the first player.
	/// </summary>
	public Player CurrentPlayer()
	{
		return m_PlayerList[m_Turn - 1];
	}

	/// <summary>
	/// Campaign completion and failure both only set Ended, which stops the turn, tick and
	/// objective loops.
	/// </summary>
	public void CampaignComplete(Player a_Player)
	{
		m_CurrentState = GameManager.GameState.Ended;
	}

	public void CampaignFailed(Player a_Player)
	{
		m_CurrentState = GameManager.GameState.Ended;
	}

	/// <summary>
	/// Puts the winner at the front of the defeated list, so the end screen receives the winner
	/// first and then the defeated players in the order they were added.
	/// </summary>
	public void GameOver(Player a_Player)
	{
		m_DefeatedPlayers.Insert(0, a_Player);
		MonoBehaviourSingleton<GameStatisticsManager>.Instance.SetRemainingPlayersTime();
		MonoBehaviourSingleton<EndScreenGUI_MatchStats>.Instance.DoEndGameSequence(m_DefeatedPlayers);
		m_CurrentState = GameManager.GameState.Ended;
		if (CampaignQuest.CampaignActive)
		{
			MonoBehaviourSingleton<CampaignQuest>.Instance.CloseQuest();
		}
        MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.MultiplayerRoundEnded(MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.PrimaryUser);
    }
	/// <summary>
	/// True when any non-null tracked projectile is still in its throw.
	/// </summary>
	public bool AreAnyProjectilesFlying()
	{
		for (int i = 0; i < m_Projectiles.Count; i++)
		{
			if (m_Projectiles[i] != null && m_Projectiles[i].m_ThrowActive)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Each start must be matched by an EndWaitEvent call.
	/// </summary>
	public void StartNewWaitEvent()
	{
		m_WaitEvents++;
	}

	public void EndWaitEvent(float a_OffsetTimer = 0f)
	{
		StartCoroutine(EndWaitEventWithTimer(a_OffsetTimer));
	}

	/// <summary>
	/// Decrements after the delay and clamps at zero: two starts and three ends leave the count at
	/// 0, not -1.
	/// </summary>
	private IEnumerator EndWaitEventWithTimer(float a_OffsetTimer)
	{
		yield return new WaitForSeconds(a_OffsetTimer);
		m_WaitEvents--;
		if (m_WaitEvents < 0)
		{
			m_WaitEvents = 0;
		}
	}

	/// <summary>
	/// Adds the action to the log and shows its text in the message box when one exists.
	/// </summary>
	public void AddActionToLog(SCCAction a_ActionEvent)
	{
		m_ActionLog.Add(a_ActionEvent);
		if (MessageBox.m_Instance != null)
		{
			MessageBox.m_Instance.AddMessage(a_ActionEvent.ToString());
		}
	}

	/// <summary>
	/// Only a disconnect during IN_GAME returns to the main menu, clears the network game, leaves
	/// any current session and ends voice chat.
	/// </summary>
	private void OnGameServerDisconnected()
	{
		if (m_ServerState == GameStates.IN_GAME)
		{
			LoadingScreen.ShowGenericLoadingScreen();
			JALVIBEXApplication.LoadLevelThroughBlank("scMainMenu", null);
			NetworkManager.m_Instance.ShowDisconnectedNotificationAndClearGame();
			if (MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.CurrentMultiplayerSession != null)
			{
				MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.LeaveSession(MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.PrimaryUser, MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.CurrentMultiplayerSession, null);
			}
			MonoBehaviourSingletonPersistent<VoiceChatManager>.Instance.EndVoiceChat();
		}
	}

	/// <summary>
	/// Resets match state back to Inactive and PRE_LOBBY, including pending network actions, round
	/// and turn. Stopping all coroutines ends the turn, tick and objective loops before the
	/// controllers are destroyed.
	/// </summary>
	public void ClearGame()
	{
		TranslationGameplay.m_PendingDamage.Clear();
		TranslationGameplay.m_PendingFireAtTarget.Clear();
		TranslationGameplay.m_PendingFireShot.Clear();
		TranslationGameplay.m_ShotActionList.Clear();
		m_ServerState = GameStates.PRE_LOBBY;
		m_CurrentState = GameManager.GameState.Inactive;
		m_Round = 1;
		m_Turn = 1;
		m_Projectiles.Clear();
		m_TowerReferences.Clear();
		m_DefeatedPlayers.Clear();
		m_PlayerList.Clear();
		m_LocalPlayers.Clear();
		m_AIWaypoints.Clear();
		m_ActivePlayers = 0;
		StopAllCoroutines();
		if (CampaignQuest.CampaignActive)
		{
			MonoBehaviourSingleton<CampaignQuest>.Instance.CloseQuest();
		}
		foreach (PlayerController m_PlayerController in m_PlayerControllers)
		{
			m_PlayerController.DestroySelf();
		}
		if (m_GameRules.m_GameMode == GameConditions.GameModeType.Online_Skirmish)
		{
			NetworkManager.m_Instance.LeaveRoom();
		}
	}

	/// <summary>
	/// Queues a tower for SortTeams.
	/// </summary>
	public void RegisterPrePlacedTower(TowerNode_Building a_Tower)
	{
		m_TowersToAssign.Add(a_Tower);
	}

	private void OnApplicationQuit()
	{
	}

    /// <summary>
    /// Pausing sets timeScale to zero, which freezes Time.deltaTime and every WaitForSeconds in the
    /// coroutines of this class until UnpauseGame.
    /// </summary>
    public static void PauseGame()
    {
        m_GamePaused = true;
        Time.timeScale = 0f;
    }

	public static void UnpauseGame()
	{
		m_GamePaused = false;
		Time.timeScale = 1f;
	}

	public static bool IsGamePaused()
	{
		return m_GamePaused;
	}

	/// <summary>
	/// Writes the ID counter, game mode, mission name and turn-based flag in this order; whatever
	/// reads them back must use the same order.
	/// </summary>
	public void SaveGameState(UnitySerializer a_US)
	{
		a_US.Serialize((int)m_IDCounter);
		a_US.Serialize((int)m_GameRules.m_GameMode);
		a_US.Serialize(m_MissionName);
		a_US.Serialize(m_GameRules.m_TurnBased);
	}

	/// <summary>
	/// Writes the player count, then for each player the user code, name, AI flag, colour and race;
	/// controller input indices are written only in splitscreen.
	/// </summary>
	public void SavePlayerState(UnitySerializer a_US)
	{
		a_US.Serialize(m_PlayerList.Count);
		for (int i = 0; i < m_PlayerList.Count; i++)
		{
			a_US.Serialize(m_PlayerList[i].m_UserCode);
			a_US.Serialize(m_PlayerList[i].m_PlayerName);
			a_US.Serialize(m_PlayerList[i].m_isAIController);
			a_US.Serialize(m_PlayerList[i].m_PlayerColor);
			a_US.Serialize((int)m_PlayerList[i].m_Race.m_PlayerRace);
			if (m_GameRules.m_GameMode == GameConditions.GameModeType.Local_Splitscreen)
			{
				a_US.Serialize(m_PlayerList[i].m_ControllerList.Count);
				for (int j = 0; j < m_PlayerList[i].m_ControllerList.Count; j++)
				{
					a_US.Serialize(m_PlayerList[i].m_ControllerList[j].InputOwnerIndex);
				}
			}
		}
	}

	/// <summary>
	/// Writes the screen count, then each screen's camera in screen order.
	/// </summary>
	public void SaveCameraSettings(UnitySerializer a_US)
	{
		a_US.Serialize(ScreenManager.m_Instance.m_Screens.Count);
		for (int i = 0; i < ScreenManager.m_Instance.m_Screens.Count; i++)
		{
			ScreenManager.m_Instance.m_Screens[i].m_LocalCamera.SerializeCamera(a_US);
		}
	}

	/// <summary>
	/// Restores the ID counter and drops recycled IDs, so the next fresh ID comes from a_IDIndex +
	/// 1.
	/// </summary>
	public void LoadGameState(int a_IDIndex)
	{
		m_IDCounter = (uint)a_IDIndex;
		m_IDValues.Clear();
	}
}
