/*
 * Polls each frame until the player gives any input, then shows m_ControlsParent and deactivates
 * its own GameObject so polling stops. A joystick press counts only when its Unity joystick index
 * matches a controller known to ControllerManager.
 */
using UnityEngine;

/// <summary>
/// Wants joystick input to show the "BUTTONS" menu!
/// </summary>
public class RebindKeyChooseController : MonoBehaviour 
{
	public RebindKeyGUIManager m_Manager;
	public GameObject m_ControlsParent;
	
	void Update()
	{
		var joystickInput = JALVIBEXInputHelper.GetAllJoystickKeysPressed(InputKeyPressType.Down);
		
		if(joystickInput.Count > 0)
		{
			var unityJoystickIndex = JALVIBEXInputHelper.GetUnityJoystickIDFromKeyCode(joystickInput[0]);
			if(MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetAllJoystickControllers().Length > 0)
			{
				foreach(var jcon in MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetAllJoystickControllers())
				{
					if(unityJoystickIndex == jcon.m_UnityJoystickIndex)
					{
						m_ControlsParent.SetActive(true);
						this.gameObject.SetActive(false); //stop polling
						break;
					}
				}
			}
		}
		else
		{
			// Any keyboard key being held counts only when no joystick key was pressed this frame.
			var keyboardInput = JALVIBEXInputHelper.GetAllKeyboardKeysPressed(InputKeyPressType.Held);
			if(keyboardInput.Count > 0)
			{
				m_ControlsParent.SetActive(true);
				this.gameObject.SetActive(false); //stop polling
			}
		}
	}
}
