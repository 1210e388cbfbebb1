/*
 * Drives the custom-match setup screen. Each option is an index into a fixed table or a flag,
 * stepped by click handlers that wrap at both ends and refresh a label. OnClick_Start splits by
 * connectivity. A local game writes the chosen limits, victory condition and turn settings into
 * GameManager's rules, hides this menu and opens the local player selection. An online game first
 * needs a live routing-server connection and a permission check; its callback copies the settings
 * into NetworkManager, starts matchmaking and runs a 30-second timeout that ends early when a
 * join-room message arrives.
 */
using System;
using System.Collections;


using UnityEngine;

public class CustomMatchUIManager : MonoBehaviourSingleton<CustomMatchUIManager>
{

	#region Variables

	#region Serialized Fields
	[SerializeField]
	private UILabel m_ConectivityType;

	[SerializeField]
	private UILabel m_LabelGameType;

	[SerializeField]
	private UILabel m_LabelMaxScore;

	[SerializeField]
	private UILabel m_LabelMaxTime;

	[SerializeField]
	private UILabel m_LabelTurnType;

	[SerializeField]
	private UILabel m_LabelTurnLength;

	[SerializeField]
	private UILabel m_LabelAIEnabled;

	[SerializeField]
	private UILabel m_LabelMapName;

	[SerializeField]
	private UILabel m_LabelMapSize;

	[SerializeField]
	private UILabel m_LabelGameMode;

	[SerializeField]
	private UILabel m_LabelTimeLimit;

	[SerializeField]
	private UILabel m_LabelScoreLimit;

	[SerializeField]
	private UITexture m_MapImage;

	[SerializeField]
	private GameObject[] m_ScoreAttackGroup;

	[SerializeField]
	private GameObject m_TurnBasedGroup;

	[SerializeField]
	private UIGrid m_ButtonGrid;

	public GameObject m_ConnectivityTypeField;

	public UIWidgetKeyboardControls m_NextSelectable;

	[SerializeField]
	private GameObject m_TurnLengthGO;

	[SerializeField]
	private TweenPosition m_TurnLengthTween;

	[SerializeField]
	private TweenPosition m_MenuBodyTween;


	[SerializeField]
	private LocalPlayerSelectionManager m_LocalSelectionWindow;

	[SerializeField]
	private string[] m_MapList;

	[SerializeField]
	private Texture m_RandomMapImage;
	
	[SerializeField]
	private LobbyManager m_LobbyManager_Temp;
	

	#endregion

	#region Un-Serialized Fields

	/// <summary>
	/// Each text array is paired by index with the value array below it, so both must keep the same
	/// length and order; the "Unlimited" entry maps to -1 here and to 0 in the time-limit table.
	/// </summary>
	private static string[] m_TurnDurationText = new string[] { "15 Seconds", "30 Seconds", "60 Seconds", "2 Minutes", "5 Minutes", "Unlimited" };
	private static int[] m_TurnDurationValue = new int[] {15, 30, 60, 120, 300, -1 };

	private static string[] m_TimeLimitText = new string[] { "5 Minutes", "10 Minutes", "15 Minutes", "20 Minutes", "Unlimited" };
	private static int[] m_TimeLimitValue = new int[] { 300, 600, 900, 1200, 0 };

	private static string[] m_ScoreLimitText = new string[] { "500 Points", "1000 Points", "1500 Points", "2000 Points" };
	private static int[] m_ScoreLimitValue = new int[] { 500, 1000, 1500, 2000 };

	/// <summary>
	/// Both start at index 1, i.e. "10 Minutes" (600) and "1000 Points" (1000).
	/// </summary>
	private int m_TimeLimit = 1;
	private int m_ScoreLimit = 1;

	private GameConnectivityType m_GameConnectivityType;
	private GameConditions.VictoryConditionType m_VictoryCondition;

	private bool m_TurnBased;
	private bool m_GameType;
	private int m_TurnDuration;
	private bool m_AIEnabled;



	/// <summary>
	/// Index into m_MapList. Entry 0 is treated as a random map: it shows m_RandomMapImage, a local
	/// start replaces it with a random index, and online matchmaking sends an empty map string for
	/// it.
	/// </summary>
	private int m_CurrentMap;
	/// <summary>
	/// Updated only by UpdateSelectedMap; the MapID property reads m_MapList directly instead.
	/// </summary>
	private string m_MapID = "MP_1";


