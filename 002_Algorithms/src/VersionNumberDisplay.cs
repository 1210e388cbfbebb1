/*
 * Shows a version string on a label, including the revision only in debug builds or when the
 * developer console is visible. After each level load, the label is shown only in the two menu
 * scenes.
 */
using System;
using UnityEngine;

/// <summary>
/// Version number display.
/// </summary>
public class VersionNumberDisplay : MonoBehaviour
{
    #region Variables (SerializeField)
    /// <summary>
    /// The version label.
    /// </summary>
    [SerializeField] private UILabel m_VersionLabel;
    #endregion

    #region Monobehaviour Functions
    private void Awake()
    {
        string versionNumber = "Version 1.2.4270 (rev 2b342d6aa)";

        // Both conditions must be false for the shorter string; either one keeps the revision.
        if (!UnityEngine.Debug.isDebugBuild && !UnityEngine.Debug.developerConsoleVisible)
        {
            versionNumber = "Version 1.2.4270";
        }

        m_VersionLabel.text = versionNumber;
        Debug.Log("This build is version [1.2.4270] revision [2b342d6aa].");
    }

    /// <summary>
    /// Raises the level was loaded event.
    /// </summary>
    /// <param name="a_LevelID">A level I.</param>
    private void OnLevelWasLoaded(int a_LevelID)
    {
        if (m_VersionLabel != null)
        {
            // The active scene's name, not a_LevelID, decides whether the label is visible.
            var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
            if (scene.name == "scPreMainMenu" || scene.name == "scMainMenu")
            {
                m_VersionLabel.enabled = true;
            }
            else
            {
                m_VersionLabel.enabled = false;
            }
        }
    }
    #endregion
}
