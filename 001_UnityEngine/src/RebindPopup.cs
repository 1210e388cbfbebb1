/*
 * Shows which action is being rebound. When not in controller mode, it polls the keyboard each
 * frame, gathering held keys from JALVIBEXInputHelper and logging Escape or any of them that went
 * down this frame. Initialize sets the mode and label; ClosePopup deactivates the object.
 */
using UnityEngine;

public class RebindPopup : MonoBehaviour
{
    public UILabel m_ActionToChangeLabel;
    public bool m_ControllerInput;
    private void Update()
    {
        if (m_ControllerInput)
        {
        }
        else
        {
            var _KeyPressed = JALVIBEXInputHelper.GetAllKeyboardKeysPressed(InputKeyPressType.Held);
            if (_KeyPressed.Count > 0)
            {
                foreach (var key in _KeyPressed)
                {
                    // The Escape test doesn't use key, so in a frame where Escape goes down it
                    // logs once per held key, with no key-name messages.
                    if (Input.GetKeyDown(KeyCode.Escape))
                    {
                        Debug.Log("Run Away");
                    }
                    else if (Input.GetKeyDown(key))
                    {
                        Debug.Log(key.ToString() + " Has Been Pressed");
                    }
                }
            }
        }
    }
    public void Initialize(bool a_ControllerInput, string a_ActionToChange)
    {
        m_ControllerInput = a_ControllerInput;
        m_ActionToChangeLabel.text = a_ActionToChange;
    }
    public void ClosePopup()
    {
        gameObject.SetActive(false);
    }
}
