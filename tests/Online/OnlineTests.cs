using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Online play through the game's own client code against the stand-in servers (LocalGameServer) on 127.0.0.1;
/// the second player is scripted on a plain socket, since the client's managers are static singletons.
/// </summary>
public class OnlineTests
{
	/// <summary>The client signs in at the routing server and comes back to the multiplayer menu with quick play open.</summary>
	private static MultiplayerMenuManager SignIn()
	{
		new GameObject("PermissionsManager").AddComponent<PermissionsManager>();
		GameObject l_Object = new GameObject("MultiplayerMenu");
		l_Object.SetActive(false);
		MultiplayerMenuManager l_Menu = l_Object.AddComponent<MultiplayerMenuManager>();
		l_Menu.m_QuickPlayRTButton = MatchScene.Child(l_Object, "QuickRT").AddComponent<UIWidget>();
		l_Menu.m_QuickPlayRTButton.gameObject.AddComponent<BoxCollider>();
		l_Menu.m_QuickPlayTBButton = MatchScene.Child(l_Object, "QuickTB").AddComponent<UIWidget>();
		l_Menu.m_QuickPlayTBButton.gameObject.AddComponent<BoxCollider>();
		l_Menu.m_NoInternetParent = MatchScene.Child(l_Object, "NoInternet");
		l_Object.SetActive(true);
		NetworkInstance.Instance.ConnectToRoutingServer(true);
		Assert.True(OnlineKit.RunUntil(() => NetworkManager.m_Instance.m_LoggedIn && !l_Menu.m_NoInternetParent.activeSelf));
		return l_Menu;
	}

	/// <summary>The client's quick play and the peer's search meet in one room (the first one in opens it); gives the client's lobby.</summary>
	private static LobbyManager JoinPeersRoom(OnlineKit.Peer a_Peer, bool a_ClientFirst = false)
	{
		LobbyManager l_Lobby = OnlineKit.Lobby();
		if (!a_ClientFirst)
		{
			a_Peer.FindGame();
		}
		SignIn().QuickJoinRealtimeGame();
		if (a_ClientFirst)
		{
			Assert.True(OnlineKit.RunUntil(() => l_Lobby.m_ActivePlayers == 1));
			a_Peer.FindGame();
		}
		Assert.True(OnlineKit.RunUntil(() => l_Lobby.m_ActivePlayers == 2));
		return l_Lobby;
	}

