using UnityEngine;
using System.Collections.Generic;

public class ControllerConnectionHandler : MonoBehaviour {

	private GUIManager m_MyScreenGUIManager;
	private bool m_ControllerDisconnected = false;
	private Player m_Player;
	
	/// <summary>
	/// Shared by every instance, so the game pauses on the first disconnect of any player and
	/// unpauses only when all have reconnected.
	/// </summary>
	private static int m_NumDisconnectedController = 0;
	
	/// <summary>
	/// Holds the lost controller's InputOwnerIndex while disconnected, and -1 otherwise.
	/// </summary>
	private int m_ControllerIndex = -1;

	// ----------------------------------------------------------------
	// Function: Awake
	// Description: Called when an enabled script instance is being loaded.
	// ----------------------------------------------------------------
	private void Awake() {
		// We only want to register for controller connected events if the controller manager exists
		if(MonoBehaviourSingletonPersistent<ControllerManager>.Instance != null) {
			MonoBehaviourSingletonPersistent<ControllerManager>.Instance.ControllerDisconnectedEvent
				+= HandleControllerDisconnected;
			MonoBehaviourSingletonPersistent<ControllerManager>.Instance.ControllerConnectedEvent
				+= HandleControllerConnected;
		}
	}
	
	// ----------------------------------------------------------------
	// Function: OnDestroy
	// Description: Called when the object is about to be destroyed
	// ----------------------------------------------------------------
	private void OnDestroy() {
		if(m_ControllerDisconnected) {
			m_ControllerDisconnected = false;
			--m_NumDisconnectedController;
		}
		if(MonoBehaviourSingletonPersistent<ControllerManager>.Instance != null) {
			MonoBehaviourSingletonPersistent<ControllerManager>.Instance.ControllerDisconnectedEvent
				-= HandleControllerDisconnected;
			MonoBehaviourSingletonPersistent<ControllerManager>.Instance.ControllerConnectedEvent
				-= HandleControllerConnected;
		}
	}
	
	// ----------------------------------------------------------------
	// Function: Initialize
	// Description: Called when the scene gets initialized for this client
	// ----------------------------------------------------------------
	public void Initialize(Player a_Player) {
		m_Player = a_Player;
		
		// Requires ScreenManager to already hold a screen for this player's m_ScreenID.
		PlayerUIManager activeScreenData = ScreenManager.m_Instance.m_Screens[m_Player.m_ScreenID];
		m_MyScreenGUIManager = activeScreenData.m_GUIScreen;
	}
		
	// ----------------------------------------------------------------
	// Function: Update
	// Description: Update this instance.
	// ----------------------------------------------------------------
	private void Update() {
		// Only check for button presses if we have at least one controller disconnected
		if(m_ControllerDisconnected) {
			CheckForControllerButtonPressed();
		}
	}
	
	// ----------------------------------------------------------------
	// Function: CheckForControllerButtonPressed
	// Description: Check for a controller button press that reconnects a controller to this player
	// ----------------------------------------------------------------
	private void CheckForControllerButtonPressed() {
		if(!m_ControllerDisconnected || m_Player == null) {
			return;
		}
		
		JoystickController[] joystickControllers = MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetAllJoystickControllers();
		for(int i = 0; i < joystickControllers.Length; ++i) {
			if(joystickControllers[i].GetJoystickButtonDown(JoystickButton.A)) {
				// Reconnect this controller if it is my controller
				if (joystickControllers[i].m_UnityJoystickIndex == m_ControllerIndex) {
					// Call the reconnect method
					MyControllerReconnected(joystickControllers [i]);
					break;
				} else { // Assign the controller to this player if no one is using it atm.

					// Check if this controller is in my list, which indicates I had it before disconnection, so add it back in and call reconnect method
					if (m_Player.m_ControllerList != null &&
					    m_Player.m_ControllerList.Contains (joystickControllers [i])) {
						MyControllerReconnected(joystickControllers [i]);
						break;
					} else { // Check if anyone else has this controller yet, and if not, assign it to this player and call reconnect method
						// A pressed controller that is in no other player's list is claimed by
						// this player, even if it was never theirs.
						bool otherPlayerHasController = false;
						
						// Check the other players in the game manager for this controller
						foreach (Player player in GameManager.GetInstance().m_PlayerList) {
							if (player != m_Player) {
								if (player.m_ControllerList != null &&
								   player.m_ControllerList.Contains (joystickControllers [i])) {
									otherPlayerHasController = true;
									break;
								}
							}
						}
						
						// If no one else has my controller, get it
						if (!otherPlayerHasController) {
							MyControllerReconnected(joystickControllers [i]);
							break;
						}
					}
				}
			}
		}
	}
	
