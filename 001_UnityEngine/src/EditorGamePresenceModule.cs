using UnityEngine;

/// <summary>
/// Rich presence for the editor and desktop builds: no platform shows it, so each user's presence is logged.
/// </summary>
public class EditorGamePresenceModule : IModularModuleBase, IGamePresenceModule
{
    #region --- INITIALISATION ---

    /// <summary>
    /// Nothing to set up in the editor.
    /// </summary>
    public void Initialise(MonoBehaviour a_GamePresenceMB)
    {
    }

    /// <summary>
    /// Nothing to release in the editor.
    /// </summary>
    public void Shutdown()
    {
    }

    #endregion


    #region --- PRESENCE ---

    /// <summary>
    /// Logs the presence that a platform would show for the user.
    /// </summary>
    public void UpdatePresence(IConsoleUser a_ConsoleUser, GamePresenceManager.PresenceOption a_PresenceOption)
    {
        Debug.Log("Presence of [" + a_ConsoleUser.UserDisplayName + "] is now [" + a_PresenceOption + "].");
    }

    #endregion
}
