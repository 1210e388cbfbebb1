/*
 * Holds one lobby player's console, name, ID, colour, race, player type, avatar, team and slot.
 * NetworkDeserialize builds it from a delimited network string by reading attributes in a fixed
 * order through NetworkManager.getNextAttrib. The player type and slot are supplied by the caller
 * instead of being read from the string. Properties expose most fields for reading and writing.
 * The slot is a public field, and the team has no property.
 */
using UnityEngine;

public class NModel_Player
{
    private ConsoleType m_Console;
    private string m_PlayerName;
    private string m_PlayerID;    
    public int m_PlayerSlot;

    private int m_PlayerColor;
    private int m_PlayerRace;

    private Lobby_Player_Type m_PlayerType;
    private int m_Avatar;
    private int m_Team;

    /// <summary>
    /// Copies every argument into its field unchanged. No validation is done.
    /// </summary>
    public NModel_Player(ConsoleType a_Console, string a_PlayerName, string a_PlayerID, int a_PlayerColor, int a_PlayerRace, Lobby_Player_Type a_PlayerType, int a_Avatar, int a_Team, int a_PlayerSlot)
    {
        m_Console = a_Console;
        m_PlayerName = a_PlayerName;
        m_PlayerID = a_PlayerID;
        m_PlayerColor = a_PlayerColor;
        m_PlayerRace = a_PlayerRace;
        m_PlayerType = a_PlayerType;
        m_Avatar = a_Avatar;
        m_Team = a_Team;
        m_PlayerSlot = a_PlayerSlot;
    }

    /// <summary>
    /// Consumes eight attributes in order: console, name, player ID, colour, race, one further
    /// integer, avatar and team. Because the string is passed by ref, the caller's copy is left
    /// positioned after them. Each numeric attribute goes through int.Parse, which throws on text
    /// that is not a whole number.
    /// </summary>
    public static NModel_Player NetworkDeserialize(ref string a_NetworkValue, Lobby_Player_Type a_PlayerType, int a_PlayerSlot)
    {
        ConsoleType tConsole = (ConsoleType)int.Parse(NetworkManager.getNextAttrib(ref a_NetworkValue));
        string tName = NetworkManager.getNextAttrib(ref a_NetworkValue);
        string tPlayerID = NetworkManager.getNextAttrib(ref a_NetworkValue);

        int tColor = int.Parse(NetworkManager.getNextAttrib(ref a_NetworkValue));
        int tRace = int.Parse(NetworkManager.getNextAttrib(ref a_NetworkValue));

        int tUnused = int.Parse(NetworkManager.getNextAttrib(ref a_NetworkValue));
        int tAvatar = int.Parse(NetworkManager.getNextAttrib(ref a_NetworkValue));
        int tTeam = int.Parse(NetworkManager.getNextAttrib(ref a_NetworkValue));

        return new NModel_Player(tConsole, tName, tPlayerID, tColor, tRace, a_PlayerType, tAvatar, tTeam, a_PlayerSlot);
    }

    //get set props
    public ConsoleType Console
    {
        get { return m_Console; }
        set { m_Console = value; }
    }
    public string PlayerName
    {
        get { return m_PlayerName; }
        set { m_PlayerName = value; }
    }
    public string PlayerID
    {
        get { return m_PlayerID; }
        set { m_PlayerID = value; }
    }
    public int PlayerColor
    {
        get { return m_PlayerColor; }
        set { m_PlayerColor = value; }
    }
    public int PlayerRace
    {
        get { return m_PlayerRace; }
        set { m_PlayerRace = value; }
    }
    public Lobby_Player_Type PlayerType
    {
        get { return m_PlayerType; }
        set { m_PlayerType = value; }
    }
    public int Avatar
    {
        get { return m_Avatar; }
        set { m_Avatar = value; }
    }
}
