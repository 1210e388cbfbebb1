// The main menu's online pages, as the menu level holds them: the multiplayer page with its quick play buttons, and the lobby page with its teams, matchmaking window and chat pane.
using UnityEngine;

/// <summary>
/// Builds the multiplayer page (MultiplayerMenuManager) reached from the root page's Multiplayer button, and the lobby
/// page (LobbyManager) that MainMenuManager.m_LobbyNavigator opens when a room is joined, from quick play or from the
/// custom match page's Online start.
/// </summary>
public static class OnlinePages
{
	/// <summary>
	/// Adds both pages beside the menu's parent (the multiplayer page hides that parent while it shows; its Back button
	/// and Escape return to the root page), the root page's Multiplayer button, the lobby navigator and the custom match
	/// page's link to the lobby.
	/// </summary>
	public static void Build(MainMenuManager a_Manager, GameObject a_Root, CustomMatchUIManager a_CustomMatch)
	{
		GameObject l_Menu = a_Manager.gameObject;
		GameObject l_Object = Scenes.Child(l_Menu, "Multiplayer");
		l_Object.SetActive(false);
		MultiplayerMenuManager l_Multiplayer = l_Object.AddComponent<MultiplayerMenuManager>();
		GameObject l_Page = Scenes.Child(l_Object, "MultiplayerPage");
		l_Page.SetActive(false);
		Scenes.Set(l_Multiplayer, "m_MultiplayerMenuParent", l_Page);
		l_Multiplayer.m_QuickPlayRTButton = QuickPlayButton(l_Page, "QuickPlayRealTimeButton", l_Multiplayer, "QuickJoinRealtimeGame");
		l_Multiplayer.m_QuickPlayTBButton = QuickPlayButton(l_Page, "QuickPlayTurnBasedButton", l_Multiplayer, "QuickJoinTurnBasedGame");
		l_Multiplayer.m_NoInternetParent = Scenes.Child(l_Page, "NoInternet");
		l_Multiplayer.m_Username = Scenes.Child(l_Page, "Username").AddComponent<UILabel>();
		l_Multiplayer.m_RegionName = Scenes.Child(l_Page, "Region").AddComponent<UILabel>();
		UIButton l_Back = Scenes.Button(l_Page, "BackButton", a_Manager, "ReturnToRoot");
		l_Back.onClick.Add(new EventDelegate(l_Multiplayer, "HideAllUI"));
		l_Back.onClick.Add(new EventDelegate(a_Manager, "ConsoleUserFinishedSigningIn"));
		MenuPages.BackOut(a_Manager, l_Page);
		Scenes.Button(a_Root, "MultiplayerButton", l_Multiplayer, "ShowMultiplayerMenu");

		LobbyManager l_Lobby = BuildLobby(l_Menu);
		a_Manager.m_LobbyNavigator = Scenes.Child(l_Menu, "LobbyNavigator").AddComponent<NavigateTo>();
		a_Manager.m_LobbyNavigator.m_PreviousSection = new GameObject[] { a_Manager.m_MainMenuParent, l_Page };
		a_Manager.m_LobbyNavigator.m_NextSection = new GameObject[] { l_Lobby.gameObject };
		l_Multiplayer.m_LobbyNavigation = a_Manager.m_LobbyNavigator;
		l_Lobby.m_LeaveLobbyNavigate = Scenes.Child(l_Lobby.gameObject, "LeaveNavigator").AddComponent<NavigateTo>();
		l_Lobby.m_LeaveLobbyNavigate.m_PreviousSection = new GameObject[] { l_Lobby.gameObject };
		l_Lobby.m_LeaveLobbyNavigate.m_NextSection = new GameObject[] { l_Page };
		Scenes.Set(a_CustomMatch, "m_LobbyManager_Temp", l_Lobby);
		l_Object.SetActive(true);
	}

	/// <summary>A quick play button: its widget (greyed out while offline), collider and onClick handler.</summary>
	static UIWidget QuickPlayButton(GameObject a_Parent, string a_Name, MultiplayerMenuManager a_Page, string a_Method)
	{
		return Scenes.Button(a_Parent, a_Name, a_Page, a_Method).gameObject.AddComponent<UIWidget>();
	}

