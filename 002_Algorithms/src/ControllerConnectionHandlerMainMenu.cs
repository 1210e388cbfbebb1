using UnityEngine;

public class ControllerConnectionHandlerMainMenu : MonoBehaviour {
	private bool m_ControllerDisconnected = false;
	[SerializeField]
	private GameObject m_Parent;
	
	private int m_ControllerIndex = -1;

	// Use this for initialization
	void Start () {
		if(MonoBehaviourSingletonPersistent<ControllerManager>.Instance != null) {
			MonoBehaviourSingletonPersistent<ControllerManager>.Instance.ControllerDisconnectedEvent
				+= HandleControllerDisconnected;
			MonoBehaviourSingletonPersistent<ControllerManager>.Instance.ControllerConnectedEvent
				+= HandleControllerConnected;
		}
	}

	void OnDestroy () {
		if(MonoBehaviourSingletonPersistent<ControllerManager>.Instance != null) {
			MonoBehaviourSingletonPersistent<ControllerManager>.Instance.ControllerDisconnectedEvent
				-= HandleControllerDisconnected;
			MonoBehaviourSingletonPersistent<ControllerManager>.Instance.ControllerConnectedEvent
				-= HandleControllerConnected;
		}
	}

	// Update is called once per frame
	void Update () {
		// Only check for button presses if we have at least one controller disconnected
		if(m_ControllerDisconnected) {
			CheckForControllerButtonPressed();
		}
	}
	
	// ----------------------------------------------------------------
	// Function: CheckForControllerButtonPressed
	// Description: Check for a controller button press that reconnects a controller
	// ----------------------------------------------------------------
	private void CheckForControllerButtonPressed() {
		if(!m_ControllerDisconnected) {
			return;
		}
		
		JoystickController[] joystickControllers = MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetAllJoystickControllers();
		for(int i = 0; i < joystickControllers.Length; ++i) {
			if(joystickControllers[i].GetJoystickButtonDown(JoystickButton.A)) {
				// On the menu, any controller's A press clears the overlay, whether or not it was
				// the lost controller.
				MyControllerReconnected(joystickControllers [i]);
				break;
			}
		}
	}
	
	// ----------------------------------------------------------------
	// Function: HandleControllerDisconnected
	// Description: Handle a controller disconnecting.
	// ----------------------------------------------------------------
	private void HandleControllerDisconnected(int a_ControllerIndex) {
		// Only one disconnect is tracked at a time; further disconnects are ignored until the
		// overlay is cleared.
		if(!m_ControllerDisconnected) {
			JoystickController joystickController = MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetController(a_ControllerIndex);
			// Only losing the last-used controller shows the overlay; other disconnects on the
			// menu are ignored.
			if(joystickController != null && joystickController == ControllerManager.m_LastControllerUsed) {		
				m_ControllerIndex = joystickController.InputOwnerIndex;
				
				m_ControllerDisconnected = true;
				
				m_Parent.SetActive(true);
			}
		}
	}
	
	// ----------------------------------------------------------------
	// Function: HandleControllerConnected
	// ----------------------------------------------------------------
	private void HandleControllerConnected(int a_ControllerId) {
		JoystickController joystickController = MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetController(a_ControllerId);
		// joystickController is used without a null check, so GetController must return a
		// controller for every connect event.
		if(m_ControllerDisconnected && joystickController.InputOwnerIndex == m_ControllerIndex) {
			MyControllerReconnected(joystickController);
		}
	}
	
	// ----------------------------------------------------------------
	// Function: MyControllerReconnected
	// Description: This method is called when the controller is reconnected that is the player's controller
	// ----------------------------------------------------------------
	private void MyControllerReconnected(Controller a_Controller) {
		// The disconnect flag and stored index are reset after the overlay is hidden, so Update
		// stops polling buttons.
		m_Parent.SetActive(false);
		
		m_ControllerDisconnected = false;
		
		// Reset the input index
		m_ControllerIndex = -1;
	}
}
