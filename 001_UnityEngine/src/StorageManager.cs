/*
 * Routes per-user save data loads and saves to a platform storage module and rebroadcasts each
 * result as an event. Only one module is used: the first registered, picked on first access. Each
 * request passes the result to the caller's callback first and then to the matching event, both
 * from inside the module's reply; Awake registers the manager with RootConsoleManager.
 */
using UnityEngine;

public class StorageManager : ModularManagerBase<StorageManager, IStorageModule>
{
    #region --- VARIABLES ---

    public event System.Action<IConsoleUser, bool, byte[]> OnStorageLoadedForUser;
    public event System.Action<IConsoleUser, bool, byte[]> OnStorageSavedForUser;

    private IStorageModule m_PrimaryStorageModule;
    /// <summary>
    /// Once a module is chosen it stays chosen, so any module registered afterwards is not reached
    /// through this property.
    /// </summary>
    private IStorageModule PrimaryStorageModule
    {
        get
        {
            // No primary module yet, and there's some modules registered
            if (m_PrimaryStorageModule == null && m_ModulesList.Count > 0)
            {
                m_PrimaryStorageModule = m_ModulesList[0];
            }

            return m_PrimaryStorageModule;
        }
    }

    #endregion


    #region --- INITIALISATION ---

    protected override void Awake()
    {
        base.Awake();

        MonoBehaviourSingletonPersistent<RootConsoleManager>.Instance.RegisterModularManagerForAutoInitialisation(this);
    }

    protected override IStorageModule GetModuleForPlatform(SupportedModulePlatforms a_Platform)
    {
        switch (a_Platform)
        {
            case SupportedModulePlatforms.Editor:
                return new EditorStorageModule();
            default:
                return base.GetModuleForPlatform(a_Platform);
        }
    }

    #endregion


    #region --- STORAGE ---

    public void LoadStorageForUser(IConsoleUser a_ConsoleUser, System.Action<bool, byte[]> a_Callback)
    {
        if (PrimaryStorageModule != null)
        {
            PrimaryStorageModule.LoadStorageForUser(a_ConsoleUser,
                (bool a_Success, byte[] a_Bytes) =>
                {
                    // A null callback is allowed; the event still fires.
                    if (a_Callback != null)
                    {
                        a_Callback(a_Success, a_Bytes);
                    }

                    if (OnStorageLoadedForUser != null)
                    {
                        OnStorageLoadedForUser(a_ConsoleUser, a_Success, a_Bytes);
                    }
                });
        }
        else if (a_Callback != null)
        {
            // With no module the caller gets failure but no event is raised, so listeners only see
            // results a module produced.
            a_Callback(false, null);
        }
    }

    public void SaveStorageForUser(IConsoleUser a_ConsoleUser, byte[] a_DataToSave, System.Action<bool> a_Callback)
    {
        if (PrimaryStorageModule != null)
        {
            PrimaryStorageModule.SaveStorageForUser(a_ConsoleUser, a_DataToSave,
                (bool a_Success) =>
                {
                    if (a_Callback != null)
                    {
                        a_Callback(a_Success);
                    }

                    if (OnStorageSavedForUser != null)
                    {
                        // The event carries the bytes that were passed in, not bytes read back, so
                        // listeners see what was requested even when a_Success is false.
                        OnStorageSavedForUser(a_ConsoleUser, a_Success, a_DataToSave);
                    }
                });
        }
        else if (a_Callback != null)
        {
            a_Callback(false);
        }
    }
    #endregion
}
