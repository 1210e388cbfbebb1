using System.Collections;
using UnityEngine;

/// <summary>
/// Select keyboard controls for non joystick.
/// </summary>
public class SelectKeyboardControlsForNonJoystick : MonoBehaviour
{
    #region Variables (SerializeField)
    /// <summary>
    /// The keyboard controls.
    /// </summary>
    [SerializeField] private UIWidgetKeyboardControls m_KeyboardControls;
    #endregion

    #region Monobehaviour Functions (private)
    /// <summary>
    /// Raises the enable event.
    /// </summary>
    private void OnEnable()
    {
        // Android never selects the keyboard controls.
        bool selectController = true;
        if (HelperFunctions.IsRunningOnAndroid)
        {
            selectController = false;
        }

        if (selectController)
        {
            StartCoroutine(OnEnableDelayed());
        }
    }

    /// <summary>
    /// Raises the enable delayed event.
    /// </summary>
    /// <returns>The enable delayed.</returns>
    private IEnumerator OnEnableDelayed()
    {
        // Waits one frame so the widgets can finish enabling first.
        yield return null;

        if (m_KeyboardControls != null)
        {
            m_KeyboardControls.SelectWidgetKeyboardControls(KeyCode.None, false);
        }
    }
    #endregion
}
