/*
 * Boots the start scenes and queues an outbound account or routing message while no server
 * listens. It then opens a LocalServer on the port that message goes to, so the kept
 * NetworkManager connects and sends its queue. LocalServer accepts one client only when one is
 * pending, and rebuilds start-and-end-marked frames from whatever bytes have arrived. RunUntil
 * keeps engine frames running so the game side moves on. A login can arrive before the queued
 * message, so those tests take whichever of the first two messages is not the login. The last test
 * keeps the routing port busy to count how often a timed-out connect is retried. Each test resets
 * EngineHost at its end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>The start's kept NetworkManager and the Translation handlers, against servers the test opens on 127.0.0.1.</summary>
public class NetworkMessagingTests
{
	/// <summary>A server socket on this machine that takes one client and speaks the game's framing.</summary>
	internal sealed class LocalServer : IDisposable
	{
		private TcpListener m_Listener;
		private TcpClient m_Client;
		/// <summary>
		/// Holds received text not yet taken as a frame. It is kept across calls so a frame split
		/// over several reads joins up.
		/// </summary>
		private StringBuilder m_Received = new StringBuilder();

		public LocalServer(int a_Port)
		{
			m_Listener = new TcpListener(IPAddress.Loopback, a_Port);
			m_Listener.Start();
		}

		/// <summary>
		/// Gives the port actually bound, which differs from a_Port when 0 was passed.
		/// </summary>
		public int Port { get { return ((IPEndPoint)m_Listener.LocalEndpoint).Port; } }

		/// <summary>Runs frames until a whole message has come in; gives it without its start and end marks.</summary>
		public string WaitForMessage()
		{
			string l_Message = null;
			// The assignment inside the lambda keeps the taken message for the return.
			Assert.True(RunUntil(() => (l_Message = TakeMessage()) != null));
			return l_Message;
		}

		/// <summary>Sends a message built by the client's own code, framed as a server frames it.</summary>
		public void Send(StringBuilder a_Message)
		{
			byte[] l_Bytes = BaseTCPModule.NETWORK_ENCODING.GetBytes(NetworkCodes.START_OF_MESSAGE + a_Message.ToString() + NetworkCodes.END_OF_MESSAGE);
			m_Client.GetStream().Write(l_Bytes, 0, l_Bytes.Length);
		}

		private string TakeMessage()
		{
			if (m_Client == null)
			{
				// Checking Pending first keeps AcceptTcpClient from blocking before the game has
				// connected.
				if (!m_Listener.Pending())
				{
					return null;
				}
				m_Client = m_Listener.AcceptTcpClient();
			}
			// Drains every byte already available without waiting for more.
			while (m_Client.Available > 0)
			{
				byte[] l_Buffer = new byte[m_Client.Available];
				int l_Read = m_Client.GetStream().Read(l_Buffer, 0, l_Buffer.Length);
				m_Received.Append(BaseTCPModule.NETWORK_ENCODING.GetString(l_Buffer, 0, l_Read));
			}
			string l_All = m_Received.ToString();
			int l_Start = l_All.IndexOf(NetworkCodes.START_OF_MESSAGE);
			int l_End = l_All.IndexOf(NetworkCodes.END_OF_MESSAGE);
			// Returns null until the buffer holds a start mark with an end mark after it.
			if (l_Start < 0 || l_End < l_Start)
			{
				return null;
			}
			// Removes everything up to and including the end mark, so bytes after it stay for the
			// next call. The +1 and -1 offsets treat each mark as one character.
			m_Received.Remove(0, l_End + 1);
			return l_All.Substring(l_Start + 1, l_End - l_Start - 1);
		}

		public void Dispose()
		{
			if (m_Client != null)
			{
				m_Client.Close();
			}
			m_Listener.Stop();
		}
	}

	/// <summary>Runs frames, a little apart, until the condition holds or about ten seconds pass.</summary>
	internal static bool RunUntil(Func<bool> a_Condition)
	{
		// Sleeping 2 ms per frame over at most 5000 frames gives the roughly ten-second bound.
		return EngineHost.RunUntil(() => { Thread.Sleep(2); return a_Condition(); }, 5000);
	}

	/// <summary>Checks the message's code and gives its body.</summary>
	internal static string Body(string a_Message, NetworkCodePair a_Code)
	{
		// The code key is expected at index 1 of the message once its frame marks are removed.
		Assert.Equal(a_Code.m_Key, a_Message[1].ToString());
		return NetworkManager.extractMsg(ref a_Message, a_Code);
	}

	[Fact]
	public void AccountMessageQueuedWhileOfflineIsSentOnConnect()
	{
		MenuKit.Relaunch();
		AssetBundleKit.Relaunch();
		Scenes.RegisterAll();
		Scenes.LoadFirstScene();
		EngineHost.RunFrame();
		// Sent before any server listens, so the message waits in OutboundAccountMessages.
		NetworkManager.m_Instance.SetTraitPoints("1,2!", CommanderCharacter.HUMAN_PEON);
		Assert.Single(NetworkManager.OutboundAccountMessages);
		using (LocalServer l_Account = new LocalServer(11113))
		{
			try
			{
				string l_First = l_Account.WaitForMessage();
				string l_Second = l_Account.WaitForMessage();
				// A login may arrive first, so the trait change is whichever of the two is not the
				// login.
				string l_Traits = l_First[1].ToString() == NetworkCodes.LOGIN.m_Key ? l_Second : l_First;
				l_Traits = Body(l_Traits, NetworkCodes.CHANGE_TRAIT_POINTS);
				// Attributes decode in order from the body: the commander first, then the points
				// string.
				Assert.Equal(CommanderCharacter.HUMAN_PEON, (CommanderCharacter)TranslationBase.decodeAttrib<int>(ref l_Traits));
				Assert.Equal("1,2!", TranslationBase.decodeAttrib<string>(ref l_Traits));
				Assert.Empty(NetworkManager.OutboundAccountMessages);
			}
			finally
			{
				EngineHost.Reset();
			}
		}
	}

	[Fact]
	public void ARoutingRequestQueuedWhileTheServerIsDownIsSentOnceItConnects()
	{
		OnlineKit.Boot();
		// Queued while the routing server is down, so it waits in OutboundRoutingMessages.
		NetworkManager.JoinGame("AUS", "1", string.Empty, "7", false, false);
		Assert.Single(NetworkManager.OutboundRoutingMessages);
		using (LocalServer l_Routing = new LocalServer(NetworkInstance.SERVER_PORT_TO_USE))
		{
			try
			{
				string l_First = l_Routing.WaitForMessage();
				string l_Second = l_Routing.WaitForMessage();
				// Body asserts the join-request code, which is the check here.
				Body(l_First[1].ToString() == NetworkCodes.LOGIN.m_Key ? l_Second : l_First, RoutingCodes.ROUTING_JOIN_REQUEST);
				Assert.Empty(NetworkManager.OutboundRoutingMessages);
			}
			finally
			{
				EngineHost.Reset();
			}
		}
	}

	[Fact]
	public void ARoutingConnectThatTimesOutIsRetriedByOneConnectionOnly()
	{
		// A listener whose queue two waiting clients fill leaves the game's connect unanswered until its ten seconds pass.
		TcpListener l_Listener = new TcpListener(IPAddress.Loopback, NetworkInstance.SERVER_PORT_TO_USE);
		// The two clients below connect before the game boots, taking the queue ahead of the game.
		l_Listener.Start(1);
		TcpClient[] l_Waiting = { new TcpClient(), new TcpClient() };
		List<TcpClient> l_Accepted = new List<TcpClient>();
		try
		{
			foreach (TcpClient l_Client in l_Waiting)
			{
				l_Client.Connect(IPAddress.Loopback, NetworkInstance.SERVER_PORT_TO_USE);
			}
			OnlineKit.Boot();
			OnlineKit.Play("click MultiplayerButton");
			System.Diagnostics.Stopwatch l_Clock = System.Diagnostics.Stopwatch.StartNew();
			// Frames run for 11 seconds, past the ten-second connect wait.
			EngineHost.RunUntil(() => { Thread.Sleep(2); return l_Clock.ElapsedMilliseconds > 11000; }, 100000);
			// Accepting the two waiting clients frees the queue for any retry.
			l_Listener.AcceptTcpClient().Close();
			l_Listener.AcceptTcpClient().Close();

			// For about six more seconds, every connection that arrives is accepted and counted.
			// Only one may come.
			EngineHost.RunUntil(() => { Thread.Sleep(2); if (l_Listener.Pending()) { l_Accepted.Add(l_Listener.AcceptTcpClient()); } return l_Clock.ElapsedMilliseconds > 17000; }, 100000);
			Assert.Single(l_Accepted);
		}
		finally
		{
			// Closes accepted and waiting clients alike before the listener stops.
			foreach (TcpClient l_Client in l_Accepted.Concat(l_Waiting))
			{
				l_Client.Close();
			}
			l_Listener.Stop();
			EngineHost.Reset();
		}
	}
}
