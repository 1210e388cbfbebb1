/*
 * Joystick controller for a Wii U controller. It passes -1 to skip the base's default mapping,
 * then stores the index itself and builds the Wii U controller mapping from it. Vibrate only
 * clamps its local strength argument to 0–15.
 */
using UnityEngine;

public class WiiUController : JoystickController 
{
    public WiiUController(int a_InputOwnerIndex, int a_JoystickIndex)
        : base( a_InputOwnerIndex, -1 )
    {
        m_UnityJoystickIndex = a_JoystickIndex;
        m_JoystickButtonMapping = JoystickButtonMapping.GetDefaultWiiUControllerButtonMapping(m_UnityJoystickIndex);
    }

    public override void Vibrate( float a_Duration, float a_Strength )
    {
        a_Strength = Mathf.Clamp( a_Strength, 0.0f, 15.0f );
    }
}
