/*
 * Tracks keyboard and mouse activity for one input owner. Each Update runs the base update,
 * refreshes the four arrow-key wrappers, and then marks this controller as last used. That happens
 * when the left mouse button is held or released this frame, an arrow reports a positive value, or
 * Return, keypad Enter, Escape or Space is held.
 */
using UnityEngine;

public class KeyboardMouseController : Controller
{
    //Keyboard
    public InputAxisOrKeyCode m_UpArrow = new InputAxisOrKeyCode(KeyCode.UpArrow);
    public InputAxisOrKeyCode m_DownArrow = new InputAxisOrKeyCode(KeyCode.DownArrow);
    public InputAxisOrKeyCode m_LeftArrow = new InputAxisOrKeyCode(KeyCode.LeftArrow);
    public InputAxisOrKeyCode m_RightArrow = new InputAxisOrKeyCode(KeyCode.RightArrow);
    public InputAxisOrKeyCode m_UpKey = new InputAxisOrKeyCode(KeyCode.W);
    public InputAxisOrKeyCode m_DownKey = new InputAxisOrKeyCode(KeyCode.S);
    public InputAxisOrKeyCode m_LeftKey = new InputAxisOrKeyCode(KeyCode.A);
    public InputAxisOrKeyCode m_RightKey = new InputAxisOrKeyCode(KeyCode.D);

    public KeyboardMouseController( int a_InputOwnerIndex )
        : base( a_InputOwnerIndex )
    {
    }

    public override void Update()
    {
        base.Update();

        //arrows
        m_UpArrow.DoUpdate();
        // The arrows are refreshed before the activity test below, so it reads this frame's
        // values.
        m_DownArrow.DoUpdate();
        m_LeftArrow.DoUpdate();
        m_RightArrow.DoUpdate();

        if (this != null)
        {
            // GetMouseButtonUp is included so a click released on this frame still counts. Arrow
            // values count only when they are above zero.
            if (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0) ||
                m_UpArrow.CurrentAxisValue > 0.0f || m_DownArrow.CurrentAxisValue > 0.0f || m_LeftArrow.CurrentAxisValue > 0.0f || m_RightArrow.CurrentAxisValue > 0.0f ||
                Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.KeypadEnter) || Input.GetKey(KeyCode.Escape) || Input.GetKey(KeyCode.Space))
            {
                ControllerManager.m_LastControllerUsed = this;
            }
        }
    }
}
