/*
 * Maps every JoystickButton value to its own AxisOrButton source and answers held, pressed,
 * released and analog-value queries for that button. Static factories build a full mapping for one
 * device layout, filling each slot with a device-specific AxisOrButton, an InputAxisOrKeyCode
 * entry or a DummyAxisOrButton placeholder. GetDefaultJoystickButtonMapping picks a factory by
 * substring-matching the joystick name Unity reports, and falls back to a generic layout when
 * nothing matches. Once built, Update forwards DoUpdate to every source, and the four query
 * methods all resolve their button through GetJoystickAxisOrButton and read the shared source
 * object it returns.
 */
using UnityEngine;

/// <summary>
/// A struct whose fields are all AxisOrButton references (GetJoystickAxisOrButton can return null,
/// so AxisOrButton is a reference type), so copying a mapping copies the references and both copies
/// drive the same source objects. A default(JoystickButtonMapping) has every field null; build
/// instances through one of the static factories, each of which assigns all 25 fields.
/// </summary>
public struct JoystickButtonMapping
{
    /// <summary>
    /// Calls DoUpdate on all 25 sources, m_Joy_None included, so any per-source state the queries
    /// read is advanced here. Because the method dereferences each field without a null check,
    /// calling it on a default-constructed mapping throws on the first field.
    /// </summary>
    public void Update()
    {
        this.m_Joy_A.DoUpdate();
        this.m_Joy_B.DoUpdate();
        this.m_Joy_X.DoUpdate();
        this.m_Joy_Y.DoUpdate();
        this.m_Joy_LB.DoUpdate();
        this.m_Joy_RB.DoUpdate();
        this.m_Joy_LT.DoUpdate();
        this.m_Joy_RT.DoUpdate();
        this.m_Joy_LJ.DoUpdate();
        this.m_Joy_RJ.DoUpdate();
        this.m_Joy_Back.DoUpdate();
        this.m_Joy_Start.DoUpdate();
        this.m_Joy_L_Left.DoUpdate();
        this.m_Joy_L_Right.DoUpdate();
        this.m_Joy_L_Up.DoUpdate();
        this.m_Joy_L_Down.DoUpdate();
        this.m_Joy_R_Left.DoUpdate();
        this.m_Joy_R_Right.DoUpdate();
        this.m_Joy_R_Up.DoUpdate();
        this.m_Joy_R_Down.DoUpdate();
        this.m_Joy_Dpad_Left.DoUpdate();
        this.m_Joy_Dpad_Right.DoUpdate();
        this.m_Joy_Dpad_Up.DoUpdate();
        this.m_Joy_Dpad_Down.DoUpdate();
        this.m_Joy_None.DoUpdate();
    }

    /// <summary>
    /// Returns whether the mapped source reports the button as held, or false when the lookup
    /// yields no source.
    /// </summary>
    public bool GetButton(JoystickButton a_Button)
    {
        AxisOrButton joystickAxisOrButton = this.GetJoystickAxisOrButton(a_Button);
        // Null only comes from the default branch of GetJoystickAxisOrButton, i.e. an enum value
        // with no case; that has already been logged, and the query then reads as not held.
        if (joystickAxisOrButton != null)
        {
            return joystickAxisOrButton.GetButton();
        }
        return false;
    }

