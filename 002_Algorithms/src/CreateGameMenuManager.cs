/*
 * Builds the create-game menu from a map list read as XML. It keeps the map, mission and
 * player-count selectors consistent with each other, and writes the chosen options into the
 * GameManager's rules before starting the game. Awake loads the map data. Start fills the map
 * selector and chains MapChanged into MissionChanged, so each list is rebuilt from the current
 * selection above it. CreateGame reads each selector's current index or label text and passes the
 * chosen scene and mission name to StartGame.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;



public class CreateGameMenuManager : MonoBehaviour
{
	/*******************************
	 *          Variables          *
	 ******************************/
    public static CreateGameMenuManager m_Instance;
 	
	public MultiplayerOptionGUI m_NumberOfPlayers_GUI;
	public MultiplayerOptionGUI m_Map_GUI;
    public MultiplayerOptionGUI m_Mission_GUI;
    public MultiplayerOptionGUI m_TurnBased_GUI;
    public MultiplayerOptionGUI m_RuleType_GUI;
    public MultiplayerOptionGUI m_TurnTime_GUI;
    public MultiplayerOptionGUI m_TurnLimit_GUI;
    public MultiplayerOptionGUI m_FogOfWar_GUI;
    public MultiplayerOptionGUI m_Salvo_GUI;
    public MultiplayerOptionGUI m_Wind_GUI;
    public MultiplayerOptionGUI m_Gravity_GUI;
    public MultiplayerOptionGUI m_OrphanMode_GUI;
    public MultiplayerOptionGUI m_DebrisMode_GUI;
    public MultiplayerOptionGUI m_FriendlyFire_GUI;
    public MultiplayerOptionGUI m_MysteryTowers_GUI;
	public MultiplayerOptionGUI m_TDMode_GUI;
    public GameMapManager m_MapManager;

    private bool m_TurnBased = false;
    private bool m_FogOfWar = false;
    private bool m_Salvo = false;
    private bool m_Wind = false;
    private bool m_OrphanMode = false;
    private bool m_DebrisMode = false;
    private bool m_FriendlyFire = false;
    private bool m_MysteryTowers = false;
	private bool m_TDMode = false;

    public enum RuleType
    {
        Standard,
        Advanced
    }
	
	/********************************
	 *         Main Functions       *
	 *******************************/	
