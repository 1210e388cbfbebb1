/*
 * A persistent singleton that owns one keyboard-mouse controller and eight joystick controllers.
 * It keeps them in one array with the keyboard at index 0, sets up their keybindings once through
 * JALVIBEXInput, and updates each of them every frame. Its query methods scan every controller, or
 * a list the caller supplies, for a button or axis and record the controller that answered in
 * static fields. The setter of m_LastControllerUsed raises ControllerTypeChanged only when the
 * type of controller changes, and a screen touch switches the type to TouchScreenKeyboard. Connect
 * and disconnect reports from JALVIBEXInput and XboxOneInput are logged and passed on through
 * ControllerConnectedEvent and ControllerDisconnectedEvent. The raw-axis and raw-button scanners
 * return the number of whichever axis or button is currently active.
 */
using UnityEngine;
using System.Collections.Generic;
using System;



public class ControllerManager : MonoBehaviourSingletonPersistent<ControllerManager>
{
    /// <summary>
    /// Raised with the id given by whichever source reported the disconnect; the two sources do not
    /// number controllers in the same way.
    /// </summary>
    public event System.Action<int> ControllerDisconnectedEvent;
    public event System.Action<int> ControllerConnectedEvent;

    /// <summary>
    /// Number of joystick controllers; m_Controllers holds one more, for the keyboard-mouse
    /// controller.
    /// </summary>
    const int NUM_JOYSTICK_CONTROLLERS = 8;

    public VRController GetLeftVRController { get { return null; } }

    public VRController GetRightVRController { get { return null; } }

    /// <summary>
    /// The controller that last satisfied a button query. Both the generic and the Xbox button
    /// queries set it, while m_LastControllerUsed is set only by the generic button and axis
    /// queries.
    /// </summary>
    public static Controller m_LastControllerButtonPress;

    private Controller[] m_Controllers;
    private KeyboardMouseController m_KeyboardMouseController;
    private JoystickController[] m_JoystickControllers;
    /// <summary>
    /// Last value read for each raw axis, indexed by axis number minus one, so the 20 entries cover
    /// axes 1 to 20.
    /// </summary>
    public float[] m_AxisValues = new float[20];

    private bool m_Initialised;

    private static Controller p_LastControllerUsed;

    public static Controller m_LastControllerUsed
    {
        get
        {
            return p_LastControllerUsed;
        }
        set
        {
            // A null value throws here, because GetType is called on it. ControllerTypeChanged
            // fires only when the type differs: switching between two joysticks raises nothing,
            // but switching from keyboard to joystick does.
            Type controllerType = value.GetType();
            if (m_LastControllerType != controllerType)
            {
                if (ControllerTypeChanged != null)
                {
                    ControllerTypeChanged(controllerType);
                }
                m_LastControllerType = controllerType;
            }

            p_LastControllerUsed = value;
        }
    }

    /// <summary>
    /// Joystick names as read at initialisation; they are not refreshed when controllers connect
    /// later.
    /// </summary>
    public static string[] m_JoystickNames;
    private static Type m_LastControllerType;
    public static Type LastControllerType
    {
        get
        {
            return m_LastControllerType;
        }
    }

    /// <summary>
    /// Static, so handlers stay registered regardless of which instance exists.
    /// </summary>
    public static event Action<Type> ControllerTypeChanged;


    /// <summary>
    /// Do not use this! This is only for the builtin tutorial for iOS.
    /// </summary>
    public void ReInitialise()
    {
        m_Initialised = false;
        _Initialise();
    }

