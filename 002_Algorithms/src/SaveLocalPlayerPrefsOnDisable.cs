using UnityEngine;

/// <summary>
/// Save local player prefs on disable.
/// </summary>
public class SaveLocalPlayerPrefsOnDisable : MonoBehaviour
{
    #region Monobehaviour Functions (private)
    /// <summary>
    /// Raises the disable event.
    /// </summary>
    private void OnDisable()
    {
        LocalPlayerPrefs.Save();
    }
    #endregion
}
