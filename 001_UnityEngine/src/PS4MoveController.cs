/*
 * VR controller that uses the PS4 Move default mapping, chosen by input owner index and hand.
 * Vibrate is overridden with an empty body, so calling it has no effect.
 */
using UnityEngine;

public class PS4MoveController : VRController
{
    protected float m_LastVibrateTime = 0f;
    protected float m_LastVibrateDuration = 0f;
    protected bool m_IsVibrating = false;

    public PS4MoveController( int a_InputOwnerIndex, bool a_IsLeftController )
        : base( a_InputOwnerIndex, a_IsLeftController )
    {
        m_IsLeftController = a_IsLeftController;
        // The VR base passes -1 as the joystick index, so no mapping exists until this line
        // assigns one.
        m_JoystickButtonMapping = JoystickButtonMapping.GetDefaultPS4MoveButtonMapping( a_InputOwnerIndex, m_IsLeftController );
    }

    public override void Vibrate( float a_Duration, float a_Strength )
    {

    }

    public override void Update()
    {
        base.Update();
    }
}
