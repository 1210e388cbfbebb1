using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainMenuManager : MonoBehaviourSingleton<MainMenuManager>
{
	public Stack<NavigationInfo> m_NavigationStack;

	//custom sections
	public NavigateTo m_LobbyNavigator;
	public NavigateTo m_CampaignNavigator;
	public NavigateTo m_GameSetupNavigator;

	//signin related
	public GameObject m_ConsoleSignInParent;
	public GameObject m_MainMenuParent;
	public GameObject m_ConsoleUserJustSignedOutParent;
	[SerializeField] private ConsoleUserIconAndNameGUI m_ConsoleUserIconAndNameGUI;
	private ConsoleUserSignInGUI m_ConsoleSignInGUI;
	[SerializeField]
	private CommanderEntryButtonHelper m_CommanderEntryButtonHelper;
	[SerializeField]
	private TechTreeManager m_TechTreeManager;
	public static EMainMenuStartMode ms_eNextStartMode = EMainMenuStartMode.eDefault;

	public static bool m_HasFinishedCheckingPermissions;	// For expiry we want to block the main menu until we have checked permissions
	public static bool m_HasOnlinePermissions;				// Added for expiration date, don't want to respond to notifications before we get permission response

	//---------------------------------------------------------------------------------------------------------------
	protected override void Awake()
	{
		base.Awake();

		MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.OnConsoleUserSignedOut += ConsoleUserManager_OnConsoleUserSignedOut;

		if( MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.PrimaryUser != null )
		{
			HideConsoleUserJustSignedOut();
		}

		if( m_ConsoleSignInParent != null )
		{
			m_ConsoleSignInGUI = m_ConsoleSignInParent.GetComponent<ConsoleUserSignInGUI>();
		}
	}
	//---------------------------------------------------------------------------------------------------------------
	// Use this for initialization
	void Start () 
	{
		m_NavigationStack = new Stack<NavigationInfo>();

		// reset for the next launch
		ms_eNextStartMode = EMainMenuStartMode.eDefault;

		if( JALVIBEXApplication.loadedLevelName == "scMainMenu" || JALVIBEXApplication.loadedLevelName == "scPreMainMenu" )
		{
			SCCPresenceHelper.UpdatePresence( SCCPresenceHelper.SCCPresenceOption.MainMenu );
		}
	}
	//---------------------------------------------------------------------------------------------------------------
	private void OnDestroy()
	{
		if( MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance != null )
		{
			MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.OnConsoleUserSignedOut -= ConsoleUserManager_OnConsoleUserSignedOut;
		}
	}
	//---------------------------------------------------------------------------------------------------------------
	private void ConsoleUserManager_OnConsoleUserSignedOut( IConsoleUser a_UserSignedOut )
	{
		//only do anything if a new primary user didn't sign in (same as closing the console sign in screen)
		if( MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.PrimaryUser == null )
		{
			if( LobbyManager.m_Instance != null )
			{
				LobbyManager.m_Instance.LeaveRoom();
			}

			ReturnToConsoleSignInScreen();

			//tell the user we signed them out by accident or in error
			ShowConsoleUserJustSignedOut();
		}
	}
	//---------------------------------------------------------------------------------------------------------------
	public void ShowConsoleUserJustSignedOut()
	{
		if( m_ConsoleUserJustSignedOutParent != null )
		{
			m_ConsoleUserJustSignedOutParent.SetActive( false );
			m_ConsoleUserJustSignedOutParent.SetActive( true );
		}
	}
	//---------------------------------------------------------------------------------------------------------------
	public void HideConsoleUserJustSignedOut()
	{
		if( m_ConsoleUserJustSignedOutParent != null )
		{
			m_ConsoleUserJustSignedOutParent.SetActive( false );
		}
	}
	//---------------------------------------------------------------------------------------------------------------
	public void ShowConsoleUserJoiningGameByInvite( string a_Text )
	{
		HideConsoleUserJustSignedOut();

		if( m_ConsoleSignInGUI != null )
		{
			m_ConsoleSignInGUI.ShowConsoleUserJoiningGameByInvite( a_Text );
		}
	}
	//---------------------------------------------------------------------------------------------------------------
	public void OnClick_ChangeUser()
	{
		if( MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.CanChangePrimaryUser() )
		{
			MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.DoChangePrimaryUser();
			ReturnToConsoleSignInScreen();
		}
		else
		{
			Debug.LogError( "Can't change user on this platform. Ignoring." );
		}
	}
	//---------------------------------------------------------------------------------------------------------------
	public void ConsoleUserFinishedSigningIn()
	{
		if( MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.PrimaryUser != null )
		{
			//set graphics options
			UserSettings.LoadSettings();

			#if UNITY_ANDROID || UNITY_IPHONE || UNITY_WINDOWS || UNITY_WP8 || UNITY_STANDALONE_OSX
			InitialiseGraphicSettings.InitialiseGraphics();
			#endif

			#if USE_GOOGLE_ANALYTICS
			GoogleAnalytics.analytics.TriggerGameInstalledInfo();
			#endif // USE_GOOGLE_ANALYTICS


			if( m_ConsoleSignInParent != null )
			{
				m_ConsoleSignInParent.SetActive( false );
			}

			if( m_MainMenuParent != null )
			{
				m_MainMenuParent.SetActive( true );
			}

			MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.PrimaryUser.GetUserIconAsync( ConsoleUserManager.UserIconSize.Small, GotConsoleUserImage );

			// 1.6.0.1 Permission Flow, Need to hold main menu open until permissions check request is retrieved
			m_HasFinishedCheckingPermissions = false;
			m_HasOnlinePermissions = false;
			if(m_CommanderEntryButtonHelper != null)
			{
				m_CommanderEntryButtonHelper.UpdateCannotAccessDetails();
			}

			MonoBehaviourSingletonPersistent<PermissionsManager>.Instance.CheckForPermission( PermissionsManager.PermissionType.ACCESS_ONLINE_CONTENT, "Access online content", AccessOnlineContentPermissionCallback, false, false);
		}
		else
		{
			m_ConsoleSignInParent.SetActive( false );
			ReturnToConsoleSignInScreen();
		}
	}
	//---------------------------------------------------------------------------------------------------------------
	private void AccessOnlineContentPermissionCallback( bool a_Success )
	{
		m_HasFinishedCheckingPermissions = true;
		m_HasOnlinePermissions = a_Success;
		if(m_CommanderEntryButtonHelper != null)
		{
			m_CommanderEntryButtonHelper.UpdateCannotAccessDetails();
		}
	}
	//---------------------------------------------------------------------------------------------------------------
	[ContextMenu("Play Together Test")]
	public void QuickJumpForPlayTogether()
	{
		m_GameSetupNavigator.OnClick();
		
		StartCoroutine( DelayedTurnOffConnectivityButton() );
	}
	//---------------------------------------------------------------------------------------------------------------
	private IEnumerator DelayedTurnOffConnectivityButton()
	{
		yield return null;
		yield return null;
		MonoBehaviourSingleton<CustomMatchUIManager>.Instance.m_ConnectivityTypeField.SetActive( false );	// Hide online/lan toggle.
		MonoBehaviourSingleton<CustomMatchUIManager>.Instance.GameConnectivityType = GameConnectivityType.OnlinePrivateGame;				// Force online for play together!

		NotificationWindow.m_Instance.SetupMessage
		(
			"Play Together Game",
			"Set up your game, then press START to finish making the Play Together Session.",
			NotificationWindow.MessageOptions.Single_Choice,
			false,
			"Okay",
			SelectNextButton
		);

	}
	//---------------------------------------------------------------------------------------------------------------
	private void SelectNextButton()
	{
		MonoBehaviourSingleton<CustomMatchUIManager>.Instance.m_NextSelectable.SelectWidgetKeyboardControls();
		(MonoBehaviourSingleton<CustomMatchUIManager>.Instance.m_NextSelectable as MonoBehaviour).SendMessage( "OnHover" , true);
	}
	//---------------------------------------------------------------------------------------------------------------
	private void GotConsoleUserImage( bool a_Success, Texture2D a_ConsoleUserImage )
	{
		if( m_ConsoleUserIconAndNameGUI != null )
		{
			if( a_Success )
			{
				m_ConsoleUserIconAndNameGUI.Show( MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.PrimaryUser.UserDisplayName, a_ConsoleUserImage );
			}
			else
			{
				Debug.LogWarning( "Failed to get console user image! Going to just show their name." );
				m_ConsoleUserIconAndNameGUI.Show( MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.PrimaryUser.UserDisplayName );
			}
		}
	}
	//---------------------------------------------------------------------------------------------------------------
	public void ReturnToConsoleSignInScreen()
	{
		//close the tech tree if it is open
		if( m_TechTreeManager != null )
		{
			if( m_TechTreeManager.IsTechTreeOpen()  )
			{
				m_TechTreeManager.CloseTechTree();
			}
		}

		if( MonoBehaviourSingleton<CommanderUIManager>.Instance != null )
		{
			if( MonoBehaviourSingleton<CommanderUIManager>.Instance.IsCommanderMenuVisible() )
			{
				MonoBehaviourSingleton<CommanderUIManager>.Instance.HideCommanderUI();
			}
		}

		//cleanup anything online related.
		ReturnToRoot();

		if( NotificationWindow.m_Instance != null && NotificationWindow.m_Instance.IsVisible )
		{
			NotificationWindow.m_Instance.CloseWindow();
		}

		if( m_LobbyNavigator != null )
		{
			NavigationInfo backInfo = new NavigationInfo( new GameObject[0], m_LobbyNavigator.m_NextSection );
			backInfo.GoBack();
		}

		if( m_ConsoleUserIconAndNameGUI != null )
		{
			m_ConsoleUserIconAndNameGUI.Hide();
		}

		if( MonoBehaviourSingleton<MultiplayerMenuManager>.Instance != null )
		{
			MonoBehaviourSingleton<MultiplayerMenuManager>.Instance.HideAllUI();
		}

		if( MonoBehaviourSingleton<CustomMatchUIManager>.Instance != null )
		{
			MonoBehaviourSingleton<CustomMatchUIManager>.Instance.HideAllUI();
		}

		if( m_MainMenuParent != null )
		{
			m_MainMenuParent.SetActive( false );
		}

		if( m_ConsoleSignInParent != null )
		{
			m_ConsoleSignInParent.SetActive( true );
		}

		if( m_ConsoleSignInGUI != null )
		{
			m_ConsoleSignInGUI.ShowPressAnyKeyParent();
		}
	}
	//---------------------------------------------------------------------------------------------------------------
	protected void GoBack()
	{
		if(m_NavigationStack.Count > 0)
		{
			NavigationInfo newInfo = m_NavigationStack.Pop();
			newInfo.GoBack();
		}
	}
	//---------------------------------------------------------------------------------------------------------------
	public void Navigate(NavigationInfo a_NewSection)
	{
		m_NavigationStack.Push(a_NewSection);
		a_NewSection.GoForward();
	}

	//---------------------------------------------------------------------------------------------------------------
	public bool StackIsEmpty()
	{
		return (m_NavigationStack.Count == 0);
	}
	//---------------------------------------------------------------------------------------------------------------
	public void ReturnToRoot()
	{
		NavigationInfo newInfo;
		while(m_NavigationStack.Count > 0)
		{
			newInfo = m_NavigationStack.Pop();
			newInfo.GoBack();
		}
	}
	//---------------------------------------------------------------------------------------------------------------
}
