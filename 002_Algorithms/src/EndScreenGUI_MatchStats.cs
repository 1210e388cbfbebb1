/*
 * Runs the end-of-match screen. SetCommanderStats records commander progress and passes a winner
 * to GameManager. DoEndGameSequence stores the defeated players and starts a coroutine that waits
 * for tower destruction and the book to settle, then builds one ranked box per player. Escape, a
 * button press, or a 10-second wait while the commander screen is pending moves on to that screen
 * or back to the main menu. The static helpers format times and accuracy and perform the exit, and
 * EndScreenGUI_Commander uses them too.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;


public class EndScreenGUI_MatchStats : MonoBehaviourSingleton<EndScreenGUI_MatchStats>
{
    [Serializable]
    public class CommanderPortraitData
    {
        public CommanderCharacter m_Commander;
        public Texture2D m_Portrait;
    }

    public GameObject m_Parent;

    public int m_WinnerId = -1;
    public EndScreenGUI_PlayerBox m_PlayerBoxPrefab;
    public GameObject m_ScoreLabel;
	public UIGrid m_Grid;

    /// <summary>
    /// Set by DoEndGameSequence and read when the boxes are built; entry 0 is treated as the winner
    /// there.
    /// </summary>
    private List<Player> m_DefeatedPlayers;

	/// <summary>
	/// Holds the boxes in creation order; the last entry links up/down navigation to the next box.
	/// </summary>
	protected List<EndScreenGUI_PlayerBox> m_SpawnedPlayerBoxes = new List<EndScreenGUI_PlayerBox>();

    public EndScreenGUI_Commander m_CommanderEndScreen;
    private CommanderProgressStats m_CommanderStats;
    private bool m_ShowCommanderScreen;

    private float m_TimeElapsed;

    public UILabel m_MatchTimeLabel;

    [SerializeField]
    private UILabel m_ViewGamercardLabel;
    public GameObject m_ViewProfileButton;

    /// <summary>
    /// Guards ExitToMainMenu so that, with no commander screen, repeated continue presses leave
    /// only once.
    /// </summary>
    private bool m_HasTriggeredExit;

    public void DoEndGameSequence(List<Player> a_DefeatedPlayers)
    {
        m_DefeatedPlayers = a_DefeatedPlayers;
        StartCoroutine(ShowGameOver());
    }

    private void Start()
    {
        string ViewProfileText = "VIEW PROFILE";
        m_ViewGamercardLabel.text = ViewProfileText;

        // The list is static, so clearing it here drops entries left from any earlier scene before
        // ShowGameOver waits on it.
        TowerNode_Building.m_ThingsBeingDestroyed.Clear();

        ControllerManager.ControllerTypeChanged += OnControllerTypeChanged;

        // Applies the last controller used right away instead of waiting for the next change
        // event.
        if (ControllerManager.m_LastControllerUsed != null)
        {
            OnControllerTypeChanged(ControllerManager.m_LastControllerUsed.GetType());
        }
    }

    private void OnDestroy()
    {
        ControllerManager.ControllerTypeChanged -= OnControllerTypeChanged;
    }

    private void OnControllerTypeChanged(Type a_NewType)
    {
        if (m_ViewProfileButton != null)
        {
            // A keyboard hides the profile button, and a joystick shows it only in online games.
            // Any other type, or a joystick offline, leaves the button as it is.
            if (a_NewType == typeof(KeyboardMouseController))
            {
                m_ViewProfileButton.SetActive(false);
            }
            else if (a_NewType == typeof(JoystickController) && GameManager.Instance.IsOnlineGame)
            {
                m_ViewProfileButton.SetActive(true);
            }
        }
    }

    private IEnumerator ShowGameOver()
    {
        float _TimeOut = 0.0f;

        // WaitForSeconds uses scaled time, so these pauses stretch or stop with Time.timeScale.
        yield return new WaitForSeconds(2.0f);

        TowerNode_Building.m_LastDestroyedTime = Time.realtimeSinceStartup;
        // Waits until the tracked list is empty, pruning null entries and stepping i back after
        // each removal so no entry is skipped.
        while(TowerNode_Building.m_ThingsBeingDestroyed.Count > 0)
        {
            for(int i = 0; i < TowerNode_Building.m_ThingsBeingDestroyed.Count; i++)
            {
                if (TowerNode_Building.m_ThingsBeingDestroyed[i] == null)
                {
                    TowerNode_Building.m_ThingsBeingDestroyed.RemoveAt(i);
                    i--;
                }
            }

            // Gives up 10 real seconds after m_LastDestroyedTime and clears the list, which ends
            // the loop.
            if (TowerNode_Building.m_ThingsBeingDestroyed.Count > 0 && (Time.realtimeSinceStartup - TowerNode_Building.m_LastDestroyedTime) > 10.0f)
            {
                Debug.LogError("TIMED OUT waiting for towers to be destroyed!");
                TowerNode_Building.m_ThingsBeingDestroyed.Clear();
            }

            yield return null;
        }

        yield return new WaitForSeconds(0.7f);

        if (BookManager.Instance != null)
        {
            _TimeOut = 0.0f;
            // Waits for the book to stop being busy, for at most about 10 seconds of accumulated
            // frame time. It then waits one more frame before hiding the pause UI and opening the
            // book.
            while (BookManager.Instance.IsBusy && _TimeOut <= 10.0f)
            {
                _TimeOut += Time.deltaTime;
                yield return null;
            }

            yield return null;

            if (PauseGamePanel_TEMP.Instance != null)
            {
                PauseGamePanel_TEMP.Instance.HidePauseMenuUIOnly();
            }

            BookManager.Instance.ShowBook(true);
			// The score header appears only under a score-limit victory condition, matching the
			// score labels on each box.
			m_ScoreLabel.SetActive(GameManager.Instance.m_GameRules.VictoryCondition == GameConditions.VictoryConditionType.ScoreLimit);
        }

        m_Parent.SetActive(true);
        ShowEndScreen(m_DefeatedPlayers);

        NotificationWindow.m_Instance.CloseWindow();
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Nothing is handled until the match screen is visible, so this does nothing once the
        // screen is hidden for the commander screen.
        if (!m_Parent.activeInHierarchy)
            return;

        bool exitPressed = Input.GetKeyDown(KeyCode.Escape) ||
            MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetAnyButtonDown(2);

        // Escape or button 2 continues at once. Otherwise, with a commander screen pending, the
        // screen moves on by itself 10 seconds after ShowEndScreen reset the timer.
        if (exitPressed)
        {
            ContinuationEvent();
        }
        else if (m_ShowCommanderScreen)
        {
            if (!m_CommanderEndScreen.m_Parent.activeInHierarchy && m_ShowCommanderScreen && m_TimeElapsed > 10.0f)
            {
                ContinuationEvent();
            }
            else
            {
                m_TimeElapsed += Time.deltaTime;
            }
        }
    }

    public void ContinuationEvent()
    {
        // Without a commander screen, the match leaves for the main menu. With one, this screen is
        // hidden, the book page turns and the commander screen is filled from the stored stats.
        if (!m_ShowCommanderScreen)
        {
            if (!m_HasTriggeredExit)
            {
                m_HasTriggeredExit = true;
                ExitToMainMenu();
            }
        }
        else
        {
            m_Parent.SetActive(false);

            BookManager.Instance.TurnPageAndSwitch();

            m_CommanderEndScreen.ShowCommanderScreen(m_CommanderStats);
        }
    }

    /// <summary>
    /// Static so the commander screen exits the same way. It closes the book, resets Time.timeScale
    /// to 1 so a paused match does not carry into the menu, clears the game, loads the main menu
    /// through a blank scene, then leaves any multiplayer session and ends voice chat.
    /// </summary>
    public static void ExitToMainMenu()
    {
        if (BookManager.Instance != null)
        {
            BookManager.Instance.ShowBook(false, true);
        }

        Time.timeScale = 1.0f;
        GameManager.GetInstance().ClearGame();

        LoadingScreen.ShowGenericLoadingScreen();
        JALVIBEXApplication.LoadLevelThroughBlank("scMainMenu");

        if (MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.CurrentMultiplayerSession != null)
        {
            MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.LeaveSession(MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.PrimaryUser, MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.CurrentMultiplayerSession);
        }

        MonoBehaviourSingletonPersistent<VoiceChatManager>.Instance.EndVoiceChat();
    }

    protected void ShowEndScreen(List<Player> a_DefeatedPlayers)
    {
        Debug.Log("Showing end screen!");
        m_TimeElapsed = 0.0f;

        m_Parent.SetActive(true);

        // The count is taken once, while the stats list is reached through GetAllPlayersStats on
        // every access.
        int playersCount = GameStatisticsManager.Instance.GetAllPlayersStats().Count;

        // fill in player has been defeated
        for (int statIndex = 0; statIndex < playersCount; statIndex++)
        {

            // Each stats entry whose player ID matches a defeated player is flagged, except the
            // defeated list's entry 0, which is never flagged.
            for (int defeatedIndex = 0; defeatedIndex < a_DefeatedPlayers.Count; defeatedIndex++)
            {
                // make sure the player is not the winner
                if (GameStatisticsManager.Instance.GetAllPlayersStats()[statIndex].GetPlayerID() == a_DefeatedPlayers[defeatedIndex].m_PlayerID && defeatedIndex != 0)
                {
                    GameStatisticsManager.Instance.GetAllPlayersStats()[statIndex].SetWasDefeated(true);
                }
            }

        }


        // sort playerlist
        GameStatisticsManager.Instance.GetAllPlayersStats().Sort();

        // Position in the sorted list gives the rank, so index 0 is rank 1. A null entry is logged
        // and skipped, so it gets no box.
        for (int statIndex = 0; statIndex < playersCount; statIndex++)
        {
            PlayerStats currentPlayerStats = GameStatisticsManager.Instance.GetAllPlayersStats()[statIndex];

            if (currentPlayerStats == null)
            {
                Debug.LogError("Stats is null for player [" + statIndex + "]...");
                continue;
            }

            EndScreenGUI_PlayerBox playerBox = Instantiate(m_PlayerBoxPrefab);
            playerBox.transform.parent = m_Grid.transform;
            playerBox.transform.localPosition = Vector3.zero;
            playerBox.transform.localScale = Vector2.one;

            playerBox.m_PlayerNameFull = currentPlayerStats.GetPlayerNameFull();
            if (GameManager.Instance.m_GameRules.VictoryCondition == GameConditions.VictoryConditionType.ScoreLimit)
            {
                playerBox.m_ScoreLabel.gameObject.SetActive(true);
                playerBox.m_ScoreLabel.text = currentPlayerStats.PlayerValue.CurrentPoints.ToString();
            }

            playerBox.m_CommanderIcon.spriteName = CommanderInfoHelper.GetCommanderIconString(currentPlayerStats.GetCommanderType());
            playerBox.UpdateUserAccountPicture(playerBox.m_PlayerNameFull);

            playerBox.m_PlayerName.text = currentPlayerStats.GetPlayerName();
            playerBox.m_TowersBuilt.text = currentPlayerStats.GetTowersBuilt().ToString();
            playerBox.m_TowersDestroyed.text = currentPlayerStats.GetTowersDestroyed().ToString();
            playerBox.m_TowersLost.text = currentPlayerStats.GetTowersLost().ToString();
            playerBox.m_Accuracy.text = currentPlayerStats.GetAccuracyString();

            currentPlayerStats.SetRanking(statIndex + 1);

            playerBox.m_RankLabel.text = currentPlayerStats.GetRankingText();

            // The player ID is offset by one for the colour lookup, and the box keeps its current
            // alpha.
            Color playerColor = TeamColorPicker.GetPlayerColor(currentPlayerStats.PlayerValue.m_PlayerID + 1, currentPlayerStats.PlayerValue.m_Race.m_PlayerRace);
			playerBox.m_TeamColor.color = new Color(playerColor.r, playerColor.g, playerColor.b, playerBox.m_TeamColor.alpha);

			// set the first player box as highlighted (selected) to make sure that they can do stuff like hover over popups
			if (m_SpawnedPlayerBoxes.Count == 0)
			{
				playerBox.m_WidgetControls.m_StartsSelected = true;
			}
			else
			{
				// Each later box links to the previous one both ways, so up and down move along
				// the list from the first, preselected box.
				EndScreenGUI_PlayerBox lastPlayerBox = m_SpawnedPlayerBoxes[m_SpawnedPlayerBoxes.Count - 1];

                if (lastPlayerBox != null)
				{
                    lastPlayerBox.m_WidgetControls.m_SelectOnDown = playerBox.m_WidgetControls;
                    playerBox.m_WidgetControls.m_SelectOnUp = lastPlayerBox.m_WidgetControls;
                }
			}

			playerBox.gameObject.SetActive(true);

			m_SpawnedPlayerBoxes.Add(playerBox);
        }

        // Reposition lays out the grid after all boxes have been added.
        m_MatchTimeLabel.text = EndScreenGUI_MatchStats.FormatTimeForEndScreen(GameStatisticsManager.Instance.GetFinalTime());

        m_Grid.Reposition();
    }

    /// <summary>
    /// Splits seconds into whole minutes and seconds; for example, 125.7 gives 2 and 5, shown as
    /// 2:05. Negative values become 0:00 unless a_KeepPositive is false.
    /// </summary>
    public static string FormatTimeForEndScreen(float a_Duration, bool a_KeepPositive = true)
    {
        if (a_KeepPositive && a_Duration < 0.0f)
        {
            a_Duration = 0.0f;
        }

        int _Min = Mathf.FloorToInt(a_Duration / 60.0f);
        int _Sec = Mathf.FloorToInt(a_Duration - _Min * 60);

        return string.Format("{0:0}:{1:00}", _Min, _Sec);
    }

    public static string FormatTimeForScoreAttack(float a_Duration)
    {
        // Negative time shows TIME!. Otherwise the third field is hundredths of a second; for
        // example, 65.437 gives 01:05:43.
        if (a_Duration < 0.0f)
            return "TIME!";

        int _Min = Mathf.FloorToInt(a_Duration / 60.0f);
        int _Sec = Mathf.FloorToInt(a_Duration - _Min * 60);
        int _MSec = Mathf.FloorToInt((a_Duration - Mathf.FloorToInt(a_Duration)) * 100);

        return string.Format("{0:00}:{1:00}:{2:00}", _Min, _Sec, _MSec);
    }

    public static string GetAccuracyString(float a_Accuracy)
    {
        // Values near zero return 0% directly. Others treat the input as a fraction; for example,
        // 0.756 becomes 76%.
        if (Mathf.Approximately(a_Accuracy, 0.0f))
        {
            return "0%";
        }

        StringBuilder _AccuracyString = new StringBuilder();
        _AccuracyString.Append(Mathf.RoundToInt(a_Accuracy * 100)).Append("%");

        return _AccuracyString.ToString();
    }

    public void SetCommanderStats(CommanderProgressStats a_Stats, int a_WinnerID, bool a_ShowCommanderScreen)
    {
        m_CommanderStats = a_Stats;
        m_ShowCommanderScreen = a_ShowCommanderScreen;

        Debug.Log("Game over message received from server! Winner ID = " + a_WinnerID);

        Player Winner = null;

        // With no break, the last player with a matching ID is chosen. If none matches, the first
        // player not marked inactive stands in, and if none is found only an error is logged.
        for (int i = 0; i < GameManager.Instance.m_PlayerList.Count; ++i)
        {
            if (GameManager.Instance.m_PlayerList[i].m_PlayerID == a_WinnerID)
            {
                Winner = GameManager.Instance.m_PlayerList[i];
            }
        }

        if (Winner == null)
        {
            for (int i = 0; i < GameManager.Instance.m_PlayerList.Count; ++i)
            {
                if (!GameManager.Instance.m_PlayerList[i].m_InActive)
                {
                    Winner = GameManager.Instance.m_PlayerList[i];
                    break;
                }
            }
        }

        if (Winner != null)
        {
            GameManager.Instance.GameOver(Winner);
        }
        else
        {
            Debug.LogError("Winner is null!");
        }
    }

    public void ViewSelectedUserProfile()
	{
		// Acts on the box that holds the selected keyboard control. It does nothing if nothing is
		// selected or the selection is not a player box.
		UIWidgetKeyboardControls _ControlForSelectedBox = UIWidgetKeyboardControls.CurrentlySelectedKeyboardControls;
        if (_ControlForSelectedBox == null) return;

		EndScreenGUI_PlayerBox _SelectedPlayerBox = _ControlForSelectedBox.GetComponent<EndScreenGUI_PlayerBox>();
		if (_SelectedPlayerBox == null) return;

		_SelectedPlayerBox.ShowUserProfile();
	}
}
