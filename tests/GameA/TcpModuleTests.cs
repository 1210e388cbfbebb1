/*
 * Opens a TcpListener on a free loopback port, connects an UnsecureTCPModule to it and writes raw
 * encoded bytes from the server side. It then reads NetworkManager.InboundGameMessages, the static
 * queue the module fills as data arrives. The first test splits a bit-coded blob (opening signal,
 * character length, delimiter, body) across two writes and checks it is queued only once whole,
 * then that ShutdownModule ends the stream. The second sends a framed message followed by a blob
 * in a single write. Both tests clear the shared queue before and after they run.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

/// <summary>The TCP client base against a server on this machine: bit-coded blobs split over packets, and shutdown closing the link.</summary>
public class TcpModuleTests
{
	/// <summary>
	/// Polls every 10 ms for up to five seconds and returns the condition's final value, so a
	/// success right at the limit still counts.
	/// </summary>
	private static bool WaitFor(Func<bool> a_Condition)
	{
		Stopwatch l_Watch = Stopwatch.StartNew();
		while (!a_Condition() && l_Watch.ElapsedMilliseconds < 5000)
		{
			Thread.Sleep(10);
		}
		return a_Condition();
	}

	[Fact]
	public void BitCodedBlobArrivesWholeAndShutdownClosesTheLink()
	{
		TcpListener l_Server = new TcpListener(IPAddress.Loopback, 0);
		l_Server.Start();
		UnsecureTCPModule l_Module = new UnsecureTCPModule(ServerRole.Game_Server, (byte)'G');
		try
		{
			l_Module.Connect("127.0.0.1", ((IPEndPoint)l_Server.LocalEndpoint).Port);
			using TcpClient l_Client = l_Server.AcceptTcpClient();
			NetworkStream l_Stream = l_Client.GetStream();
			Assert.True(WaitFor(() => l_Module.Connected));
			NetworkManager.InboundGameMessages.Clear();
			string l_Blob = "MAP\u00ff\u0001\u0004DATA";
			// The length written is the blob's character count, followed by the delimiter and the
			// body.
			string l_Wire = NetworkCodes.BIT_CODE_SIGNAL.m_Opening + l_Blob.Length + NetworkCodes.MESSAGE_DELIMITER + l_Blob;

			byte[] l_Bytes = BaseTCPModule.NETWORK_ENCODING.GetBytes(l_Wire);
			// The first ten bytes end partway through the blob, so 100 ms later nothing may be
			// queued yet.
			l_Stream.Write(l_Bytes, 0, 10);
			Thread.Sleep(100);
			Assert.Empty(NetworkManager.InboundGameMessages);
			l_Stream.Write(l_Bytes, 10, l_Bytes.Length - 10);
			Assert.True(WaitFor(() => NetworkManager.InboundGameMessages.Count == 1));
			// The queued text keeps the opening signal but drops the length and the delimiter.
			Assert.Equal(NetworkCodes.BIT_CODE_SIGNAL.m_Opening + l_Blob, NetworkManager.InboundGameMessages[0].m_Message);
			// The module ID is the byte given to the constructor.
			Assert.Equal((byte)'G', NetworkManager.InboundGameMessages[0].m_ModuleID);

			l_Module.ShutdownModule();
			l_Stream.ReadTimeout = 5000;
			byte[] l_Buffer = new byte[256];
			bool l_Closed = false;
			try
			{
				// Read returns 0 when the peer closes in an orderly way. A read that outlasts the
				// five-second timeout throws an IOException without a reset code, and the test
				// fails.
				while (l_Stream.Read(l_Buffer, 0, l_Buffer.Length) > 0)
				{
				}
				l_Closed = true;
			}
			catch (System.IO.IOException a_Error)
			{
				// The module closes without lingering: a reset, not a timeout.
				l_Closed = a_Error.InnerException is SocketException l_Socket && l_Socket.SocketErrorCode == SocketError.ConnectionReset;
			}
			Assert.True(l_Closed);
		}
		finally
		{
			// On success this runs a second time, after the shutdown above.
			l_Module.ShutdownModule();
			l_Server.Stop();
			NetworkManager.InboundGameMessages.Clear();
		}
	}

	[Fact]
	public void FramedMessageBeforeBitCodedBlobInOneBufferIsQueued()
	{
		TcpListener l_Server = new TcpListener(IPAddress.Loopback, 0);
		l_Server.Start();
		UnsecureTCPModule l_Module = new UnsecureTCPModule(ServerRole.Game_Server, (byte)'G');
		try
		{
			l_Module.Connect("127.0.0.1", ((IPEndPoint)l_Server.LocalEndpoint).Port);
			using TcpClient l_Client = l_Server.AcceptTcpClient();
			Assert.True(WaitFor(() => l_Module.Connected));
			NetworkManager.InboundGameMessages.Clear();
			string l_Blob = "MAPDATA";
			string l_Wire = NetworkCodes.START_OF_MESSAGE + "Xhello" + NetworkCodes.END_OF_MESSAGE
				+ NetworkCodes.BIT_CODE_SIGNAL.m_Opening + l_Blob.Length + NetworkCodes.MESSAGE_DELIMITER + l_Blob;
			byte[] l_Bytes = BaseTCPModule.NETWORK_ENCODING.GetBytes(l_Wire);
			l_Client.GetStream().Write(l_Bytes, 0, l_Bytes.Length);
			Assert.True(WaitFor(() => NetworkManager.InboundGameMessages.Count > 0));
			// The framed message that came first in the buffer is queued first, without its marks.
			Assert.Equal("Xhello", NetworkManager.InboundGameMessages[0].m_Message);
		}
		finally
		{
			l_Module.ShutdownModule();
			l_Server.Stop();
			NetworkManager.InboundGameMessages.Clear();
		}
	}
}
