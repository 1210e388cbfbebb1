// Stand-in for the game's online servers (routing, account and game server) on this machine: any login is accepted, rooms live in memory only.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// Listens where the client connects (routing, account, game server), answers login and quick
/// matchmaking, keeps rooms of two, and relays lobby and match messages between the players of a
/// room, in the game's own message format. Nothing is stored and nothing is granted that the client checks.
/// </summary>
public class LocalGameServer : IDisposable
{
	/// <summary>Address handed to clients for the game server: the game's host setting (GAME_SERVER_HOST, else this machine).</summary>
	public static readonly string HOST = NetworkInstance.IP_ADDRESS;

	private List<TcpListener> m_Listeners = new List<TcpListener>();
	private List<ServerConnection> m_Connections = new List<ServerConnection>();
	private List<ServerRoom> m_Rooms = new List<ServerRoom>();
	private object m_Lock = new object();
	private int m_NextID = 0;
	private Random m_Random = new Random();
	private volatile bool m_Stopped;
	/// <summary>Password and map of each player's last routing search, by login name, for the room the game server opens.</summary>
	private Dictionary<string, string[]> m_Searches = new Dictionary<string, string[]>();

	/// <summary>Port of the game server (picked by the system when 0 was asked).</summary>
	public int GamePort { get; private set; }

	/// <summary>Map of the rooms this server opens when a search names none.</summary>
	public string m_Map = "MP_1";
	/// <summary>Milliseconds between spawns of a spawner, as the game's spawners default to.</summary>
	public int m_SpawnInterval = 2500;

	/// <summary>Starts the three listeners on this machine (127.0.0.1).</summary>
	public LocalGameServer(int a_RoutingPort, int a_AccountPort = 11113, int a_GamePort = 0)
	{
		Listen(a_RoutingPort, ServerRole.Routing_Server);
		Listen(a_AccountPort, ServerRole.AccountServer);
		GamePort = Listen(a_GamePort, ServerRole.Game_Server);
		m_SpawnTimer = new Timer(a_State => SpawnUnits(), null, m_SpawnInterval, m_SpawnInterval);
	}

	private Timer m_SpawnTimer;

	/// <summary>
	/// The first mission that maps.xml (the game's "maps" resource, under UNITY_RESOURCES_PATH or Resources/ beside the
	/// program) lists for a map's scene, or "" if none.
	/// </summary>
	public static string MissionOf(string a_Map)
	{
		string l_Folder = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
		string l_File = System.IO.Path.Combine(string.IsNullOrEmpty(l_Folder) ? System.IO.Path.Combine(AppContext.BaseDirectory, "Resources") : l_Folder, "maps.xml");
		if (!System.IO.File.Exists(l_File))
		{
			return string.Empty;
		}
		using (System.IO.StreamReader l_Reader = new System.IO.StreamReader(l_File))
		{
			GameMapManager l_Maps = (GameMapManager)new System.Xml.Serialization.XmlSerializer(typeof(GameMapManager)).Deserialize(l_Reader);
			GameMap l_Map = Array.Find(l_Maps.m_Maps, a_Entry => a_Entry.m_SceneName == a_Map);
			return l_Map != null && l_Map.m_Missions.Length > 0 ? l_Map.m_Missions[0].m_MissionName : string.Empty;
		}
	}

	private int Listen(int a_Port, ServerRole a_Role)
	{
		TcpListener l_Listener = new TcpListener(IPAddress.Loopback, a_Port);
		l_Listener.Start();
		m_Listeners.Add(l_Listener);
		Thread l_Accept = new Thread(() =>
		{
			try
			{
				while (!m_Stopped)
				{
					TcpClient l_Client = l_Listener.AcceptTcpClient();
					lock (m_Lock)
					{
						m_Connections.Add(new ServerConnection(l_Client, a_Role, OnMessage, OnClosed));
					}
				}
			}
			catch (Exception)
			{
			}
		});
		l_Accept.IsBackground = true;
		l_Accept.Start();
		return ((IPEndPoint)l_Listener.LocalEndpoint).Port;
	}

