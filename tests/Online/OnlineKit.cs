using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>What the online tests share: the client as the menus hold it, the lobby, and a scripted second player.</summary>
internal static class OnlineKit
{
	/// <summary>The match world (game manager, notification window, loading screen) and the client's network parts, kept across loads, with a signed-in user.</summary>
	internal static GameManager Client(bool a_TurnBased = false)
	{
		GameManager l_Game = MatchScene.Boot(a_TurnBased, GameConditions.GameModeType.Online_Skirmish);
		GameObject l_Window = NotificationWindow.m_Instance.gameObject;
		NotificationWindow.m_Instance.m_Title = MatchScene.Child(l_Window, "Title").AddComponent<UILabel>();
		NotificationWindow.m_Instance.m_Content = MatchScene.Child(l_Window, "Content").AddComponent<UILabel>();
		NotificationWindow.m_Instance.m_NoInputIcon = MatchScene.Child(l_Window, "NoInput").AddComponent<UISprite>();
		GameObject l_Controller = EngineHost.CreatePrefab("PlayerController");
		l_Controller.AddComponent<PlayerController>();
		GameDKit.Set(l_Game, "m_PlayerControllerPrefab", l_Controller);
		NetworkMessagingTests.SignIn();
		GameObject l_Network = new GameObject("NetworkManager");
		UnityEngine.Object.DontDestroyOnLoad(l_Network);
		l_Network.AddComponent<NetworkManager>();
		return l_Game;
	}

	/// <summary>The main menu's lobby page: lobby manager with its labels, team and slot prefabs, grid and matchmaking window.</summary>
	internal static LobbyManager Lobby()
	{
		GameObject l_Menu = new GameObject("MainMenu");
		l_Menu.SetActive(false);
		MainMenuManager l_MainMenu = l_Menu.AddComponent<MainMenuManager>();
		l_MainMenu.m_LobbyNavigator = l_Menu.AddComponent<NavigateTo>();
		l_MainMenu.m_LobbyNavigator.m_PreviousSection = new GameObject[0];
		l_MainMenu.m_LobbyNavigator.m_NextSection = new GameObject[0];
		l_Menu.SetActive(true);

		GameObject l_Root = new GameObject("Lobby");
		l_Root.SetActive(false);
		LobbyManager l_Lobby = l_Root.AddComponent<LobbyManager>();
		foreach (string l_Field in new[] { "m_MutePlayerButtonParent", "m_ViewGamercardButtonParent", "m_InviteFriendsButtonParent", "m_InviteFriendsSpinnerParent", "m_StartGameButtonParent" })
		{
			GameDKit.Set(l_Lobby, l_Field, MatchScene.Child(l_Root, l_Field));
		}
		GameDKit.Set(l_Lobby, "m_ViewGamercardLabel", MatchScene.Child(l_Root, "Gamercard").AddComponent<UILabel>());
		l_Lobby.m_LobbyBodyParent = MatchScene.Child(l_Root, "Body");
		l_Lobby.m_TeamParent = MatchScene.Child(l_Root, "Teams").transform;
		l_Lobby.m_TeamParent.gameObject.AddComponent<UIGrid>();
		l_Lobby.m_TeamParentParentForTransformScale = l_Root.transform;
		l_Lobby.m_MapNameLabel = MatchScene.Child(l_Root, "Map").AddComponent<UILabel>();
		l_Lobby.m_MapUITexture = MatchScene.Child(l_Root, "MapTexture").AddComponent<UITexture>();
		l_Lobby.m_GameType = MatchScene.Child(l_Root, "GameType").AddComponent<UILabel>();
		l_Lobby.m_TurnDuration = MatchScene.Child(l_Root, "TurnDuration").AddComponent<UILabel>();
		l_Lobby.m_TurnDurationPrefixParent = MatchScene.Child(l_Root, "TurnPrefix");
		l_Lobby.m_ReadyStateLabel = MatchScene.Child(l_Root, "Ready").AddComponent<UILabel>();
		l_Lobby.m_GameStartingInLabel = MatchScene.Child(l_Root, "Starting").AddComponent<UILabel>();
		l_Lobby.m_StartBtnLabel = MatchScene.Child(l_Root, "StartLabel").AddComponent<UILabel>();
		l_Lobby.m_MatchManager = MatchScene.Child(l_Root, "Matchmaking").AddComponent<MatchmakingManager>();
		l_Lobby.m_MatchManager.m_ParentObject = MatchScene.Child(l_Root, "MatchmakingWindow");
		l_Lobby.m_MatchManager.m_PlayerCount = MatchScene.Child(l_Root, "PlayerCount").AddComponent<UILabel>();

		GameObject l_Slot = EngineHost.CreatePrefab("LobbyPlayer");
		l_Slot.SetActive(false);
		Lobby_Player l_Player = l_Slot.AddComponent<Lobby_Player>();
		GameDKit.Set(l_Player, "m_KeyboardControls", l_Slot.AddComponent<UIWidgetKeyboardControls>());
		l_Player.m_ViewGamercardButton = MatchScene.Child(l_Slot, "Gamercard");
		l_Player.m_PlayerName = MatchScene.Child(l_Slot, "Name").AddComponent<UILabel>();
		l_Player.m_CommanderTitle = MatchScene.Child(l_Slot, "Title").AddComponent<UILabel>();
		l_Player.m_PlayerColor = MatchScene.Child(l_Slot, "Colour").AddComponent<UISprite>();
		l_Player.m_CommanderIcon = MatchScene.Child(l_Slot, "Commander").AddComponent<UISprite>();
		l_Player.m_TraitIcon = MatchScene.Child(l_Slot, "Trait").AddComponent<UISprite>();
		l_Player.m_NoTraitIcon = MatchScene.Child(l_Slot, "NoTrait").AddComponent<UISprite>();
		l_Player.m_UserAccountPicture = MatchScene.Child(l_Slot, "Picture").AddComponent<UITexture>();
		l_Player.m_UserAccountPictureOtherPlatform = MatchScene.Child(l_Slot, "OtherPicture").AddComponent<UITexture>();
		l_Player.m_WaitingForPlayerGroup = MatchScene.Child(l_Slot, "Waiting");
		l_Slot.SetActive(true);
		GameObject l_Team = EngineHost.CreatePrefab("LobbyTeam");
		Lobby_Team l_TeamView = l_Team.AddComponent<Lobby_Team>();
		l_TeamView.m_PlayerContainer = MatchScene.Child(l_Team, "Players").AddComponent<UIWidget>();
		l_TeamView.m_PlayerPrefab = l_Slot;
		l_Lobby.m_LobbyTeamPrefab = l_Team;
		l_Root.SetActive(true);
		return l_Lobby;
	}