	// ----------------------------------------------------------------
	// Function: HandleControllerDisconnected
	// Description: Handle a controller disconnecting.
	// ----------------------------------------------------------------
	private void HandleControllerDisconnected(int a_ControllerIndex) {
		if(!m_ControllerDisconnected) {
			JoystickController joystickController = MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetController(a_ControllerIndex);
			if(joystickController != null && m_Player != null && m_Player.m_ControllerList.Contains(joystickController)) {
				// With one screen and a spare controller, a disconnect that is not the last-used
				// one is just dropped from the list, with no notice or pause.
				if(ScreenManager.m_Instance.m_Screens.Count == 1 && m_Player.m_ControllerList.Count > 1 &&
				   joystickController != ControllerManager.m_LastControllerUsed) {
					m_Player.m_ControllerList.Remove(joystickController);
				} else {
					m_MyScreenGUIManager.ShowControllerDisconnectedMessage();
										
					// Keeps the InputOwnerIndex so a later connect event or button press can be
					// matched to this player.
					m_ControllerIndex = joystickController.InputOwnerIndex;
					
					m_ControllerDisconnected = true;
					
					m_Player.m_ControllerList.Remove(joystickController);
					
					++m_NumDisconnectedController;
					// Only pause the game if this is the first controller disconnected
					// AND we are not in online skirmish
					if(m_NumDisconnectedController == 1 &&
					   GameManager.GetInstance().m_GameRules.m_GameMode != GameConditions.GameModeType.Online_Skirmish) {
						GameManager.PauseGame();
					}
				}
			}
		}
	}
	
	// ----------------------------------------------------------------
	// Function: HandleControllerConnected
	// ----------------------------------------------------------------
	private void HandleControllerConnected(int a_ControllerId) {
		JoystickController joystickController = MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetController(a_ControllerId);
		// Here the connect id is compared with the stored InputOwnerIndex, not with a joystick
		// index.
		if(m_ControllerDisconnected && a_ControllerId == m_ControllerIndex) {
			MyControllerReconnected(joystickController);
		} else if(ScreenManager.m_Instance.m_Screens.Count == 1 && !m_Player.m_ControllerList.Contains(joystickController)) {
			m_Player.m_ControllerList.Insert(0, joystickController);
		}
	}
	
	// ----------------------------------------------------------------
	// Function: MyControllerReconnected
	// Description: This method is called when the controller is reconnected that is the player's controller
	// ----------------------------------------------------------------
	private void MyControllerReconnected(Controller a_Controller) {
		m_MyScreenGUIManager.HideControllerDisconnectedMessage();
		
		m_ControllerDisconnected = false;
		
		// Don't insert the controller at the beginning if there is more than one controller in there
		// Assume that this will be the first controller in there if there is only one
		if(!m_Player.m_ControllerList.Contains(a_Controller)) {
			m_Player.m_ControllerList.Insert(0, a_Controller);
		}
		
		// Assumes a matching increment was made; it only runs after a disconnect has set
		// m_ControllerDisconnected, so the count stays at or above zero.
		--m_NumDisconnectedController;
		
		// Reset the input index
		m_ControllerIndex = -1;
		
		// Only unpause the game if there are no more controllers disconnected
		// and we are not in online skirmish
		if(m_NumDisconnectedController == 0 &&
		   GameManager.GetInstance().m_GameRules.m_GameMode != GameConditions.GameModeType.Online_Skirmish) {
			GameManager.UnpauseGame();
		}
	}
}
