// Stand-in for one client link on the game's online servers: reads the game's framed messages, writes replies.
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// One client connected to a role of the LocalGameServer, with what the game server knows of its player.
/// </summary>
public class ServerConnection
{
	private TcpClient m_Client;
	private Thread m_Reader;

	/// <summary>The server role this link was accepted on.</summary>
	public ServerRole m_Role;
	/// <summary>Player ID handed out at game-server login (empty before).</summary>
	public string m_PlayerID = string.Empty;
	/// <summary>Full login name as the client sent it (display name, user ID, console).</summary>
	public string m_NameFull = string.Empty;
	/// <summary>Console type sent at login.</summary>
	public ConsoleType m_Console;
	/// <summary>Commander chosen at login.</summary>
	public int m_Commander;
	/// <summary>Room the player is in, or null.</summary>
	public ServerRoom m_Room;
	/// <summary>Lobby slot in the room.</summary>
	public int m_Slot;
	/// <summary>Number of ready messages sent since joining the room (lobby ready, then match loaded).</summary>
	public int m_ReadyCount;

	/// <summary>Starts reading the link; each whole message goes to a_OnMessage, a closed link to a_OnClosed.</summary>
	public ServerConnection(TcpClient a_Client, ServerRole a_Role, Action<ServerConnection, string> a_OnMessage, Action<ServerConnection> a_OnClosed)
	{
		m_Client = a_Client;
		m_Role = a_Role;
		m_Reader = new Thread(() => ReadLoop(a_OnMessage, a_OnClosed));
		m_Reader.IsBackground = true;
		m_Reader.Start();
	}

	private void ReadLoop(Action<ServerConnection, string> a_OnMessage, Action<ServerConnection> a_OnClosed)
	{
		StringBuilder l_Received = new StringBuilder();
		byte[] l_Buffer = new byte[65536];
		try
		{
			int l_Read;
			while ((l_Read = m_Client.GetStream().Read(l_Buffer, 0, l_Buffer.Length)) > 0)
			{
				// Pings ('\b') are not framed and need no answer here.
				l_Received.Append(BaseTCPModule.NETWORK_ENCODING.GetString(l_Buffer, 0, l_Read).Replace("\b", string.Empty));
				string l_All = l_Received.ToString();
				int l_End;
				while ((l_End = l_All.IndexOf(NetworkCodes.END_OF_MESSAGE)) >= 0)
				{
					int l_Start = l_All.IndexOf(NetworkCodes.START_OF_MESSAGE);
					if (l_Start >= 0 && l_Start < l_End)
					{
						a_OnMessage(this, l_All.Substring(l_Start + 1, l_End - l_Start - 1));
					}
					l_All = l_All.Substring(l_End + 1);
				}
				l_Received.Clear().Append(l_All);
			}
		}
		catch (Exception)
		{
		}
		a_OnClosed(this);
	}

	/// <summary>Sends a message built with NetworkCodePair.GenerateNetworkString, framed as the client reads it.</summary>
	public void Send(StringBuilder a_Message)
	{
		byte[] l_Bytes = BaseTCPModule.NETWORK_ENCODING.GetBytes(NetworkCodes.START_OF_MESSAGE + a_Message.ToString() + NetworkCodes.END_OF_MESSAGE);
		try
		{
			lock (this)
			{
				m_Client.GetStream().Write(l_Bytes, 0, l_Bytes.Length);
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>Closes the link.</summary>
	public void Close()
	{
		m_Client.Close();
	}
}
