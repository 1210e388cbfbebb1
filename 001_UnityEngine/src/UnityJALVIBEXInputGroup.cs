/*
 * Holds one controller's bindings from integer action and axis ids to MultiKeyCode and MultiAxis
 * objects, and answers button and axis queries through them. Initialise fills the live
 * dictionaries either by copying the saved ones or, when those are empty, through SetDefaults.
 * SetDefaults reads the control scheme named by the "Scheme" preference or falls back to built-in
 * keyboard or joystick bindings. Bind writes each binding into both the live and saved
 * dictionaries, and UpdateFakeCodes then gathers the FakeKeyCode inputs so Update can advance them
 * each frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnityJALVIBEXInputGroup : IBFSInputGroup
{
    /// <summary>
    /// Live bindings read by the Get methods, keyed by int ids cast from GameplayAction and
    /// MenuAction.
    /// </summary>
    public Dictionary<int, MultiKeyCode> m_InputKeyDictionary = new Dictionary<int, MultiKeyCode>();
    public Dictionary<int, MultiAxis> m_AxisKeyDictionary = new Dictionary<int, MultiAxis>();

    //Saves
    public Dictionary<int, MultiKeyCode> m_SavedInputKeyDictionary = new Dictionary<int, MultiKeyCode>();
    /// <summary>
    /// Saved copies that Bind writes alongside the live ones. Initialise rebuilds the live
    /// dictionaries from these when both saved dictionaries are non-empty.
    /// </summary>
    public Dictionary<int, MultiAxis> m_SavedAxisKeyDictionary = new Dictionary<int, MultiAxis>();

    /// <summary>
    /// FakeKeyCode inputs that Update advances. Null until UpdateFakeCodes first runs, and it
    /// covers button bindings only, not axes.
    /// </summary>
    private FakeKeyCode[] m_KeyCodesToUpdate;
	
	/// <summary>
	/// Replaces any earlier binding for the id in both dictionaries. It does not refresh
	/// m_KeyCodesToUpdate, so call UpdateFakeCodes after binding anywhere outside SetDefaults.
	/// </summary>
	public void Bind(int a_InputKey, MultiKeyCode a_KeyCode)
	{
        m_SavedInputKeyDictionary[a_InputKey] = a_KeyCode;
        m_InputKeyDictionary[a_InputKey] = a_KeyCode;
	}

    public void Bind(int a_AxisKey, MultiAxis a_Axis)
    {
        m_SavedAxisKeyDictionary[a_AxisKey] = a_Axis;
        m_AxisKeyDictionary[a_AxisKey] = a_Axis;
    }

    /// <summary>
    /// Uses the stored scheme when the "Scheme" preference exists, otherwise the built-in bindings
    /// for the controller's type. A controller that is neither keyboard-mouse nor joystick gets no
    /// bindings. Ends by refreshing the fake key list.
    /// </summary>
    public void SetDefaults(Controller a_Controller)
    {
        if (LocalPlayerPrefs.HasKey("Scheme"))
        {
            int _SchemeID = LocalPlayerPrefs.GetInt("Scheme");
            ControlScheme _Scheme = SchemeSaveLoadHelper.LoadOneScheme(_SchemeID);
            // The id is deleted before retrying so the recursive call can reach the built-in
            // bindings instead of loading the same id again. The retry refreshes the fake codes
            // itself, hence the early return.
            if (_Scheme == null)
            {
                LocalPlayerPrefs.DeleteKey("Scheme");
                SetDefaults(a_Controller);
                return;
            }
            if (a_Controller is KeyboardMouseController)
            {
                // Input ids are list positions: entry i holds the primary code at [0] and the
                // secondary at [1], built directly from stored key codes with no controller
                // needed.
                for (int _I = 0; _I < _Scheme.m_InputBindings.Count; _I++)
                {
                    MultiKeyCode _Code = new MultiKeyCode(_Scheme.m_InputBindings[_I][0], _Scheme.m_InputBindings[_I][1]);
                    Bind(_I, _Code);
                }
                // Axis ids run from 0 to the combined count minus 1. Each id is expected as a key
                // of m_AxisBindings or else in m_FakeAxisBindings. Example: 2 real and 1 fake
                // binding give ids 0, 1 and 2.
                int _TotalAxis = _Scheme.m_AxisBindings.Count + _Scheme.m_FakeAxisBindings.Count;
                for (int _I = 0; _I < _TotalAxis; _I++)
                {
                    MultiAxis _Axis;
                    if (_Scheme.m_AxisBindings.ContainsKey(_I))
                    {
                        // A real alternate axis is checked before a fake one, so if both exist for
                        // an id the real alternate is used.
                        if (_Scheme.m_AxisBindingsAlt.ContainsKey(_I))
                            _Axis = new MultiAxis(_Scheme.m_AxisBindings[_I], false, false, _Scheme.m_AxisBindingsAlt[_I]);
                        else if (_Scheme.m_FakeAxisBindingsAlt.ContainsKey(_I))
                            _Axis = new MultiAxis(_Scheme.m_AxisBindings[_I], false, new FakeAxis(_Scheme.m_FakeAxisBindingsAlt[_I][0], _Scheme.m_FakeAxisBindingsAlt[_I][1]), false);
                        else
                            _Axis = new MultiAxis(_Scheme.m_AxisBindings[_I], false, false, null);
                    }
                    else
                    {
                        // Same alternate precedence as above, with the primary built as a FakeAxis
                        // from the two stored key codes for this id.
                        if (_Scheme.m_AxisBindingsAlt.ContainsKey(_I))
                            _Axis = new MultiAxis(new FakeAxis(_Scheme.m_FakeAxisBindings[_I][0], _Scheme.m_FakeAxisBindings[_I][1]), false, false, _Scheme.m_AxisBindingsAlt[_I]);
                        else if (_Scheme.m_FakeAxisBindingsAlt.ContainsKey(_I))
                            _Axis = new MultiAxis(new FakeAxis(_Scheme.m_FakeAxisBindings[_I][0], _Scheme.m_FakeAxisBindings[_I][1]), false, new FakeAxis(_Scheme.m_FakeAxisBindingsAlt[_I][0], _Scheme.m_FakeAxisBindingsAlt[_I][1]), false);
                        else
                            _Axis = new MultiAxis(new FakeAxis(_Scheme.m_FakeAxisBindings[_I][0], _Scheme.m_FakeAxisBindings[_I][1]), false, null, false);
                    }
                    Bind(_I, _Axis);
                }
            }
            else if (a_Controller is JoystickController)
            {
                JoystickController _Controller = a_Controller as JoystickController;

                // Joystick input ids are list positions as well, and each stored pair of buttons
                // is resolved into codes for this specific controller.
                for (int _I = 0; _I < _Scheme.m_InputBindingsJoystick.Count; _I++)
                {
                    MultiKeyCode _Code = MultiKeyCode.GetMultiKeyCodeFromJoystickButton(_Controller, _Scheme.m_InputBindingsJoystick[_I][0], _Scheme.m_InputBindingsJoystick[_I][1]);
                    Bind(_I, _Code);
                }

                // Entry [0] goes in as _PositiveButton and [1] as _NegativeButton.
                for (int _I = 0; _I < _Scheme.m_AxisBindingsJoystick.Count; _I++)
                {
                    MultiAxis _Axis = null;
                    JoystickButton _PositiveButton = _Scheme.m_AxisBindingsJoystick[_I][0];
                    JoystickButton _NegativeButton = _Scheme.m_AxisBindingsJoystick[_I][1];
                    // The flag depends only on the axis id, not on the scheme data, so a scheme
                    // that reorders its axes changes which ones get it.
                    if (_I == 1 || _I == 3 || _I == 4)
                    {
                        bool _AxisOnly = true;
                        _Axis = MultiAxis.GetMultiAxisFromJoystickButtons(_Controller, _PositiveButton, _NegativeButton, _AxisOnly);
                    }
                    else
                    {
                        _Axis = MultiAxis.GetMultiAxisFromJoystickButtons(_Controller, _PositiveButton, _NegativeButton, false);
                    }
                    Bind(_I, _Axis);
                }
            }
        }
        else
        {
            // Built-in bindings, used when no scheme preference is stored or the stored one failed
            // to load.
            if (a_Controller is KeyboardMouseController)
            {
                //Keyboard and Mouse
                Bind((int)GameplayAction.Use, new MultiKeyCode(KeyCode.Space));
                Bind((int)GameplayAction.Pause, new MultiKeyCode(KeyCode.Escape));
                Bind((int)GameplayAction.Back, new MultiKeyCode(KeyCode.Z));
                Bind((int)GameplayAction.Special, new MultiKeyCode(KeyCode.Y));
                Bind((int)GameplayAction.Reload, new MultiKeyCode(KeyCode.Escape));
                Bind((int)GameplayAction.Crouch, new MultiKeyCode(KeyCode.T));
                Bind((int)GameplayAction.Up, new MultiKeyCode(KeyCode.I));
                Bind((int)GameplayAction.Down, new MultiKeyCode(KeyCode.K));
                Bind((int)GameplayAction.Right, new MultiKeyCode(KeyCode.L));
                Bind((int)GameplayAction.Left, new MultiKeyCode(KeyCode.J));
                Bind((int)GameplayAction.Flashlight, new MultiKeyCode(KeyCode.Q));
                Bind((int)GameplayAction.ContextualInteract, new MultiKeyCode(KeyCode.V));

                // Menu and gameplay actions share one int key space, so a MenuAction whose value
                // equals a GameplayAction's overwrites that earlier binding.
                Bind((int)MenuAction.Up, new MultiKeyCode(KeyCode.Alpha1));
                Bind((int)MenuAction.Down, new MultiKeyCode(KeyCode.Alpha2));
                Bind((int)MenuAction.Left, new MultiKeyCode(KeyCode.Alpha3));
                Bind((int)MenuAction.Right, new MultiKeyCode(KeyCode.Alpha4));
                Bind((int)MenuAction.Y, new MultiKeyCode(KeyCode.Alpha5));
                Bind((int)MenuAction.X, new MultiKeyCode(KeyCode.Alpha6));
                Bind((int)MenuAction.Exit, new MultiKeyCode(KeyCode.Return));
                Bind((int)MenuAction.Select, new MultiKeyCode(KeyCode.Return));
                Bind((int)MenuAction.Confirm, new MultiKeyCode(KeyCode.Backspace));
                Bind((int)MenuAction.SkipTop, new MultiKeyCode(KeyCode.Keypad8));
                Bind((int)MenuAction.SkipBottom, new MultiKeyCode(KeyCode.Keypad2));
                Bind((int)MenuAction.SkipLeft, new MultiKeyCode(KeyCode.Keypad4));
                Bind((int)MenuAction.SkipRight, new MultiKeyCode(KeyCode.Keypad6));

                //Axis
                Bind((int)GameplayAxis.Horizontal, new MultiAxis(new FakeAxis(KeyCode.A, KeyCode.D), true, null, false));
                Bind((int)GameplayAxis.Vertical, new MultiAxis(new FakeAxis(KeyCode.W, KeyCode.S), false, null, false));
                Bind((int)GameplayAxis.Rotation, new MultiAxis(new FakeAxis(KeyCode.LeftArrow, KeyCode.RightArrow), true, null, false));
                Bind((int)GameplayAxis.Pitch, new MultiAxis(new FakeAxis(KeyCode.UpArrow, KeyCode.DownArrow), false, null, false));
            }
            else if (a_Controller is JoystickController)
            {
                // Joystick defaults leave ContextualInteract and the menu Up, Down, Left, Right, Y
                // and X ids unbound, so GetButton returns false for them on a pad.
                JoystickController _Controller = a_Controller as JoystickController;
                //Controller
                Bind((int)GameplayAction.Use, MultiKeyCode.GetMultiKeyCodeFromJoystickButton(_Controller, JoystickButton.A));
                Bind((int)GameplayAction.Pause, MultiKeyCode.GetMultiKeyCodeFromJoystickButton(_Controller, JoystickButton.B));
                Bind((int)GameplayAction.Back, MultiKeyCode.GetMultiKeyCodeFromJoystickButton(_Controller, JoystickButton.Back));
                Bind((int)GameplayAction.Special, MultiKeyCode.GetMultiKeyCodeFromJoystickButton(_Controller, JoystickButton.Y));
                Bind((int)GameplayAction.Reload, MultiKeyCode.GetMultiKeyCodeFromJoystickButton(_Controller, JoystickButton.B));
                Bind((int)GameplayAction.Crouch, MultiKeyCode.GetMultiKeyCodeFromJoystickButton(_Controller, JoystickButton.RB));
                Bind((int)GameplayAction.Up, MultiKeyCode.GetMultiKeyCodeFromJoystickButton(_Controller, JoystickButton.DpadUp));
                Bind((int)GameplayAction.Down, MultiKeyCode.GetMultiKeyCodeFromJoystickButton(_Controller, JoystickButton.DpadDown));
                Bind((int)GameplayAction.Right, MultiKeyCode.GetMultiKeyCodeFromJoystickButton(_Controller, JoystickButton.DpadRight));
                Bind((int)GameplayAction.Left, MultiKeyCode.GetMultiKeyCodeFromJoystickButton(_Controller, JoystickButton.DpadLeft));
                Bind((int)GameplayAction.Flashlight, MultiKeyCode.GetMultiKeyCodeFromJoystickButton(_Controller, JoystickButton.X));

                Bind((int)MenuAction.Exit, MultiKeyCode.GetMultiKeyCodeFromJoystickButton(_Controller, JoystickButton.Start));
                Bind((int)MenuAction.Select, MultiKeyCode.GetMultiKeyCodeFromJoystickButton(_Controller, JoystickButton.A));
                Bind((int)MenuAction.Confirm, MultiKeyCode.GetMultiKeyCodeFromJoystickButton(_Controller, JoystickButton.B));
                Bind((int)MenuAction.SkipTop, MultiKeyCode.GetMultiKeyCodeFromJoystickButton(_Controller, JoystickButton.DpadUp));
                Bind((int)MenuAction.SkipBottom, MultiKeyCode.GetMultiKeyCodeFromJoystickButton(_Controller, JoystickButton.DpadDown));
                Bind((int)MenuAction.SkipLeft, MultiKeyCode.GetMultiKeyCodeFromJoystickButton(_Controller, JoystickButton.DpadLeft));
                Bind((int)MenuAction.SkipRight, MultiKeyCode.GetMultiKeyCodeFromJoystickButton(_Controller, JoystickButton.DpadRight));

                //Axis
                Bind((int)GameplayAxis.Horizontal, MultiAxis.GetMultiAxisFromJoystickButtons(_Controller, JoystickButton.LeftStickLeft, JoystickButton.LeftStickRight, true));
                Bind((int)GameplayAxis.Vertical, MultiAxis.GetMultiAxisFromJoystickButtons(_Controller, JoystickButton.LeftStickUp, JoystickButton.LeftStickDown, false));
                Bind((int)GameplayAxis.Rotation, MultiAxis.GetMultiAxisFromJoystickButtons(_Controller, JoystickButton.RightStickLeft, JoystickButton.RightStickRight, true));
                Bind((int)GameplayAxis.Pitch, MultiAxis.GetMultiAxisFromJoystickButtons(_Controller, JoystickButton.RightStickUp, JoystickButton.RightStickDown, false));
            }
        }

        UpdateFakeCodes();
    }

    /// <summary>
    /// Rebuilds the list from scratch on each call, checking the primary and secondary input of
    /// every button binding.
    /// </summary>
    public void UpdateFakeCodes()
    {
        List<FakeKeyCode> _FakeKeyCodes = new List<FakeKeyCode>();
        foreach (KeyValuePair<int, MultiKeyCode> _InputKeyPair in m_InputKeyDictionary)
        {
            MultiKeyCode _MultiKeyCode = _InputKeyPair.Value;
            if (_MultiKeyCode.PrimaryKeyCodeInput is FakeKeyCode)
                _FakeKeyCodes.Add((FakeKeyCode)_MultiKeyCode.PrimaryKeyCodeInput);
            if (_MultiKeyCode.SecondaryKeyCodeInput is FakeKeyCode)
                _FakeKeyCodes.Add((FakeKeyCode)_MultiKeyCode.SecondaryKeyCodeInput);
        }

        // The array is replaced as a whole rather than edited in place, so Update always walks a
        // complete list.
        m_KeyCodesToUpdate = _FakeKeyCodes.ToArray();
    }

	/// <summary>
	/// A freshly constructed group has empty saved dictionaries, so it takes the SetDefaults path.
	/// Otherwise both saved dictionaries are copied into new live dictionaries that replace the old
	/// ones.
	/// </summary>
	public void Initialise(Controller a_Controller)
	{
		// Both saved dictionaries must be non-empty to skip defaults; a group with saved buttons
		// but no saved axes is rebuilt from defaults.
		if (m_SavedInputKeyDictionary == null || m_SavedInputKeyDictionary.Count == 0 || m_SavedAxisKeyDictionary == null || m_SavedAxisKeyDictionary.Count == 0)
		{
            SetDefaults(a_Controller);
        }
        else
        {
            m_InputKeyDictionary = new Dictionary<int, MultiKeyCode>();
            foreach (KeyValuePair<int, MultiKeyCode> _KeyPair in m_SavedInputKeyDictionary)
            {
                m_InputKeyDictionary.Add(_KeyPair.Key, _KeyPair.Value);
            }

            m_AxisKeyDictionary = new Dictionary<int, MultiAxis>();
            foreach (KeyValuePair<int, MultiAxis> _KeyPair in m_SavedAxisKeyDictionary)
            {
                m_AxisKeyDictionary.Add(_KeyPair.Key, _KeyPair.Value);
            }
        }

        // Needed on the copy path, where no SetDefaults call ran. On the defaults path it repeats
        // SetDefaults' own refresh with the same result.
        UpdateFakeCodes();
    }

    /// <summary>
    /// Called once per frame by JALVIBEXInput.Update through its group array. Requires
    /// UpdateFakeCodes to have built the array first.
    /// </summary>
    public void Update()
    {
        for (int _I = 0; _I < m_KeyCodesToUpdate.Length; _I++)
        {
            m_KeyCodesToUpdate[_I].Update();
        }
    }

	/// <summary>
	/// An id with no binding reads as not pressed rather than throwing, so callers can query
	/// actions that a device never bound.
	/// </summary>
	public bool GetButton(int a_InputKey)
	{
		if (m_InputKeyDictionary.ContainsKey(a_InputKey))
		{
            return m_InputKeyDictionary[a_InputKey].GetButton();
		}

		return false;
	}

	public bool GetButtonDown(int a_InputKey)
	{
		if (m_InputKeyDictionary.ContainsKey(a_InputKey))
		{
            return m_InputKeyDictionary[a_InputKey].GetButtonDown();
        }

		return false;
	}

	public bool GetButtonUp(int a_InputKey)
	{
		if (m_InputKeyDictionary.ContainsKey(a_InputKey))
		{
            return m_InputKeyDictionary[a_InputKey].GetButtonUp();
        }

		return false;
	}

	/// <summary>
	/// Unbound axis ids read as 0, following the same rule as the button queries.
	/// </summary>
	public float GetAxis(int a_AxisKey)
	{
        if (m_AxisKeyDictionary.ContainsKey(a_AxisKey))
        {
            return m_AxisKeyDictionary[a_AxisKey].GetAxis();
		}

		return 0f;
	}

    public float GetAxisRaw(int a_AxisKey)
    {
        if (m_AxisKeyDictionary.ContainsKey(a_AxisKey))
        {
            return m_AxisKeyDictionary[a_AxisKey].GetAxisRaw();
        }

        return 0f;
    }
}