	private void OnMessage(ServerConnection a_From, string a_Message)
	{
		if (a_Message.Length < 2)
		{
			return;
		}
		NetworkCodePair l_Code = new NetworkCodePair(a_Message[1].ToString());
		string l_Body = NetworkManager.extractMsg(ref a_Message, l_Code);
		lock (m_Lock)
		{
			switch (a_From.m_Role)
			{
				case ServerRole.Routing_Server: OnRoutingMessage(a_From, l_Code, l_Body); break;
				case ServerRole.AccountServer: OnAccountMessage(a_From, l_Code, l_Body); break;
				case ServerRole.Game_Server: OnGameMessage(a_From, l_Code, l_Body); break;
			}
		}
	}

	private void OnRoutingMessage(ServerConnection a_From, NetworkCodePair a_Code, string a_Body)
	{
		if (a_Code.Equals(NetworkCodes.LOGIN))
		{
			string l_Name = a_From.m_NameFull = TranslationBase.decodeAttrib<string>(ref a_Body);
			a_From.Send(NetworkCodes.LOGIN.GenerateNetworkString(LoginStates.SUCCESSFUL, HelperFunctions.GetSplitValue(l_Name, 0), l_Name));
		}
		else if (a_Code.Equals(RoutingCodes.MATCHMAKE_GAME))
		{
			// Fields: version, build, region, count, cross-play, VR only, password, turn based, turn timer, AI, map, password.
			for (int i = 0; i < 6; i++)
			{
				TranslationBase.decodeAttrib<string>(ref a_Body);
			}
			string l_Password = TranslationBase.decodeAttrib<string>(ref a_Body);
			bool l_TurnBased = TranslationBase.decodeAttrib<bool>(ref a_Body);
			TranslationBase.decodeAttrib<string>(ref a_Body);
			TranslationBase.decodeAttrib<string>(ref a_Body);
			m_Searches[a_From.m_NameFull] = new[] { l_Password, TranslationBase.decodeAttrib<string>(ref a_Body) };
			ServerRoom l_Room = FindOpenRoom(l_TurnBased, l_Password);
			if (l_Room != null)
			{
				a_From.Send(RoutingCodes.MATCHMAKE_GAME.GenerateNetworkString(MatchMakeStates.FOUND_ROOM, "1", l_Room.m_RoomID, HOST, GamePort, ServerProtocolType.TCP));
			}
			else
			{
				a_From.Send(RoutingCodes.MATCHMAKE_GAME.GenerateNetworkString(MatchMakeStates.NO_ROOMS, HOST, GamePort, ServerProtocolType.TCP));
			}
		}
	}

	private void OnAccountMessage(ServerConnection a_From, NetworkCodePair a_Code, string a_Body)
	{
		if (a_Code.Equals(NetworkCodes.LOGIN))
		{
			// No accounts: the commander list comes back empty and the client keeps its defaults.
			a_From.Send(NetworkCodes.LOGIN.GenerateNetworkString(LoginStates.SUCCESSFUL, string.Empty));
		}
	}