    /// <summary>
    /// The flag stops Awake from rebuilding the controllers if they already exist; ReInitialise
    /// clears it first to force a rebuild. Keybindings are set only after every controller exists,
    /// one controller at a time, and AllControllersSetup is called last.
    /// </summary>
    private void _Initialise()
    {
        if (!m_Initialised)
        {
            m_Initialised = true;
            m_KeyboardMouseController = new KeyboardMouseController(0);

            // New objects replace the earlier ones, so references taken from the previous build no
            // longer match these.
            m_JoystickControllers = new JoystickController[NUM_JOYSTICK_CONTROLLERS];
            m_JoystickNames = Input.GetJoystickNames();

            for (int i = 0; i < m_JoystickControllers.Length; ++i)
            {
                // "Players" run from 1 to 8 (up to 8 Players with only 7 useful 'control' devices [xbox 360s, ps4 supported]), although we have the corresponding controller at index 0 as well so that it lines up.
                m_JoystickControllers[i] = new JoystickController(i + 1, i + 1);
            }

            // The layout is index 0 for keyboard-mouse and index k for joystick k, so
            // m_Controllers[k] and GetXboxController(k) return the same joystick for k from 1 to
            // 8.
            m_Controllers = new Controller[m_JoystickControllers.Length + 1]; // +1 for keyboard_mouse
            m_Controllers[0] = m_KeyboardMouseController;

            for (int i = 0; i < m_JoystickControllers.Length; ++i)
            {
                m_Controllers[i + 1] = m_JoystickControllers[i];
            }

            JALVIBEXInput.Init();
            for (int i = 0; i < m_Controllers.Length; ++i)
            {
                JALVIBEXInput.SetupKeybindings(m_Controllers[i]);
            }
            JALVIBEXInput.AllControllersSetup();
        }
    }

    protected override void Awake()
    {
        // Base singleton setup runs before the controllers are built.
        base.Awake();
        _Initialise();

        // Subscribed in Awake but never removed, unlike the JALVIBEXInput handlers, which follow
        // OnEnable and OnDisable.
        XboxOneInput.OnGamepadStateChange += HandleOnGamepadStateChange;
    }

    void OnEnable()
    {
        // subscribe to all the events of the JALVIBEXInput
        JALVIBEXInput.OnControllerConnected += this.JALVIBEXInput_OnControllerConnected;
        JALVIBEXInput.OnControllerDisconnected += this.JALVIBEXInput_OnControllerDisconnected;
    }

    void OnDisable()
    {
        // unsubscribe from all the events of the JALVIBEXInput
        JALVIBEXInput.OnControllerConnected -= this.JALVIBEXInput_OnControllerConnected;
        JALVIBEXInput.OnControllerDisconnected -= this.JALVIBEXInput_OnControllerDisconnected;
    }

    void JALVIBEXInput_OnControllerDisconnected(int a_ControllerID)
    {
        // redirect the event to the system events
        this.OnControllerDisconnected(a_ControllerID);
    }

    void JALVIBEXInput_OnControllerConnected(int a_ControllerID)
    {
        // redirect the event to the system events
        this.OnControllerConnected(a_ControllerID);
    }

    /// <summary>
    /// Updates every controller once per frame so their per-frame button state is current for the
    /// queries below.
    /// </summary>
    void Update()
    {

        for (int i = 0; i < m_Controllers.Length; ++i)
        {
            m_Controllers[i].Update();
        }

        // Debug aid: pressing the 0 key logs every connected joystick name as an error.
        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            for (int i = 0; i < Input.GetJoystickNames().Length; ++i)
            {
                Debug.LogError(Input.GetJoystickNames()[i]);
            }
        }