	/// <summary>
	/// Set while a permission check is pending so further presses of Start are ignored; cleared in
	/// the permission callback.
	/// </summary>
	private bool m_IgnoreStartGameButton;

	/// <summary>
	/// Reset each time the object is enabled and set when Start is pressed.
	/// </summary>
	private bool m_StartPressed;

	/// <summary>
	/// Start time of the current connection attempt from Time.realtimeSinceStartup, or -1 when no
	/// attempt is pending; the timeout coroutine keeps looping only while it is positive.
	/// </summary>
	private float m_TimeWaitingToConnectToServer = -1;

	#endregion

	#endregion

	#region Properties

	public LocalPlayerSelectionManager LocalSelectionWindow
	{
		get { return m_LocalSelectionWindow; }
	}

	public GameConnectivityType GameConnectivityType
	{
		get
		{
			return m_GameConnectivityType;
		}
		// Assigning through the property also refreshes the connectivity label; the click handlers
		// write the field and refresh the label themselves.
		set
		{
			m_GameConnectivityType = value;
			UpdateConnectivityText();
		}
	}

	public string MapID
	{
		get
		{
			return m_MapList[m_CurrentMap];
		}
	}


	#endregion

    #region Core

	#region Initialisation

	protected override void Awake()
	{
		// m_TurnDuration starts at 0, so the label first reads "15 Seconds".
		m_LabelTurnLength.text = CustomMatchUIManager.m_TurnDurationText[m_TurnDuration];
		m_LabelAIEnabled.text = m_AIEnabled.ToString();


		UpdateTurnLengthUI();

		UpdateConnectivityText();

		base.Awake();
	}


	#endregion

	#region Menu Core

	void Start()
	{
		UpdateTurnLengthUI();
		// The turn-length display is applied again through a delayed call, in addition to the
		// immediate one above.
		HelperFunctions.CallFunctionDelayed(UpdateTurnLengthUI, 1);

	}

	void OnEnable()
	{
		m_StartPressed = false;
	}



	void OnDisable()
	{
	}

	private void UpdateTurnLengthUI()
	{
		if (m_TurnBased)
		{
			ShowTurnLength();

			m_LabelTurnType.text = "TURN BASED";
		}
		else
		{
			HideTurnLength();

			m_LabelTurnType.text = "REAL TIME";
		}
	}

	private void ShowTurnLength()
	{
		m_TurnLengthGO.SetActive(true);
	}

	private void HideTurnLength()
	{
		m_TurnLengthGO.SetActive(true);
		
	}

	#endregion

	#region User Inputs

	public void OnClick_TurnType()
	{
		// The turn-based settings group is shown only while turn-based play is selected.
		m_TurnBased = !m_TurnBased;

		m_TurnBasedGroup.SetActive(m_TurnBased);

		UpdateTurnLengthUI();
	}

	public void OnClick_TurnLength()
	{
		OnSelectNext_TurnLength();
	}

	public void OnSelectPrevious_TurnLength()
	{
		m_TurnDuration--;
		// Wraps at both ends: stepping back from index 0 gives 5, "Unlimited", and stepping
		// forward from 5 gives 0.
		if (m_TurnDuration < 0) m_TurnDuration = m_TurnDurationText.Length - 1;
		m_LabelTurnLength.text = m_TurnDurationText[m_TurnDuration];
	}

	public void OnSelectNext_TurnLength()
	{
		m_TurnDuration++;
		if (m_TurnDuration >= m_TurnDurationText.Length) m_TurnDuration = 0;
		m_LabelTurnLength.text = m_TurnDurationText[m_TurnDuration];
	}

	public void OnClick_Connectivity()
	{
		OnSelectNext_Connectivity();
	}

	public void OnSelectPrevious_Connectivity()
	{
		// The cycle covers only Local and OnlineMatchmaking, and any other value falls to the
		// default branch and becomes OnlineMatchmaking. With two states, stepping back gives the
		// same result as stepping forward.
		switch (m_GameConnectivityType)
		{
			case GameConnectivityType.Local:
			default:
				{
					m_GameConnectivityType = GameConnectivityType.OnlineMatchmaking;
				}
				break;
			case GameConnectivityType.OnlineMatchmaking:
				{
					m_GameConnectivityType = GameConnectivityType.Local;
				}
				break;
		}

		UpdateConnectivityText();
	}


