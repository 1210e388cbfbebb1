/*
 * Wraps one input source, either a real key or an analogue axis, behind a single button interface
 * that answers held, pressed-this-frame and released-this-frame queries and times how long a press
 * has lasted. DoUpdate must run once per frame. For axes it compares the new value and the
 * previous value against m_DownValue to set the down, just-down and just-up flags. Real keys
 * answer straight from the engine. InputAxisOrKeyCode picks its mode from whether a KeyCode was
 * given, and DummyAxisOrButton never reports a press.
 */
using UnityEngine;

public abstract class AxisOrButton : IKeyCodeInput
{
    /// <summary>
    /// An axis value must be strictly above this to count as pressed: 0.2 does not count and 0.21
    /// does.
    /// </summary>
    public float m_DownValue = 0.2f;

    /// <summary>
    /// Realtime at which the current press began; GetHeldDownDuration measures from it.
    /// </summary>
    protected float m_HeldDownAtTime;
    /// <summary>
    /// Realtime of the last repeat tick. It is reset when a press begins and by
    /// UpdateLastButtonTickTime, so callers can time repeated actions while the input is held.
    /// </summary>
    protected float m_LastButtonTickTime;
    protected bool m_JustDown;
    protected bool m_JustUp;
    protected bool m_IsDown;
    protected float m_CurrentAxisValue;
    /// <summary>
    /// Axis value from the previous DoUpdate, used to see whether the threshold was crossed between
    /// two updates.
    /// </summary>
    protected float m_PrevAxisValue;
    public float CurrentAxisValue
    {
        get { return m_CurrentAxisValue; }
    }

    protected abstract bool IsTrueButton();

    protected abstract bool GetTrueButton();

    protected abstract bool GetTrueButtonDown();

    protected abstract bool GetTrueButtonUp();

    protected abstract float GetAxisValue();

    /// <summary>
    /// A real key queries the engine directly. An axis returns the flag stored by the last
    /// DoUpdate, so its answer does not change until DoUpdate runs again.
    /// </summary>
    public bool GetButton()
    {
        if (IsTrueButton())
        {
            return GetTrueButton();
        }
        return m_IsDown;
    }

    public bool GetButtonDown()
    {
        if (IsTrueButton())
        {
            return GetTrueButtonDown();
        }
        return m_JustDown;
    }

    public bool GetButtonUp()
    {
        if (IsTrueButton())
        {
            return GetTrueButtonUp();
        }
        return m_JustUp;
    }

    /// <summary>
    /// Seconds since the press began, or 0 when not held; for example, pressed at 10.0 and read at
    /// 10.5 gives 0.5.
    /// </summary>
    public float GetHeldDownDuration()
    {
        if (GetButton())
        {
            return Time.realtimeSinceStartup - m_HeldDownAtTime;
        }
        return 0;
    }

    /// <summary>
    /// Seconds since the press began or since the last UpdateLastButtonTickTime call, whichever is
    /// later, or 0 when not held.
    /// </summary>
    public float GetTimeSinceLastTick()
    {
        if (GetButton())
        {
            return Time.realtimeSinceStartup - m_LastButtonTickTime;
        }
        return 0;
    }

    /// <summary>
    /// Restarts the GetTimeSinceLastTick count, so a caller can act once per interval while the
    /// input stays held.
    /// </summary>
    public void UpdateLastButtonTickTime()
    {
        m_LastButtonTickTime = Time.realtimeSinceStartup;
    }