/// <summary>
    /// Awake
    /// Used to create a reference via m_Instance
    /// </summary>
    void Awake()
    {
        m_Instance = this;
        m_MapManager = new GameMapManager();
        // The text returned for "maps" must be XML whose root deserializes into GameMapManager; if
        // Deserialize throws, m_MapManager stays the empty manager created just above.
        XmlSerializer serializer = new XmlSerializer(typeof(GameMapManager));
        string Text = jalvibexResources.Load("maps").ToString();
        using (var sr = new System.IO.StringReader(Text))
        {
            m_MapManager = (GameMapManager)serializer.Deserialize(sr);
            sr.Close();
        }
    }

    // Use this for initialization
    void Start()
    {
        // Map names are copied in list order, so a selector index is also an index into
        // m_MapManager.m_Maps, which MapChanged, MissionChanged and CreateGame rely on.
        string[] maps = new string[m_MapManager.m_Maps.Length];
        for (int m = 0; m < m_MapManager.m_Maps.Length; m++)
            maps[m] = m_MapManager.m_Maps[m].m_MapName;
        m_Map_GUI.m_Choices = maps;
        // Subscribing the handler and calling MapChanged directly below means the first fill and
        // later user changes take the same path.
        m_Map_GUI.ChoiceChangedEvent += MapChanged;
        m_Map_GUI.DisplayValue();
        m_Mission_GUI.ChoiceChangedEvent += MissionChanged;
        // MapChanged fills the mission list and already calls MissionChanged; the call after it
        // rebuilds the player list once more from the same selection.
        MapChanged(m_Map_GUI);
        MissionChanged(m_Mission_GUI);
		// Defaults to the last entry, which is the mission's full player count, e.g. "4 of 4" when
		// the mission allows 4.
		m_NumberOfPlayers_GUI.m_CurrSelectedIndex = m_NumberOfPlayers_GUI.m_Choices.Length - 1;
        m_NumberOfPlayers_GUI.DisplayValue();
    }

    /// <summary>
    /// Ignores its argument and reads m_Map_GUI directly.
    /// </summary>
    public void MapChanged(MultiplayerOptionGUI a_MapGUI)
    {
        string[] mission = new string[m_MapManager.m_Maps[m_Map_GUI.m_CurrSelectedIndex].m_Missions.Length];
        for (int m = 0; m < m_MapManager.m_Maps[m_Map_GUI.m_CurrSelectedIndex].m_Missions.Length; m++)
            mission[m] = m_MapManager.m_Maps[m_Map_GUI.m_CurrSelectedIndex].m_Missions[m].m_MissionName;
        // The mission index is reset before the new list is set, so it can never point past the
        // end of a shorter mission list.
        m_Mission_GUI.m_CurrSelectedIndex = 0;
        m_Mission_GUI.m_Choices = mission;
        m_Mission_GUI.DisplayValue();
        MissionChanged(m_Mission_GUI);
    }

    public void MissionChanged(MultiplayerOptionGUI a_MissionGUI)
    {
        // Entry m reads "(m + 1) of N". For N = 4 that gives "1 of 4" to "4 of 4", because the
        // label starts counting at 1.
        string[] numPlayers = new string[m_MapManager.m_Maps[m_Map_GUI.m_CurrSelectedIndex].m_Missions[m_Mission_GUI.m_CurrSelectedIndex].m_NumberOfPlayers];
        for (int m = 0; m < m_MapManager.m_Maps[m_Map_GUI.m_CurrSelectedIndex].m_Missions[m_Mission_GUI.m_CurrSelectedIndex].m_NumberOfPlayers; m++)
            numPlayers[m] = (m + 1) + " of " + m_MapManager.m_Maps[m_Map_GUI.m_CurrSelectedIndex].m_Missions[m_Mission_GUI.m_CurrSelectedIndex].m_NumberOfPlayers;
        m_NumberOfPlayers_GUI.m_Choices = numPlayers;
        // Keeps the player index in range when the new mission allows fewer players: with "6 of 6"
        // selected (index 5) and a mission for 4, 5 + 1 > 4, so the index drops to 3, "4 of 4". A
        // smaller selection is kept as is.
        if (m_NumberOfPlayers_GUI.m_CurrSelectedIndex + 1 > m_MapManager.m_Maps[m_Map_GUI.m_CurrSelectedIndex].m_Missions[m_Mission_GUI.m_CurrSelectedIndex].m_NumberOfPlayers)
            m_NumberOfPlayers_GUI.m_CurrSelectedIndex = m_NumberOfPlayers_GUI.m_Choices.Length - 1;
        m_NumberOfPlayers_GUI.DisplayValue();
    }

    public void SetLocalSplitscreen()
    {
        GameManager.GetInstance().m_GameRules.m_GameMode = GameConditions.GameModeType.Local_Splitscreen;
    }

    public void SetLocalHotseat()
    {
        GameManager.GetInstance().m_GameRules.m_GameMode = GameConditions.GameModeType.Local_Hotseat;
    }

    public void CreateGame()
    {
        // Convert.ToBoolean is true for any nonzero index, so index 0 means turn-based and any
        // other index means real time; the toggles below read the index the other way, with 0
        // being off.
        GameManager.GetInstance().m_GameRules.m_TurnBased = !System.Convert.ToBoolean(m_TurnBased_GUI.m_CurrSelectedIndex);
        // Any label other than "Unlimited" must be plain integer text, since int.Parse throws on
        // anything else.
        if (m_TurnTime_GUI.m_ChoiceLabel.text != "Unlimited")
        {
            GameManager.GetInstance().m_GameRules.m_TurnDuration = int.Parse(m_TurnTime_GUI.m_ChoiceLabel.text);
            GameManager.GetInstance().m_GameRules.m_TurnTimeLimits = true;
        }
        else
        {
            GameManager.GetInstance().m_GameRules.m_TurnTimeLimits = false;
        }
        GameManager.GetInstance().m_GameRules.m_FogOfWar = System.Convert.ToBoolean(m_FogOfWar_GUI.m_CurrSelectedIndex);
        GameManager.GetInstance().m_GameRules.m_OrphanMode = System.Convert.ToBoolean(m_OrphanMode_GUI.m_CurrSelectedIndex);
        GameManager.GetInstance().m_GameRules.m_DebrisMode = System.Convert.ToBoolean(m_DebrisMode_GUI.m_CurrSelectedIndex);
        GameManager.GetInstance().m_GameRules.m_FriendlyFire = System.Convert.ToBoolean(m_FriendlyFire_GUI.m_CurrSelectedIndex);
        // The scene name and mission name come from the same map and mission indices the selectors
        // show; the remaining arguments are passed as null, null and false.
        GameManager.GetInstance().StartGame(m_MapManager.m_Maps[m_Map_GUI.m_CurrSelectedIndex].m_SceneName, m_MapManager.m_Maps[m_Map_GUI.m_CurrSelectedIndex].m_Missions[m_Mission_GUI.m_CurrSelectedIndex].m_MissionName, null, null, false);
    }

    /// <summary>
    /// Adds the step and wraps to the opposite end rather than taking a remainder: with min 0 and
    /// max 3, 3 + 1 gives 0 and 0 - 1 gives 3, and 3 + 5 also gives 0.
    /// </summary>
    void WrapIncremental(ref int a_Value, int a_Increment, int a_Min, int a_Max)
    {
        a_Value += a_Increment;

        if (a_Value > a_Max)
            a_Value = a_Min;
        else if (a_Value < a_Min)
            a_Value = a_Max;
    }

    /// <summary>
    /// Flips the flag passed by reference and returns the label for its new state, "On" or "Off".
    /// </summary>
    string ToggleBool(ref bool a_BoolValue)
    {
        if (a_BoolValue)
        {
            a_BoolValue = false;
            return "Off";
        }
        else
        {
            a_BoolValue = true;
            return "On";
        }
    }
} 