	/// <summary>
	/// The hidden lobby page: its labels and button groups, the team parent with its grid, the matchmaking window with
	/// its player count, the Lobby_Team prefab holding the Lobby_Player prefab, the chat pane, and its Ready, Leave,
	/// Start, Invite and View Profile buttons.
	/// </summary>
	static LobbyManager BuildLobby(GameObject a_Menu)
	{
		GameObject l_Root = Scenes.Child(a_Menu, "Lobby");
		l_Root.SetActive(false);
		LobbyManager l_Lobby = l_Root.AddComponent<LobbyManager>();
		GameObject l_Scale = Scenes.Child(l_Root, "TeamScale");
		l_Lobby.m_TeamParentParentForTransformScale = l_Scale.transform;
		l_Lobby.m_TeamParent = Scenes.Child(l_Scale, "Teams").transform;
		l_Lobby.m_TeamParent.gameObject.AddComponent<UIGrid>();
		l_Lobby.m_LobbyTeamPrefab = Scenes.Prefab("Lobby_Team", TeamPrefab);
		l_Lobby.m_MapTextureOptions = new Texture[] { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) };
		Scenes.Fill(l_Lobby);
		l_Lobby.m_MatchManager = Scenes.Child(l_Root, "Matchmaking").AddComponent<MatchmakingManager>();
		Scenes.Fill(l_Lobby.m_MatchManager);
		GameObject l_Chat = Scenes.Child(l_Root, "Chat");
		l_Lobby.m_ChatPane = l_Chat.AddComponent<Chat_GUI>();
		l_Lobby.m_ChatPane.m_ChatBox = Scenes.Child(l_Chat, "ChatBox").AddComponent<UITextList>();
		l_Lobby.m_ChatPane.m_ChatBox.textLabel = l_Lobby.m_ChatPane.m_ChatBox.gameObject.AddComponent<UILabel>();
		l_Lobby.m_ChatPane.m_InputBox = Scenes.Child(l_Chat, "ChatInput").AddComponent<UIInput>();
		l_Lobby.m_ChatPane.m_InputBox.gameObject.AddComponent<BoxCollider>();
		l_Lobby.m_ChatPane.m_InputBox.label = l_Lobby.m_ChatPane.m_InputBox.gameObject.AddComponent<UILabel>();
		l_Lobby.m_ChatPane.m_InputBox.onSubmit.Add(new EventDelegate(l_Lobby.m_ChatPane, "Submit"));
		Scenes.Button(l_Chat, "SendButton", l_Lobby.m_ChatPane, "Submit");
		Scenes.Button(l_Root, "ReadyButton", l_Lobby, "ToggleReady");
		Scenes.Button(l_Root, "LeaveButton", l_Lobby, "LeaveRoom");
		Scenes.Button(Part(l_Lobby, "m_StartGameButtonParent"), "StartGameButton", l_Lobby, "StartGameNow");
		Scenes.Button(Part(l_Lobby, "m_InviteFriendsButtonParent"), "InviteButton", l_Lobby, "InviteFriends");
		Scenes.Button(Part(l_Lobby, "m_ViewGamercardButtonParent"), "ViewProfileButton", l_Lobby, "ViewSelectedUserProfile");
		return l_Lobby;
	}

	/// <summary>A private GameObject field of the lobby (a button group), as the scene links it.</summary>
	static GameObject Part(LobbyManager a_Lobby, string a_Field)
	{
		return (GameObject)typeof(LobbyManager).GetField(a_Field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(a_Lobby);
	}

	/// <summary>The Lobby_Team prefab: its player container and the Lobby_Player prefab it fills it with.</summary>
	static GameObject TeamPrefab()
	{
		GameObject l_Slot = EngineHost.CreatePrefab("Lobby_Player");
		Lobby_Player l_Player = l_Slot.AddComponent<Lobby_Player>();
		Scenes.Set(l_Player, "m_KeyboardControls", l_Slot.AddComponent<UIWidgetKeyboardControls>());
		Scenes.Fill(l_Player);
		GameObject l_Team = EngineHost.CreatePrefab("Lobby_Team");
		Lobby_Team l_TeamView = l_Team.AddComponent<Lobby_Team>();
		l_TeamView.m_PlayerContainer = Scenes.Child(l_Team, "Players").AddComponent<UIWidget>();
		l_TeamView.m_PlayerPrefab = l_Slot;
		return l_Team;
	}
}
