using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>What the online tests share: the start's boot, the player's steps and waits, and a scripted second player.</summary>
internal static class OnlineKit
{
	/// <summary>The start's boot to the signed-in menu.</summary>
	internal static MainMenuManager Boot()
	{
		return MenuKit.Boot(new List<string>());
	}

	/// <summary>
	/// The start's boot, run on until the account server's login has come in with the commander list (its connection
	/// comes first: a page opened in between is refilled by the list).
	/// </summary>
	internal static void BootToAccountLogin()
	{
		bool l_LoggedIn = false;
		Action l_OnLogin = () => l_LoggedIn = true;
		GameManager.OnAccountServerConnected += l_OnLogin;
		Boot();
		Assert.True(RunUntil(() => l_LoggedIn));
		GameManager.OnAccountServerConnected -= l_OnLogin;
	}

	/// <summary>Plays the player's steps (Start/Steps.cs), one a line.</summary>
	internal static void Play(params string[] a_Steps)
	{
		Steps.Run(new StringReader(string.Join("\n", a_Steps)), TextWriter.Null, 100000);
	}

	/// <summary>Clicks Multiplayer on the root page and waits until the routing server has logged the player in.</summary>
	internal static MultiplayerMenuManager SignIn()
	{
		Play("click MultiplayerButton");
		Assert.True(RunUntil(() => NetworkManager.m_Instance.m_LoggedIn && !MultiplayerMenuManager.Instance.m_NoInternetParent.activeSelf));
		return MultiplayerMenuManager.Instance;
	}

	/// <summary>Signs in and clicks real-time quick play; the peer's search meets it in one room (the first one in opens it).</summary>
	internal static LobbyManager QuickPlay(Peer a_Peer, bool a_ClientFirst = false)
	{
		if (!a_ClientFirst)
		{
			a_Peer.FindGame();
		}
		SignIn();
		Play("click QuickPlayRealTimeButton");
		Assert.True(RunUntil(() => LobbyManager.m_Instance != null && LobbyManager.m_Instance.m_ActivePlayers >= 1));
		if (a_ClientFirst)
		{
			a_Peer.FindGame();
		}
		Assert.True(RunUntil(() => LobbyManager.m_Instance.m_ActivePlayers == 2));
		return LobbyManager.m_Instance;
	}

	/// <summary>
	/// Starts the servers' stand-in (with its web host serving the build's files when a_Web) and the peer "Rival", boots
	/// the start to the signed-in menu and runs a_Test; then ends all of it (End), whatever the test's outcome.
	/// </summary>
	internal static void Run(Action<Peer> a_Test, bool a_Web = false)
	{
		using (LocalGameServer l_Server = new LocalGameServer(NetworkInstance.SERVER_PORT_TO_USE))
		using (IDisposable l_Web = a_Web ? new LocalWebServer(AssetBundleKit.HTTP_PORT, AppContext.BaseDirectory) : null)
		using (Peer l_Peer = new Peer(l_Server.GamePort, "Rival"))
		{
			try
			{
				Boot();
				a_Test(l_Peer);
			}
			finally
			{
				End(l_Server, l_Peer);
			}
		}
	}

	/// <summary>
	/// Stops the servers and the peer, lets the client take in the lost links in its own world (the network's disconnect
	/// list and events are static, so a later world would take them in), then resets the world.
	/// </summary>
	internal static void End(params IDisposable[] a_Links)
	{
		foreach (IDisposable l_Link in a_Links)
		{
			l_Link.Dispose();
		}
		RunUntil(() => !NetworkManager.IsConnected && !NetworkInstance.Instance.ServerConnected(ServerRole.Game_Server));
		EngineHost.RunFrames(10);
		EngineHost.Reset();
	}

	/// <summary>Runs frames, a little apart, until the condition holds or about ten seconds pass.</summary>
	internal static bool RunUntil(Func<bool> a_Condition)
	{
		return EngineHost.RunUntil(() => { System.Threading.Thread.Sleep(2); return a_Condition(); }, 5000);
	}

	/// <summary>
	/// The second player, scripted on a plain socket in the game's message format (the engine stand-in is one static
	/// world per process, so a second client can't live in the test's process).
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

		/// <summary>Searches a quick real-time game as the client does after login; gives the JOIN_ROOM body.</summary>
		public string FindGame()
		{
			Send(NetworkCodes.FIND_RANDOM_GAME.GenerateNetworkString("~", false, false, 15));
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

		/// <summary>Whether a message with the code has come in (it stays queued).</summary>
		public bool Has(NetworkCodePair a_Code)
		{
			Read();
			return m_Messages.Exists(a_Message => a_Message[1].ToString() == a_Code.m_Key);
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
