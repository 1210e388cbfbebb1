/*
 * Starts a local match from values set in the inspector. StartGame disables the listed menu
 * buttons and calls OnStartGame. That method writes turn and mode settings into the game manager's
 * rules and resolves unknown player races. It then builds one PlayerModel per human slot with its
 * controllers and one per AI opponent. Finally it hands the list, map, mission and loading blocker
 * to GameManager.StartGame. OnEnable hides the blocker when the object becomes active.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PresetHelper : MonoBehaviour
{
    public Race.RaceType[] m_ePlayerRaceType;
    public Race.RaceType[] m_eAIOpponentRaceType;
    public CommanderCharacter m_EnemyCommander;
    public string m_MapName;
    public string m_MissionName = "Deathmatch Demo";
    public string m_EnemyPlayerName = "Enemy";
    public UILabel m_ToolTipInfo;
    public UnityEngine.Texture m_LizardImagePrefab;
    public UITexture m_TooltipImage;

    public bool m_Splitscreen = true;
    public bool m_PlayAsHuman = true;
    public string m_ToolTipDescription;
    public bool m_TurnBased;

    /// <summary>
    /// The buttons (such as menu buttons) to disable when the game start button is pressed
    /// </summary>
    public UIButton[] m_arrUIButtonsToDisableOnStart;

    /// <summary>
    /// The ui blocker widget. The widget that will show while the game is loading
    /// </summary>
    public UIWidget m_refUIBlockerWidget;
    List<PlayerModel> m_Players;

    public void StartGame()
    {
        SetUIEnabledState(false);
        OnStartGame(m_PlayAsHuman);
    }

    public void UpdateTooltip()
    {

        if (m_ToolTipInfo != null)
        {
            m_ToolTipInfo.text = m_ToolTipDescription;
        }
    }

    private void SetUIEnabledState(bool a_bState)
    {
        // A missing or empty array means there is nothing to toggle; null entries are skipped, and
        // isEnabled is written only when it differs from the wanted state.
        if (m_arrUIButtonsToDisableOnStart == null)
            return;
        if (m_arrUIButtonsToDisableOnStart.Length < 1)
            return;
        for (int i = 0; i < m_arrUIButtonsToDisableOnStart.Length; i++)
        {
            if (m_arrUIButtonsToDisableOnStart[i] == null)
                continue;
            if (m_arrUIButtonsToDisableOnStart[i].isEnabled != a_bState)
                m_arrUIButtonsToDisableOnStart[i].isEnabled = a_bState;
        }
    }
    void OnStartGame(bool a_Human = true)
    {
        // If this component is not active, the call only activates its game object and returns, so
        // no match starts on this call.
        if (!NGUITools.GetActive(this))
        {
            NGUITools.SetActive(gameObject, true);
            return;
        }

        GameManager.GetInstance().m_GameRules.m_TurnBased = m_TurnBased;

        if (m_Splitscreen)
        {
            GameManager.GetInstance().m_GameRules.m_GameMode = GameConditions.GameModeType.Local_Splitscreen;
        }
        else
        {
            GameManager.GetInstance().m_GameRules.m_GameMode = GameConditions.GameModeType.Local_Hotseat;
        }

        List<PlayerModel> players = new List<PlayerModel>();

        //Decide how many races there are.
        int unknownRaces = 0;
        int humanRaces = 0;
        int lizardmenRaces = 0;
        // Counts the player slots by race; any race other than Human or Lizardmen, including
        // Unknown, is counted as unknown.
        for (int i = 0; i < m_ePlayerRaceType.Length; i++)
        {
            switch (m_ePlayerRaceType[i])
            {
                case Race.RaceType.Unknown:
                    unknownRaces += 1;
                    break;
                case Race.RaceType.Human:
                    humanRaces += 1;
                    break;
                case Race.RaceType.Lizardmen:
                    lizardmenRaces += 1;
                    break;
                default:
                    unknownRaces += 1;
                    break;
            }
        }

        //If there is a tie then its done randomly
        List<Race.RaceType> ActualRacesInside = new List<Race.RaceType>();
        // Each unknown slot receives whichever of Human and Lizardmen has fewer slots so far, or a
        // random one on a tie, and that count is raised so the next pick sees it. For slots
        // [Human, Unknown, Unknown], the first pick is Lizardmen (1 vs 0), which leaves 1 to 1, so
        // the second pick is random.
        while (unknownRaces > 0)
        {
            Race.RaceType RealRaceType = Race.RaceType.Unknown;
            if (humanRaces > lizardmenRaces)
                RealRaceType = Race.RaceType.Lizardmen; 
            else if (humanRaces < lizardmenRaces)
                RealRaceType = Race.RaceType.Human; 
            else
                RealRaceType = UnityEngine.Random.Range(0, 2) == 0 ? Race.RaceType.Human : Race.RaceType.Lizardmen;

            if (RealRaceType == Race.RaceType.Human)
                humanRaces += 1;
            else if(RealRaceType == Race.RaceType.Lizardmen)
                lizardmenRaces += 1;

            unknownRaces -= 1;
            ActualRacesInside.Add(RealRaceType);
        }

       

        for (int i = 0; i < m_ePlayerRaceType.Length; i++)
        {
            List<Controller> queuedControllers = new List<Controller>();

            // In splitscreen each slot gets one controller. Slot 0 gets keyboard and mouse on any
            // platform other than PS4, Xbox One or Wii U. Otherwise the platform's pad is fetched
            // by slot index, with Xbox One using index plus one. So on a PC the second slot gets
            // Xbox controller 1.
            if (m_Splitscreen)
            {
                if (i == 0 && !HelperFunctions.IsRunningOnPS4 && !HelperFunctions.IsRunningOnXboxOne && !HelperFunctions.IsRunningOnWiiU)
                {
                    queuedControllers.Add(ControllerManager.Instance.GetKeyboardMouseController());
                }
                else
                {
                    if (HelperFunctions.IsRunningOnPS4)
                    {
                        queuedControllers.Add(ControllerManager.Instance.GetPS4Controller(i));
                    }
                    else
                        if (HelperFunctions.IsRunningOnWiiU)
                        {
                        queuedControllers.Add(ControllerManager.Instance.GetWiiUController(i));
                        }
                        else
                        {
                            if(HelperFunctions.IsRunningOnXboxOne)
                            {
                                queuedControllers.Add(ControllerManager.Instance.GetXboxController(i+1));
                            }
                            else
                            {
                            queuedControllers.Add(ControllerManager.Instance.GetXboxController(i));
                        }
                        }
                }
            }
            else
            {
                // In hotseat every human slot queues all joysticks and then keyboard and mouse.
                Controller[] controllers = ControllerManager.Instance.GetAllJoystickControllers();
                for (int j = 0; j < controllers.Length; j++)
                {
                    queuedControllers.Add(controllers[j]);
                }
                queuedControllers.Add(ControllerManager.Instance.GetKeyboardMouseController());
            }

            Race.RaceType RealRaceType = m_ePlayerRaceType[i];

            // An Unknown slot draws a random entry from the resolved list and removes it, so each
            // resolved race is drawn at most once.
            if (RealRaceType == Race.RaceType.Unknown)
            {
                int randomIndex = UnityEngine.Random.Range(0, ActualRacesInside.Count);
                RealRaceType = ActualRacesInside[randomIndex];
                ActualRacesInside.RemoveAt(randomIndex);
            }

            // Names are numbered from 1 by list position; every human player gets the same base
            // commander, a human knight when a_Human is true and a lizard knight otherwise.
            PlayerModel player = new PlayerModel("0", "Player " + (players.Count + 1), string.Empty, true, false, i + 1, queuedControllers, a_Human ? CommanderInfoHelper.GenerateBaseCommander(CommanderCharacter.HUMAN_KNIGHT) : CommanderInfoHelper.GenerateBaseCommander(CommanderCharacter.LIZARD_KNIGHT));
            players.Add(player);
        }

        for (int i = 0; i < m_eAIOpponentRaceType.Length; i++)
        {
            string name = "AI (" + (i + 1) + ")"; 
            CommanderCharacter commander = a_Human ? CommanderCharacter.HUMAN_KNIGHT : CommanderCharacter.LIZARD_KNIGHT;

            // The first AI uses the configured enemy name and commander; later ones are named "AI
            // (2)", "AI (3)" and so on and get the knight that matches a_Human.
            if (i == 0)
            {
                name = m_EnemyPlayerName;
                commander = m_EnemyCommander;
            }


            // An AI has no controllers, and its id string and number come from the list count, so
            // with two humans the first AI gets id "2" and number 3.
            PlayerModel player = new PlayerModel(players.Count.ToString(), name, string.Empty, false, true, players.Count + 1, null, CommanderInfoHelper.GenerateBaseCommander(commander));
            players.Add(player);
        }

        // The player count is the sum of both arrays, so 2 humans and 1 AI gives 3.
        GameManager.GetInstance().m_NumOfPlayers = m_ePlayerRaceType.Length + m_eAIOpponentRaceType.Length;
        GameManager.GetInstance().StartGame(m_MapName, m_MissionName, players, m_refUIBlockerWidget, false);
    }

    void StartGameNow()
    {
        GameManager.GetInstance().StartGame(m_MapName, m_MissionName, m_Players, m_refUIBlockerWidget, false);
    }

    void OnEnable()
    {
        // The blocker widget must be assigned; if it is still showing, it is made transparent and
        // switched off.
        if (m_refUIBlockerWidget.gameObject.activeSelf)
        {
            m_refUIBlockerWidget.alpha = 0.0f;
            m_refUIBlockerWidget.gameObject.SetActive(false);
        }
    }
}