	private void OnGameMessage(ServerConnection a_From, NetworkCodePair a_Code, string a_Body)
	{
		ServerRoom l_Room = a_From.m_Room;
		if (a_Code.Equals(NetworkCodes.LOGIN))
		{
			a_From.m_NameFull = TranslationBase.decodeAttrib<string>(ref a_Body);
			a_From.m_Console = TranslationBase.decodeAttrib<ConsoleType>(ref a_Body);
			TranslationBase.decodeAttrib<string>(ref a_Body);
			a_From.m_Commander = TranslationBase.decodeAttrib<int>(ref a_Body);
			a_From.m_PlayerID = "P" + (++m_NextID);
			a_From.Send(NetworkCodes.LOGIN.GenerateNetworkString(LoginStates.SUCCESSFUL));
		}
		else if (a_Code.Equals(NetworkCodes.FIND_RANDOM_GAME))
		{
			// Quick search: "~", turn based, AI, turn timer.
			TranslationBase.decodeAttrib<string>(ref a_Body);
			bool l_TurnBased = TranslationBase.decodeAttrib<bool>(ref a_Body);
			TranslationBase.decodeAttrib<bool>(ref a_Body);
			int l_Timer = TranslationBase.decodeAttrib<int>(ref a_Body);
			// A search made at the routing server (custom match) brings its password and map; a random map ("") takes the server's.
			string[] l_Search;
			if (!m_Searches.TryGetValue(a_From.m_NameFull, out l_Search))
			{
				l_Search = new[] { string.Empty, string.Empty };
			}
			l_Room = FindOpenRoom(l_TurnBased, l_Search[0]);
			if (l_Room == null)
			{
				l_Room = new ServerRoom { m_RoomID = "R" + (++m_NextID), m_TurnBased = l_TurnBased, m_TurnDuration = l_Timer, m_Map = l_Search[1] == string.Empty ? m_Map : l_Search[1], m_Password = l_Search[0] };
				l_Room.m_Mission = MissionOf(l_Room.m_Map);
				m_Rooms.Add(l_Room);
			}
			Join(a_From, l_Room);
		}
		else if (a_Code.Equals(NetworkCodes.JOIN_ROOM))
		{
			string l_RoomID = TranslationBase.decodeAttrib<string>(ref a_Body);
			l_Room = m_Rooms.Find(a_Room => a_Room.m_RoomID == l_RoomID);
			if (l_Room != null && l_Room.IsOpen)
			{
				Join(a_From, l_Room);
			}
			else
			{
				a_From.Send(RoutingCodes.FAILED_JOIN_REQUEST.GenerateNetworkString(JoinRequestResponses.ROOM_FULL | JoinRequestResponses.REATTEMPT_SEARCH));
			}
		}
		else if (l_Room == null)
		{
			return;
		}
		else if (a_Code.Equals(NetworkCodes.SET_READY))
		{
			SetReady(a_From, l_Room);
		}
		else if (a_Code.Equals(NetworkCodes.LAUNCH_GAME))
		{
			Launch(l_Room);
		}
		else if (a_Code.Equals(NetworkCodes.SEND_MESSAGE))
		{
			l_Room.SendToAll(NetworkCodes.SEND_MESSAGE.GenerateNetworkString(a_Body));
		}
		else if (a_Code.Equals(NetworkCodes.FIRE_SHOT_REQUEST))
		{
			// The shot goes to every player with what the server adds: collision point, shot ID, frame and seed. The server
			// works out no collisions: the shot's result lets it end where its own arc meets the ground.
			string l_ShotID = "S" + (++m_NextID);
			l_Room.SendToAll(NetworkCodes.FIRE_SHOT_REQUEST.GenerateNetworkString(a_Body, -1, l_ShotID, l_Room.Frame, m_Random.Next(1, 9001)));
			l_Room.SendToAll(NetworkCodes.SHOT_ACTION_RESULT.GenerateNetworkString(l_ShotID, true, false, 0));
			l_Room.m_Shots.Add(new KeyValuePair<int, string>(a_From.m_Slot, l_ShotID));
		}
		else if (a_Code.Equals(NetworkCodes.DAMAGE_ENTITY))
		{
			// Damage and heals apply on every client only when they come back from the server (damage with its frame).
			l_Room.SendToAll(NetworkCodes.DAMAGE_ENTITY.GenerateNetworkString(a_Body, l_Room.Frame));
		}
		else if (a_Code.Equals(NetworkCodes.SYNC_UNIT))
		{
			// A unit's new path from its owner, with the position (which the clients don't read) and the frame to take it on.
			l_Room.SendToAll(NetworkCodes.SYNC_UNIT.GenerateNetworkString(a_Body, UnityEngine.Vector3.zero, l_Room.LeadFrame));
		}
		else if (a_Code.Equals(NetworkCodes.HEAL_ENTITY))
		{
			l_Room.SendToAll(NetworkCodes.HEAL_ENTITY.GenerateNetworkString(a_Body));
		}
		else if (a_Code.Equals(NetworkCodes.LEAVE_ROOM))
		{
			Leave(a_From);
		}
	}

