/*
 * Runs the local multiplayer commander selection screen. Players fill character slots, pick
 * commanders and traits, and mark themselves ready, after which a countdown launches the match.
 * ShowSelection chooses between two modes: in controller setup mode each controller that presses
 * proceed claims the first free slot and is tracked in m_CharMapping, while in turn-based games
 * one controller walks through the slots in order using m_CurrentBoxIndex. Button callbacks and
 * keys polled in Update both route into OnProceed, the Left/Right handlers and the cancel
 * handlers. When the countdown finishes, Update builds a PlayerModel for each filled slot and asks
 * GameManager to start the game.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class LocalPlayerSelectionManager : MonoBehaviour
{
    /// <summary>
    /// Seconds from the start of the countdown to the game launch.
    /// </summary>
    const float COUNTDOWN_TIME = 10f;

    [SerializeField]
    private LocalPlayerMenuUI[] m_CharacterSlots;

    /// <summary>
    /// Slot being edited in single-controller mode. It moves forward as slots are readied or
    /// confirmed empty, and back on cancel.
    /// </summary>
    private int m_CurrentBoxIndex;

    [SerializeField]
    private GameObject m_ParentGO;
    [SerializeField]
    private GameObject m_PrevScreen;
    [SerializeField]
    private UILabel m_CountdownTimeUI;
    [SerializeField]
    private GameObject m_StartGamePrompt;
    [SerializeField]
    private GameObject[] m_ToHideWhenParentGOIsOn;

    /// <summary>
    /// Maps each controller to the slot it owns in controller setup mode. Its count is the number
    /// of joined players that CheckReadyState compares against the ready count.
    /// </summary>
    private Dictionary<Controller, LocalPlayerMenuUI> m_CharMapping = new Dictionary<Controller, LocalPlayerMenuUI>();
	/// <summary>
	/// Static, so the mode is shared by all instances of this class.
	/// </summary>
	public static bool m_ControllerSetupMode = true;

    [SerializeField]
    private int m_ReadyPlayers;

    private bool m_CountingDownToStart;
    private float m_CountdownTimer;

    public bool IsCountingDownToStart { get { return m_CountingDownToStart; } }
    /// <summary>
    /// Setting the count always reruns CheckReadyState, so each ready or unready can start or
    /// cancel the countdown.
    /// </summary>
    public int ReadyPlayers
    {
        get
        {
            return m_ReadyPlayers;
        }

        set
        {
            m_ReadyPlayers = value;
            CheckReadyState();
        }
    }

    /// <summary>
    /// Acts for whichever controller last pressed a button, as reported by ControllerManager.
    /// </summary>
    public void OnClick_Activation()
    {
        Controller lastController = ControllerManager.m_LastControllerButtonPress;
        OnProceed(lastController);
    }

    public void OnClick_Cancel()
    {
        // Ignored while a notification window is showing.
        if (NotificationWindow.m_Instance.IsVisible)
        {
            return;
        }

        if(m_ControllerSetupMode)
        {
            Controller lastController;
            // Escape is credited to the keyboard-and-mouse controller. Otherwise the last
            // controller that pressed a button is used.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                lastController = MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetKeyboardMouseController();
            }
            else
            {
                lastController = ControllerManager.m_LastControllerButtonPress;
            }
            if (lastController != null)
            {
                // Cancel undoes one step at a time for the owning controller: ready goes back to
                // trait selection, trait selection goes back to commander choice, and after that
                // the slot is released. A controller with no slot, or no controller at all, leaves
                // the screen.
                if (m_CharMapping.ContainsKey(lastController))
                {
                    if (m_CharMapping[lastController].Ready)
                    {
                        m_CharMapping[lastController].Ready = false;
                        // Going through the property reruns CheckReadyState, which cancels any
                        // running countdown.
                        ReadyPlayers--;
                    }
                    else if(m_CharMapping[lastController].SelectingTraits)
                    {
                        m_CharMapping[lastController].SelectingTraits = false;
                    }
                    else
                    {
                        m_CharMapping[lastController].CurrentController = null;
                        m_CharMapping.Remove(lastController);
                        // Rechecked because removing a player can leave every remaining joined
                        // player ready. Example: three joined and two ready, then the third
                        // leaves, so 2 ready of 2 joined starts the countdown.
                        CheckReadyState();
                    }
                }
                else
                {
                    ReturnToPrevScreen();
                }
            }
            else
            {
                ReturnToPrevScreen();
            }
        }
        else
        {
            SingleControllerSetup_OnCancel();
        }
    }

    public void HideUI()
    {
        ReturnToPrevScreen();
    }

    /// <summary>
    /// Restores the previous screen and fully resets the selection: the countdown stops, slots are
    /// reset, ownership is cleared and the single-controller index returns to the first slot.
    /// </summary>
    private void ReturnToPrevScreen()
    {
        m_CountingDownToStart = false;
        m_CountdownTimer = 0;
        m_ParentGO.SetActive(false);
        m_PrevScreen.SetActive(true);
        foreach (GameObject go in m_ToHideWhenParentGOIsOn)
        {
            if (go != null)
            {
                go.SetActive(true);
            }
        }
        MonoBehaviourSingleton<CommanderUIManager>.Instance.m_CurrentMenuModel.gameObject.SetActive(true);

        foreach (var item in m_CharacterSlots)
        {
            item.ResetState();
        }

        m_CharMapping.Clear();
        m_CurrentBoxIndex = 0;
    }

    /// <summary>
    /// Starts the countdown only when it is not already running, more than one player is ready and
    /// every joined player is ready. Any other call, including one made while the countdown is
    /// running, stops it and clears the label. Example: 2 ready of 2 joined starts it, but 1 of 1
    /// does not. Entries are added to m_CharMapping only in controller setup mode.
    /// </summary>
    public void CheckReadyState()
    {
        if (!m_CountingDownToStart && m_ReadyPlayers > 1 && m_ReadyPlayers == m_CharMapping.Count)
        {
            m_CountingDownToStart = true;
            m_CountdownTimer = 0;
        }
        else
        {
            m_CountingDownToStart = false;
            m_CountdownTimer = 0;
            m_CountdownTimeUI.text = string.Empty;
        }
    }

    /// <summary>
    /// In setup mode only the calling controller's own slot changes commander, and a controller
    /// with no slot does nothing. In single-controller mode the current slot changes instead.
    /// </summary>
    public void OnClick_Left()
    {
        Controller lastController = ControllerManager.m_LastControllerButtonPress;
        if (m_ControllerSetupMode)
        {
            if (m_CharMapping.ContainsKey(lastController))
            {
                m_CharMapping[lastController].PrevCommander();
            }
        }
        else
        {
            if (m_CurrentBoxIndex >= 0)
            {
                m_CharacterSlots[m_CurrentBoxIndex].PrevCommander();
            }
        }
    }

    /// <summary>
    /// Mirror of OnClick_Left that moves to the next commander.
    /// </summary>
    public void OnClick_Right()
    {
        Controller lastController = ControllerManager.m_LastControllerButtonPress;
        if (m_ControllerSetupMode)
        {
            if (m_CharMapping.ContainsKey(lastController))
            {
                m_CharMapping[lastController].NextCommander();
            }
        }
        else
        {
            if (m_CurrentBoxIndex >= 0)
            {
                m_CharacterSlots[m_CurrentBoxIndex].NextCommander();
            }
        }
    }

    /// <summary>
    /// Clears slot owners and zeroes the ready count through the field, so no ready check runs. It
    /// then shows the panel and hides the listed objects. Turn-based rules switch to
    /// single-controller mode right after setup mode is set.
    /// </summary>
    public void ShowSelection()
    {
        for (int i = 0; i < m_CharacterSlots.Length; i++)
        {
            if (m_CharacterSlots[i] != null)
            {
                m_CharacterSlots[i].CurrentController = null;
            }
        }

        m_ReadyPlayers = 0;
        m_ParentGO.SetActive(true);
        foreach (GameObject go in m_ToHideWhenParentGOIsOn)
        {
            if (go != null)
            {
                go.SetActive(false);
            }
        }
        m_ControllerSetupMode = true; 
        if (GameManager.GetInstance().m_GameRules.m_TurnBased)
        {
            SingleControllerMode();
        }
    }

    /// <summary>
    /// Every slot except index 0 hides its prompt text, since this mode fills slots one by one
    /// starting from index 0.
    /// </summary>
    private void SingleControllerMode()
    {
        m_ControllerSetupMode = false;
        for (int i = 1; i < m_CharacterSlots.Length; i++)
        {
            m_CharacterSlots[i].HidePressAnyButtonText();
        }
    }

    private void NormalControllerMode()
    {
        m_ControllerSetupMode = true;
    }

    //Performance is not our concern here!!! so Update all the way!
    void Update()
    {
        if (m_CountingDownToStart)
        {
            // The label shows the seconds left, rounded to the nearest whole number. Example:
            // after 2.6 seconds it shows 10 - 2.6 = 7.4, rounded to 7.
            m_CountdownTimer += Time.deltaTime;
            m_CountdownTimeUI.text = "Game Starts in " + Mathf.RoundToInt(COUNTDOWN_TIME - m_CountdownTimer);
            if (m_CountdownTimer >= COUNTDOWN_TIME)
            {
                // The countdown flag is cleared before launching so that this block runs only
                // once.
                m_CountingDownToStart = false;
                m_CountdownTimer = 0;

                //Create and launch!
                List<PlayerModel> data = new List<PlayerModel>();

                for (int i = 0; i < m_CharacterSlots.Length; i++)
                {
                    // Only slots that are not empty and have a controller become players. Each
                    // commander starts from the base data for the chosen character, with the
                    // slot's chosen trait levels written over it.
                    if (m_CharacterSlots[i].SlotIsEmpty == false &&
                        m_CharacterSlots[i].CurrentController != null)
                    {
                        CommanderData newData = CommanderInfoHelper.GenerateBaseCommander(m_CharacterSlots[i].CurrentCharacter);

                        List<TraitData> modifiedTraits = m_CharacterSlots[i].GetCurrentTraits;
                        for (int j = 0; j < modifiedTraits.Count; j++)
                        {
                            newData.SetTrait(modifiedTraits[j].TraitID, modifiedTraits[j].Level);
                        }

                        // In turn-based games every player is given the full list of joystick
                        // controllers plus the keyboard and mouse. Otherwise each player gets only
                        // the controller that owns its slot.
                        if (GameManager.GetInstance().m_GameRules.m_TurnBased)
                        {
                            List<Controller> controllers = new List<Controller>(MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetAllJoystickControllers());
                            controllers.Add(MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetKeyboardMouseController());

                            // The slot index supplies the player id string and the display name
                            // "Player n", where n is the index plus one; the index plus one is
                            // also passed on its own. Example: slot 0 becomes "0", "Player 1" and
                            // 1.
                            PlayerModel newModel = new PlayerModel(i.ToString(),
                                                                    "Player " + (i + 1),
                                                                    string.Empty, 
                                                                    true, 
                                                                    false, 
                                                                    i + 1, 
                                                                    controllers,
                                                                    newData);
                            data.Add(newModel);
                        }
                        else
                        {
                            PlayerModel newModel = new PlayerModel(i.ToString(),
                                                                        "Player " + (i + 1),
                                                                        string.Empty,
                                                                        true,
                                                                        false,
                                                                        i + 1,
                                                                        new List<Controller>() { m_CharacterSlots[i].CurrentController },
                                                                        newData);
                            data.Add(newModel);
                        }
                    }
                }

                // The player count is the number of models built, so skipped slots are not
                // counted.
                GameManager.GetInstance().m_NumOfPlayers = data.Count;
                GameManager.Instance.StartGame(MonoBehaviourSingleton<CustomMatchUIManager>.Instance.MapID, "Deathmatch Demo", data, null, false);
            }
        }
        else
        {
            // Keyboard polling runs only while the panel is active and no countdown is running.
            // Space or Return proceeds, while Left/A and Right/D change commander, all on behalf
            // of the keyboard-and-mouse controller.
            if (m_ParentGO.activeInHierarchy)
            {
                if (Input.GetKeyDown(KeyCode.Space) ||
                    Input.GetKeyDown(KeyCode.Return))
                {
                    Controller keyboard = MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetKeyboardMouseController();
                    OnProceed(keyboard);

                }
                else if (Input.GetKeyDown(KeyCode.LeftArrow) ||
                            Input.GetKeyDown(KeyCode.A))
                {
                    Controller keyboard = MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetKeyboardMouseController();
                    if (m_ControllerSetupMode)
                    {
                        if (m_CharMapping.ContainsKey(keyboard))
                        {
                            m_CharMapping[keyboard].PrevCommander();
                        }
                    }
                    else
                    {
                        if (m_CurrentBoxIndex >= 0)
                        {
                            m_CharacterSlots[m_CurrentBoxIndex].PrevCommander();
                        }
                    }

                }
                else if (Input.GetKeyDown(KeyCode.RightArrow) ||
                            Input.GetKeyDown(KeyCode.D))
                {
                    Controller keyboard = MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetKeyboardMouseController();
                    if (m_ControllerSetupMode)
                    {
                        if (m_CharMapping.ContainsKey(keyboard))
                        {
                            m_CharMapping[keyboard].NextCommander();
                        }
                    }
                    else
                    {
                        if (m_CurrentBoxIndex >= 0)
                        {
                            m_CharacterSlots[m_CurrentBoxIndex].NextCommander();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Advances one step for a_Owner. Ignored while a notification window is showing.
    /// </summary>
    private void OnProceed(Controller a_Owner)
    {
        if (NotificationWindow.m_Instance.IsVisible)
        {
            return;
        }

        if(m_ControllerSetupMode)
        {
            // A joined controller moves from commander choice to trait selection, and then from
            // trait selection to ready. A controller that is already ready is left as it is.
            if (m_CharMapping.ContainsKey(a_Owner))
            {
                if (m_CharMapping[a_Owner].SelectingTraits)
                {
                    if (m_CharMapping[a_Owner].Ready == false)
                    {
                        m_CharMapping[a_Owner].Ready = true;
                        // The property reruns CheckReadyState, which may start the countdown.
                        ReadyPlayers++;
                    }
                }
                else if (!m_CharMapping[a_Owner].Ready && !m_CharMapping[a_Owner].SelectingTraits)
                {
                    m_CharMapping[a_Owner].SelectingTraits = true;
                }
            }
            else
            {
                // A new controller claims the lowest-index slot with no owner. If every slot is
                // taken, nothing happens.
                for (int i = 0; i < m_CharacterSlots.Length; i++)
                {
                    if (m_CharacterSlots[i].CurrentController == null)
                    {
                        m_CharacterSlots[i].CurrentController = a_Owner;
                        m_CharMapping[a_Owner] = m_CharacterSlots[i];
                        CheckReadyState();
                        break;
                    }
                }
            }
        }
        else
        {
            // Single-controller flow for the current slot, blocked while the countdown runs.
            // Finishing traits readies the slot and moves on, and an owned slot goes to trait
            // selection. A slot choosing its type is either taken by the last used controller or,
            // if marked empty, skipped. Any other slot starts choosing its type.
            if (m_CountingDownToStart == false && m_CurrentBoxIndex >= 0)
            {
                if (m_CharacterSlots[m_CurrentBoxIndex].SelectingTraits)
                {
                    m_CharacterSlots[m_CurrentBoxIndex].Ready = true;
                    ReadyPlayers++;
                    // At the last slot there is nowhere left to move, so the game start is
                    // attempted instead.
                    if (m_CurrentBoxIndex < m_CharacterSlots.Length - 1)
                    {
                        m_CurrentBoxIndex += 1;
                        m_CharacterSlots[m_CurrentBoxIndex].SelectingSlotType = true;
                    }
                    else
                    {
                        StartSingleControllerGame();
                    }
                }
                else if(m_CharacterSlots[m_CurrentBoxIndex].CurrentController != null)
                {
                    m_CharacterSlots[m_CurrentBoxIndex].SelectingTraits = true;
                }
                else if(m_CharacterSlots[m_CurrentBoxIndex].SelectingSlotType)
                {
                    if(m_CharacterSlots[m_CurrentBoxIndex].SlotIsEmpty == false)
                    {
                        m_CharacterSlots[m_CurrentBoxIndex].SelectingSlotType = false;
                        // Once the slot is owned here, the next proceed moves it into trait
                        // selection through the owned-slot branch.
                        m_CharacterSlots[m_CurrentBoxIndex].CurrentController = ControllerManager.m_LastControllerUsed;
                    }
                    else
                    {
                        if (m_CurrentBoxIndex < m_CharacterSlots.Length - 1)
                        {
                            m_CharacterSlots[m_CurrentBoxIndex].ConfirmedAsEmpty();
                            m_CurrentBoxIndex += 1;
                            m_CharacterSlots[m_CurrentBoxIndex].SelectingSlotType = true;
                        }
                        else
                        {
                            StartSingleControllerGame();
                        }
                    }
                }
                else
                {
                    m_CharacterSlots[m_CurrentBoxIndex].SelectingSlotType = true;
                }
            }
        }
    }

    /// <summary>
    /// Undoes one step in single-controller mode. During the countdown it stops the countdown,
    /// resets unready slots from the current one onward, and either returns the current slot to
    /// choosing its type or unreadies it. Otherwise it steps the current slot back through ready,
    /// traits, owner and type choice, and from type choice it moves to the previous slot. At the
    /// first slot, once no step is left, it leaves the screen.
    /// </summary>
    private void SingleControllerSetup_OnCancel()
    {
        if (m_CountingDownToStart)
        {
            m_CountingDownToStart = false;
            m_CountdownTimer = 0;
            m_CountdownTimeUI.text = string.Empty;
            for (int i = m_CurrentBoxIndex; i < m_CharacterSlots.Length; i++)
            {
                if (m_CharacterSlots[i].Ready == false)
                {
                    m_CharacterSlots[i].ResetState();
                }
            }

            if (m_CharacterSlots[m_CurrentBoxIndex].Ready == false)
            {
                m_CharacterSlots[m_CurrentBoxIndex].SelectingSlotType = true;
            }
            else
            {
                m_CharacterSlots[m_CurrentBoxIndex].Ready = false;
            }
        }
        else if (m_CurrentBoxIndex >= 0)
        {
            if (m_CharacterSlots[m_CurrentBoxIndex].Ready)
            {
                //unready
                m_CharacterSlots[m_CurrentBoxIndex].Ready = false;
            }
            else
            {
                if (m_CharacterSlots[m_CurrentBoxIndex].SelectingTraits)
                {
                    m_CharacterSlots[m_CurrentBoxIndex].SelectingTraits = false;
                }
                else
                {
                    if (m_CharacterSlots[m_CurrentBoxIndex].CurrentController != null)
                    {
                        m_CharacterSlots[m_CurrentBoxIndex].CurrentController = null;
                        m_CharacterSlots[m_CurrentBoxIndex].SelectingSlotType = true;
                    }
                    else
                    {
                        if (m_CharacterSlots[m_CurrentBoxIndex].SelectingSlotType)
                        {
                            m_CharacterSlots[m_CurrentBoxIndex].SelectingSlotType = false;
                            // After moving back, a filled previous slot is unreadied and an empty
                            // one reopens its type choice.
                            if (m_CurrentBoxIndex > 0)
                            {
                                m_CharacterSlots[m_CurrentBoxIndex].HidePressAnyButtonText();
                                m_CurrentBoxIndex -= 1;
                                if (m_CharacterSlots[m_CurrentBoxIndex].SlotIsEmpty == false)
                                {
                                    m_CharacterSlots[m_CurrentBoxIndex].Ready = false;
                                }
                                else
                                {
                                    m_CharacterSlots[m_CurrentBoxIndex].SelectingSlotType = true;
                                }
                            }
                        }
                        else if(m_CurrentBoxIndex == 0 && m_CharacterSlots[m_CurrentBoxIndex].SelectingSlotType == false)
                        {
                            ReturnToPrevScreen();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Has an effect only in single-controller mode. With fewer than two ready filled slots it
    /// schedules the warning. Otherwise it starts the countdown and marks every unready slot from
    /// the current one onward as empty.
    /// </summary>
    public void StartSingleControllerGame()
    {
        if(m_ControllerSetupMode == false)
        {
            if (EnoughReadyPlayers_SingleController() == false)
            {
                // DelayedShowMessage is scheduled through HelperFunctions.CallFunctionDelayed with
                // an argument of 8.
                HelperFunctions.CallFunctionDelayed(DelayedShowMessage, 8);
            }
            else
            {
                m_CountingDownToStart = true;
                m_CountdownTimer = 0;
                for (int i = m_CurrentBoxIndex; i < m_CharacterSlots.Length; i++)
                {
                    if (m_CharacterSlots[i].Ready == false)
                    {
                        m_CharacterSlots[i].ConfirmedAsEmpty();
                    }
                }
            }
        }        
    }

    /// <summary>
    /// Shows the single-button warning and then calls OnClick_Cancel, whose first check returns
    /// early if the notification window reports itself visible.
    /// </summary>
    void DelayedShowMessage()
    {
        NotificationWindow.m_Instance.SetupMessage("Need More Players",
                                            "Two or more ready players are required to start the game.",
                                            NotificationWindow.MessageOptions.Single_Choice,
                                            false,
                                            "Okay",
                                            null,
                                            string.Empty,
                                            null,
                                            true);
        OnClick_Cancel();
    }

    /// <summary>
    /// Counts slots that are both filled and ready, so empty slots never count even if flagged
    /// ready. Example: filled-ready, empty, filled-ready gives 2, which is enough to start.
    /// </summary>
    bool EnoughReadyPlayers_SingleController()
    {
        int readyCount = 0;
        foreach (var item in m_CharacterSlots)
        {
            if(item.SlotIsEmpty == false)
            {
                if(item.Ready)
                {
                    readyCount++;
                }
            }
        }
        return readyCount >= 2;
    }
}