	public void OnSelectNext_Connectivity()
	{
		switch (m_GameConnectivityType)
		{
			case GameConnectivityType.Local:
			default:
				{
					m_GameConnectivityType = GameConnectivityType.OnlineMatchmaking;
				}
				break;
			case GameConnectivityType.OnlineMatchmaking:
				{
					m_GameConnectivityType = GameConnectivityType.Local;
				}
				break;
		}

		UpdateConnectivityText();
	}

	/// <summary>
	/// OnlinePrivateGame has its own label, so a value set through the property still shows
	/// correctly even though the click cycle never selects it.
	/// </summary>
	private void UpdateConnectivityText()
	{
		switch (m_GameConnectivityType)
		{
			case GameConnectivityType.Local:
			default:
				{
					m_ConectivityType.text = "LOCAL";
				}
				break;
			case GameConnectivityType.OnlineMatchmaking:
				{
					m_ConectivityType.text = "ONLINE (MATCHMAKING)";
				}
				break;
			case GameConnectivityType.OnlinePrivateGame:
				{
					m_ConectivityType.text = "ONLINE (INVITE ONLY)";
				}
				break;
		}
	}

	public void OnClick_MapSize()
	{


	}

	public void OnClick_Map()
	{
		SelectNext_Map();
	}

	public void SelectPrev_Map()
	{
		// Wraps to the last map below 0; SelectNext_Map wraps past the end back to 0, the random
		// entry.
		m_CurrentMap--;
		if (m_CurrentMap < 0)
		{
			m_CurrentMap = m_MapList.Length - 1;
		}
		UpdateSelectedMap();
	}

	public void SelectNext_Map()
	{
		m_CurrentMap++;
		if (m_CurrentMap >= m_MapList.Length)
		{
			m_CurrentMap = 0;
		}
		UpdateSelectedMap();
	}

	private void UpdateSelectedMap()
	{
		m_MapID = m_MapList[m_CurrentMap];

		m_LabelMapName.text = LobbyManager.Temp_MapNameConverter(m_MapID);

		// Entry 0 has no texture of its own and shows the random-map image.
		if (m_CurrentMap == 0)
		{
			m_MapImage.mainTexture = m_RandomMapImage;
		}
		else
		{
			m_MapImage.mainTexture = m_LobbyManager_Temp.Temp_GetMapTexture(m_MapID);
		}
	}


	public void OnClick_AIEnabled()
	{
		m_AIEnabled = !m_AIEnabled;
		m_LabelAIEnabled.text = m_AIEnabled.ToString();
	}

	public void OnClick_GameMode()
	{
		// Toggles between Annihilation and ScoreLimit; any other victory condition is left
		// unchanged and keeps the current label.
		switch (m_VictoryCondition)
		{
			case GameConditions.VictoryConditionType.Annihilation:
				{
					m_VictoryCondition = GameConditions.VictoryConditionType.ScoreLimit;
					m_LabelGameMode.text = "Score Attack";
				}
				break;

			case GameConditions.VictoryConditionType.ScoreLimit:
				{
					m_VictoryCondition = GameConditions.VictoryConditionType.Annihilation;
					m_LabelGameMode.text = "Annihilation";

				}
				break;
		}
		// Score-attack options are visible only for the ScoreLimit condition.
		for (int i = 0; i < m_ScoreAttackGroup.Length; i++)
		{
			m_ScoreAttackGroup[i].SetActive(m_VictoryCondition == GameConditions.VictoryConditionType.ScoreLimit);
		}

		m_ButtonGrid.enabled = true;
	}

	public void Next_TimeLimit()
	{
		m_TimeLimit++;
		// With five entries, index 4 ("Unlimited", 0) steps forward to 0 ("5 Minutes", 300).
		if (m_TimeLimit >= m_TimeLimitText.Length) m_TimeLimit = 0;
		m_LabelTimeLimit.text = m_TimeLimitText[m_TimeLimit];
	}

