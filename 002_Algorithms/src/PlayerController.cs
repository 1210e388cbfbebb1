/*
 * Stores one participant's identity, team and lobby slot, and links to the in-game Player.
 * DestroySelf defers teardown by one frame, so other scripts can still read the controller. It
 * then releases the slot through LobbyManager when present, or through GameManager otherwise,
 * unregisters the controller and destroys its GameObject.
 */
using System.Collections;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
	private ConsoleType m_Console;

    private string m_PlayerID;

    private string m_PlayerName;

    private bool m_LocalPlayer;

    private int m_SplitScreenID;

    private Player m_Player;

	//Multiplayer Team
	private int m_Team;

    private int m_PlayerSlot;

    private Lobby_PlayerModel m_LobbyPlayerModel;

    private bool m_ScheduledForDelayedDestroy = false;

	#region Getter/Setter Functions
	public ConsoleType Console
	{
		get { return m_Console; }
		set { m_Console = value; }
	}

	public string PlayerID 
	{
		get { return m_PlayerID; }
		set { m_PlayerID = value; }
	}

    public string PlayerName
	{
		get { return m_PlayerName;}
		set { m_PlayerName = value;}
	}

    public bool IsLocalPlayer
	{
		get { return m_LocalPlayer; }
		set { m_LocalPlayer = value; }
	}

	public int SplitScreenID 
	{
		get { return m_SplitScreenID; }
		set { m_SplitScreenID = value; }
	}

	public Player Player 
	{
		get { return m_Player; }
		set { m_Player = value; }
	}

	public int Team 
	{
		get { return m_Team; }
		set { m_Team = value;} 
	}

    public int PlayerSlot
	{
		get { return m_PlayerSlot; }
		set { m_PlayerSlot = value; }
	}

    public Lobby_PlayerModel LobbyPlayerModel
	{
		get { return m_LobbyPlayerModel; }
		set { m_LobbyPlayerModel = value; }
	}
	#endregion
	
    public void SetupPlayerController(ConsoleType a_Console, string a_PlayerID, string a_PlayerName, int a_PlayerColor, Race.RaceType a_Race, bool a_LocalPlayer, int a_Team, int a_PlayerSlot, Lobby_PlayerModel a_LobbyPlayerModel )
    {
		m_Console = a_Console;
        m_PlayerID = a_PlayerID;
        m_PlayerName = a_PlayerName;
        m_LocalPlayer = a_LocalPlayer;
		m_Team = a_Team;
        m_PlayerSlot = a_PlayerSlot;
        m_LobbyPlayerModel = a_LobbyPlayerModel;
    }

	//We do this to allow all other scripts to get at the playercontroller before we destroy it.
	public void DestroySelf()
	{
		// Repeated calls are ignored. StartCoroutine runs the coroutine up to its first yield at
		// once, so the flag is already set when the first call returns.
		if(!m_ScheduledForDelayedDestroy)
		{
			StartCoroutine(DelayedDestroySelf());
		}
	}

	private IEnumerator DelayedDestroySelf()
	{
		m_ScheduledForDelayedDestroy = true;
		// Waiting one frame keeps the controller alive for the rest of the current frame.
		yield return null;
		// In the lobby, the slot is removed from the lobby. Otherwise, the player in that slot is
		// deactivated in the running game.
		if(LobbyManager.m_Instance != null)
		{
			LobbyManager.m_Instance.RemovePlayer(PlayerSlot);
		}
		else
		{
			GameManager.GetInstance().DeactivatePlayer(PlayerSlot);
		}
		GameManager.GetInstance().RemovePlayerController(this);
		Destroy(gameObject);
	}
}
