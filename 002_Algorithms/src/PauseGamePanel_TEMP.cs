/*
 * A singleton pause panel. Awake hides it and subscribes to console sign-outs. It also picks the
 * button that starts selected, based on whether a game server is connected. Update opens the menu
 * on Escape, a new multi-finger touch or the Start button. It closes the menu on Start, B, button
 * 3 or that touch, but only while the menu stack is empty. ShowPauseMenu and HidePauseMenu go
 * through BookManager when one exists, and otherwise pause and unpause GameManager directly. The
 * static DoQuitGame tears the session down and loads the main menu; it runs whenever no primary
 * user remains.
 */
using UnityEngine;

public class PauseGamePanel_TEMP : MonoBehaviourSingleton<PauseGamePanel_TEMP>
{
	public GameObject m_Parent;
	[SerializeField]
	private GameObject m_PlayersListButtonParent;
	[SerializeField]
	private UIWidgetKeyboardControls m_PlayersListButtonKeyboardControls;
	[SerializeField]
	private UIWidgetKeyboardControls m_OptionsButtonKeyboardControls;
	[SerializeField]
	private UILabel m_MapNameLabel;
	[SerializeField]
	private UILabel m_GameTime;
	[SerializeField]
	private GameObject m_PauseMenuRestartButton;
	[SerializeField]
	private GameObject[] m_OnlyShowInVR;

	/// <summary>
	/// Time the Start button went down, used for the short-press test.
	/// </summary>
	private float m_TimePauseButtonDown;
	/// <summary>
	/// Whether the touch threshold was met last frame, so a held touch toggles only once.
	/// </summary>
	private bool m_PauseTouchHeld;

	[SerializeField]
	[Range(1, 5)]
	private int m_numOfFingersForPause = 3;

	/// <summary>
	/// Static so DoQuitGame, which is also static, can clear it.
	/// </summary>
	private static bool m_IsPaused = false;
	public static bool IsPaused { get { return m_IsPaused; } }

	protected override void Awake()
	{
		base.Awake();

		if (m_Parent == null)
			m_Parent = gameObject;

		m_IsPaused = false;
		m_Parent.SetActive(false);

		// Removed again in OnDestroy.
		ConsoleUserManager.Instance.OnConsoleUserSignedOut += ConsoleUserManager_OnConsoleUserSignedOut;

		bool serverConnected = NetworkInstance.Instance.ServerConnected(ServerRole.Game_Server);
		m_PlayersListButtonParent.SetActive(serverConnected);
		if (serverConnected)
		{
			m_PlayersListButtonKeyboardControls.m_StartsSelected = true;
			m_OptionsButtonKeyboardControls.m_StartsSelected = false;
		}
		else
		{
			m_PlayersListButtonKeyboardControls.m_StartsSelected = false;
			m_OptionsButtonKeyboardControls.m_StartsSelected = true;
		}

		// With no primary user signed in, the game is left straight away.
		if (ConsoleUserManager.Instance.PrimaryUser == null)
			DoQuitGame();
	}

	private void OnDestroy()
	{
		if (ConsoleUserManager.Instance != null)
		{
			ConsoleUserManager.Instance.OnConsoleUserSignedOut -= ConsoleUserManager_OnConsoleUserSignedOut;
		}
	}

	private void ConsoleUserManager_OnConsoleUserSignedOut(IConsoleUser a_UserSignedOut)
	{
		if (ConsoleUserManager.Instance.PrimaryUser == null)
			DoQuitGame();
	}

	private void Update()
	{
		// True only on the first frame the threshold is reached: with 3 fingers, frames of 2, 3, 3
		// and 4 touches give false, true, false, false.
		bool pauseTouch = Input.touchCount >= m_numOfFingersForPause && !m_PauseTouchHeld;
		m_PauseTouchHeld = Input.touchCount >= m_numOfFingersForPause;

		// The touch state above is updated before this early return, so a touch during a cinematic
		// does not fire afterwards.
		if ((CampaignQuest.Instance != null && CampaignQuest.Instance.m_PlayerCamera != null && CampaignQuest.Instance.m_PlayerCamera.m_DoingCinematic && !CutsceneHelper.m_InIntroCinematic) ||
			(EnvironmentManager.Instance != null && !EnvironmentManager.Instance.IsInitialised))
			return;

		if(m_IsPaused == false)
		{
			if (Input.GetKeyDown(KeyCode.Escape) ||
				pauseTouch)
			{
				// Finds the first screen driven by KeyboardMouseController. Pausing is blocked
				// only if that screen's build menu is open or was just closed. If no such screen
				// exists, pausing is allowed.
				int screen = -1;
				for (int i = 0; i < ScreenManager.m_Instance.m_Screens.Count && screen == -1; i++)
				{
					for (int j = 0; j < ScreenManager.m_Instance.m_Screens[i].m_Controllers.Count; j++)
					{
						if (ScreenManager.m_Instance.m_Screens[i].m_Controllers[j] is KeyboardMouseController)
						{
							screen = i;
							break;
						}
					}
				}

				if (screen == -1 ||
					(ScreenManager.m_Instance.m_Screens[screen].m_GUIScreen.m_BuildMenu.m_BuildMenuActive == false &&
					ScreenManager.m_Instance.m_Screens[screen].m_GUIScreen.m_BuildMenu.m_JustClosed == false))
				{
					ShowPauseMenu();
				}
			}

			if (HelperFunctions.IsRunningPSVR)
			{
				if (ControllerManager.Instance.GetAnyXboxButtonDown(JoystickButton.Start))
				{
					m_TimePauseButtonDown = Time.realtimeSinceStartup;
				}
				// PSVR has a controller in both hands so it can't just have a separate button like Menu, so we see how long it was held for instead.
				else if (ControllerManager.Instance.GetAnyXboxButtonUp(JoystickButton.Start) && Time.realtimeSinceStartup - m_TimePauseButtonDown < 1.0f)
				{
					ShowPauseMenu();
				}
			}
			else if (ControllerManager.Instance.GetAnyXboxButtonDown(JoystickButton.Start))
			{
				ShowPauseMenu();
			}
			
		}
		else
		{
			if (ControllerManager.Instance.GetAnyXboxButtonDown(JoystickButton.Start) || //XB0 start same for all
				ControllerManager.Instance.GetAnyXboxButtonDown(JoystickButton.B) || //XB0 b same for all
				ControllerManager.Instance.GetAnyButtonDown(3) ||
				pauseTouch)
			{
				// Closing waits until the main menu stack is empty, so an open submenu is not
				// skipped.
				if(MainMenuManager.Instance.StackIsEmpty())
					HidePauseMenu();
			}
		}	
	}

