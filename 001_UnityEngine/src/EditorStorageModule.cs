/*
 * Editor storage that keeps nothing: loads report success with null data and saves report success
 * without writing, each callback firing before the call returns.
 */
using UnityEngine;

public class EditorStorageModule : IModularModuleBase, IStorageModule
{
    #region --- INITIALISATION ---

    public void Initialise(MonoBehaviour a_ModularManagerMB)
    {
    }

    public void Shutdown()
    {
    }

    #endregion


    #region --- STORAGE ---

    public void LoadStorageForUser(IConsoleUser a_ConsoleUser, System.Action<bool, byte[]> a_Callback)
    {
        // Success with null bytes is also what OnStorageLoadedForUser listeners receive in the
        // editor.
        a_Callback(true, null);
    }

    public void SaveStorageForUser(IConsoleUser a_ConsoleUser, byte[] a_DataToSave, System.Action<bool> a_Callback)
    {
        a_Callback(true);
    }
    #endregion
}
