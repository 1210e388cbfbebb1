using UnityEngine;
using System;

/// <summary>
/// Switches child groups between gamepad and keyboard/mouse hints, following the saved option and
/// the last controller used.
/// </summary>
public class XboxKeyboardMouseInputGroups : MonoBehaviour
{
    /// <summary>
    /// Array of objects that should be active only if the Xbox
    /// option is specified in the options menu
    /// </summary>
    public GameObject[] m_XboxGroupParents;

    /// <summary>
    /// Array of objects that should be active only if the Keyboard/Mouse
    /// option is specified in the options menu
    /// </summary>
    public GameObject[] m_KeyboardMouseGroupParents;

    private static event Action OnDisplayOptionChanged;
    private static bool ShouldDisplayXboxItemsPlayerPrefs
    {
        // Stored value 0 means gamepad, which is also the default when nothing has been saved yet.
        get { return LocalPlayerPrefs.GetInt("XBoxPP", 0) == 0; }
        set { LocalPlayerPrefs.SetInt("XBoxPP", value ? 0 : 1); }
    }

    /// <summary>
    /// When setting this value false, it sets internally to keyboard/mouse.
    /// There is no internal Xbox vs not Xbox.
    /// </summary>
    public static bool ShouldDisplayXboxItems
    {
        get { return ShouldDisplayXboxItemsPlayerPrefs; }
        set 
        {
            // Listeners are raised only on a real change, so setting the same value again does not
            // refresh every group.
            if (ShouldDisplayXboxItemsPlayerPrefs != value)
            {
                ShouldDisplayXboxItemsPlayerPrefs = value;
                if (OnDisplayOptionChanged != null)
                {
                    OnDisplayOptionChanged();
                }
            }
        }
    }

    /// <summary>
    /// Convenience method to make time-spent-coding less.
    /// </summary>
    public static bool ShouldDisplayKeyboardMouseItems
    {
        get { return !ShouldDisplayXboxItems; }
        set { ShouldDisplayXboxItems = !value; }
    }

    void OnEnable()
    {
        // Applies the saved option first, then lets the last controller used override it.
        UpdateDisplay();
        OnDisplayOptionChanged += UpdateDisplay;
        ControllerManager.ControllerTypeChanged += OnControllerTypeChanged;
        if (ControllerManager.m_LastControllerUsed != null)
        {
            OnControllerTypeChanged(ControllerManager.m_LastControllerUsed.GetType());
        }
    }

    void OnDisable()
    {
        // Unsubscribes from the static events so disabled or destroyed objects are no longer
        // called.
        OnDisplayOptionChanged -= UpdateDisplay;
        ControllerManager.ControllerTypeChanged -= OnControllerTypeChanged;
    }

    private void UpdateDisplay()
    {
        if (ShouldDisplayXboxItems)
        {
            SwitchToDisplayXboxItems();
        }
        else
        {
            SwitchToDisplayKeyboardMouseItems();
        }
    }

    public void SwitchToDisplayXboxItems()
    {
        for (int i = 0; i < m_XboxGroupParents.Length; ++i)
        {
            if (m_XboxGroupParents[i] != null)
            {
                m_XboxGroupParents[i].SetActive(true);
            }
        }

        for (int i = 0; i < m_KeyboardMouseGroupParents.Length; ++i)
        {
            if (m_KeyboardMouseGroupParents[i] != null)
            {
                m_KeyboardMouseGroupParents[i].SetActive(false);
            }
        }
    }

    public void SwitchToDisplayKeyboardMouseItems()
    {
        for (int i = 0; i < m_XboxGroupParents.Length; ++i)
        {
            if (m_XboxGroupParents[i] != null)
            {
                m_XboxGroupParents[i].SetActive(false);
            }
        }

        for (int i = 0; i < m_KeyboardMouseGroupParents.Length; ++i)
        {
            if (m_KeyboardMouseGroupParents[i] != null)
            {
                m_KeyboardMouseGroupParents[i].SetActive(true);
            }
        }
    }

    void OnControllerTypeChanged(Type a_NewType)
    {
        if (a_NewType == typeof (JoystickController))
        {
            ShouldDisplayXboxItems = true;
        }
        else if (a_NewType == typeof (KeyboardMouseController) || a_NewType == typeof (TouchScreenKeyboard))
        {
            ShouldDisplayXboxItems = false;
        }
    }
}
