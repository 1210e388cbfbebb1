// Stand-in for a room on the game's game server: who is in it and whether its match has started.
using System.Collections.Generic;

/// <summary>
/// A room of the LocalGameServer: its players by slot, its rules and its state.
/// </summary>
public class ServerRoom
{
	/// <summary>Room ID handed to the clients.</summary>
	public string m_RoomID;
	/// <summary>Players in join order; the first is the host.</summary>
	public List<ServerConnection> m_Players = new List<ServerConnection>();
	/// <summary>Slots a room holds.</summary>
	public int m_MaxPlayers = 2;
	/// <summary>Turn-based rules or real time.</summary>
	public bool m_TurnBased;
	/// <summary>Seconds per turn as the search asked.</summary>
	public int m_TurnDuration;
	/// <summary>Map and mission of the room.</summary>
	public string m_Map;
	public string m_Mission;
	/// <summary>Password of a private room ("" for public ones); only a search with the same one joins it.</summary>
	public string m_Password = string.Empty;
	/// <summary>Set once the match is launched; a started room takes no one.</summary>
	public bool m_Started;
	/// <summary>When the frame counter started (the time sync once all players loaded the match), or MinValue.</summary>
	public System.DateTime m_FrameStart = System.DateTime.MinValue;
	/// <summary>Shots fired in the match: the shooter's slot and the shot ID (a tower built by the shot takes that ID).</summary>
	public List<KeyValuePair<int, string>> m_Shots = new List<KeyValuePair<int, string>>();

	/// <summary>Milliseconds per frame, the last frame before the counter wraps to 0, and the frames ahead that a synced action is set for.</summary>
	public const int FRAME_INTERVAL = 50;
	public const int FRAME_CAP = 99;
	public const int FRAME_LEAD = 4;

	/// <summary>The room's frame now, as its players' counters run (0 before the time sync).</summary>
	public int Frame
	{
		get { return m_FrameStart == System.DateTime.MinValue ? 0 : (int)((System.DateTime.UtcNow - m_FrameStart).TotalMilliseconds / FRAME_INTERVAL) % (FRAME_CAP + 1); }
	}

	/// <summary>The frame FRAME_LEAD frames from now, wrapped as the counters wrap.</summary>
	public int LeadFrame
	{
		get { return (Frame + FRAME_LEAD) % (FRAME_CAP + 1); }
	}

	/// <summary>The host: the player who has been in the room longest.</summary>
	public ServerConnection Host
	{
		get { return m_Players.Count > 0 ? m_Players[0] : null; }
	}

	/// <summary>True while the room can take another player.</summary>
	public bool IsOpen
	{
		get { return !m_Started && m_Players.Count < m_MaxPlayers; }
	}

	/// <summary>Sends a message to every player in the room.</summary>
	public void SendToAll(System.Text.StringBuilder a_Message)
	{
		foreach (ServerConnection l_Player in m_Players.ToArray())
		{
			l_Player.Send(a_Message);
		}
	}
}
