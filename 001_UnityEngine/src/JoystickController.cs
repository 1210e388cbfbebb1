/*
 * Wraps one joystick's button mapping behind the shared Controller type. Every button, axis and
 * combined query is passed to m_JoystickButtonMapping, and any query that reports activity records
 * this instance in ControllerManager.m_LastControllerUsed. Activity means true for buttons and a
 * non-zero value for axes. Update forwards to the mapping each frame, so the mapping must be
 * assigned before Update or any query runs.
 */
using UnityEngine;

public class JoystickController : Controller 
{
    public int m_UnityJoystickIndex = 0;	//e.g. -1 = not-plugged-in, 0 = joystick 1, 1 = joystick 2, 2 = joystick 3, etc
    public JoystickButtonMapping m_JoystickButtonMapping;

    public JoystickController( int a_InputOwnerIndex, int a_JoystickIndex )
        : base( a_InputOwnerIndex )
    {
        // A negative index skips the default mapping. That leaves m_JoystickButtonMapping null and
        // m_UnityJoystickIndex at 0, so subclasses that pass -1 must assign their own mapping
        // afterward.
        if( a_JoystickIndex >= 0 )
        {
            m_UnityJoystickIndex = a_JoystickIndex;
            m_JoystickButtonMapping = JoystickButtonMapping.GetDefaultJoystickButtonMapping( m_UnityJoystickIndex );
        }
    }

    public override void Update()
    {
        m_JoystickButtonMapping.Update();
    }

    //Joystick Buttons
    public bool GetJoystickButton(JoystickButton a_Button)
    {
        bool result = m_JoystickButtonMapping.GetButton(a_Button);

        if (this != null && result)
        {
            ControllerManager.m_LastControllerUsed = this;
        }

        return result;
    }

    public bool GetJoystickButtonDown(JoystickButton a_Button, bool a_CheckForHeldTicks = false)
    {
        // a_CheckForHeldTicks is passed through unchanged to the mapping's GetButtonDown.
        bool result = m_JoystickButtonMapping.GetButtonDown(a_Button, a_CheckForHeldTicks);

        if (this != null && result)
        {
            ControllerManager.m_LastControllerUsed = this;
        }

        return result;
    }

    public bool GetJoystickButtonUp(JoystickButton a_Button)
    {
        bool result = m_JoystickButtonMapping.GetButtonUp(a_Button);

        if (this != null && result)
        {
            ControllerManager.m_LastControllerUsed = this;
        }

        return result;
    }

    //Joystick Axis
    public float GetCurrentAxisValue(JoystickButton a_Button)
    {
        float result = m_JoystickButtonMapping.GetCurrentAxisValue(a_Button);

        // Any non-zero value counts as use, negative included. For example, -0.3 from a stick
        // pushed left still marks this controller as last used.
        if (this != null && result != 0.0f)
        {
            ControllerManager.m_LastControllerUsed = this;
        }

        return result;
    }

    //Joystick Axis or Button
    public AxisOrButton GetAxisOrButton(JoystickButton a_Button)
    {
        AxisOrButton result = m_JoystickButtonMapping.GetJoystickAxisOrButton(a_Button);

        // Only CurrentAxisValue is tested, so the result marks use only when that value is
        // non-zero.
        if (this != null && result.CurrentAxisValue != 0.0f)
        {
            ControllerManager.m_LastControllerUsed = this;
        }

        return result;
    }
}
