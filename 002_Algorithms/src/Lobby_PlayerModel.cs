/*
 * Holds the data for one lobby player; Lobby_Player.AddPlayer reads it into the slot widget.
 * m_PlayerNameFull packs several fields that HelperFunctions.GetSplitValue reads by index: 0 is
 * the display name, 1 the user ID used for icons, profiles and voice chat, and 2 the console
 * platform number. The constructor does not set m_Commanders or m_CurrentCommander, so they stay
 * null until assigned; AddPlayer treats a null m_CurrentCommander as no commander selected.
 */
using System.Collections.Generic;

public class Lobby_PlayerModel
{
	public string m_PlayerNameFull;
	public int m_PlayerColor;
	public Lobby_Player_Type m_PlayerType;
	public bool m_CanBeAI;
	public string m_PlayerID;
	public ConsoleType m_Console;
	public bool m_IsHost;
	public int m_LobbySlot;
	public Race.RaceType m_Race;

	public List<CommanderData> m_Commanders;
	public CommanderData m_CurrentCommander;
	public CommanderCharacter m_Commander;

	//---------------------------------------------------------------------------------------------------------------
	public Lobby_PlayerModel(	string a_PlayerID,
								string a_PlayerNameFull,
								CommanderCharacter a_Commander,
								int a_PlayerColor, 
								Lobby_Player_Type a_PlayerType, 
								ConsoleType a_Console, 
								Race.RaceType a_Race, 
								int a_LobbySlot, 
								bool a_IsHost = false,
								bool a_CanBeAI = true)
	{
		m_PlayerID = a_PlayerID;
		m_PlayerNameFull = a_PlayerNameFull;
		m_PlayerColor = a_PlayerColor;
		m_PlayerType = a_PlayerType;
		m_CanBeAI = a_CanBeAI;
		m_Race = a_Race;
		m_Console = a_Console;
		m_IsHost = a_IsHost;
		m_LobbySlot = a_LobbySlot;
		m_Commander = a_Commander;
	}
	//---------------------------------------------------------------------------------------------------------------
	public string PlayerDisplayName
	{
		get
		{
			// The display name is the first field of the full name.
			return HelperFunctions.GetSplitValue( m_PlayerNameFull, 0 );
		}
	}
}