	public void Previous_TimeLimit()
	{
		m_TimeLimit--;
		if (m_TimeLimit < 0) m_TimeLimit = m_TimeLimitText.Length - 1;
		m_LabelTimeLimit.text = m_TimeLimitText[m_TimeLimit];
	}

	public void Next_ScoreLimit()
	{
		m_ScoreLimit++;
		if (m_ScoreLimit >= m_ScoreLimitText.Length) m_ScoreLimit = 0;
		m_LabelScoreLimit.text = m_ScoreLimitText[m_ScoreLimit];
	}

	public void Previous_ScoreLimit()
	{
		m_ScoreLimit--;
		if (m_ScoreLimit < 0) m_ScoreLimit = m_ScoreLimitText.Length - 1;
		m_LabelScoreLimit.text = m_ScoreLimitText[m_ScoreLimit];
	}

	public void OnClick_Start()
	{
		// Drops repeated presses while a permission check from an earlier press is still pending.
		if (m_IgnoreStartGameButton)
			return;

		m_StartPressed = true;

		MultiplayerMenuManager.m_DidAccessCustomGame = true;

		// Only local games resolve the random entry here. Random.Range with int bounds excludes
		// the upper one, so the result lies between 1 and the last index.
		if (GameConnectivityType == GameConnectivityType.Local && m_CurrentMap == 0)
			m_CurrentMap = UnityEngine.Random.Range(1, m_MapList.Length);
		
		if (m_GameConnectivityType == GameConnectivityType.OnlineMatchmaking || m_GameConnectivityType == GameConnectivityType.OnlinePrivateGame)
		{
			// Returning here leaves m_IgnoreStartGameButton clear, so the player can press Start
			// again once the connection is back.
			if (!MonoBehaviourSingleton<NetworkInstance>.m_Instance.m_RoutingServer.Connected)
			{
				NotificationWindow.m_Instance.SetupMessage(
					"No Server Connection",
					"You have lost connection with the server, Please try again in a moment...",
					NotificationWindow.MessageOptions.Single_Choice,
					false,
					"Dismiss", null);
				return;
			}

			m_IgnoreStartGameButton = true;
			
			//Do permissions
			NotificationWindow.m_Instance.SetupMessage(	"Permissions", "Checking permissions", NotificationWindow.MessageOptions.No_Input, true);
			
			// The result arrives in StartOnlineGamePermissionCallback, which also clears the
			// ignore flag.
			MonoBehaviourSingletonPersistent<PermissionsManager>.Instance.CheckForPermission(PermissionsManager.PermissionType.START_ONLINE_SESSION, "Start an Online Game", StartOnlineGamePermissionCallback, true, false);
		}
		else
		{
			//local game
			
            GameManager.Instance.m_GameRules.m_ScoreLimit = m_ScoreLimitValue[m_ScoreLimit];
			GameManager.Instance.m_GameRules.m_TimeLimit = m_TimeLimitValue[m_TimeLimit];
			GameManager.Instance.m_GameRules.VictoryCondition = m_VictoryCondition;
			GameManager.GetInstance().m_GameRules.m_TurnBased = m_TurnBased;
			// Real-time local games use split screen and turn-based ones use hotseat; only hotseat
			// gets the turn time settings.
			if (!m_TurnBased)
			{
				GameManager.GetInstance().m_GameRules.m_GameMode = GameConditions.GameModeType.Local_Splitscreen;
			}
			else
			{
				// A turn duration of -1, the "Unlimited" entry, turns turn time limits off; the -1
				// is still stored as the duration.
				GameManager.GetInstance().m_GameRules.m_TurnTimeLimits = (m_TurnDurationValue[m_TurnDuration] == -1) ? false : true;
				GameManager.GetInstance().m_GameRules.m_TurnDuration = m_TurnDurationValue[m_TurnDuration];
				GameManager.GetInstance().m_GameRules.m_GameMode = GameConditions.GameModeType.Local_Hotseat; 
			}
			 
			// This menu and the commander menu model are hidden before the local player selection
			// is shown.
			gameObject.SetActive(false);
			MonoBehaviourSingleton<CommanderUIManager>.Instance.m_CurrentMenuModel.gameObject.SetActive(false);

			m_LocalSelectionWindow.ShowSelection();

		}

	}