	//TEMP
	public void ShowPauseMenu()
	{
		// Here the book decides: the panel opens only if ShowBook succeeds. Its second argument is
		// false in online games, and GameManager is not paused in this branch.
		if (BookManager.Instance != null)
		{
			if (BookManager.Instance.ShowBook(true, !(GameManager.Instance != null && GameManager.Instance.IsOnlineGame)))
			{
				m_IsPaused = true;
				m_Parent.SetActive(true);
			}
		}
		else if (!EndScreenGUI_MatchStats.Instance.m_Parent.activeInHierarchy)
		{
			m_IsPaused = true;
			GameManager.PauseGame();
			m_Parent.SetActive(true);
		}
		
		// These labels and the restart button are refreshed even when the menu did not open.
		// Restart shows only in campaigns.
		m_MapNameLabel.text = HelperFunctions.GetLevelDisplayName(JALVIBEXApplication.loadedLevelName);

		m_GameTime.text = ScreenManager.m_Instance.m_GlobalScreenGUI.m_TotalTimeLabel.text;

		m_PauseMenuRestartButton.SetActive(CampaignQuest.CampaignActive);
	}

	/// <summary>
	/// Hides the UI and clears the flag without unpausing GameManager.
	/// </summary>
	public void HidePauseMenuUIOnly()
	{
		m_IsPaused = false;
		m_Parent.SetActive(false);
	}

	//TEMP
	public void HidePauseMenu()
	{
		if (BookManager.Instance != null)
		{
			if (BookManager.Instance.ShowBook(false, true, false))
				HidePauseMenuUIOnly();
		}
		else		
		{
			// Resets the menu to its root, then unpauses unless the end screen is showing.
			MainMenuManager.Instance.ReturnToRoot();
			if (!EndScreenGUI_MatchStats.Instance.m_Parent.activeInHierarchy)
				GameManager.UnpauseGame();
			HidePauseMenuUIOnly();
		}
	}

	public void QuitGame()
	{
		// Ignored while the loading animation plays.
		if (LoadingScreen3DAnimations.IsShowingAnimation)
			return;

		ShowQuitDialogue();
	}

	void ShowQuitDialogue()
	{
		NotificationWindow.m_Instance.SetupMessage("Quit Game", "Are you sure you want to quit?", NotificationWindow.MessageOptions.Two_Choice, false,
			"CANCEL", null,
			"YES", new System.Action(DoQuitGame));
	}

    /// <summary>
    /// Saves preferences, unpauses and clears the game before loading the main menu through the
    /// blank scene. It then leaves any multiplayer session, ends voice chat and reports the round
    /// as ended for the primary user.
    /// </summary>
    public static void DoQuitGame()
    {
		LocalPlayerPrefs.Save();
		GameManager.UnpauseGame();
		GameManager.GetInstance().ClearGame();
		m_IsPaused = false;
		LoadingScreen.ShowGenericLoadingScreen();
		JALVIBEXApplication.LoadLevelThroughBlank("scMainMenu");
		NotificationWindow.m_Instance.CloseWindow(false);

		if (MultiplayerSessionManager.Instance.CurrentMultiplayerSession != null)
		{
			MultiplayerSessionManager.Instance.LeaveSession(ConsoleUserManager.Instance.PrimaryUser, MultiplayerSessionManager.Instance.CurrentMultiplayerSession, null);
		}

		VoiceChatManager.Instance.EndVoiceChat();

		MultiplayerSessionManager.Instance.MultiplayerRoundEnded(ConsoleUserManager.Instance.PrimaryUser);
    }

	public void ResetBoardPosition()
	{
	}
}
