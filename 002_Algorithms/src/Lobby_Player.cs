/*
 * Drives one player slot in the lobby screen. AddPlayer copies a Lobby_PlayerModel into this
 * widget's fields and labels, picks the commander icon, colour and title, shows or hides the
 * waiting group, binds voice chat and starts an async account-picture load. ClearSlot resets the
 * same widgets and drops the model, so picture callbacks that arrive late are ignored. The
 * view-profile button follows the last controller used: keyboard/mouse can show it, joystick hides
 * it. Awake subscribes to ControllerManager.ControllerTypeChanged and OnDestroy unsubscribes.
 */
using System.Collections.Generic;
using UnityEngine;

public class Lobby_Player : MonoBehaviour {
	private static Dictionary<ConsoleType, string> ConsoleSprites = new Dictionary<ConsoleType, string>() {
		{ ConsoleType.UNKNOWN, "noconsolelogo"},
		{ ConsoleType.XBOX, "xboxonelogo"},
		{ ConsoleType.ANDROID, "android"},
		{ ConsoleType.MAC, "maclogo"},
		{ ConsoleType.IPHONE, "maclogo"},
		{ ConsoleType.WINDOWS, "win10logo"},
	};

	/// <summary>
	/// Optional reference; AddPlayer and ToggleMutePlayer check it for null before use.
	/// </summary>
	[SerializeField] private VoiceChatHelper m_VoiceChatHelper;
	[SerializeField] private UIWidgetKeyboardControls m_KeyboardControls;
	public UISprite m_ConsoleLogo;
	public UILabel m_PlayerName;
	public UILabel m_CommanderTitle;
	public Race.RaceType m_CurrentRace;
	public UISprite m_PlayerColor;
	public UISprite m_Frame;
	public GameObject m_WaitingForPlayerGroup;
	public Lobby_Player_Type m_PlayerType;
	public int m_PlayerSlot; 
	public string m_PlayerID; //Player user ID, not Steam ID. 
	public int m_PlayerColorID;
	public bool m_IsHost;
	public ConsoleType m_Console;
	public UISprite m_CommanderIcon;
	public UISprite m_TraitIcon;
	public UISprite m_NoTraitIcon;
	public UITexture m_UserAccountPicture;
	public UITexture m_UserAccountPictureOtherPlatform;

	public CommanderCharacter m_CurrentCommander;

	public CommanderData m_CommanderData;

	public GameObject m_ViewGamercardButton;
	public UILabel m_ViewGamercardLabel;

	/// <summary>
	/// Model last passed to AddPlayer, or null after ClearSlot. The async picture callbacks compare
	/// against it to discard results for a slot that has since changed.
	/// </summary>
	private Lobby_PlayerModel m_LobbyPlayerModel;