        // Check if anyone touched the screen
        if (Input.touchCount > 0)
        {
            // If it's already been touch for a while, don't fire this event!
            if (m_LastControllerType != typeof(TouchScreenKeyboard))
            {
                // Anyone touched it, so that means we need to update the controller type to TouchScreenKeyboard
                m_LastControllerType = typeof(TouchScreenKeyboard);
                // send event
                if (ControllerTypeChanged != null)
                {
                    // Only the type changes here; m_LastControllerUsed still refers to the
                    // previous controller, so the type and the controller can disagree until the
                    // next query sets it.
                    ControllerTypeChanged(m_LastControllerType);
                }
            }
            
        }
    }

    public static bool IsVRMotionController
    {
        get { return false; }
    }

    /// <summary>
    /// XboxOneInput gives unsigned indices; they are cast and sent to the same connect and
    /// disconnect path as JALVIBEXInput reports.
    /// </summary>
    void HandleOnGamepadStateChange(uint a_ControllerIndex, bool a_IsConnected)
    {
        Debug.Log("OnGamepadStateChange - Controller [" + a_ControllerIndex + "] - isConnected [" + a_IsConnected + "].");
        if (a_IsConnected)
        {
            OnControllerConnected((int)a_ControllerIndex);
        }
        else
        {
            OnControllerDisconnected((int)a_ControllerIndex);
        }
    }

    /// <summary>
    /// Logs, as an error, the owner and Unity joystick indices of a controller whose button went
    /// down this frame.
    /// </summary>
    void DebugButton(JoystickController a_Controller, JoystickButton a_JoystickButton)
    {
        if (a_Controller.GetJoystickButtonDown(a_JoystickButton))
        {
            Debug.LogError("Joystick Controller [" + a_Controller.InputOwnerIndex + " | " + a_Controller.m_UnityJoystickIndex + "] just pressed [" + a_JoystickButton + "].");
        }
    }

    /// <summary>
    /// Logs any non-zero raw value of the given axis key on one controller.
    /// </summary>
    void DebugAxis(JoystickController a_Controller, int a_AxisKey)
    {
        float axis = a_Controller.GetAxisRaw(a_AxisKey);
        if (axis != 0.0f)
        {
            Debug.LogError("Joystick  Controller [" + a_Controller.InputOwnerIndex + " | " + a_Controller.m_UnityJoystickIndex + "] axis is value [" + axis + "] for key [" + a_AxisKey + "].");
        }
    }

    public KeyboardMouseController GetKeyboardMouseController()
    {
        return m_KeyboardMouseController;
    }


    /// <summary>
    /// Same as GetXboxController, so the index is 1-based and clamped.
    /// </summary>
    public JoystickController GetController(int a_ControllerIndex)
    {
        return GetXboxController(a_ControllerIndex);
    }

    /// <summary>
    /// 1-based and clamped, so it never returns null: 0 gives joystick 1 and 9 gives joystick 8.
    /// </summary>
    public JoystickController GetXboxController(int a_ControllerIndex)
    {
        a_ControllerIndex = Mathf.Clamp(a_ControllerIndex, 1, m_JoystickControllers.Length);
        return m_JoystickControllers[a_ControllerIndex - 1];
    }

    /// <summary>
    /// 0-based and clamped, so index 0 is the first joystick and 8 gives the last one.
    /// </summary>
    public JoystickController GetPS4Controller(int a_ControllerIndex)
    {
        a_ControllerIndex = Mathf.Clamp(a_ControllerIndex, 0, m_JoystickControllers.Length-1);
        return m_JoystickControllers[a_ControllerIndex];
    }

    /// <summary>
    /// 0-based but not clamped: any index outside 0 to 7 returns null.
    /// </summary>
    public JoystickController GetWiiUController(int a_ControllerIndex)
    {
        if (a_ControllerIndex < 0 || a_ControllerIndex >= m_JoystickControllers.Length)
        {
            return null;
        }
        else
        {
            return m_JoystickControllers[a_ControllerIndex];
        }
    }

    public JoystickController[] GetAllJoystickControllers()
    {
        return m_JoystickControllers;
    }

    /// <summary>
    /// Indexes m_Controllers, so 0 means the keyboard-mouse controller and 1 to 8 the joysticks;
    /// any other index throws.
    /// </summary>
    public void VibrateController(int a_JoystickID, float a_Duration, float a_Strength)
    {
        m_Controllers[a_JoystickID].Vibrate(a_Duration, a_Strength);
    }
    private void OnControllerDisconnected(int a_ControllerId)
    {
        Debug.Log("Controller with id: " + a_ControllerId + " disconnected.");
        if (ControllerDisconnectedEvent != null)
        {
            ControllerDisconnectedEvent(a_ControllerId);
        }
    }

    private void OnControllerConnected(int a_ControllerId)
    {
        Debug.Log("Controller with id: " + a_ControllerId + " connected.");
        if (ControllerConnectedEvent != null)
        {
            ControllerConnectedEvent(a_ControllerId);
        }
    }

    /// <summary>
    /// Stops at the first match in array order, so the keyboard wins when it and a joystick are
    /// both held, and the match is stored in both static fields.
    /// </summary>
    public bool GetAnyButton(int a_InputKey)
    {
        for (int i = 0; i < m_Controllers.Length; ++i)
        {
            if (m_Controllers[i].GetButton(a_InputKey))
            {
                m_LastControllerButtonPress = m_Controllers[i];
                m_LastControllerUsed = m_Controllers[i];
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A null list gives false, and only controllers in the list are checked.
    /// </summary>
    public bool GetAnyButton(int a_InputKey, List<Controller> a_ControllerList)
    {
        if (a_ControllerList != null)
        {
            for (int i = 0; i < a_ControllerList.Count; ++i)
            {
                if (a_ControllerList[i].GetButton(a_InputKey))
                {
                    m_LastControllerButtonPress = a_ControllerList[i];
                    m_LastControllerUsed = a_ControllerList[i];
                    return true;
                }
            }
        }

        return false;
    }

    public bool GetAnyButtonDown(int a_InputKey)
    {
        for (int i = 0; i < m_Controllers.Length; ++i)
        {
            if (m_Controllers[i].GetButtonDown(a_InputKey))
            {
                m_LastControllerButtonPress = m_Controllers[i];
                m_LastControllerUsed = m_Controllers[i];
                return true;
            }
        }

        return false;
    }

    public bool GetAnyButtonDown(int a_InputKey, List<Controller> a_ControllerList)
    {
        if (a_ControllerList != null)
        {
            for (int i = 0; i < a_ControllerList.Count; ++i)
            {
                if (a_ControllerList[i].GetButtonDown(a_InputKey))
                {
                    m_LastControllerButtonPress = a_ControllerList[i];
                    m_LastControllerUsed = a_ControllerList[i];
                    return true;
                }
            }
        }

        return false;
    }

    public bool GetAnyButtonUp(int a_InputKey)
    {
        for (int i = 0; i < m_Controllers.Length; ++i)
        {
            if (m_Controllers[i].GetButtonUp(a_InputKey))
            {
                m_LastControllerButtonPress = m_Controllers[i];
                m_LastControllerUsed = m_Controllers[i];
                return true;
            }
        }

        return false;
    }

    public bool GetAnyButtonUp(int a_InputKey, List<Controller> a_ControllerList)
    {
        if (a_ControllerList != null)
        {
            for (int i = 0; i < a_ControllerList.Count; ++i)
            {
                if (a_ControllerList[i].GetButtonUp(a_InputKey))
                {
                    m_LastControllerButtonPress = a_ControllerList[i];
                    m_LastControllerUsed = a_ControllerList[i];
                    return true;
                }
            }
        }
        
        return false;
    }

    /// <summary>
    /// Adds up the values of all controllers, so opposite inputs cancel: 0.5 from the keyboard and
    /// -0.5 from a joystick give 0. The last controller with a non-zero value becomes
    /// m_LastControllerUsed, even when the sum is 0.
    /// </summary>
    public float GetAllAxis(int a_AxisKey)
    {
        float axis = 0.0f;
        for (int i = 0; i < m_Controllers.Length; ++i)
        {
            float axisVal = m_Controllers[i].GetAxis(a_AxisKey);
            axis += axisVal;
            if (axisVal != 0.0f)
            {
                m_LastControllerUsed = m_Controllers[i];
            }
        }

        return axis;
    }

    public float GetAllAxis(int a_AxisKey, List<Controller> a_ControllerList)
    {
        float axis = 0.0f;
        if (a_ControllerList != null)
        {
            for (int i = 0; i < a_ControllerList.Count; ++i)
            {
                float axisVal = a_ControllerList[i].GetAxis(a_AxisKey);
                axis += axisVal;
                if (axisVal != 0.0f)
                {
                    m_LastControllerUsed = a_ControllerList[i];
                }
            }
        }

        return axis;
    }

    public float GetAllAxisRaw(int a_AxisKey)
    {
        float axis = 0.0f;
        for (int i = 0; i < m_Controllers.Length; ++i)
        {
            float axisVal = m_Controllers[i].GetAxisRaw(a_AxisKey);
            axis += axisVal;
            if (axisVal != 0.0f)
            {
                m_LastControllerUsed = m_Controllers[i];
            }
        }

        return axis;
    }

    public float GetAllAxisRaw(int a_AxisKey, List<Controller> a_ControllerList)
    {
        float axis = 0.0f;
        if (a_ControllerList != null)
        {
            for (int i = 0; i < a_ControllerList.Count; ++i)
            {
                float axisVal = a_ControllerList[i].GetAxisRaw(a_AxisKey);
                axis += axisVal;
                if (axisVal != 0.0f)
                {
                    m_LastControllerUsed = a_ControllerList[i];
                }
            }
        }

        return axis;
    }

    /// <summary>
    /// Covers joysticks only and leaves the last-used fields unchanged.
    /// </summary>
    public float GetAllXboxAxis(int a_AxisKey)
    {
        float axis = 0.0f;
        for (int i = 0; i < m_JoystickControllers.Length; ++i)
        {
            axis += m_JoystickControllers[i].GetAxis(a_AxisKey);
        }

        return axis;
    }

    /// <summary>
    /// Entries that are not joysticks, such as the keyboard controller, are skipped.
    /// </summary>
    public float GetAllXboxAxis(int a_AxisKey, List<Controller> a_ControllerList)
    {
        float axis = 0.0f;
        if (a_ControllerList != null)
        {
            for (int i = 0; i < a_ControllerList.Count; ++i)
            {
                if (a_ControllerList[i] is JoystickController)
                {
                    axis += a_ControllerList[i].GetAxis(a_AxisKey);
                }
            }
        }

        return axis;
    }

    /// <summary>
    /// Checks raw engine axes "JoyN Axis D" from 20 down to 1 and returns the first one at +1, or
    /// at -1 while the stored value differs, after storing each value it reads. An axis resting at
    /// -1 is therefore reported only once. The controller index is clamped to 1 to 11, and each
    /// name must exist in the input settings, since Input.GetAxis throws for unknown names.
    /// </summary>
    public int GetActiveAxisNumber(int a_ControllerIndex)
    {
        a_ControllerIndex = Mathf.Clamp(a_ControllerIndex, 1, 11);
        for (int d = 20; d >= 1; d--)
        {
            // d already stays within 1 to 20, so this leaves it unchanged.
            int clampedD = Mathf.Clamp(d, 1, 20);
            string key = "Joy" + a_ControllerIndex + " Axis " + clampedD;
            float val = Input.GetAxis(key);
            if (val >= 1.0f || (val <= -1.0f && m_AxisValues[d - 1] != val))
            {
                m_AxisValues[d - 1] = val;
                return d;
            }
            m_AxisValues[d - 1] = val;
        }
        return -1;
    }

    /// <summary>
    /// Records the resting value of each axis so that GetActiveAxisNumber skips axes that already
    /// sit at -1. A reset first replaces the array with zeros.
    /// </summary>
    public void GetAxisDefaultValues(int a_ControllerIndex, bool a_Reset = false)
    {
        if (a_Reset)
        {
            m_AxisValues = new float[20];
        }
        a_ControllerIndex = Mathf.Clamp(a_ControllerIndex, 1, 11);
        for (int d = 20; d >= 1; d--)
        {
            int clampedD = Mathf.Clamp(d, 1, 20);
            string key = "Joy" + a_ControllerIndex + " Axis " + clampedD;
            float val = Input.GetAxis(key);
                m_AxisValues[d - 1] = val;
        }
    }

    /// <summary>
    /// Builds KeyCode names such as Joystick1Button0 and returns the lowest button, 0 to 19,
    /// pressed this frame, or -1. Enum.Parse throws for any name that is not a KeyCode member.
    /// </summary>
    public int GetActiveButtonNumber(int a_ControllerIndex)
    {
        a_ControllerIndex = Mathf.Clamp(a_ControllerIndex, 1, 11);
        for (int d = 0; d < 20; d++)
        {
            int clampedD = Mathf.Clamp(d, 0, 19);
            string key = "Joystick" + a_ControllerIndex + "Button" + clampedD;
            bool val = Input.GetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), key));
            if (val == true)
            {
                return d;
            }
        }
        return -1;
    }

    public float GetAllXboxAxisRaw(int a_AxisKey)
    {
        float axis = 0.0f;
        for (int i = 0; i < m_JoystickControllers.Length; ++i)
        {
            axis += m_JoystickControllers[i].GetAxisRaw(a_AxisKey);
        }

        return axis;
    }

    public float GetAllXboxAxisRaw(int a_AxisKey, List<Controller> a_ControllerList)
    {
        float axis = 0.0f;
        if (a_ControllerList != null)
        {
            for (int i = 0; i < a_ControllerList.Count; ++i)
            {
                if (a_ControllerList[i] is JoystickController)
                {
                    axis += a_ControllerList[i].GetAxisRaw(a_AxisKey);
                }
            }
        }

        return axis;
    }

    /// <summary>
    /// Xbox button queries record only m_LastControllerButtonPress and never change
    /// m_LastControllerUsed or the controller type.
    /// </summary>
    public bool GetAnyXboxButton(JoystickButton a_JoystickButton)
    {
        for (int i = 0; i < m_JoystickControllers.Length; ++i)
        {
            if (m_JoystickControllers[i].GetJoystickButton(a_JoystickButton))
            {
                m_LastControllerButtonPress = m_JoystickControllers[i];
                return true;
            }
        }

        return false;
    }

    public bool GetAnyXboxButton(JoystickButton a_JoystickButton, List<Controller> a_ControllerList)
    {
        if (a_ControllerList != null)
        {
            for (int i = 0; i < a_ControllerList.Count; ++i)
            {
                if ((a_ControllerList[i] is JoystickController) && (a_ControllerList[i] as JoystickController).GetJoystickButton(a_JoystickButton))
                {
                    m_LastControllerButtonPress = a_ControllerList[i];
                    return true;
                }
            }
        }

        return false;
    }

    public bool GetAnyXboxButtonDown(JoystickButton a_JoystickButton)
    {
        for (int i = 0; i < m_JoystickControllers.Length; ++i)
        {
            if (m_JoystickControllers[i].GetJoystickButtonDown(a_JoystickButton))
            {
                m_LastControllerButtonPress = m_JoystickControllers[i];
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// a_CheckForHeldTicks is passed unchanged to each joystick's GetJoystickButtonDown.
    /// </summary>
    public bool GetAnyXboxButtonDown(JoystickButton a_JoystickButton, List<Controller> a_ControllerList, bool a_CheckForHeldTicks = false)
    {
        if (a_ControllerList != null)
        {
            for (int i = 0; i < a_ControllerList.Count; ++i)
            {
                if ((a_ControllerList[i] is JoystickController) && (a_ControllerList[i] as JoystickController).GetJoystickButtonDown(a_JoystickButton, a_CheckForHeldTicks))
                {
                    m_LastControllerButtonPress = a_ControllerList[i];
                    return true;
                }
            }
        }

        return false;
    }

    public bool GetAnyXboxButtonDown(JoystickButton a_JoystickButton, Controller a_Controller)
    {
        // A null or non-joystick controller gives false.
        if ((a_Controller is JoystickController) && (a_Controller as JoystickController).GetJoystickButtonDown(a_JoystickButton))
        {
            m_LastControllerButtonPress = a_Controller;
            return true;
        }

        return false;
    }

    public bool GetAnyXboxButtonUp(JoystickButton a_JoystickButton)
    {
        for (int i = 0; i < m_JoystickControllers.Length; ++i)
        {
            if (m_JoystickControllers[i].GetJoystickButtonUp(a_JoystickButton))
            {
                m_LastControllerButtonPress = m_JoystickControllers[i];
                return true;
            }
        }

        return false;
    }

    public bool GetAnyXboxButtonUp(JoystickButton a_JoystickButton, List<Controller> a_ControllerList)
    {
        if (a_ControllerList != null)
        {
            for (int i = 0; i < a_ControllerList.Count; ++i)
            {
                if ((a_ControllerList[i] is JoystickController) && (a_ControllerList[i] as JoystickController).GetJoystickButtonUp(a_JoystickButton))
                {
                    m_LastControllerButtonPress = a_ControllerList[i];
                    return true;
                }
            }
        }
        
        return false;
    }

    /// <summary>
    /// Returns the Unity joystick index when the last-used controller is a joystick, and 0 when it
    /// is the keyboard or not set.
    /// </summary>
    public static int GetJoystickIndexOfLastUsedController()
    {
        int joyStickIndex = 0;
        if (m_LastControllerUsed is JoystickController)
        {
            joyStickIndex = (m_LastControllerUsed as JoystickController).m_UnityJoystickIndex;
        }
        return joyStickIndex;
    }
}
