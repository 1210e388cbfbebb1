/*
 * Shows the end-of-campaign screen, returns to the campaign menu, or restarts the level.
 * ShowCampaignEndScreen locks movement on the first screen and starts a coroutine that sets the
 * title and fades the widget groups in one after another. After a one second wait, the coroutine
 * reveals the root widget, clears its handle and opens the book. ExitToCampaignMenu is accepted
 * only after that handle is cleared. Exiting resets time, clears the game, loads the main menu,
 * leaves any multiplayer session, ends voice chat and releases the movement lock. Retry asks for
 * confirmation, or fades a VR sphere on PSVR, and then rebuilds the game with the same level,
 * mission and players.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CampaignEndscreen : MonoBehaviourSingleton<CampaignEndscreen>
{
	#region Inspector data
	/// <summary>
	/// Seconds each widget group takes to fade in; the fade speed is its inverse, so 0.5 gives 2
	/// alpha per second.
	/// </summary>
	public float 		m_fFadeDuration   = 0.5f;
	public UIWidget 	m_refRootWidget 	  = null;
	public UIWidget 	m_refBlockerWidget 	  = null;
	
	public UIWidget 	m_refHeaderWidget 	  = null;
	public UIWidget 	m_refFooterWidget 	  = null;

	public UILabel 		m_TitleLabel = null;
	public UILabel 		m_TowersBuiltLabel_Count = null;
	public UILabel 		m_TowersLostLabel_Count = null;
	public UILabel 		m_EnemyTowersDestroyedLabel_Count = null;
	public UILabel 		m_UnitsDestroyed_Count = null;
	
	/// <summary>
	/// Each entry is one group of widgets; the groups fade in one at a time, in array order.
	/// </summary>
	public UIWidgetArray[] m_arrFadeInWidgets;
	#endregion //inspectordata
	
	#region private data
	/// <summary>
	/// Non-null while the show sequence runs; it blocks a second show and any exit until the
	/// sequence finishes.
	/// </summary>
	private Coroutine 			m_ShowEndscreenCoroutine = null;
	private bool 				m_bEndScreenActivated    = false;
	private bool 				m_bExitRoutineInProgress = false;
	private bool 				m_bRetryRoutineInProgress = false;
	#endregion //private data
	
	#region unity functions
	
	// Use this for initialization
	void Start () 
	{
		// The root stays hidden until the show sequence has faded everything in and waited.
		m_refRootWidget.gameObject.SetActive (false);
		
		if(m_refBlockerWidget != null)
		{
			m_refBlockerWidget.alpha = 0.0f;
			m_refBlockerWidget.gameObject.SetActive(false);
		}
	}
	#endregion //unity functions

	public void ShowCampaignEndScreen(CampaignQuest a_refQuest, bool a_bQuestSuccessful)
	{
		if(m_ShowEndscreenCoroutine != null)
			return;
		
		// This lock is removed in OnBeforeLoadNextScreen when exiting to the menu.
		ScreenManager.m_Instance.m_Screens[0].m_MovementLock.AddLock(this);		

		m_bEndScreenActivated = true;
		m_ShowEndscreenCoroutine = StartCoroutine(Coroutine_ShowCampaignEndScreen(a_refQuest, a_bQuestSuccessful));
	}
	
	public void ExitToCampaignMenu()
	{
		// Exit is ignored before the screen has been shown, while it is still animating, or when
		// an exit has already begun.
		if(m_bEndScreenActivated == false
			|| m_ShowEndscreenCoroutine != null
			|| m_bExitRoutineInProgress == true)
			return;
		
		ProcessExitToCampaignMenu();
	}
	
	public void RetryCampaign()	
	{ 
		// Retry is ignored while the 3D loading animation is playing.
		if (LoadingScreen3DAnimations.IsShowingAnimation)
			return;

		if(HelperFunctions.IsRunningPSVR == false)
		{
			NotificationWindow.m_Instance.SetupMessage("Restart Game",
			                                           "Are you sure you want to restart the level?",
			                                           NotificationWindow.MessageOptions.Two_Choice,
			                                           false,
			                                           "CANCEL",
			                                           null,
			                                           "YES",
			                                           DoRetryCampaign,
			                                           true);
		}
		else
		{
			// On PSVR there is no confirmation dialog: the NGUI camera is hidden and the retry
			// runs once the fade sphere has covered the view.
			MonoBehaviourSingleton<UniversalVRCameraManager>.Instance.PSVRInstance.m_NGUICamera.gameObject.SetActive(false);
			MonoBehaviourSingleton<VR_FadingSphere>.Instance.FadeInSphere(DoRetryCampaign, 1.0f);
		}


	}
	
	#region private functions
	
	private void DoRetryCampaign()
	{
		// Stops the confirmation or the fade callback from starting a second restart.
		if(m_bRetryRoutineInProgress)
			return;

		m_bRetryRoutineInProgress = true;

		// Level, mission and player models are read before ClearGame runs, and are then passed to
		// StartGame.
		string levelToload = JALVIBEXApplication.loadedLevelName;
		string missionName = GameManager.Instance.m_Mission.m_MissionName;
		List<PlayerModel> playerModels = new List<PlayerModel>();

		for (int i = 0; i < GameManager.Instance.m_Teams.Count; i++)
		{
			for (int j = 0; j < GameManager.Instance.m_Teams[i].m_Players.Count; j++)
			{
				playerModels.Add(GameManager.Instance.m_Teams[i].m_Players[j].PlayerModelData);
			}
		}

		GameManager.GetInstance().ClearGame();
		GameManager.GetInstance().m_NumOfPlayers = 2; //campaigns are two player always
		// Time scale is restored so the restarted game does not begin paused or slowed.
		Time.timeScale = 1f;
		GameManager.GetInstance().StartGame(levelToload, missionName, playerModels, null, true);
	}

	private void ProcessExitToCampaignMenu()
	{
		// These repeat the caller's guards, so the exit runs only once.
		if(m_ShowEndscreenCoroutine != null)
			return;
		
		if(m_bExitRoutineInProgress == true)
			return;
		
		m_bExitRoutineInProgress = true;

		Time.timeScale = 1f;
		
		GameManager.GetInstance().ClearGame();
		LoadingScreen.ShowGenericLoadingScreen();
		JALVIBEXApplication.LoadLevelThroughBlank("scMainMenu", null);

		//if player was in MP, kick them out of the session
		if(MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.CurrentMultiplayerSession != null)
			MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.LeaveSession(
				MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.PrimaryUser
				, MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.CurrentMultiplayerSession
				, null
				);

		MonoBehaviourSingletonPersistent<VoiceChatManager>.Instance.EndVoiceChat();
		
		// Releases the movement lock and tells the main menu to open in campaign mode.
		OnBeforeLoadNextScreen();
	}
	
	private void OnBeforeLoadNextScreen()
	{
		ScreenManager.m_Instance.m_Screens[0].m_MovementLock.RemoveLock(this);
		
		MainMenuManager.ms_eNextStartMode = EMainMenuStartMode.eCampaign;
	}
	#endregion //private functions
	#region coroutines
	/// <summary>
	/// Zeroes all group alphas, fades each group in turn, waits one second, shows the root, clears
	/// the handle and opens the book.
	/// </summary>
	private IEnumerator Coroutine_ShowCampaignEndScreen(CampaignQuest a_refQuest, bool a_bQuestSuccessful)
	{
		//setup labels
		m_TitleLabel.text = a_bQuestSuccessful ? "YOU WIN!" : "MISSION FAILED";

		// The first pass hides every widget, so groups still waiting their turn do not appear
		// early.
		for (int i = 0; i < m_arrFadeInWidgets.Length; i++) 
		{
			if(m_arrFadeInWidgets[i] == null)
				continue;
			
			if(m_arrFadeInWidgets[i].m_arrWidgets == null)
				continue;
			
			if(m_arrFadeInWidgets[i].m_arrWidgets.Length < 1)
				continue;
			
			for (int j = 0; j < m_arrFadeInWidgets[i].m_arrWidgets.Length; j++) 
			{
				if(m_arrFadeInWidgets[i].m_arrWidgets[j] != null)
				{
					m_arrFadeInWidgets[i].m_arrWidgets[j].alpha = 0.0f;
				}
			}
		}
		
		for (int i = 0; i < m_arrFadeInWidgets.Length; i++) 
		{
			if(m_arrFadeInWidgets[i] == null)
				continue;
			
			if(m_arrFadeInWidgets[i].m_arrWidgets == null)
				continue;
			
			if(m_arrFadeInWidgets[i].m_arrWidgets.Length < 1)
				continue;
			
			// Waiting on the nested coroutine makes each group finish fading before the next one
			// starts.
			yield return StartCoroutine(Coroutine_FadeInWidgets(m_arrFadeInWidgets[i].m_arrWidgets));
		}
		
		//wait for some time
		yield return new WaitForSeconds(1.0f);
		m_refRootWidget.gameObject.SetActive(true);
		// Clearing the handle is what lets ExitToCampaignMenu proceed.
		m_ShowEndscreenCoroutine = null;
		
		MonoBehaviourSingleton<BookManager>.Instance.ShowBook(true, true, false, null);
		yield break;
	}

	private IEnumerator Coroutine_FadeInWidgets(UIWidget [] a_arrLabels)
	{
		float fAlpha = 0.0f;
		float fSpeed = 1.0f / m_fFadeDuration;
		
		// With the 0.5 s default and 0.1 s frames, alpha rises by 0.2 per frame and reaches 1
		// after five frames; Clamp01 keeps the last step from overshooting.
		while(fAlpha < 1.0f)
		{
			fAlpha += Time.deltaTime * fSpeed;
			fAlpha = Mathf.Clamp01(fAlpha);
			
			for (int i = 0; i < a_arrLabels.Length; i++) 
			{
				if(a_arrLabels[i] != null)
				{
					a_arrLabels[i].alpha = fAlpha;
				}
			}
			
			yield return null;
		}
		
		yield break;
	}
	
	#endregion //coroutines

	/// <summary>
	/// A serializable wrapper, so the inspector can edit an array of widget arrays, which Unity
	/// does not serialize directly.
	/// </summary>
	[System.Serializable]
	public class UIWidgetArray
	{
		public UIWidget [] m_arrWidgets = null;
	}
}