	/// <summary>Runs frames, a little apart, until the condition holds or about four seconds pass.</summary>
	internal static bool RunUntil(Func<bool> a_Condition)
	{
		return NetworkMessagingTests.RunUntil(a_Condition);
	}

	/// <summary>
	/// The second player, scripted on a plain socket in the game's message format (the client's managers are
	/// static singletons, so a second client can't live in the same process).
	/// </summary>
	internal sealed class Peer : IDisposable
	{
		private TcpClient m_Client = new TcpClient();
		private StringBuilder m_Received = new StringBuilder();
		private List<string> m_Messages = new List<string>();

		/// <summary>Player ID the game server gave this player.</summary>
		public string m_PlayerID;

		/// <summary>Connects to the game server and logs in there under a_Name.</summary>
		public Peer(int a_Port, string a_Name)
		{
			m_Client.Connect("127.0.0.1", a_Port);
			Send(NetworkCodes.LOGIN.GenerateNetworkString(a_Name + "_u2_0", ConsoleType.UNKNOWN, "UNKNOWN_u2", (int)CommanderCharacter.HUMAN_KNIGHT));
			Take(NetworkCodes.LOGIN);
		}

		/// <summary>Searches a quick real-time game as the client does after login; gives the JOIN_ROOM body (this player comes after it as the local player).</summary>
		public string FindGame(bool a_TurnBased = false)
		{
			Send(NetworkCodes.FIND_RANDOM_GAME.GenerateNetworkString("~", a_TurnBased, false, 15));
			string l_Room = Take(NetworkCodes.JOIN_ROOM);
			string l_Local = Take(NetworkCodes.ADD_PLAYER);
			m_PlayerID = TranslationBase.decodeAttrib<Lobby_PlayerModel>(ref l_Local).m_PlayerID;
			return l_Room;
		}

		/// <summary>Sends a message built with the game's own encoding.</summary>
		public void Send(StringBuilder a_Message)
		{
			byte[] l_Bytes = BaseTCPModule.NETWORK_ENCODING.GetBytes(NetworkCodes.START_OF_MESSAGE + a_Message.ToString() + NetworkCodes.END_OF_MESSAGE);
			m_Client.GetStream().Write(l_Bytes, 0, l_Bytes.Length);
		}

		/// <summary>Runs frames until a message with the code has come in; gives its body (earlier other messages are kept).</summary>
		public string Take(NetworkCodePair a_Code)
		{
			string l_Found = null;
			Assert.True(RunUntil(() =>
			{
				Read();
				int l_Index = m_Messages.FindIndex(a_Message => a_Message[1].ToString() == a_Code.m_Key);
				if (l_Index < 0)
				{
					return false;
				}
				l_Found = m_Messages[l_Index];
				m_Messages.RemoveAt(l_Index);
				return true;
			}), "no message " + (int)a_Code.m_Key[0]);
			return NetworkManager.extractMsg(ref l_Found, a_Code);
		}

		private void Read()
		{
			while (m_Client.Available > 0)
			{
				byte[] l_Buffer = new byte[m_Client.Available];
				int l_Read = m_Client.GetStream().Read(l_Buffer, 0, l_Buffer.Length);
				m_Received.Append(BaseTCPModule.NETWORK_ENCODING.GetString(l_Buffer, 0, l_Read));
			}
			string l_All = m_Received.ToString();
			int l_End;
			while ((l_End = l_All.IndexOf(NetworkCodes.END_OF_MESSAGE)) >= 0)
			{
				m_Messages.Add(l_All.Substring(l_All.IndexOf(NetworkCodes.START_OF_MESSAGE) + 1, l_End - l_All.IndexOf(NetworkCodes.START_OF_MESSAGE) - 1));
				l_All = l_All.Substring(l_End + 1);
			}
			m_Received.Clear().Append(l_All);
		}

		public void Dispose()
		{
			m_Client.Close();
		}
	}
}
