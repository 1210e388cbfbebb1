/*
 * Each frame, checks the configured controller button. When it is pressed, switches NGUI to the
 * controller scheme, runs onButtonPressed and returns focus through the keyboard-controls
 * selection history.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("NGUI/Interaction/Xbox 360 Events")]
public class UIXbox360Events : MonoBehaviour
{
    public JoystickButton m_ButtonToTrigger;

    public List<EventDelegate> onButtonPressed = new List<EventDelegate>();

    void Update()
    {
        CheckToFireEvent();
    }

    void CheckToFireEvent()
    {
        bool _FireEvent = ControllerManager.Instance.GetAnyXboxButtonDown(m_ButtonToTrigger);

        // Check if the back button was pressed
        if(!_FireEvent && m_ButtonToTrigger == JoystickButton.B)
        {
            if(Input.GetKeyDown(KeyCode.Escape))
            {
                _FireEvent = true;
            }
        }

        if(_FireEvent)
        {
            if(m_ButtonToTrigger == JoystickButton.B)
            {
                // Marks the back key as handled, so UIWidgetKeyboardControls.OnBackKeyPressed
                // ignores back presses for the next three frames and the same press does not also
                // click a back handler.
                UIWidgetKeyboardControls.SetBackKeyJustPressed();
            }

            UICamera.currentScheme = UICamera.ControlScheme.Controller;
            EventDelegate.Execute(onButtonPressed);
            UIWidgetKeyboardControls.RefocusToKeyboardControls();
        }
    }
}