    /// <summary>
    /// Returns true on the frame the source reports a fresh press. With a_CheckForHeldTicks set, it
    /// also returns true again while the button stays held, each time the source's tick timer
    /// exceeds 0.25, and it restarts that timer whenever it does so.
    /// </summary>
    public bool GetButtonDown(JoystickButton a_Button, bool a_CheckForHeldTicks = false)
    {
        AxisOrButton joystickAxisOrButton = this.GetJoystickAxisOrButton(a_Button);
        if (joystickAxisOrButton != null)
        {
            // A fresh press returns true immediately, without touching the tick timer, so this
            // path never calls UpdateLastButtonTickTime.
            if (joystickAxisOrButton.GetButtonDown())
            {
                return true;
            }
            // Worked example: the button is held and polled every call with the flag set. The
            // first poll after GetTimeSinceLastTick passes 0.25 returns true and restarts the
            // timer, and later polls return false until it passes 0.25 again. The comparison is
            // strict, so exactly 0.25 does not fire. The timer lives on the shared AxisOrButton,
            // not on the caller, so two callers polling the same button share one repeat cadence.
            if (a_CheckForHeldTicks && joystickAxisOrButton.GetButton() && joystickAxisOrButton.GetTimeSinceLastTick() > 0.25f)
            {
                // Restarting the timer here is what limits the repeat to one true per interval.
                // Without it, every poll after the first 0.25 would return true for as long as the
                // button is held.
                joystickAxisOrButton.UpdateLastButtonTickTime();
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Returns whether the mapped source reports the button as just released; a missing source
    /// reads as false.
    /// </summary>
    public bool GetButtonUp(JoystickButton a_Button)
    {
        AxisOrButton joystickAxisOrButton = this.GetJoystickAxisOrButton(a_Button);
        if (joystickAxisOrButton != null)
        {
            return joystickAxisOrButton.GetButtonUp();
        }
        return false;
    }

    /// <summary>
    /// Returns the source's CurrentAxisValue, or 0 when there is no source, so a caller cannot tell
    /// an unmapped button from one at rest.
    /// </summary>
    public float GetCurrentAxisValue(JoystickButton a_Button)
    {
        AxisOrButton joystickAxisOrButton = this.GetJoystickAxisOrButton(a_Button);
        if (joystickAxisOrButton != null)
        {
            return joystickAxisOrButton.CurrentAxisValue;
        }
        return 0f;
    }

    /// <summary>
    /// Resolves an enum value to the field holding its source with a one-to-one switch. Every query
    /// method goes through here, so a new JoystickButton member needs both a field and a case, or
    /// it falls to the default branch.
    /// </summary>
    public AxisOrButton GetJoystickAxisOrButton(JoystickButton a_Button)
    {
        switch (a_Button)
        {
        case JoystickButton.A:
            return this.m_Joy_A;
        case JoystickButton.B:
            return this.m_Joy_B;
        case JoystickButton.X:
            return this.m_Joy_X;
        case JoystickButton.Y:
            return this.m_Joy_Y;
        case JoystickButton.LB:
            return this.m_Joy_LB;
        case JoystickButton.RB:
            return this.m_Joy_RB;
        case JoystickButton.LT:
            return this.m_Joy_LT;
        case JoystickButton.RT:
            return this.m_Joy_RT;
        case JoystickButton.LJ:
            return this.m_Joy_LJ;
        case JoystickButton.RJ:
            return this.m_Joy_RJ;
        case JoystickButton.Back:
            return this.m_Joy_Back;
        case JoystickButton.Start:
            return this.m_Joy_Start;
        case JoystickButton.LeftStickLeft:
            return this.m_Joy_L_Left;
        case JoystickButton.LeftStickRight:
            return this.m_Joy_L_Right;
        case JoystickButton.LeftStickUp:
            return this.m_Joy_L_Up;
        case JoystickButton.LeftStickDown:
            return this.m_Joy_L_Down;
        case JoystickButton.RightStickLeft:
            return this.m_Joy_R_Left;
        case JoystickButton.RightStickRight:
            return this.m_Joy_R_Right;
        case JoystickButton.RightStickUp:
            return this.m_Joy_R_Up;
        case JoystickButton.RightStickDown:
            return this.m_Joy_R_Down;
        case JoystickButton.DpadLeft:
            return this.m_Joy_Dpad_Left;
        case JoystickButton.DpadRight:
            return this.m_Joy_Dpad_Right;
        case JoystickButton.DpadUp:
            return this.m_Joy_Dpad_Up;
        case JoystickButton.DpadDown:
            return this.m_Joy_Dpad_Down;
        // None has its own slot, and every factory here fills it with DummyAxisOrButton, so
        // querying None returns a real object rather than hitting the logged default branch.
        case JoystickButton.None:
            return this.m_Joy_None;
        // Reached only by enum values outside the listed cases, for example an int cast to
        // JoystickButton. It logs an error on every call and returns null, which the query methods
        // turn into false or 0.
        default:
            Debug.LogError("No button setup exists for button [" + a_Button + "].");
            return null;
        }
    }

    /// <summary>
    /// Builds a mapping in which each of the 24 real buttons gets its own device-specific source
    /// constructed from the matching enum value, and None gets a dummy. No joystick ID or name is
    /// involved.
    /// </summary>
    public static JoystickButtonMapping GetDefaultWiiUGamePadButtonMapping()
    {
        return new JoystickButtonMapping
        {
            m_Joy_A = new WiiUGamepadAxisOrButton(JoystickButton.A),
            m_Joy_B = new WiiUGamepadAxisOrButton(JoystickButton.B),
            m_Joy_X = new WiiUGamepadAxisOrButton(JoystickButton.X),
            m_Joy_Y = new WiiUGamepadAxisOrButton(JoystickButton.Y),
            m_Joy_Back = new WiiUGamepadAxisOrButton(JoystickButton.Back),
            m_Joy_Start = new WiiUGamepadAxisOrButton(JoystickButton.Start),
            m_Joy_LB = new WiiUGamepadAxisOrButton(JoystickButton.LB),
            m_Joy_RB = new WiiUGamepadAxisOrButton(JoystickButton.RB),
            m_Joy_LT = new WiiUGamepadAxisOrButton(JoystickButton.LT),
            m_Joy_RT = new WiiUGamepadAxisOrButton(JoystickButton.RT),
            m_Joy_LJ = new WiiUGamepadAxisOrButton(JoystickButton.LJ),
            m_Joy_RJ = new WiiUGamepadAxisOrButton(JoystickButton.RJ),
            m_Joy_L_Up = new WiiUGamepadAxisOrButton(JoystickButton.LeftStickUp),
            m_Joy_L_Down = new WiiUGamepadAxisOrButton(JoystickButton.LeftStickDown),
            m_Joy_L_Left = new WiiUGamepadAxisOrButton(JoystickButton.LeftStickLeft),
            m_Joy_L_Right = new WiiUGamepadAxisOrButton(JoystickButton.LeftStickRight),
            m_Joy_R_Up = new WiiUGamepadAxisOrButton(JoystickButton.RightStickUp),
            m_Joy_R_Down = new WiiUGamepadAxisOrButton(JoystickButton.RightStickDown),
            m_Joy_R_Left = new WiiUGamepadAxisOrButton(JoystickButton.RightStickLeft),
            m_Joy_R_Right = new WiiUGamepadAxisOrButton(JoystickButton.RightStickRight),
            m_Joy_Dpad_Up = new WiiUGamepadAxisOrButton(JoystickButton.DpadUp),
            m_Joy_Dpad_Down = new WiiUGamepadAxisOrButton(JoystickButton.DpadDown),
            m_Joy_Dpad_Left = new WiiUGamepadAxisOrButton(JoystickButton.DpadLeft),
            m_Joy_Dpad_Right = new WiiUGamepadAxisOrButton(JoystickButton.DpadRight),
            m_Joy_None = new DummyAxisOrButton()
        };
    }

    /// <summary>
    /// Same shape as the factory above, but each source is also given a_ControllerIndex, so a
    /// separate mapping is built for each index. The index is passed through unchecked.
    /// </summary>
    public static JoystickButtonMapping GetDefaultWiiUControllerButtonMapping(int a_ControllerIndex)
    {
        return new JoystickButtonMapping
        {
            m_Joy_A = new WiiUControllerAxisOrButton(a_ControllerIndex, JoystickButton.A),
            m_Joy_B = new WiiUControllerAxisOrButton(a_ControllerIndex, JoystickButton.B),
            m_Joy_X = new WiiUControllerAxisOrButton(a_ControllerIndex, JoystickButton.X),
            m_Joy_Y = new WiiUControllerAxisOrButton(a_ControllerIndex, JoystickButton.Y),
            m_Joy_Back = new WiiUControllerAxisOrButton(a_ControllerIndex, JoystickButton.Back),
            m_Joy_Start = new WiiUControllerAxisOrButton(a_ControllerIndex, JoystickButton.Start),
            m_Joy_LB = new WiiUControllerAxisOrButton(a_ControllerIndex, JoystickButton.LB),
            m_Joy_RB = new WiiUControllerAxisOrButton(a_ControllerIndex, JoystickButton.RB),
            m_Joy_LT = new WiiUControllerAxisOrButton(a_ControllerIndex, JoystickButton.LT),
            m_Joy_RT = new WiiUControllerAxisOrButton(a_ControllerIndex, JoystickButton.RT),
            m_Joy_LJ = new WiiUControllerAxisOrButton(a_ControllerIndex, JoystickButton.LJ),
            m_Joy_RJ = new WiiUControllerAxisOrButton(a_ControllerIndex, JoystickButton.RJ),
            m_Joy_L_Up = new WiiUControllerAxisOrButton(a_ControllerIndex, JoystickButton.LeftStickUp),
            m_Joy_L_Down = new WiiUControllerAxisOrButton(a_ControllerIndex, JoystickButton.LeftStickDown),
            m_Joy_L_Left = new WiiUControllerAxisOrButton(a_ControllerIndex, JoystickButton.LeftStickLeft),
            m_Joy_L_Right = new WiiUControllerAxisOrButton(a_ControllerIndex, JoystickButton.LeftStickRight),
            m_Joy_R_Up = new WiiUControllerAxisOrButton(a_ControllerIndex, JoystickButton.RightStickUp),
            m_Joy_R_Down = new WiiUControllerAxisOrButton(a_ControllerIndex, JoystickButton.RightStickDown),
            m_Joy_R_Left = new WiiUControllerAxisOrButton(a_ControllerIndex, JoystickButton.RightStickLeft),
            m_Joy_R_Right = new WiiUControllerAxisOrButton(a_ControllerIndex, JoystickButton.RightStickRight),
            m_Joy_Dpad_Up = new WiiUControllerAxisOrButton(a_ControllerIndex, JoystickButton.DpadUp),
            m_Joy_Dpad_Down = new WiiUControllerAxisOrButton(a_ControllerIndex, JoystickButton.DpadDown),
            m_Joy_Dpad_Left = new WiiUControllerAxisOrButton(a_ControllerIndex, JoystickButton.DpadLeft),
            m_Joy_Dpad_Right = new WiiUControllerAxisOrButton(a_ControllerIndex, JoystickButton.DpadRight),
            m_Joy_None = new DummyAxisOrButton()
        };
    }

    /// <summary>
    /// Fills all 25 slots with DummyAxisOrButton. GetDefaultJoystickButtonMapping returns it for
    /// the name matched by its last check, so that device yields a complete mapping with no live
    /// inputs, and Update stays free of null fields.
    /// </summary>
    public static JoystickButtonMapping GetEmptyJoystickButtonMapping()
    {
        return new JoystickButtonMapping
        {
            m_Joy_A = new DummyAxisOrButton(),
            m_Joy_B = new DummyAxisOrButton(),
            m_Joy_X = new DummyAxisOrButton(),
            m_Joy_Y = new DummyAxisOrButton(),
            m_Joy_Back = new DummyAxisOrButton(),
            m_Joy_Start = new DummyAxisOrButton(),
            m_Joy_LB = new DummyAxisOrButton(),
            m_Joy_RB = new DummyAxisOrButton(),
            m_Joy_LT = new DummyAxisOrButton(),
            m_Joy_RT = new DummyAxisOrButton(),
            m_Joy_LJ = new DummyAxisOrButton(),
            m_Joy_RJ = new DummyAxisOrButton(),
            m_Joy_L_Up = new DummyAxisOrButton(),
            m_Joy_L_Down = new DummyAxisOrButton(),
            m_Joy_L_Left = new DummyAxisOrButton(),
            m_Joy_L_Right = new DummyAxisOrButton(),
            m_Joy_R_Up = new DummyAxisOrButton(),
            m_Joy_R_Down = new DummyAxisOrButton(),
            m_Joy_R_Left = new DummyAxisOrButton(),
            m_Joy_R_Right = new DummyAxisOrButton(),
            m_Joy_Dpad_Up = new DummyAxisOrButton(),
            m_Joy_Dpad_Down = new DummyAxisOrButton(),
            m_Joy_Dpad_Left = new DummyAxisOrButton(),
            m_Joy_Dpad_Right = new DummyAxisOrButton(),
            m_Joy_None = new DummyAxisOrButton()
        };
    }

    /// <summary>
    /// Looks up the reported name for a 1-based joystick ID and hands the ID and name to the
    /// two-argument overload. For example, ID 2 with three connected names reads joystickNames[1];
    /// ID 4 with three names fails the length check, so the name stays null and the generic
    /// fallback layout is used. IDs are expected to be at least 1.
    /// </summary>
    public static JoystickButtonMapping GetDefaultJoystickButtonMapping(int a_JoystickID)
    {
        string[] joystickNames = Input.GetJoystickNames();
        string joystickName = null;
        // The guard compares the count against the 1-based ID, so an ID equal to the count still
        // indexes the last element, at a_JoystickID - 1.
        if (joystickNames.Length >= a_JoystickID)
        {
            joystickName = joystickNames[a_JoystickID - 1];
        }
        return JoystickButtonMapping.GetDefaultJoystickButtonMapping(a_JoystickID, joystickName);
    }

    /// <summary>
    /// Selects a layout by checking the name for a series of substrings with case-sensitive
    /// string.Contains. The first check that matches returns that factory's mapping, and a null or
    /// unmatched name returns GetXbox360ButtonMapping. The ID is passed to whichever factory is
    /// chosen.
    /// </summary>
    public static JoystickButtonMapping GetDefaultJoystickButtonMapping(int a_JoystickID, string a_JoystickName)
    {
        // Logs the ID and name on every call, printing NULL in place of a null name, so the log
        // shows which name was compared when a wrong layout is picked.
        Debug.Log(string.Concat(new object[]
        {
            "Getting joystick button mapping for ID [",
            a_JoystickID,
            "] which is called [",
            (a_JoystickName != null) ? a_JoystickName : "NULL",
            "]."
        }));
        // A null name skips every substring check and goes straight to the fallback, so Contains
        // is never called on null.
        if (a_JoystickName != null)
        {
            if (a_JoystickName.Contains("NVIDIA Corporation NVIDIA Controller"))
            {
                return JoystickButtonMapping.GetNVidiaShieldJoystickMapping(a_JoystickID);
            }
            if (a_JoystickName.Contains("nvidia_Corporation nvidia_joypad"))
            {
                return JoystickButtonMapping.GetNVidiaShieldFirstGenJoystickMapping(a_JoystickID);
            }
            // Order matters: where a name contains more than one of these substrings, the earliest
            // matching check decides. A name matching this check is decided here even if it would
            // also match the broader check that follows.
            if (a_JoystickName.Contains("Wireless Gamepad F710"))
            {
                return JoystickButtonMapping.GetLogitechF710XInputMapping(a_JoystickID);
            }
            // The broad substring here also occurs inside the substring of the last check, so
            // names containing that longer substring are excluded explicitly. Without the
            // exclusion they would get this general layout and never reach the empty mapping
            // further down.
            if (a_JoystickName.Contains("Logitech") && !a_JoystickName.Contains("Logitech MOMO Racing"))
            {
                return JoystickButtonMapping.GetLogitechButtonMapping(a_JoystickID);
            }
            if (a_JoystickName.Contains("DragonRise"))
            {
                return JoystickButtonMapping.GetDragonRiseGenericUSBJoystickMapping(a_JoystickID);
            }
            if (a_JoystickName.Contains("Amazon Fire Game Controller"))
            {
                return JoystickButtonMapping.GetDefaultAmazonFireButtonMapping(a_JoystickID);
            }
            if (a_JoystickName.Contains("Sony PLAYSTATION(R)3"))
            {
                return JoystickButtonMapping.GetDefaultPlaystation3ButtonMapping(a_JoystickID);
            }
            if (a_JoystickName.Contains("Sony Computer Entertainment Wireless"))
            {
                return JoystickButtonMapping.GetDefaultPlaystation4MACButtonMapping(a_JoystickID);
            }
            // Returns the all-dummy mapping, so this device produces no input through the mapping
            // at all, rather than the fallback layout.
            if (a_JoystickName.Contains("Logitech MOMO Racing"))
            {
                return JoystickButtonMapping.GetEmptyJoystickButtonMapping();
            }
        }
        // Every name that matches nothing, plus every null name, ends here.
        return JoystickButtonMapping.GetXbox360ButtonMapping(a_JoystickID);
    }

    /// <summary>
    /// Uses InputAxisOrKeyCode in two forms: (id, number) for face, shoulder, stick-click, back and
    /// start entries, and (id, number, bool) for triggers, stick directions and d-pad. Opposite
    /// directions share one number with opposite flags, e.g. left stick up (2,false) and down
    /// (2,true). Compared with the fallback layout, only the right trigger's flag (false here) and
    /// the d-pad numbers (7 and 6 instead of 8 and 7) differ.
    /// </summary>
    public static JoystickButtonMapping GetLogitechF710XInputMapping(int a_JoystickID)
    {
        return new JoystickButtonMapping
        {
            m_Joy_A = new InputAxisOrKeyCode(a_JoystickID, 0),
            m_Joy_B = new InputAxisOrKeyCode(a_JoystickID, 1),
            m_Joy_X = new InputAxisOrKeyCode(a_JoystickID, 2),
            m_Joy_Y = new InputAxisOrKeyCode(a_JoystickID, 3),
            m_Joy_Back = new InputAxisOrKeyCode(a_JoystickID, 6),
            m_Joy_Start = new InputAxisOrKeyCode(a_JoystickID, 7),
            m_Joy_LB = new InputAxisOrKeyCode(a_JoystickID, 4),
            m_Joy_RB = new InputAxisOrKeyCode(a_JoystickID, 5),
            m_Joy_LT = new InputAxisOrKeyCode(a_JoystickID, 9, true),
            m_Joy_RT = new InputAxisOrKeyCode(a_JoystickID, 10, false),
            m_Joy_LJ = new InputAxisOrKeyCode(a_JoystickID, 8),
            m_Joy_RJ = new InputAxisOrKeyCode(a_JoystickID, 9),
            m_Joy_L_Up = new InputAxisOrKeyCode(a_JoystickID, 2, false),
            m_Joy_L_Down = new InputAxisOrKeyCode(a_JoystickID, 2, true),
            m_Joy_L_Left = new InputAxisOrKeyCode(a_JoystickID, 1, false),
            m_Joy_L_Right = new InputAxisOrKeyCode(a_JoystickID, 1, true),
            m_Joy_R_Up = new InputAxisOrKeyCode(a_JoystickID, 5, false),
            m_Joy_R_Down = new InputAxisOrKeyCode(a_JoystickID, 5, true),
            m_Joy_R_Left = new InputAxisOrKeyCode(a_JoystickID, 4, false),
            m_Joy_R_Right = new InputAxisOrKeyCode(a_JoystickID, 4, true),
            m_Joy_Dpad_Up = new InputAxisOrKeyCode(a_JoystickID, 7, true),
            m_Joy_Dpad_Down = new InputAxisOrKeyCode(a_JoystickID, 7, false),
            m_Joy_Dpad_Left = new InputAxisOrKeyCode(a_JoystickID, 6, false),
            m_Joy_Dpad_Right = new InputAxisOrKeyCode(a_JoystickID, 6, true),
            m_Joy_None = new DummyAxisOrButton()
        };
    }

    /// <summary>
    /// Layout with the face numbers reordered (A=1, B=2, X=0, Y=3), back and start at 8 and 9,
    /// triggers as plain two-argument entries 6 and 7, stick clicks at 10 and 11, and right stick
    /// and d-pad on numbers 4/3 and 6/5. m_Joy_None is listed mid-initializer, which has no effect
    /// because object-initializer order does not matter for distinct fields.
    /// </summary>
    public static JoystickButtonMapping GetLogitechButtonMapping(int a_JoystickID)
    {
        return new JoystickButtonMapping
        {
            m_Joy_A = new InputAxisOrKeyCode(a_JoystickID, 1),
            m_Joy_B = new InputAxisOrKeyCode(a_JoystickID, 2),
            m_Joy_X = new InputAxisOrKeyCode(a_JoystickID, 0),
            m_Joy_Y = new InputAxisOrKeyCode(a_JoystickID, 3),
            m_Joy_Back = new InputAxisOrKeyCode(a_JoystickID, 8),
            m_Joy_Start = new InputAxisOrKeyCode(a_JoystickID, 9),
            m_Joy_LB = new InputAxisOrKeyCode(a_JoystickID, 4),
            m_Joy_RB = new InputAxisOrKeyCode(a_JoystickID, 5),
            m_Joy_LT = new InputAxisOrKeyCode(a_JoystickID, 6),
            m_Joy_RT = new InputAxisOrKeyCode(a_JoystickID, 7),
            m_Joy_LJ = new InputAxisOrKeyCode(a_JoystickID, 10),
            m_Joy_RJ = new InputAxisOrKeyCode(a_JoystickID, 11),
            m_Joy_L_Up = new InputAxisOrKeyCode(a_JoystickID, 2, false),
            m_Joy_L_Down = new InputAxisOrKeyCode(a_JoystickID, 2, true),
            m_Joy_L_Left = new InputAxisOrKeyCode(a_JoystickID, 1, false),
            m_Joy_L_Right = new InputAxisOrKeyCode(a_JoystickID, 1, true),
            m_Joy_R_Up = new InputAxisOrKeyCode(a_JoystickID, 4, false),
            m_Joy_R_Down = new InputAxisOrKeyCode(a_JoystickID, 4, true),
            m_Joy_R_Left = new InputAxisOrKeyCode(a_JoystickID, 3, false),
            m_Joy_R_Right = new InputAxisOrKeyCode(a_JoystickID, 3, true),
            m_Joy_None = new DummyAxisOrButton(),
            m_Joy_Dpad_Up = new InputAxisOrKeyCode(a_JoystickID, 6, true),
            m_Joy_Dpad_Down = new InputAxisOrKeyCode(a_JoystickID, 6, false),
            m_Joy_Dpad_Left = new InputAxisOrKeyCode(a_JoystickID, 5, false),
            m_Joy_Dpad_Right = new InputAxisOrKeyCode(a_JoystickID, 5, true)
        };
    }

    /// <summary>
    /// Reached from GetDefaultJoystickButtonMapping for its fifth substring. Face entries are A=2,
    /// B=1, X=3, Y=0, triggers are two-argument entries 6 and 7, and the d-pad runs on 7 and 6 with
    /// up given false and down given true, the reverse of the fallback layout's d-pad flags.
    /// </summary>
    public static JoystickButtonMapping GetDragonRiseGenericUSBJoystickMapping(int a_JoystickID)
    {
        return new JoystickButtonMapping
        {
            m_Joy_A = new InputAxisOrKeyCode(a_JoystickID, 2),
            m_Joy_B = new InputAxisOrKeyCode(a_JoystickID, 1),
            m_Joy_X = new InputAxisOrKeyCode(a_JoystickID, 3),
            m_Joy_Y = new InputAxisOrKeyCode(a_JoystickID, 0),
            m_Joy_Back = new InputAxisOrKeyCode(a_JoystickID, 8),
            m_Joy_Start = new InputAxisOrKeyCode(a_JoystickID, 9),
            m_Joy_LB = new InputAxisOrKeyCode(a_JoystickID, 4),
            m_Joy_RB = new InputAxisOrKeyCode(a_JoystickID, 5),
            m_Joy_LT = new InputAxisOrKeyCode(a_JoystickID, 6),
            m_Joy_RT = new InputAxisOrKeyCode(a_JoystickID, 7),
            m_Joy_LJ = new InputAxisOrKeyCode(a_JoystickID, 10),
            m_Joy_RJ = new InputAxisOrKeyCode(a_JoystickID, 11),
            m_Joy_L_Up = new InputAxisOrKeyCode(a_JoystickID, 2, false),
            m_Joy_L_Down = new InputAxisOrKeyCode(a_JoystickID, 2, true),
            m_Joy_L_Left = new InputAxisOrKeyCode(a_JoystickID, 1, false),
            m_Joy_L_Right = new InputAxisOrKeyCode(a_JoystickID, 1, true),
            m_Joy_R_Up = new InputAxisOrKeyCode(a_JoystickID, 5, false),
            m_Joy_R_Down = new InputAxisOrKeyCode(a_JoystickID, 5, true),
            m_Joy_R_Left = new InputAxisOrKeyCode(a_JoystickID, 4, false),
            m_Joy_R_Right = new InputAxisOrKeyCode(a_JoystickID, 4, true),
            m_Joy_Dpad_Up = new InputAxisOrKeyCode(a_JoystickID, 7, false),
            m_Joy_Dpad_Down = new InputAxisOrKeyCode(a_JoystickID, 7, true),
            m_Joy_Dpad_Left = new InputAxisOrKeyCode(a_JoystickID, 6, false),
            m_Joy_Dpad_Right = new InputAxisOrKeyCode(a_JoystickID, 6, true),
            m_Joy_None = new DummyAxisOrButton()
        };
    }

    /// <summary>
    /// Reached from the first substring check. Back is 11 and Start is 10, both triggers use the
    /// three-argument form with true (7 and 8), and the sticks and d-pad use 2/1, 4/3 and 6/5. A
    /// number reused across the two forms, such as 8 for the right trigger and the left stick
    /// click, goes through different constructor overloads.
    /// </summary>
    public static JoystickButtonMapping GetNVidiaShieldJoystickMapping(int a_JoystickID)
    {
        return new JoystickButtonMapping
        {
            m_Joy_A = new InputAxisOrKeyCode(a_JoystickID, 0),
            m_Joy_B = new InputAxisOrKeyCode(a_JoystickID, 1),
            m_Joy_X = new InputAxisOrKeyCode(a_JoystickID, 2),
            m_Joy_Y = new InputAxisOrKeyCode(a_JoystickID, 3),
            m_Joy_Back = new InputAxisOrKeyCode(a_JoystickID, 11),
            m_Joy_Start = new InputAxisOrKeyCode(a_JoystickID, 10),
            m_Joy_LB = new InputAxisOrKeyCode(a_JoystickID, 4),
            m_Joy_RB = new InputAxisOrKeyCode(a_JoystickID, 5),
            m_Joy_LT = new InputAxisOrKeyCode(a_JoystickID, 7, true),
            m_Joy_RT = new InputAxisOrKeyCode(a_JoystickID, 8, true),
            m_Joy_LJ = new InputAxisOrKeyCode(a_JoystickID, 8),
            m_Joy_RJ = new InputAxisOrKeyCode(a_JoystickID, 9),
            m_Joy_L_Up = new InputAxisOrKeyCode(a_JoystickID, 2, false),
            m_Joy_L_Down = new InputAxisOrKeyCode(a_JoystickID, 2, true),
            m_Joy_L_Left = new InputAxisOrKeyCode(a_JoystickID, 1, false),
            m_Joy_L_Right = new InputAxisOrKeyCode(a_JoystickID, 1, true),
            m_Joy_R_Up = new InputAxisOrKeyCode(a_JoystickID, 4, false),
            m_Joy_R_Down = new InputAxisOrKeyCode(a_JoystickID, 4, true),
            m_Joy_R_Left = new InputAxisOrKeyCode(a_JoystickID, 3, false),
            m_Joy_R_Right = new InputAxisOrKeyCode(a_JoystickID, 3, true),
            m_Joy_Dpad_Up = new InputAxisOrKeyCode(a_JoystickID, 6, false),
            m_Joy_Dpad_Down = new InputAxisOrKeyCode(a_JoystickID, 6, true),
            m_Joy_Dpad_Left = new InputAxisOrKeyCode(a_JoystickID, 5, false),
            m_Joy_Dpad_Right = new InputAxisOrKeyCode(a_JoystickID, 5, true),
            m_Joy_None = new DummyAxisOrButton()
        };
    }

    /// <summary>
    /// Identical to the factory above except that Back uses 8 instead of 11. It is reached from the
    /// second substring check.
    /// </summary>
    public static JoystickButtonMapping GetNVidiaShieldFirstGenJoystickMapping(int a_JoystickID)
    {
        return new JoystickButtonMapping
        {
            m_Joy_A = new InputAxisOrKeyCode(a_JoystickID, 0),
            m_Joy_B = new InputAxisOrKeyCode(a_JoystickID, 1),
            m_Joy_X = new InputAxisOrKeyCode(a_JoystickID, 2),
            m_Joy_Y = new InputAxisOrKeyCode(a_JoystickID, 3),
            m_Joy_Back = new InputAxisOrKeyCode(a_JoystickID, 8),
            m_Joy_Start = new InputAxisOrKeyCode(a_JoystickID, 10),
            m_Joy_LB = new InputAxisOrKeyCode(a_JoystickID, 4),
            m_Joy_RB = new InputAxisOrKeyCode(a_JoystickID, 5),
            m_Joy_LT = new InputAxisOrKeyCode(a_JoystickID, 7, true),
            m_Joy_RT = new InputAxisOrKeyCode(a_JoystickID, 8, true),
            m_Joy_LJ = new InputAxisOrKeyCode(a_JoystickID, 8),
            m_Joy_RJ = new InputAxisOrKeyCode(a_JoystickID, 9),
            m_Joy_L_Up = new InputAxisOrKeyCode(a_JoystickID, 2, false),
            m_Joy_L_Down = new InputAxisOrKeyCode(a_JoystickID, 2, true),
            m_Joy_L_Left = new InputAxisOrKeyCode(a_JoystickID, 1, false),
            m_Joy_L_Right = new InputAxisOrKeyCode(a_JoystickID, 1, true),
            m_Joy_R_Up = new InputAxisOrKeyCode(a_JoystickID, 4, false),
            m_Joy_R_Down = new InputAxisOrKeyCode(a_JoystickID, 4, true),
            m_Joy_R_Left = new InputAxisOrKeyCode(a_JoystickID, 3, false),
            m_Joy_R_Right = new InputAxisOrKeyCode(a_JoystickID, 3, true),
            m_Joy_Dpad_Up = new InputAxisOrKeyCode(a_JoystickID, 6, false),
            m_Joy_Dpad_Down = new InputAxisOrKeyCode(a_JoystickID, 6, true),
            m_Joy_Dpad_Left = new InputAxisOrKeyCode(a_JoystickID, 5, false),
            m_Joy_Dpad_Right = new InputAxisOrKeyCode(a_JoystickID, 5, true),
            m_Joy_None = new DummyAxisOrButton()
        };
    }

    /// <summary>
    /// Back and Start use the KeyCode constructor (Escape and Menu) instead of a joystick number,
    /// so they do not depend on a_JoystickID and respond to those keys from any source Unity
    /// reports them for. Triggers are three-argument entries 13 and 12, with left on the higher
    /// number.
    /// </summary>
    public static JoystickButtonMapping GetDefaultAmazonFireButtonMapping(int a_JoystickID)
    {
        return new JoystickButtonMapping
        {
            m_Joy_A = new InputAxisOrKeyCode(a_JoystickID, 0),
            m_Joy_B = new InputAxisOrKeyCode(a_JoystickID, 1),
            m_Joy_X = new InputAxisOrKeyCode(a_JoystickID, 2),
            m_Joy_Y = new InputAxisOrKeyCode(a_JoystickID, 3),
            m_Joy_Back = new InputAxisOrKeyCode(KeyCode.Escape),
            m_Joy_Start = new InputAxisOrKeyCode(KeyCode.Menu),
            m_Joy_LB = new InputAxisOrKeyCode(a_JoystickID, 4),
            m_Joy_RB = new InputAxisOrKeyCode(a_JoystickID, 5),
            m_Joy_LT = new InputAxisOrKeyCode(a_JoystickID, 13, true),
            m_Joy_RT = new InputAxisOrKeyCode(a_JoystickID, 12, true),
            m_Joy_LJ = new InputAxisOrKeyCode(a_JoystickID, 8),
            m_Joy_RJ = new InputAxisOrKeyCode(a_JoystickID, 9),
            m_Joy_L_Up = new InputAxisOrKeyCode(a_JoystickID, 2, false),
            m_Joy_L_Down = new InputAxisOrKeyCode(a_JoystickID, 2, true),
            m_Joy_L_Left = new InputAxisOrKeyCode(a_JoystickID, 1, false),
            m_Joy_L_Right = new InputAxisOrKeyCode(a_JoystickID, 1, true),
            m_Joy_R_Up = new InputAxisOrKeyCode(a_JoystickID, 4, false),
            m_Joy_R_Down = new InputAxisOrKeyCode(a_JoystickID, 4, true),
            m_Joy_R_Left = new InputAxisOrKeyCode(a_JoystickID, 3, false),
            m_Joy_R_Right = new InputAxisOrKeyCode(a_JoystickID, 3, true),
            m_Joy_Dpad_Up = new InputAxisOrKeyCode(a_JoystickID, 6, false),
            m_Joy_Dpad_Down = new InputAxisOrKeyCode(a_JoystickID, 6, true),
            m_Joy_Dpad_Left = new InputAxisOrKeyCode(a_JoystickID, 5, false),
            m_Joy_Dpad_Right = new InputAxisOrKeyCode(a_JoystickID, 5, true),
            m_Joy_None = new DummyAxisOrButton()
        };
    }

    /// <summary>
    /// The face buttons sit on 12 to 15 and back/start on 0 and 3. The d-pad uses the two-argument
    /// form (up 4, right 5, down 6, left 7) rather than the flagged pairs the sticks use, so each
    /// d-pad direction has its own entry instead of sharing a number.
    /// </summary>
    public static JoystickButtonMapping GetDefaultPlaystation3ButtonMapping(int a_JoystickID)
    {
        return new JoystickButtonMapping
        {
            m_Joy_A = new InputAxisOrKeyCode(a_JoystickID, 14),
            m_Joy_B = new InputAxisOrKeyCode(a_JoystickID, 13),
            m_Joy_X = new InputAxisOrKeyCode(a_JoystickID, 15),
            m_Joy_Y = new InputAxisOrKeyCode(a_JoystickID, 12),
            m_Joy_Back = new InputAxisOrKeyCode(a_JoystickID, 0),
            m_Joy_Start = new InputAxisOrKeyCode(a_JoystickID, 3),
            m_Joy_LB = new InputAxisOrKeyCode(a_JoystickID, 10),
            m_Joy_RB = new InputAxisOrKeyCode(a_JoystickID, 11),
            m_Joy_LT = new InputAxisOrKeyCode(a_JoystickID, 8),
            m_Joy_RT = new InputAxisOrKeyCode(a_JoystickID, 9),
            m_Joy_LJ = new InputAxisOrKeyCode(a_JoystickID, 1),
            m_Joy_RJ = new InputAxisOrKeyCode(a_JoystickID, 2),
            m_Joy_L_Up = new InputAxisOrKeyCode(a_JoystickID, 2, false),
            m_Joy_L_Down = new InputAxisOrKeyCode(a_JoystickID, 2, true),
            m_Joy_L_Left = new InputAxisOrKeyCode(a_JoystickID, 1, false),
            m_Joy_L_Right = new InputAxisOrKeyCode(a_JoystickID, 1, true),
            m_Joy_R_Up = new InputAxisOrKeyCode(a_JoystickID, 4, false),
            m_Joy_R_Down = new InputAxisOrKeyCode(a_JoystickID, 4, true),
            m_Joy_R_Left = new InputAxisOrKeyCode(a_JoystickID, 3, false),
            m_Joy_R_Right = new InputAxisOrKeyCode(a_JoystickID, 3, true),
            m_Joy_Dpad_Up = new InputAxisOrKeyCode(a_JoystickID, 4),
            m_Joy_Dpad_Down = new InputAxisOrKeyCode(a_JoystickID, 6),
            m_Joy_Dpad_Left = new InputAxisOrKeyCode(a_JoystickID, 7),
            m_Joy_Dpad_Right = new InputAxisOrKeyCode(a_JoystickID, 5),
            m_Joy_None = new DummyAxisOrButton()
        };
    }

    /// <summary>
    /// GetDefaultJoystickButtonMapping does not select this factory. Its two-argument entries start
    /// at 1 (Start=1, Back=2, A..Y=3..6, d-pad 7..10, shoulders 11/12, stick clicks 13/14), the
    /// triggers are flagged entries 1 and 2, and the sticks move up to 4/3 and 6/5.
    /// </summary>
    public static JoystickButtonMapping GetDefaultXboxOneForOSXButtonMapping(int a_JoystickID)
    {
        return new JoystickButtonMapping
        {
            m_Joy_A = new InputAxisOrKeyCode(a_JoystickID, 3),
            m_Joy_B = new InputAxisOrKeyCode(a_JoystickID, 4),
            m_Joy_X = new InputAxisOrKeyCode(a_JoystickID, 5),
            m_Joy_Y = new InputAxisOrKeyCode(a_JoystickID, 6),
            m_Joy_Back = new InputAxisOrKeyCode(a_JoystickID, 2),
            m_Joy_Start = new InputAxisOrKeyCode(a_JoystickID, 1),
            m_Joy_LB = new InputAxisOrKeyCode(a_JoystickID, 11),
            m_Joy_RB = new InputAxisOrKeyCode(a_JoystickID, 12),
            m_Joy_LT = new InputAxisOrKeyCode(a_JoystickID, 1, true),
            m_Joy_RT = new InputAxisOrKeyCode(a_JoystickID, 2, true),
            m_Joy_LJ = new InputAxisOrKeyCode(a_JoystickID, 13),
            m_Joy_RJ = new InputAxisOrKeyCode(a_JoystickID, 14),
            m_Joy_L_Up = new InputAxisOrKeyCode(a_JoystickID, 4, false),
            m_Joy_L_Down = new InputAxisOrKeyCode(a_JoystickID, 4, true),
            m_Joy_L_Left = new InputAxisOrKeyCode(a_JoystickID, 3, false),
            m_Joy_L_Right = new InputAxisOrKeyCode(a_JoystickID, 3, true),
            m_Joy_R_Up = new InputAxisOrKeyCode(a_JoystickID, 6, false),
            m_Joy_R_Down = new InputAxisOrKeyCode(a_JoystickID, 6, true),
            m_Joy_R_Left = new InputAxisOrKeyCode(a_JoystickID, 5, false),
            m_Joy_R_Right = new InputAxisOrKeyCode(a_JoystickID, 5, true),
            m_Joy_Dpad_Up = new InputAxisOrKeyCode(a_JoystickID, 7),
            m_Joy_Dpad_Down = new InputAxisOrKeyCode(a_JoystickID, 8),
            m_Joy_Dpad_Left = new InputAxisOrKeyCode(a_JoystickID, 9),
            m_Joy_Dpad_Right = new InputAxisOrKeyCode(a_JoystickID, 10),
            m_Joy_None = new DummyAxisOrButton()
        };
    }

    /// <summary>
    /// The fallback layout returned for null and unmatched names. Sticks use 2/1 and 5/4, and the
    /// triggers are flagged entries 9 and 10, both true. The d-pad uses 8 with up=true and 7 with
    /// right=true, so its up/down flag order is the opposite of the left stick's.
    /// </summary>
    public static JoystickButtonMapping GetXbox360ButtonMapping(int a_JoystickID)
    {
        return new JoystickButtonMapping
        {
            m_Joy_A = new InputAxisOrKeyCode(a_JoystickID, 0),
            m_Joy_B = new InputAxisOrKeyCode(a_JoystickID, 1),
            m_Joy_X = new InputAxisOrKeyCode(a_JoystickID, 2),
            m_Joy_Y = new InputAxisOrKeyCode(a_JoystickID, 3),
            m_Joy_Back = new InputAxisOrKeyCode(a_JoystickID, 6),
            m_Joy_Start = new InputAxisOrKeyCode(a_JoystickID, 7),
            m_Joy_LB = new InputAxisOrKeyCode(a_JoystickID, 4),
            m_Joy_RB = new InputAxisOrKeyCode(a_JoystickID, 5),
            m_Joy_LT = new InputAxisOrKeyCode(a_JoystickID, 9, true),
            m_Joy_RT = new InputAxisOrKeyCode(a_JoystickID, 10, true),
            m_Joy_LJ = new InputAxisOrKeyCode(a_JoystickID, 8),
            m_Joy_RJ = new InputAxisOrKeyCode(a_JoystickID, 9),
            m_Joy_L_Up = new InputAxisOrKeyCode(a_JoystickID, 2, false),
            m_Joy_L_Down = new InputAxisOrKeyCode(a_JoystickID, 2, true),
            m_Joy_L_Left = new InputAxisOrKeyCode(a_JoystickID, 1, false),
            m_Joy_L_Right = new InputAxisOrKeyCode(a_JoystickID, 1, true),
            m_Joy_R_Up = new InputAxisOrKeyCode(a_JoystickID, 5, false),
            m_Joy_R_Down = new InputAxisOrKeyCode(a_JoystickID, 5, true),
            m_Joy_R_Left = new InputAxisOrKeyCode(a_JoystickID, 4, false),
            m_Joy_R_Right = new InputAxisOrKeyCode(a_JoystickID, 4, true),
            m_Joy_Dpad_Up = new InputAxisOrKeyCode(a_JoystickID, 8, true),
            m_Joy_Dpad_Down = new InputAxisOrKeyCode(a_JoystickID, 8, false),
            m_Joy_Dpad_Left = new InputAxisOrKeyCode(a_JoystickID, 7, false),
            m_Joy_Dpad_Right = new InputAxisOrKeyCode(a_JoystickID, 7, true),
            m_Joy_None = new DummyAxisOrButton()
        };
    }

    /// <summary>
    /// Reached from the eighth substring check. Face entries are A=1, B=2, X=0, Y=3, triggers are
    /// flagged entries 5 and 6, and the d-pad uses 8 and 7 with up and left on false, matching the
    /// stick convention.
    /// </summary>
    public static JoystickButtonMapping GetDefaultPlaystation4MACButtonMapping(int a_JoystickID)
    {
        return new JoystickButtonMapping
        {
            m_Joy_A = new InputAxisOrKeyCode(a_JoystickID, 1),
            m_Joy_B = new InputAxisOrKeyCode(a_JoystickID, 2),
            m_Joy_X = new InputAxisOrKeyCode(a_JoystickID, 0),
            m_Joy_Y = new InputAxisOrKeyCode(a_JoystickID, 3),
            m_Joy_Back = new InputAxisOrKeyCode(a_JoystickID, 8),
            m_Joy_Start = new InputAxisOrKeyCode(a_JoystickID, 9),
            m_Joy_LB = new InputAxisOrKeyCode(a_JoystickID, 4),
            m_Joy_RB = new InputAxisOrKeyCode(a_JoystickID, 5),
            m_Joy_LT = new InputAxisOrKeyCode(a_JoystickID, 5, true),
            m_Joy_RT = new InputAxisOrKeyCode(a_JoystickID, 6, true),
            m_Joy_LJ = new InputAxisOrKeyCode(a_JoystickID, 10),
            m_Joy_RJ = new InputAxisOrKeyCode(a_JoystickID, 11),
            m_Joy_L_Up = new InputAxisOrKeyCode(a_JoystickID, 2, false),
            m_Joy_L_Down = new InputAxisOrKeyCode(a_JoystickID, 2, true),
            m_Joy_L_Left = new InputAxisOrKeyCode(a_JoystickID, 1, false),
            m_Joy_L_Right = new InputAxisOrKeyCode(a_JoystickID, 1, true),
            m_Joy_R_Up = new InputAxisOrKeyCode(a_JoystickID, 4, false),
            m_Joy_R_Down = new InputAxisOrKeyCode(a_JoystickID, 4, true),
            m_Joy_R_Left = new InputAxisOrKeyCode(a_JoystickID, 3, false),
            m_Joy_R_Right = new InputAxisOrKeyCode(a_JoystickID, 3, true),
            m_Joy_Dpad_Up = new InputAxisOrKeyCode(a_JoystickID, 8, false),
            m_Joy_Dpad_Down = new InputAxisOrKeyCode(a_JoystickID, 8, true),
            m_Joy_Dpad_Left = new InputAxisOrKeyCode(a_JoystickID, 7, false),
            m_Joy_Dpad_Right = new InputAxisOrKeyCode(a_JoystickID, 7, true),
            m_Joy_None = new DummyAxisOrButton()
        };
    }

    /// <summary>
    /// GetDefaultJoystickButtonMapping does not select this factory. Except for the triggers and
    /// d-pad it matches the fallback layout's numbers; here the right trigger is (3,false) while
    /// the left is (8,true), so the two triggers use different flags.
    /// </summary>
    public static JoystickButtonMapping GetDefaultPlaystation4ButtonMapping(int a_JoystickID)
    {
        return new JoystickButtonMapping
        {
            m_Joy_A = new InputAxisOrKeyCode(a_JoystickID, 0),
            m_Joy_B = new InputAxisOrKeyCode(a_JoystickID, 1),
            m_Joy_X = new InputAxisOrKeyCode(a_JoystickID, 2),
            m_Joy_Y = new InputAxisOrKeyCode(a_JoystickID, 3),
            m_Joy_Back = new InputAxisOrKeyCode(a_JoystickID, 6),
            m_Joy_Start = new InputAxisOrKeyCode(a_JoystickID, 7),
            m_Joy_LB = new InputAxisOrKeyCode(a_JoystickID, 4),
            m_Joy_RB = new InputAxisOrKeyCode(a_JoystickID, 5),
            m_Joy_LT = new InputAxisOrKeyCode(a_JoystickID, 8, true),
            m_Joy_RT = new InputAxisOrKeyCode(a_JoystickID, 3, false),
            m_Joy_LJ = new InputAxisOrKeyCode(a_JoystickID, 8),
            m_Joy_RJ = new InputAxisOrKeyCode(a_JoystickID, 9),
            m_Joy_L_Up = new InputAxisOrKeyCode(a_JoystickID, 2, false),
            m_Joy_L_Down = new InputAxisOrKeyCode(a_JoystickID, 2, true),
            m_Joy_L_Left = new InputAxisOrKeyCode(a_JoystickID, 1, false),
            m_Joy_L_Right = new InputAxisOrKeyCode(a_JoystickID, 1, true),
            m_Joy_R_Up = new InputAxisOrKeyCode(a_JoystickID, 5, false),
            m_Joy_R_Down = new InputAxisOrKeyCode(a_JoystickID, 5, true),
            m_Joy_R_Left = new InputAxisOrKeyCode(a_JoystickID, 4, false),
            m_Joy_R_Right = new InputAxisOrKeyCode(a_JoystickID, 4, true),
            m_Joy_Dpad_Up = new InputAxisOrKeyCode(a_JoystickID, 7, true),
            m_Joy_Dpad_Down = new InputAxisOrKeyCode(a_JoystickID, 7, false),
            m_Joy_Dpad_Left = new InputAxisOrKeyCode(a_JoystickID, 6, false),
            m_Joy_Dpad_Right = new InputAxisOrKeyCode(a_JoystickID, 6, true),
            m_Joy_None = new DummyAxisOrButton()
        };
    }

    /// <summary>
    /// Only A, B, X, Y, Start and the two triggers get live two-argument entries (7 slots). The
    /// other 18 slots, None included, are dummies, so stick, d-pad, shoulder, back and stick-click
    /// queries always fall through to DummyAxisOrButton.
    /// </summary>
    public static JoystickButtonMapping GetDefaultPS4MoveButtonMapping(int a_JoystickID, bool a_IsLeftController)
    {
        return new JoystickButtonMapping
        {
            m_Joy_A = new InputAxisOrKeyCode(a_JoystickID, 0),
            m_Joy_B = new InputAxisOrKeyCode(a_JoystickID, 1),
            m_Joy_X = new InputAxisOrKeyCode(a_JoystickID, 2),
            m_Joy_Y = new InputAxisOrKeyCode(a_JoystickID, 3),
            m_Joy_Back = new DummyAxisOrButton(),
            m_Joy_Start = new InputAxisOrKeyCode(a_JoystickID, 7),
            m_Joy_LB = new DummyAxisOrButton(),
            m_Joy_RB = new DummyAxisOrButton(),
            m_Joy_LT = new InputAxisOrKeyCode(a_JoystickID, 5),
            m_Joy_RT = new InputAxisOrKeyCode(a_JoystickID, 4),
            m_Joy_LJ = new DummyAxisOrButton(),
            m_Joy_RJ = new DummyAxisOrButton(),
            m_Joy_L_Up = new DummyAxisOrButton(),
            m_Joy_L_Down = new DummyAxisOrButton(),
            m_Joy_L_Left = new DummyAxisOrButton(),
            m_Joy_L_Right = new DummyAxisOrButton(),
            m_Joy_R_Up = new DummyAxisOrButton(),
            m_Joy_R_Down = new DummyAxisOrButton(),
            m_Joy_R_Left = new DummyAxisOrButton(),
            m_Joy_R_Right = new DummyAxisOrButton(),
            m_Joy_Dpad_Up = new DummyAxisOrButton(),
            m_Joy_Dpad_Down = new DummyAxisOrButton(),
            m_Joy_Dpad_Left = new DummyAxisOrButton(),
            m_Joy_Dpad_Right = new DummyAxisOrButton(),
            m_Joy_None = new DummyAxisOrButton()
        };
    }

    /// <summary>
    /// The triggers and stick clicks are dummies, the sticks follow the fallback numbers (2/1 and
    /// 5/4), and the d-pad uses separate two-argument entries 8 (up), 9 (right), 10 (down) and 11
    /// (left).
    /// </summary>
    public static JoystickButtonMapping GetDefaultPlaystationVitaButtonMapping(int a_JoystickID)
    {
        return new JoystickButtonMapping
        {
            m_Joy_A = new InputAxisOrKeyCode(a_JoystickID, 0),
            m_Joy_B = new InputAxisOrKeyCode(a_JoystickID, 1),
            m_Joy_X = new InputAxisOrKeyCode(a_JoystickID, 2),
            m_Joy_Y = new InputAxisOrKeyCode(a_JoystickID, 3),
            m_Joy_Back = new InputAxisOrKeyCode(a_JoystickID, 6),
            m_Joy_Start = new InputAxisOrKeyCode(a_JoystickID, 7),
            m_Joy_LB = new InputAxisOrKeyCode(a_JoystickID, 4),
            m_Joy_RB = new InputAxisOrKeyCode(a_JoystickID, 5),
            m_Joy_LT = new DummyAxisOrButton(),
            m_Joy_RT = new DummyAxisOrButton(),
            m_Joy_LJ = new DummyAxisOrButton(),
            m_Joy_RJ = new DummyAxisOrButton(),
            m_Joy_L_Up = new InputAxisOrKeyCode(a_JoystickID, 2, false),
            m_Joy_L_Down = new InputAxisOrKeyCode(a_JoystickID, 2, true),
            m_Joy_L_Left = new InputAxisOrKeyCode(a_JoystickID, 1, false),
            m_Joy_L_Right = new InputAxisOrKeyCode(a_JoystickID, 1, true),
            m_Joy_R_Up = new InputAxisOrKeyCode(a_JoystickID, 5, false),
            m_Joy_R_Down = new InputAxisOrKeyCode(a_JoystickID, 5, true),
            m_Joy_R_Left = new InputAxisOrKeyCode(a_JoystickID, 4, false),
            m_Joy_R_Right = new InputAxisOrKeyCode(a_JoystickID, 4, true),
            m_Joy_Dpad_Up = new InputAxisOrKeyCode(a_JoystickID, 8),
            m_Joy_Dpad_Down = new InputAxisOrKeyCode(a_JoystickID, 10),
            m_Joy_Dpad_Left = new InputAxisOrKeyCode(a_JoystickID, 11),
            m_Joy_Dpad_Right = new InputAxisOrKeyCode(a_JoystickID, 9),
            m_Joy_None = new DummyAxisOrButton()
        };
    }

    /// <summary>
    /// Lists the 24 real buttons, leaving None out, so code iterating it never queries the dummy
    /// slot. The order follows the factories' initializer order, not the field or switch order.
    /// </summary>
    public static JoystickButton[] AllJoystickButtons
    {
        get
        {
            // Built on first access and kept in the static field, so each later call skips the
            // allocation.
            if (JoystickButtonMapping.m_AllJoystickButtons == null)
            {
                JoystickButtonMapping.m_AllJoystickButtons = new JoystickButton[]
                {
                    JoystickButton.A,
                    JoystickButton.B,
                    JoystickButton.X,
                    JoystickButton.Y,
                    JoystickButton.Back,
                    JoystickButton.Start,
                    JoystickButton.LB,
                    JoystickButton.RB,
                    JoystickButton.LT,
                    JoystickButton.RT,
                    JoystickButton.LJ,
                    JoystickButton.RJ,
                    JoystickButton.LeftStickUp,
                    JoystickButton.LeftStickDown,
                    JoystickButton.LeftStickLeft,
                    JoystickButton.LeftStickRight,
                    JoystickButton.RightStickUp,
                    JoystickButton.RightStickDown,
                    JoystickButton.RightStickLeft,
                    JoystickButton.RightStickRight,
                    JoystickButton.DpadUp,
                    JoystickButton.DpadDown,
                    JoystickButton.DpadLeft,
                    JoystickButton.DpadRight
                };
            }
            // Returns the cached array itself rather than a copy, so an element a caller
            // overwrites is seen by every later caller.
            return JoystickButtonMapping.m_AllJoystickButtons;
        }
    }

    /// <summary>
    /// Each m_Joy_ field is the source for one JoystickButton value, paired with it by the switch
    /// in GetJoystickAxisOrButton; the field names do not drive the lookup.
    /// </summary>
    private AxisOrButton m_Joy_A;

    private AxisOrButton m_Joy_B;

    private AxisOrButton m_Joy_X;

    private AxisOrButton m_Joy_Y;

    private AxisOrButton m_Joy_LB;

    private AxisOrButton m_Joy_RB;

    private AxisOrButton m_Joy_LT;

    private AxisOrButton m_Joy_RT;

    private AxisOrButton m_Joy_LJ;

    private AxisOrButton m_Joy_RJ;

    private AxisOrButton m_Joy_Back;

    private AxisOrButton m_Joy_Start;

    private AxisOrButton m_Joy_L_Left;

    private AxisOrButton m_Joy_L_Right;

    private AxisOrButton m_Joy_L_Up;

    private AxisOrButton m_Joy_L_Down;

    private AxisOrButton m_Joy_R_Left;

    private AxisOrButton m_Joy_R_Right;

    private AxisOrButton m_Joy_R_Up;

    private AxisOrButton m_Joy_R_Down;

    private AxisOrButton m_Joy_Dpad_Left;

    private AxisOrButton m_Joy_Dpad_Right;

    private AxisOrButton m_Joy_Dpad_Up;

    private AxisOrButton m_Joy_Dpad_Down;

    /// <summary>
    /// The slot that JoystickButton.None resolves to. Each factory sets it to a dummy, and Update
    /// calls DoUpdate on it like any other slot.
    /// </summary>
    private AxisOrButton m_Joy_None;

    /// <summary>
    /// Static, so it is shared by all mappings; it stays null until AllJoystickButtons first fills
    /// it.
    /// </summary>
    private static JoystickButton[] m_AllJoystickButtons = null;
}