	private ServerRoom FindOpenRoom(bool a_TurnBased, string a_Password)
	{
		return m_Rooms.Find(a_Room => a_Room.IsOpen && a_Room.m_TurnBased == a_TurnBased && a_Room.m_Password == a_Password);
	}

	/// <summary>Puts a player in the first free slot, sends them the room and tells the others.</summary>
	private void Join(ServerConnection a_Player, ServerRoom a_Room)
	{
		int l_Slot = 0;
		while (a_Room.m_Players.Exists(a_Other => a_Other.m_Slot == l_Slot))
		{
			l_Slot++;
		}
		a_Player.m_Slot = l_Slot;
		a_Player.m_Room = a_Room;
		a_Player.m_ReadyCount = 0;
		a_Room.m_Players.Add(a_Player);

		// Room info: host name, map, mission, max players, rules, host ID.
		List<object> l_Blocks = new List<object>();
		l_Blocks.Add(NetworkCodes.REQUEST_ROOM_INFO.GenerateNetworkString(HelperFunctions.GetSplitValue(a_Room.Host.m_NameFull, 0), a_Room.m_Map, a_Room.m_Mission, a_Room.m_MaxPlayers, a_Room.m_TurnBased, a_Room.m_TurnDuration, a_Room.Host.m_PlayerID).ToString());
		foreach (ServerConnection l_Other in a_Room.m_Players)
		{
			if (l_Other != a_Player)
			{
				l_Blocks.Add(PlayerBlock(l_Other, false).ToString());
				l_Other.Send(PlayerBlock(a_Player, false));
			}
		}
		// The room with the players already in it, then the joiner as the local player (which gives the client its ID).
		a_Player.Send(NetworkCodes.JOIN_ROOM.GenerateNetworkString(l_Blocks.ToArray()));
		a_Player.Send(PlayerBlock(a_Player, true));
	}

	/// <summary>An ADD_PLAYER block: slot, type, then the player's details with their commander.</summary>
	private static System.Text.StringBuilder PlayerBlock(ServerConnection a_Player, bool a_Local)
	{
		string l_Commander = NetworkCodes.CHARACTER_DATA.GenerateNetworkString(a_Player.m_Commander, 0, 0, 0, 0, 0, 0, "!").ToString();
		string l_Details = NetworkCodes.PLAYER_DETAILS.GenerateNetworkString(a_Player.m_Console, a_Player.m_NameFull, a_Player.m_PlayerID, a_Player.m_Slot, 0, a_Player.m_Slot, 0, a_Player.m_Slot, a_Player.m_Commander, l_Commander).ToString();
		return NetworkCodes.ADD_PLAYER.GenerateNetworkString(a_Player.m_Slot, a_Local ? Lobby_Player_Type.LocalPlayer : Lobby_Player_Type.OnlinePlayer, l_Details);
	}

	/// <summary>
	/// The first ready is the lobby's: it is shown to all, and once every player of a full room is
	/// ready the match launches. The second is the loaded match's: once all are in, the match runs.
	/// </summary>
	private void SetReady(ServerConnection a_Player, ServerRoom a_Room)
	{
		a_Player.m_ReadyCount++;
		if (!a_Room.m_Started)
		{
			a_Room.SendToAll(NetworkCodes.SET_READY.GenerateNetworkString(a_Player.m_PlayerID, true));
			if (a_Room.m_Players.Count == a_Room.m_MaxPlayers && a_Room.m_Players.TrueForAll(a_Other => a_Other.m_ReadyCount > 0))
			{
				Launch(a_Room);
			}
		}
		else if (a_Room.m_Players.TrueForAll(a_Other => a_Other.m_ReadyCount > 1))
		{
			// The time, then the frame counter's start, interval (ms) and cap, as FrameManager.InitializeTimer takes them.
			a_Room.m_FrameStart = DateTime.UtcNow;
			a_Room.SendToAll(NetworkCodes.TIME_SYNC.GenerateNetworkString(a_Room.m_FrameStart.Ticks.ToString(), 0, ServerRoom.FRAME_INTERVAL, ServerRoom.FRAME_CAP));
			a_Room.SendToAll(NetworkCodes.UPDATE_ROOM_STATE.GenerateNetworkString(GameStates.IN_GAME));
		}
	}