	//---------------------------------------------------------------------------------------------------------------
	public UIWidgetKeyboardControls KeyboardControls
	{
		get { return m_KeyboardControls; }
	}
	//---------------------------------------------------------------------------------------------------------------
	public Lobby_PlayerModel LobbyPlayerModel
	{
		get { return m_LobbyPlayerModel; }
	}
	//---------------------------------------------------------------------------------------------------------------
	private void Awake()
	{
		// The button starts hidden; only OnControllerTypeChanged turns it on.
		m_ViewGamercardButton.SetActive( false );

		if( m_ViewGamercardLabel != null )
		{
			string str = "VIEW PROFILE";
			m_ViewGamercardLabel.text = str;
		}

		ControllerManager.ControllerTypeChanged += OnControllerTypeChanged;

		// Applies the controller already in use, so the button state does not wait for the next
		// change event.
		if( ControllerManager.m_LastControllerUsed != null )
		{
			OnControllerTypeChanged( ControllerManager.m_LastControllerUsed.GetType() );
		}
	}
	//---------------------------------------------------------------------------------------------------------------
	private void OnDestroy()
	{
		// The event is reached through the type, not an instance, so the handler must be removed
		// or it would keep calling into this destroyed widget.
		ControllerManager.ControllerTypeChanged -= OnControllerTypeChanged;
	}
	//---------------------------------------------------------------------------------------------------------------
	private void OnControllerTypeChanged( System.Type a_NewType )
	{
		// Keyboard/mouse shows the button only when a model is assigned and its console counts as
		// the same platform as the local one; otherwise the button keeps its current state.
		if( a_NewType == typeof( KeyboardMouseController ) )
		{
			if( m_LobbyPlayerModel != null )
			{
				if( HelperFunctions.IsConsoleTypeSamePlatform( m_LobbyPlayerModel.m_Console, NetworkManager.GetConsole() ) )
				{
					m_ViewGamercardButton.SetActive( true );
				}
			}
			
		}
		else if( a_NewType == typeof( JoystickController ) )
		{
			m_ViewGamercardButton.SetActive( false );
		}
	}
	//---------------------------------------------------------------------------------------------------------------
	public void AddPlayer(Lobby_PlayerModel a_PlayerSlot)
	{
		// The model is stored first, because the picture callbacks started below only apply their
		// texture while m_LobbyPlayerModel still equals this model.
		m_LobbyPlayerModel = a_PlayerSlot;

		m_CurrentCommander = a_PlayerSlot.m_Commander;
		m_PlayerID = a_PlayerSlot.m_PlayerID;
		m_PlayerSlot = a_PlayerSlot.m_LobbySlot;
		m_CommanderData = a_PlayerSlot.m_CurrentCommander;

		m_PlayerName.text = a_PlayerSlot.PlayerDisplayName;

		m_IsHost = a_PlayerSlot.m_IsHost;

		m_PlayerType = a_PlayerSlot.m_PlayerType;
		m_PlayerColorID = a_PlayerSlot.m_PlayerColor;

		// The race comes from the commander, not from the model's m_Race.
		m_CurrentRace = CommanderInfoHelper.GetRace(m_CurrentCommander);

		m_Console = a_PlayerSlot.m_Console;

		UpdateUserAccountPicture( a_PlayerSlot );

		// If we have a commander selected then show the title and set the colors.
		if(m_CommanderData != null)
		{
			// The player colour depends on both the colour ID and the race derived above.
			SetCommander(m_CurrentCommander);
			m_CommanderIcon.gameObject.SetActive(true);
			m_PlayerColor.color = TeamColorPicker.GetPlayerColor(m_PlayerColorID, m_CurrentRace);
			m_CommanderTitle.text = CommanderInfoHelper.GetTitle( m_CurrentCommander, m_CommanderData.TraitList.GetFocusType() );
		}
		else
		{
			m_CommanderIcon.gameObject.SetActive(false);
			m_PlayerColor.color = Constants.COLOUR_NEUTRAL;
			m_CommanderTitle.text = string.Empty;
		}

		// Any other type, such as Empty or Closed, shows the waiting-for-player group.
		if(a_PlayerSlot.m_PlayerType == Lobby_Player_Type.OnlinePlayer ||
			a_PlayerSlot.m_PlayerType == Lobby_Player_Type.LocalPlayer ||
			a_PlayerSlot.m_PlayerType == Lobby_Player_Type.AIPlayer)
		{
			m_WaitingForPlayerGroup.SetActive(false);
		}
		else
		{
			m_WaitingForPlayerGroup.SetActive(true);
		}

		if(m_VoiceChatHelper != null)
		{
			// The second field (index 1) of the full name is the ID passed to voice chat; the
			// local flag is true only for LocalPlayer.
			string playerDisplayName = HelperFunctions.GetSplitValue( a_PlayerSlot.m_PlayerNameFull, 1);
			m_VoiceChatHelper.AssignVoiceChatUserUniqueID( playerDisplayName, a_PlayerSlot.m_PlayerType == Lobby_Player_Type.LocalPlayer );
		}

		// Re-runs the button check now that the model and its console are known, since Awake ran
		// with no model.
		if( ControllerManager.m_LastControllerUsed != null )
		{
			OnControllerTypeChanged( ControllerManager.m_LastControllerUsed.GetType() );
		}
	}
	//---------------------------------------------------------------------------------------------------------------
	public void UpdateColor()
	{
	}
	//---------------------------------------------------------------------------------------------------------------
	public void ClearSlot()
	{
		// Clearing the model makes pending picture callbacks fail their equality check, so no old
		// texture reappears.
		m_LobbyPlayerModel = null;
		m_PlayerName.color = Color.white;
		m_PlayerName.text = "Waiting for player...";
		m_CommanderTitle.text = string.Empty;
		m_NoTraitIcon.gameObject.SetActive(false);
		m_TraitIcon.gameObject.SetActive(false);
		m_UserAccountPicture.gameObject.SetActive( false );
		m_UserAccountPicture.mainTexture = null;
		m_UserAccountPictureOtherPlatform.gameObject.SetActive( false );
		m_CommanderIcon.gameObject.SetActive(false);
		m_WaitingForPlayerGroup.SetActive(true);
		m_PlayerType = Lobby_Player_Type.Empty;
		m_PlayerColor.color = Constants.COLOUR_NEUTRAL;
		m_CommanderData = null;
	}
	//---------------------------------------------------------------------------------------------------------------
	public void SetHostState(bool a_IsHost)
	{
		// Only acts on a change. AddPlayer sets m_IsHost without recolouring, so calling this with
		// the value AddPlayer stored leaves the name colour as it is.
		if(m_IsHost != a_IsHost)
		{
			m_IsHost = a_IsHost;
			
			if(m_IsHost)
			{
				m_PlayerName.color = new Color32(236, 202, 113, 255);
			}
			else
			{
				m_PlayerName.color = Color.white;
			}
		}
	}
	//---------------------------------------------------------------------------------------------------------------
	public void SetSlotToAI()
	{
		// Toggles the slot: an AI slot is reopened, and any other type is asked to become AI.
		if( m_PlayerType == Lobby_Player_Type.AIPlayer )
		{
			NetworkManager.m_Instance.TogglePlayerSlot( m_PlayerSlot, PlayerSlot_State.Open );
		}
		else
		{
			NetworkManager.m_Instance.TogglePlayerSlot( m_PlayerSlot, PlayerSlot_State.AI );
		}
	}
	//---------------------------------------------------------------------------------------------------------------
	public void CloseSlot()
	{
	}
	//---------------------------------------------------------------------------------------------------------------
	public void SetCommander(CommanderCharacter a_Commander)
	{
		m_CommanderIcon.spriteName = CommanderInfoHelper.GetCommanderIconString(a_Commander);
	}
	//---------------------------------------------------------------------------------------------------------------
	// Having to disable the trait frame so keeping code for when its re-added
	private void UpdateTraitIcon(CommanderData a_CommanderData)
	{
		// Picks a sprite from the trait focus. Balanced focus with both branch sums at 0 means no
		// trait icon. LeftBranch uses the defensive child trait and RightBranch the offensive one.
		// Any other case compares the branch sums: for left 4 and right 2 the defensive sprite is
		// used, and a tie such as 3 and 3 goes to the offensive sprite.
		string traitSpriteID = null;
		TraitFocus traitFocus = a_CommanderData.TraitList.GetFocusType();

		// Check to make sure we have some traits invested t differentiate between "None" and Defensive/Offensive traits
		if( traitFocus == TraitFocus.Balanced && 
		   		a_CommanderData.TraitList.DefensiveBranch.BranchLevelSum == 0 &&
		   		a_CommanderData.TraitList.OffensiveBranch.BranchLevelSum == 0)
		{
			traitSpriteID = null;
		}
		else if(traitFocus == TraitFocus.LeftBranch)
		{
			traitSpriteID = a_CommanderData.TraitList.DefensiveBranch.ChildTrait.m_TraitSpriteID;
		}
		else if(traitFocus == TraitFocus.RightBranch)
		{
			traitSpriteID = a_CommanderData.TraitList.OffensiveBranch.ChildTrait.m_TraitSpriteID;
		}
		else // No child trait found (failsafe for old commanders w/o 3rd traits)
		{
			int leftSum = a_CommanderData.TraitList.DefensiveBranch.BranchLevelSum;
			int rightSum = a_CommanderData.TraitList.OffensiveBranch.BranchLevelSum;

			if(leftSum > rightSum)
			{
				traitSpriteID = a_CommanderData.TraitList.DefensiveBranch.m_TraitSpriteID;
			}
			else
			{
				traitSpriteID = a_CommanderData.TraitList.OffensiveBranch.m_TraitSpriteID;
			}
		}

		// A null or empty sprite ID shows the no-trait icon in place of the trait icon.
		if(string.IsNullOrEmpty(traitSpriteID))
		{
			m_TraitIcon.gameObject.SetActive(false);
			m_NoTraitIcon.gameObject.SetActive(true);
		}
		else
		{
			m_TraitIcon.gameObject.SetActive(true);
			m_NoTraitIcon.gameObject.SetActive(false);
			m_TraitIcon.spriteName = traitSpriteID;
		}
	}
	//---------------------------------------------------------------------------------------------------------------
	private void UpdateUserAccountPicture( Lobby_PlayerModel a_PlayerModel )
	{
		// Update passing along the platform for compatibilities
		bool isSamePlatform = HelperFunctions.IsConsoleTypeSamePlatform( a_PlayerModel.m_Console, NetworkManager.GetConsole() );

		// Closed or Empty slots hide both pictures. Another platform or an AI player shows the
		// other-platform picture. Only same-platform humans fetch a real icon.
		if (a_PlayerModel == null || a_PlayerModel.m_PlayerType == Lobby_Player_Type.Closed || a_PlayerModel.m_PlayerType == Lobby_Player_Type.Empty)
		{
			m_UserAccountPicture.gameObject.SetActive(false);
			m_UserAccountPictureOtherPlatform.gameObject.SetActive( false );
		} 
		else if ( !isSamePlatform || a_PlayerModel.m_PlayerType == Lobby_Player_Type.AIPlayer )
		{
			m_UserAccountPicture.gameObject.SetActive( false );
			m_UserAccountPictureOtherPlatform.gameObject.SetActive( true );
		}
		else
		{
			// Index 1 of the full name is compared with the primary user's unique ID to tell the
			// local user from a remote one.
			string playerDisplayName = HelperFunctions.GetSplitValue( a_PlayerModel.m_PlayerNameFull, 1);
			string playerNameToCompareTo = MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.PrimaryUser.UserUniqueID;

			if( playerDisplayName == playerNameToCompareTo ) //this is the local player
			{
				MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.PrimaryUser.GetUserIconAsync( ConsoleUserManager.UserIconSize.Small, 
					(bool a_Success, Texture2D a_Texture) =>
					{
						// `this != null` uses Unity's destroyed-object check, and the model
						// comparison drops results for a slot cleared or reassigned while the
						// request ran.
						if( this != null && m_LobbyPlayerModel == a_PlayerModel && a_Success )
						{
							m_UserAccountPicture.mainTexture = a_Texture;
							m_UserAccountPicture.gameObject.SetActive( true );
						}
					} );
			}
			else //remote player
			{
				//use the cached image if one exists
				MonoBehaviourSingletonPersistent<UserProfileDisplayManager>.Instance.GetUserIconAsync( MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.PrimaryUser,
					playerDisplayName,
					ConsoleUserManager.UserIconSize.Small,
					(bool a_Success, Texture2D a_Texture) => 
					{
						// Same guard as the local-user callback.
						if ( this != null && m_LobbyPlayerModel == a_PlayerModel && a_Success )
						{
							m_UserAccountPicture.mainTexture = a_Texture;
							m_UserAccountPicture.gameObject.SetActive( true );						
						}
					} );
			}
		}
	}
	//---------------------------------------------------------------------------------------------------------------
	public void ShowUserProfile()
	{
		if( m_LobbyPlayerModel != null)
		{
			// Index 1 is the user ID and index 2 the console platform number. If parsing fails,
			// TryParse leaves 0, so the check runs with (ConsoleType)0.
			string playerDisplayName = HelperFunctions.GetSplitValue( m_LobbyPlayerModel.m_PlayerNameFull, 1);
			if( !string.IsNullOrEmpty( playerDisplayName ) )
			{
				string platformName = HelperFunctions.GetSplitValue( m_LobbyPlayerModel.m_PlayerNameFull, 2);
				int consolePlatform = 0;
				int.TryParse( platformName, out consolePlatform );
				
				if( HelperFunctions.IsConsoleTypeSamePlatform( (ConsoleType)consolePlatform, NetworkManager.GetConsole() ) )
				{
					MonoBehaviourSingletonPersistent<UserProfileDisplayManager>.Instance.ShowUserProfile( MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.PrimaryUser, playerDisplayName );
				}
			}		
		}
	}
	//---------------------------------------------------------------------------------------------------------------
	public void ToggleMutePlayer()
	{
		// Does nothing when no voice chat helper is assigned.
		if (m_VoiceChatHelper != null)
		{
			m_VoiceChatHelper.ToggleMute();
		}
	}
	//---------------------------------------------------------------------------------------------------------------
}