	void StartOnlineGamePermissionCallback(bool a_Allowed)
	{
		// The permission notification is closed on both outcomes. On refusal nothing else happens
		// and the menu stays open.
		NotificationWindow.m_Instance.CloseWindow(false);
		m_IgnoreStartGameButton = false;

		if (a_Allowed)
		{

			NetworkManager.m_StartTurnBasedGame = m_TurnBased;
			NetworkManager.m_TurnTimer = m_TurnDurationValue[m_TurnDuration];
			NetworkManager.m_AIActive = m_AIEnabled;

			NotificationWindow.m_Instance.SetupMessage(
					"Connecting",
					"Connecting to server", NotificationWindow.MessageOptions.No_Input, true);

			// The join-room handler is subscribed and the start time recorded before matchmaking
			// is requested, so a quick reply still stops the timeout.
			TranslationSystem.OnNetworkMessage_JoinRoomReceived += TranslationSystem_OnNetworkMessage_JoinRoomReceived;
			m_TimeWaitingToConnectToServer = Time.realtimeSinceStartup;

			// The coroutine runs on a persistent object because this menu is deactivated at the
			// end of this method, which would stop a coroutine started on this MonoBehaviour.
			MonoBehaviourSingletonPersistent<StaticMonoBehaviourEvents>.Instance.StartCoroutine(CheckForGameConnectTimeout());

			// Matchmaking passes an empty first argument and the private game passes "password".
			// Both send the settings just copied into NetworkManager, and an empty map string for
			// the random entry.
			if (m_GameConnectivityType == GameConnectivityType.OnlineMatchmaking)
			{
				//matchmaking type
				NetworkManager.m_Instance.MatchmakeGame
						(string.Empty, UserSettings.CrossPlayEnabled, false, NetworkManager.m_StartTurnBasedGame, NetworkManager.m_TurnTimer, NetworkManager.m_AIActive, m_CurrentMap == 0 ? string.Empty : m_MapList[m_CurrentMap]);
			}
			else
			{
				//private game type (password)
				NetworkManager.m_Instance.MatchmakeGame
						("password", UserSettings.CrossPlayEnabled, false, NetworkManager.m_StartTurnBasedGame, NetworkManager.m_TurnTimer, NetworkManager.m_AIActive, m_CurrentMap == 0 ? string.Empty : m_MapList[m_CurrentMap]);
			}

			gameObject.SetActive(false);

		}
	}


	IEnumerator CheckForGameConnectTimeout()
	{
		while (m_TimeWaitingToConnectToServer > 0)
		{
			// Measured in real time, so Time.timeScale does not affect it. After 30 seconds the
			// handler is removed, resetting the time to -1 ends the loop, the menu reappears and
			// an error is shown.
			if(Time.realtimeSinceStartup - m_TimeWaitingToConnectToServer > 30)
			{
				TranslationSystem.OnNetworkMessage_JoinRoomReceived -= TranslationSystem_OnNetworkMessage_JoinRoomReceived;
				m_TimeWaitingToConnectToServer = -1;
				gameObject.SetActive(true);
				NotificationWindow.m_Instance.SetupMessage("Error", "Unable to connect to multiplayer. Please try again later", 
					NotificationWindow.MessageOptions.Single_Choice, false, "Dismiss", null, string.Empty, null, false);
			}
			// Checks once per frame.
			yield return null;
		}

	}

	void TranslationSystem_OnNetworkMessage_JoinRoomReceived()
	{
		// Setting -1 ends the timeout loop on its next check, so the error message is not shown.
		TranslationSystem.OnNetworkMessage_JoinRoomReceived -= TranslationSystem_OnNetworkMessage_JoinRoomReceived;
		m_TimeWaitingToConnectToServer = -1;
		
	}

	public void LaunchLocalGame()
	{
		

	}


	public void OnClick_Back()
	{

	}

	#endregion

	#region Tweens

	public void OnTweenComplete_MenuShift()
	{
		// Once the menu shift finishes, the turn-length object is hidden for real-time play.
		if (!m_TurnBased)
		{
			m_TurnLengthGO.SetActive(false);
		}
	}

	#endregion

	#region Functionality

	public void HideAllUI()
	{
		LocalSelectionWindow.HideUI();
		gameObject.SetActive(false);
	}

	#endregion

	#endregion
}