    public virtual void DoUpdate()
    {
        if (IsTrueButton())
        {
            // For a real key, press time is taken on the frame the key goes down, as for axes.
            if (GetButton())
            {
                if (GetButtonDown())
                {
                    m_HeldDownAtTime = Time.realtimeSinceStartup;
                    m_LastButtonTickTime = Time.realtimeSinceStartup;
                }
                m_CurrentAxisValue = 1;
            }
            else
            {
                m_CurrentAxisValue = 0;
            }
        }
        else
        {
            // With m_DownValue at 0.2, updates reading 0.1, 0.5, 0.6 and 0.1 give: nothing; down
            // and just-down; down only; just-up. Each just flag therefore lasts for exactly one
            // update.
            m_CurrentAxisValue = GetAxisValue();
            if (m_CurrentAxisValue > m_DownValue)
            {
                m_IsDown = true;
                m_JustUp = false;
                if (m_PrevAxisValue <= m_DownValue)
                {
                    m_JustDown = true;
                    m_HeldDownAtTime = Time.realtimeSinceStartup;
                    m_LastButtonTickTime = Time.realtimeSinceStartup;
                }
                else
                {
                    m_JustDown = false;
                }
            }
            else
            {
                m_IsDown = false;
                m_JustDown = false;
                if (m_PrevAxisValue > m_DownValue)
                {
                    m_JustUp = true;
                }
                else
                {
                    m_JustUp = false;
                }
            }
            // Kept only in axis mode, because the true-button branch never reads it.
            m_PrevAxisValue = m_CurrentAxisValue;
        }
    }
}

/// <summary>
/// Input that is never pressed: it counts as a real key, so every button query returns false, and
/// its empty DoUpdate leaves the axis value at 0.
/// </summary>
public class DummyAxisOrButton : AxisOrButton
{
    protected override bool IsTrueButton()
    {
        return true;
    }
    protected override bool GetTrueButton()
    {
        return false;
    }
    protected override bool GetTrueButtonDown()
    {
        return false;
    }
    protected override bool GetTrueButtonUp()
    {
        return false;
    }
    protected override float GetAxisValue()
    {
        return 0;
    }
    public override void DoUpdate()
    {
    }
}

public class InputAxisOrKeyCode : AxisOrButton
{
    /// <summary>
    /// Converts a joystick and button number to a KeyCode with the helper, then continues as a
    /// key-based input.
    /// </summary>
    public InputAxisOrKeyCode(int a_JoystickIndex, int a_ButtonNumber)
    : this(JALVIBEXInputHelper.GetKeycode(a_JoystickIndex, a_ButtonNumber))
    {
    }

    public InputAxisOrKeyCode(KeyCode a_Button)
    {
        m_Button = a_Button;
    }

    public InputAxisOrKeyCode(int a_JoystickIndex, int a_AxisNumber, bool a_AxisIsPositive)
    : this(JALVIBEXInputHelper.GetAxisName(a_JoystickIndex, a_AxisNumber), a_AxisIsPositive)
    {
    }

    /// <summary>
    /// Axis mode: m_Button stays at its default, KeyCode.None, so IsTrueButton is false and every
    /// query goes through GetAxisValue.
    /// </summary>
    public InputAxisOrKeyCode(string a_AxisName, bool a_AxisIsPositive)
    {
        m_AxisName = a_AxisName;
        m_AxisIsPositive = a_AxisIsPositive;
    }

    KeyCode m_Button;
    public KeyCode ButtonKeyCode { get { return m_Button; } }
    string m_AxisName;
    public string AxisName { get { return m_AxisName; } }
    bool m_AxisIsPositive;
    public bool AxisIsPositive { get { return m_AxisIsPositive; } }

    protected override bool IsTrueButton()
    {
        // The mode is chosen on every call, based only on whether a key was set.
        return m_Button != KeyCode.None;
    }
    protected override bool GetTrueButton()
    {
        return Input.GetKey(m_Button);
    }
    protected override bool GetTrueButtonDown()
    {
        return Input.GetKeyDown(m_Button);
    }
    protected override bool GetTrueButtonUp()
    {
        return Input.GetKeyUp(m_Button);
    }
    protected override float GetAxisValue()
    {
        float lVal = Input.GetAxis(m_AxisName);
        // For the negative direction the reading is flipped, so pushing the axis to -0.8 reads as
        // 0.8 and counts as pressed.
        if (!m_AxisIsPositive)
        {
            lVal *= -1;
        }
        return lVal;
    }
    public override string ToString()
    {
        return string.Format("[InputAxisOrKeyCode: ButtonKeyCode={0}, AxisName={1}, AxisIsPositive={2}]", ButtonKeyCode, AxisName, AxisIsPositive);
    }
}
