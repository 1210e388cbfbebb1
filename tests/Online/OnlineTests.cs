/*
 * Drives online play end to end against a local server on this machine. Each test but one runs
 * inside OnlineKit.Run, which starts the server and a socket-scripted peer named "Rival", boots
 * the menu, and tears all of it down afterward. The client is moved by typed steps and frame runs,
 * and the peer's side is checked by taking decoded messages off its queue. StartMatch is shared by
 * the match tests: it takes both players through the lobby's ready step and the map load until the
 * game state is Running. The custom-match test boots without Run, so no server is started.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Online play from the start's menu against the servers' stand-in (LocalGameServer) on this machine; the second
/// player is scripted on a plain socket, since the engine stand-in is one static world per process.
/// </summary>
public class OnlineTests
{
	/// <summary>
	/// Runs twice: with false the peer opens the room and the client joins it, and with true the
	/// client opens it.
	/// </summary>
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void QuickPlayFromTheMultiplayerPageMeetsTheOtherPlayerInOneLobby(bool a_ClientFirst)
	{
		OnlineKit.Run(l_Peer =>
		{
			LobbyManager l_Lobby = OnlineKit.QuickPlay(l_Peer, a_ClientFirst);

			Assert.True(l_Lobby.gameObject.activeInHierarchy);
			Assert.False(MenuKit.Find("MultiplayerPage").activeSelf);
			// Whoever opened the room hosts, so the client is host only when it searched first.
			Assert.Equal(a_ClientFirst, l_Lobby.IsHost());
			Assert.Equal("2 / 4", l_Lobby.m_MatchManager.m_PlayerCount.text);
			// The rival's team depends on join order: team 0 when it opened the room, team 1 when
			// it joined after the client.
			Lobby_Player l_Rival = l_Lobby.m_Teams[a_ClientFirst ? 1 : 0].m_Players[0];
			Assert.Equal("Rival", l_Rival.m_PlayerName.text);
			Assert.Equal(Lobby_Player_Type.OnlinePlayer, l_Rival.m_PlayerType);
			Assert.False(l_Rival.m_WaitingForPlayerGroup.activeSelf);
			// Only when the peer opened the room does the client's arrival reach it as an
			// ADD_PLAYER whose decoded player ID is the client's user ID.
			if (!a_ClientFirst)
			{
				string l_Joined = l_Peer.Take(NetworkCodes.ADD_PLAYER);
				Assert.Equal(NetworkManager.UserID, TranslationBase.decodeAttrib<Lobby_PlayerModel>(ref l_Joined).m_PlayerID);
			}
		});
	}

	[Fact]
	public void ALineTypedInTheLobbyChatShowsForBothAndAnEmptyLineIsNotSent()
	{
		OnlineKit.Run(l_Peer =>
		{
			LobbyManager l_Lobby = OnlineKit.QuickPlay(l_Peer);

			// The first Return is pressed on an empty input. Take returns the earliest matching
			// message, so if an empty line had been sent, it would be taken here and the "good
			// luck" check would fail.
			OnlineKit.Play("click ChatInput", "press Return", "type good luck", "press Return");
			string l_Line = l_Peer.Take(NetworkCodes.SEND_MESSAGE);
			// Each decodeAttrib reads the next field of the body: chat context, sender ID, then
			// text.
			Assert.Equal(ChatContext.Room, (ChatContext)TranslationBase.decodeAttrib<int>(ref l_Line));
			Assert.Equal(NetworkManager.UserID, TranslationBase.decodeAttrib<string>(ref l_Line));
			Assert.Equal("good luck", TranslationBase.decodeAttrib<string>(ref l_Line));
			// The reply uses the player ID the peer got in FindGame, so the client shows it under
			// the name "Rival".
			l_Peer.Send(NetworkCodes.SEND_MESSAGE.GenerateNetworkString(ChatContext.Room, l_Peer.m_PlayerID, "have fun"));
			UILabel l_Box = l_Lobby.m_ChatPane.m_ChatBox.textLabel;
			// Waits, because the reply comes over the socket; both lines must appear in sending
			// order.
			Assert.True(OnlineKit.RunUntil(() => l_Box.text == "Dummy User: good luck\nRival: have fun"));
			Assert.Equal(string.Empty, l_Lobby.m_ChatPane.m_InputBox.value);
		});
	}

	/// <summary>Both players ready in the lobby; runs until the server has launched MP_1 for both and the match runs.</summary>
	private static GameManager StartMatch(OnlineKit.Peer a_Peer)
	{
		OnlineKit.QuickPlay(a_Peer);
		// The peer marks itself ready before the client clicks Ready. The server's LAUNCH_GAME
		// must then reach the peer.
		a_Peer.Send(NetworkCodes.SET_READY.GenerateNetworkString(a_Peer.m_PlayerID));
		OnlineKit.Play("click ReadyButton");
		a_Peer.Take(NetworkCodes.LAUNCH_GAME);
		GameManager l_Game = GameManager.Instance;
		// Up to 3000 frames, 1 ms apart, for the map to load with both players listed and the
		// state at Waiting.
		Assert.True(EngineHost.RunUntil(() => { System.Threading.Thread.Sleep(1); return JALVIBEXApplication.loadedLevelName == MatchScene.MAP && l_Game.m_PlayerList.Count == 2 && l_Game.m_CurrentState == GameManager.GameState.Waiting; }, 3000));
		// A second SET_READY, sent inside the match, and the peer's taken UPDATE_ROOM_STATE come
		// before the client reaches Running.
		a_Peer.Send(NetworkCodes.SET_READY.GenerateNetworkString(a_Peer.m_PlayerID));
		a_Peer.Take(NetworkCodes.UPDATE_ROOM_STATE);
		Assert.True(OnlineKit.RunUntil(() => l_Game.m_CurrentState == GameManager.GameState.Running));
		return l_Game;
	}

	[Fact]
	public void ShotsFiredByEitherPlayerLandAndDamageTheKeepsOnBoth()
	{
		OnlineKit.Run(l_Peer =>
		{
			GameManager l_Game = StartMatch(l_Peer);

			// The peer opened the room (QuickPlay's default), and it sits at index 0, which the
			// user-code check confirms.
			Player l_Rival = l_Game.m_PlayerList[0];
			Player l_Me = l_Game.m_PlayerList[1];
			Assert.Equal(l_Peer.m_PlayerID, l_Rival.m_UserCode);
			Assert.True(MatchKeys.FireAt(l_Me, 0, l_Rival.m_Towers[0].transform.position));
			string l_Shot = l_Peer.Take(NetworkCodes.FIRE_SHOT_REQUEST);
			Assert.Equal(NetworkManager.UserID, TranslationBase.decodeAttrib<string>(ref l_Shot));
			string l_Damage = l_Peer.Take(NetworkCodes.DAMAGE_ENTITY);
			// The two leading ints appear swapped in the peer's own DAMAGE_ENTITY further down.
			Assert.Equal(1, TranslationBase.decodeAttrib<int>(ref l_Damage));
			Assert.Equal(0, TranslationBase.decodeAttrib<int>(ref l_Damage));
			Assert.Equal(l_Rival.m_Towers[0].m_TowerID, TranslationBase.decodeAttrib<string>(ref l_Damage));
			Assert.True(OnlineKit.RunUntil(() => l_Rival.m_Towers[0].m_HitPoints.m_CurrentHP == MatchPrefabs.HITPOINTS - MatchScene.DAMAGE));

			// The rival's shot, and its damage as the rival's game sends it when the shot lands there.
			TowerNode_Building l_Keep = l_Me.m_Towers[0];
			Vector3 l_Offset = l_Keep.transform.position - l_Rival.m_Towers[0].transform.position;
			// Atan2(x, z) gives a heading from +z toward +x in degrees. Adding 360 and taking the
			// remainder keeps it in [0, 360): an offset of (-1, 0, 0) gives -90, then 270. The
			// last argument is the distance as a fraction of MatchScene.RANGE.
			l_Peer.Send(NetworkCodes.FIRE_SHOT_REQUEST.GenerateNetworkString(l_Peer.m_PlayerID, l_Rival.m_Towers[0].m_TowerID, 0, (Mathf.Atan2(l_Offset.x, l_Offset.z) * Mathf.Rad2Deg + 360f) % 360f, l_Offset.magnitude / MatchScene.RANGE));
			// The rival's shot appears on the client as a projectile with owner ID 1.
			Assert.True(OnlineKit.RunUntil(() => l_Game.m_Projectiles.Exists(a_Shot => a_Shot.m_OwnerID == 1)));
			// The damage comes from the peer, not from the client's own projectile. The keep loses
			// one DAMAGE, and the rival's projectile must also be gone.
			l_Peer.Send(NetworkCodes.DAMAGE_ENTITY.GenerateNetworkString(0, 1, l_Keep.m_TowerID, MatchScene.DAMAGE));
			Assert.True(OnlineKit.RunUntil(() => l_Keep.m_HitPoints.m_CurrentHP == MatchPrefabs.HITPOINTS - MatchScene.DAMAGE && !l_Game.m_Projectiles.Exists(a_Shot => a_Shot.m_OwnerID == 1)));
		});
	}

	[Fact]
	public void AWarriorSpawnedByABarracksWalksOnThePathSyncedThroughTheServer()
	{
		// The trailing true starts the local web host as well.
		OnlineKit.Run(l_Peer =>
		{
			GameManager l_Game = StartMatch(l_Peer);

			Player l_Me = l_Game.m_PlayerList[1];
			// Gold is set directly before the build fired from slot 2, which then appears as the
			// second tower.
			l_Me.m_GoldCount = 1;
			Assert.True(MatchKeys.FireAt(l_Me, 2, new Vector3(10f, 0f, 10f)));
			Assert.True(OnlineKit.RunUntil(() => l_Me.m_Towers.Count == 2));
			// SPAWN_UNIT decodes as 1, the barracks' tower ID, then the new unit's ID, which the
			// spawned unit must carry.
			string l_Spawn = l_Peer.Take(NetworkCodes.SPAWN_UNIT);
			Assert.Equal(1, TranslationBase.decodeAttrib<int>(ref l_Spawn));
			Assert.Equal(l_Me.m_Towers[1].m_TowerID, TranslationBase.decodeAttrib<string>(ref l_Spawn));
			string l_UnitID = TranslationBase.decodeAttrib<string>(ref l_Spawn);
			Assert.True(OnlineKit.RunUntil(() => l_Me.m_UnitList.Count == 1));
			UnitAI l_Unit = (UnitAI)System.Linq.Enumerable.First(l_Me.m_UnitList.Values);
			Assert.Equal(l_UnitID, l_Unit.TowerNode_Building.m_TowerID);

			string l_Sync = l_Peer.Take(NetworkCodes.SYNC_UNIT);
			Assert.Equal(l_UnitID, TranslationBase.decodeAttrib<string>(ref l_Sync));
			Vector3 l_From = l_Unit.transform.position;
			// The unit must end up at least 1 closer to SPAWNS[0] than where it started.
			Assert.True(OnlineKit.RunUntil(() => l_Unit.transform.position.HeightlessDistance(MatchScene.SPAWNS[0]) < l_From.HeightlessDistance(MatchScene.SPAWNS[0]) - 1f));
		}, true);
	}

	[Fact]
	public void AQuickChatMessageOnKeysThePlayerBoundReachesTheOtherPlayer()
	{
		OnlineKit.Run(l_Peer =>
		{
			UnityJALVIBEXInputGroup l_Keys = JALVIBEXInput.GetInputGroup(MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetKeyboardMouseController().InputOwnerIndex);
			// Binds actions 26 to 32 to Alpha1 to Alpha7 (i - 26 offsets the key), so 29 is Alpha4
			// and 28 is Alpha3. This happens before the match starts.
			for (int i = 26; i <= 32; i++)
			{
				l_Keys.Bind(i, new MultiKeyCode(KeyCode.Alpha1 + i - 26));
			}
			StartMatch(l_Peer);

			// Warnings (29), then Incoming (28).
			OnlineKit.Play("press Alpha4", "press Alpha3");
			// The first chat line the peer takes must contain "Incoming!".
			string l_Line = l_Peer.Take(NetworkCodes.SEND_MESSAGE);
			Assert.Equal(ChatContext.Room, (ChatContext)TranslationBase.decodeAttrib<int>(ref l_Line));
			Assert.Equal(NetworkManager.UserID, TranslationBase.decodeAttrib<string>(ref l_Line));
			Assert.Contains("Incoming!", TranslationBase.decodeAttrib<string>(ref l_Line));
		});
	}

	[Fact]
	public void TheOtherPlayerLeavingEndsTheMatchWithThisPlayerTheWinner()
	{
		OnlineKit.Run(l_Peer =>
		{
			GameManager l_Game = StartMatch(l_Peer);

			// Once the peer leaves, the client ends the match and marks player 0 inactive. The
			// client's own player is checked as the first entry of m_DefeatedPlayers.
			l_Peer.Send(NetworkCodes.LEAVE_ROOM.GenerateNetworkString(1));
			Assert.True(OnlineKit.RunUntil(() => l_Game.m_CurrentState == GameManager.GameState.Ended && l_Game.m_PlayerList[0].m_InActive));
			Assert.Equal(l_Game.m_PlayerList[1], l_Game.m_DefeatedPlayers[0]);
		});
	}

	[Fact]
	public void OnlineOnTheCustomMatchPageWithoutTheServersShowsNoServerConnection()
	{
		// No server is started here. Starting an online custom match shows the notice and leaves
		// the page open.
		OnlineKit.Boot();
		OnlineKit.Play("click CustomMatchButton", "click ConnectivityButton", "click StartButton");

		Assert.Equal("No Server Connection", NotificationWindow.m_Instance.m_Title.text);
		Assert.True(NotificationWindow.m_Instance.m_ViewChild.activeSelf);
		Assert.True(MenuKit.Find("CustomMatch").activeSelf);
	}

	[Fact]
	public void LeavingTheLobbyLeavesTheRoomAndReturnsToTheMultiplayerPage()
	{
		OnlineKit.Run(l_Peer =>
		{
			// Client first, so the client hosts. Leaving clears the session and swaps the lobby
			// for the multiplayer page, and the peer then gets REMOVE_PLAYER.
			LobbyManager l_Lobby = OnlineKit.QuickPlay(l_Peer, true);

			OnlineKit.Play("click LeaveButton");
			Assert.Null(MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.CurrentMultiplayerSession);
			Assert.False(l_Lobby.gameObject.activeSelf);
			Assert.True(MenuKit.Find("MultiplayerPage").activeInHierarchy);
			l_Peer.Take(NetworkCodes.REMOVE_PLAYER);
		});
	}
}