	[Fact]
	public void LoggingInReachesTheRoutingAndAccountServers()
	{
		OnlineKit.Client();
		bool l_Account = false;
		Action l_OnAccount = () => l_Account = true;
		GameManager.OnAccountServerConnected += l_OnAccount;
		using (LocalGameServer l_Server = new LocalGameServer(NetworkInstance.SERVER_PORT_TO_USE))
		{
			try
			{
				NetworkInstance.Instance.ConnectToRoutingServer(true);
				NetworkInstance.Instance.ConnectToAccountServer();

				Assert.True(OnlineKit.RunUntil(() => NetworkManager.m_Instance.m_LoggedIn && l_Account));
				Assert.Equal("Tester", NetworkManager.UserDisplayName);
				Assert.Equal(new[] { "Tester_u1_0" }, l_Server.m_AccountLogins);
			}
			finally
			{
				GameManager.OnAccountServerConnected -= l_OnAccount;
				EngineHost.Reset();
			}
		}
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void QuickMatchmakingPutsTwoClientsInOneRoom(bool a_ClientFirst)
	{
		OnlineKit.Client();
		using (LocalGameServer l_Server = new LocalGameServer(NetworkInstance.SERVER_PORT_TO_USE))
		using (OnlineKit.Peer l_Peer = new OnlineKit.Peer(l_Server.GamePort, "Rival"))
		{
			try
			{
				LobbyManager l_Lobby = JoinPeersRoom(l_Peer, a_ClientFirst);

				Assert.Single(l_Server.Rooms);
				Assert.Equal(2, l_Server.Rooms[0].m_Players.Count);
				Assert.Equal(a_ClientFirst, l_Lobby.IsHost());
				Assert.Equal("2 / 4", l_Lobby.m_MatchManager.m_PlayerCount.text);
				if (!a_ClientFirst)
				{
					string l_Joined = l_Peer.Take(NetworkCodes.ADD_PLAYER);
					Lobby_PlayerModel l_Client = TranslationBase.decodeAttrib<Lobby_PlayerModel>(ref l_Joined);
					Assert.Equal("Tester", l_Client.PlayerDisplayName);
					Assert.Equal(NetworkManager.UserID, l_Client.m_PlayerID);
				}
			}
			finally
			{
				EngineHost.Reset();
			}
		}
	}

	[Fact]
	public void TheLobbyShowsBothPlayersTheirReadyStateAndTheChat()
	{
		OnlineKit.Client();
		List<string> l_Chat = new List<string>();
		Action<string, string> l_OnChat = (a_From, a_Text) => l_Chat.Add(a_From + ":" + a_Text);
		TranslationSystem.OnRoomChatMessageReceived += l_OnChat;
		using (LocalGameServer l_Server = new LocalGameServer(NetworkInstance.SERVER_PORT_TO_USE))
		using (OnlineKit.Peer l_Peer = new OnlineKit.Peer(l_Server.GamePort, "Rival"))
		{
			try
			{
				LobbyManager l_Lobby = JoinPeersRoom(l_Peer);
				Lobby_Player l_Host = l_Lobby.m_Teams[0].m_Players[0];
				Lobby_Player l_Guest = l_Lobby.m_Teams[1].m_Players[0];
				Assert.Equal("Crater's Valley", l_Lobby.m_MapNameLabel.text);
				Assert.Equal("Rival", l_Host.m_PlayerName.text);
				Assert.True(l_Host.m_IsHost);
				Assert.Equal(Lobby_Player_Type.OnlinePlayer, l_Host.m_PlayerType);
				Assert.Equal("Tester", l_Guest.m_PlayerName.text);
				Assert.Equal(Lobby_Player_Type.LocalPlayer, l_Guest.m_PlayerType);
				Assert.False(l_Guest.m_WaitingForPlayerGroup.activeSelf);

				l_Lobby.ToggleReady();
				Assert.Equal("Ready", l_Lobby.m_ReadyStateLabel.text);
				string l_Ready = l_Peer.Take(NetworkCodes.SET_READY);
				Assert.Equal(NetworkManager.UserID, TranslationBase.decodeAttrib<string>(ref l_Ready));
				Assert.True(TranslationBase.decodeAttrib<bool>(ref l_Ready));

				l_Peer.Send(NetworkCodes.SEND_MESSAGE.GenerateNetworkString(ChatContext.Room, l_Peer.m_PlayerID, "good luck"));
				Assert.True(OnlineKit.RunUntil(() => l_Chat.Count == 1));
				Assert.Equal(l_Peer.m_PlayerID + ":good luck", l_Chat[0]);
			}
			finally
			{
				TranslationSystem.OnRoomChatMessageReceived -= l_OnChat;
				EngineHost.Reset();
			}
		}
	}

	[Fact]
	public void AnOnlineMatchStartsForBothAndAShotFiredByOneArrivesAtTheOther()
	{
		GameManager l_Game = OnlineKit.Client();
		using (LocalGameServer l_Server = new LocalGameServer(NetworkInstance.SERVER_PORT_TO_USE) { m_Map = MatchScene.MAP, m_Mission = MatchScene.MISSION })
		using (OnlineKit.Peer l_Peer = new OnlineKit.Peer(l_Server.GamePort, "Rival"))
		{
			try
			{
				LobbyManager l_Lobby = JoinPeersRoom(l_Peer);
				l_Peer.Send(NetworkCodes.SET_READY.GenerateNetworkString(l_Peer.m_PlayerID));
				l_Lobby.ToggleReady();
				l_Peer.Take(NetworkCodes.LAUNCH_GAME);
				Assert.True(EngineHost.RunUntil(() => { System.Threading.Thread.Sleep(1); return l_Game.m_PlayerList.Count == 2 && l_Game.m_CurrentState == GameManager.GameState.Waiting; }, 3000));
				l_Peer.Send(NetworkCodes.SET_READY.GenerateNetworkString(l_Peer.m_PlayerID));
				l_Peer.Take(NetworkCodes.UPDATE_ROOM_STATE);
				Assert.True(OnlineKit.RunUntil(() => l_Game.m_CurrentState == GameManager.GameState.Running));

				Player l_Rival = l_Game.m_PlayerList[0];
				Assert.Equal(l_Peer.m_PlayerID, l_Rival.m_UserCode);
				l_Peer.Send(NetworkCodes.FIRE_SHOT_REQUEST.GenerateNetworkString(l_Peer.m_PlayerID, l_Rival.m_Towers[0].m_TowerID, 0, 90f, 0.5f));
				Assert.True(OnlineKit.RunUntil(() => l_Game.m_Projectiles.Count == 1));
				Assert.Equal(1, l_Game.m_Projectiles[0].m_OwnerID);

				TowerNode_Building l_Keep = l_Game.m_PlayerList[1].m_Towers[0];
				l_Game.FireProjectile(new SCCAction_FireProjectile(1, l_Keep.m_TowerID, 0, 270f, 0.8f, string.Empty));
				l_Peer.Take(NetworkCodes.FIRE_SHOT_REQUEST);
				string l_Shot = l_Peer.Take(NetworkCodes.FIRE_SHOT_REQUEST);
				Assert.Equal(NetworkManager.UserID, TranslationBase.decodeAttrib<string>(ref l_Shot));
				Assert.Equal(l_Keep.m_TowerID, TranslationBase.decodeAttrib<string>(ref l_Shot));
				Assert.Equal(0, TranslationBase.decodeAttrib<int>(ref l_Shot));
				Assert.Equal(270f, TranslationBase.decodeAttrib<float>(ref l_Shot));
			}
			finally
			{
				EngineHost.Reset();
			}
		}
	}

	[Fact]
	public void WhenTheHostLeavesTheLobbyTheOtherSeesThemRemovedAndBecomesHost()
	{
		OnlineKit.Client();
		using (LocalGameServer l_Server = new LocalGameServer(NetworkInstance.SERVER_PORT_TO_USE))
		using (OnlineKit.Peer l_Peer = new OnlineKit.Peer(l_Server.GamePort, "Rival"))
		{
			try
			{
				LobbyManager l_Lobby = JoinPeersRoom(l_Peer);
				Assert.False(l_Lobby.IsHost());

				l_Peer.Send(NetworkCodes.LEAVE_ROOM.GenerateNetworkString(1));
				Assert.True(OnlineKit.RunUntil(() => l_Lobby.m_ActivePlayers == 1 && l_Lobby.IsHost()));
				Assert.Equal("1 / 4", l_Lobby.m_MatchManager.m_PlayerCount.text);
				Assert.Null(GameManager.Instance.GetPlayerControllerByID(l_Peer.m_PlayerID));
			}
			finally
			{
				EngineHost.Reset();
			}
		}
	}

	[Theory]
	[InlineData(GameConnectivityType.OnlineMatchmaking, 1)]
	[InlineData(GameConnectivityType.OnlinePrivateGame, 2)]
	public void ACustomOnlineMatchOpensARoomOnTheChosenMapThatOnlyTheSameKindOfSearchJoins(GameConnectivityType a_Type, int a_Rooms)
	{
		OnlineKit.Client();
		using (LocalGameServer l_Server = new LocalGameServer(NetworkInstance.SERVER_PORT_TO_USE))
		using (OnlineKit.Peer l_Peer = new OnlineKit.Peer(l_Server.GamePort, "Rival"))
		{
			try
			{
				LobbyManager l_Lobby = OnlineKit.Lobby();
				SignIn();
				GameObject l_Object = new GameObject("CustomMatch");
				l_Object.SetActive(false);
				CustomMatchUIManager l_Menu = l_Object.AddComponent<CustomMatchUIManager>();
				foreach (string l_Field in new[] { "m_ConectivityType", "m_LabelTurnType", "m_LabelTurnLength", "m_LabelAIEnabled", "m_LabelMapName" })
				{
					GameDKit.Set(l_Menu, l_Field, MatchScene.Child(l_Object, l_Field).AddComponent<UILabel>());
				}
				GameDKit.Set(l_Menu, "m_TurnLengthGO", MatchScene.Child(l_Object, "TurnLength"));
				GameDKit.Set(l_Menu, "m_TurnBasedGroup", MatchScene.Child(l_Object, "TurnBased"));
				GameDKit.Set(l_Menu, "m_MapImage", MatchScene.Child(l_Object, "MapImage").AddComponent<UITexture>());
				GameDKit.Set(l_Menu, "m_LobbyManager_Temp", l_Lobby);
				GameDKit.Set(l_Menu, "m_MapList", new[] { "RANDOM", "MP_1", "MP_2" });
				l_Object.SetActive(true);
				l_Menu.GameConnectivityType = a_Type;
				l_Menu.SelectPrev_Map();
				l_Menu.OnClick_Start();

				Assert.True(OnlineKit.RunUntil(() => l_Lobby.m_ActivePlayers == 1));
				Assert.False(l_Object.activeSelf);
				Assert.Equal(LobbyManager.Temp_MapNameConverter("MP_2"), l_Lobby.m_MapNameLabel.text);
				Assert.True(l_Lobby.IsHost());
				l_Peer.FindGame();
				Assert.Equal(a_Rooms, l_Server.Rooms.Count);
				Assert.Equal("MP_2", l_Server.Rooms[0].m_Map);
				Assert.True(OnlineKit.RunUntil(() => l_Lobby.m_ActivePlayers == 3 - a_Rooms));
			}
			finally
			{
				EngineHost.Reset();
			}
		}
	}
}
