/*
 * Joystick controller for the Wii U GamePad. It has no joystick index and uses the GamePad default
 * mapping. Vibrate only clamps its local strength argument.
 */
using UnityEngine;

public class WiiUGamePadController : JoystickController
{
    public WiiUGamePadController( int a_InputOwnerIndex )
        : base( a_InputOwnerIndex, -1 )
    {
        m_JoystickButtonMapping = JoystickButtonMapping.GetDefaultWiiUGamePadButtonMapping();
    }

    public override void Vibrate( float a_Duration, float a_Strength )
    {
        a_Strength = Mathf.Clamp( a_Strength, 0.0f, 15.0f );
    }
}
