/*
 * Forwards button and axis queries for one input owner index to JALVIBEXInput and, whenever a
 * query reports a press or a nonzero axis, records itself in
 * ControllerManager.m_LastControllerUsed, so the most recently active device is tracked as a side
 * effect of reading it. The static binding ids are shared by all instances. Update and Vibrate are
 * empty virtual hooks that a subclass can override.
 */
using UnityEngine;

public class Controller
{
    /// <summary>
    /// Set once by the constructor and passed as the owner argument on every JALVIBEXInput call, so
    /// each instance reads only its own device's state.
    /// </summary>
    private int m_InputOwnerIndex = 0;

    #region Camera Bindings
    /// <summary>
    /// Action and axis ids the camera reads from every controller.
    /// </summary>
    public static int m_PauseButton = (int)GameplayAction.Pause;
    public static int m_CameraEasyActionButton = (int)GameplayAction.Flashlight;
    public static int m_LeftBracketShoulderButton = (int)GameplayAction.Up;
    public static int m_RightBracketShoulderButton = (int)GameplayAction.Down;
    public static int m_LeftShoulderButton = (int)GameplayAction.Left;
    public static int m_RightShoulderButton = (int)GameplayAction.Right;
    public static int m_HorizontalAxis = (int)GameplayAxis.Horizontal;
    public static int m_VerticalAxis = (int)GameplayAxis.Vertical;
    public static int m_CameraHorizontalAxis = (int)GameplayAxis.Rotation;
    #endregion Camera Bindings

    #region Public Properties
    public int InputOwnerIndex
    {
        get
        {
            return m_InputOwnerIndex;
        }
    }
    #endregion Public Properties
    #region Constructor
    public Controller(int a_InputOwnerIndex)
    {
        m_InputOwnerIndex = a_InputOwnerIndex;
    }
    #endregion Constructor

    public virtual void Update()
    {
    }
    public virtual void Vibrate(float a_Duration, float a_Strength)
    {
    }
    public bool GetButton(int a_InputKey)
    {
        bool _InputPressed = JALVIBEXInput.GetButton(m_InputOwnerIndex, a_InputKey);
        // Only a true result claims last-used, so polling an idle controller leaves
        // ControllerManager's record untouched.
        if (this != null && _InputPressed)
        {
            ControllerManager.m_LastControllerUsed = this;
        }
        return _InputPressed;
    }
    public bool GetButtonDown(int a_InputKey)
    {
        bool _InputPressed = JALVIBEXInput.GetButtonDown(m_InputOwnerIndex, a_InputKey);
        if (this != null && _InputPressed)
        {
            ControllerManager.m_LastControllerUsed = this;
        }
        return _InputPressed;
    }
    public bool GetButtonUp(int a_InputKey)
    {
        bool _InputPressed = JALVIBEXInput.GetButtonUp(m_InputOwnerIndex, a_InputKey);
        if (this != null && _InputPressed)
        {
            ControllerManager.m_LastControllerUsed = this;
        }
        return _InputPressed;
    }
    public float GetAxis(int a_AxisKey)
    {
        float _AxisValue = JALVIBEXInput.GetAxis(m_InputOwnerIndex, a_AxisKey);

        // Any nonzero reading of either sign, however small, counts as use; only an axis at
        // exactly 0 does not.
        if (this != null && _AxisValue != 0)
        {
            ControllerManager.m_LastControllerUsed = this;
        }
        return _AxisValue;

    }
    public float GetAxisRaw(int a_AxisKey)
    {
        // The raw axis follows the same rule: any nonzero value marks this controller as the last
        // one used.
        float _AxisValue = JALVIBEXInput.GetAxisRaw(m_InputOwnerIndex, a_AxisKey);
        if (this != null && _AxisValue != 0)
        {
            ControllerManager.m_LastControllerUsed = this;
        }
        return _AxisValue;

    }
}
