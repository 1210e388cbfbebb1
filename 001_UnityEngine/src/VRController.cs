/*
 * Joystick controller that records which hand it is for. It passes -1 so the base assigns no
 * mapping, and subclasses supply one.
 */
using UnityEngine;

public class VRController : JoystickController
{
    public bool m_IsLeftController = false;

    public VRController( int a_InputOwnerIndex, bool a_IsLeftController )
        : base( a_InputOwnerIndex, -1 )
    {
        m_IsLeftController = a_IsLeftController;
    }
}