	private void Launch(ServerRoom a_Room)
	{
		if (a_Room.m_Started)
		{
			return;
		}
		a_Room.m_Started = true;
		foreach (ServerConnection l_Player in a_Room.m_Players)
		{
			l_Player.m_ReadyCount = 1;
		}
		a_Room.SendToAll(NetworkCodes.TRIGGER_GAME_START.GenerateNetworkString(0f));
		a_Room.SendToAll(NetworkCodes.LAUNCH_GAME.GenerateNetworkString(true));
	}

	/// <summary>Takes a player out of their room; the others are told, and of a new host if the host left.</summary>
	private void Leave(ServerConnection a_Player)
	{
		ServerRoom l_Room = a_Player.m_Room;
		if (l_Room == null)
		{
			return;
		}
		bool l_WasHost = l_Room.Host == a_Player;
		l_Room.m_Players.Remove(a_Player);
		a_Player.m_Room = null;
		if (l_Room.m_Players.Count == 0)
		{
			m_Rooms.Remove(l_Room);
			return;
		}
		l_Room.SendToAll(NetworkCodes.REMOVE_PLAYER.GenerateNetworkString(a_Player.m_PlayerID));
		if (l_Room.m_Started && l_Room.m_Players.Count == 1)
		{
			// The last player of a running match wins it: the end of the game with no commander screen (no accounts) and
			// the commander statistics block the client reads the end from.
			ServerConnection l_Winner = l_Room.Host;
			string l_Stats = NetworkCodes.COMMANDER_STATISTICS.GenerateNetworkString(0, 0, 0, 0, 0, 0, 0, 0L, 0f, 0).ToString();
			l_Winner.Send(NetworkCodes.END_GAME.GenerateNetworkString(false, l_Winner.m_Slot, l_Winner.m_PlayerID, l_Stats));
		}
		if (l_WasHost)
		{
			l_Room.SendToAll(NetworkCodes.CHANGE_HOST.GenerateNetworkString(l_Room.Host.m_PlayerID));
		}
	}

	/// <summary>
	/// Each interval, every shot of a running real-time room may have raised a spawner: its player's clients are told to
	/// spawn a unit there on a frame just ahead (a client spawns only from a tower that has a spawner).
	/// </summary>
	private void SpawnUnits()
	{
		lock (m_Lock)
		{
			foreach (ServerRoom l_Room in m_Rooms)
			{
				if (l_Room.m_FrameStart == DateTime.MinValue || l_Room.m_TurnBased)
				{
					continue;
				}
				foreach (KeyValuePair<int, string> l_Shot in l_Room.m_Shots)
				{
					l_Room.SendToAll(NetworkCodes.SPAWN_UNIT.GenerateNetworkString(l_Shot.Key, l_Shot.Value, "U" + (++m_NextID), l_Room.LeadFrame));
				}
			}
		}
	}

	private void OnClosed(ServerConnection a_Connection)
	{
		lock (m_Lock)
		{
			Leave(a_Connection);
			m_Connections.Remove(a_Connection);
		}
	}

	/// <summary>Stops listening and closes every link.</summary>
	public void Dispose()
	{
		m_Stopped = true;
		m_SpawnTimer.Dispose();
		foreach (TcpListener l_Listener in m_Listeners)
		{
			l_Listener.Stop();
		}
		lock (m_Lock)
		{
			foreach (ServerConnection l_Connection in m_Connections.ToArray())
			{
				l_Connection.Close();
			}
		}
	}
}
