using UnityEngine;
using System.Collections.Generic;

public class RootConsoleManager : ModularManagerBase<RootConsoleManager, IRootConsoleModule>
{
    List<IModularManagerInitialisable> m_ModularManagersToInitialise = new List<IModularManagerInitialisable>();

    #region --- INITIALISATION ---

    protected override IRootConsoleModule GetModuleForPlatform(SupportedModulePlatforms a_Platform)
    {
        switch (a_Platform)
        {
#if UNITY_ANDROID && DEVICE_BUILD
            case SupportedModulePlatforms.GooglePlay:
                return new GooglePlayRootConsoleModule();
#endif
            default:
                return base.GetModuleForPlatform(a_Platform);
        } 
    }

    private void Start()
    {
        AutoInitialiseModularManager(this);

        // Auto initialise any other managers
        for (int i = 0; i < m_ModularManagersToInitialise.Count; ++i)
        {
            AutoInitialiseModularManager(m_ModularManagersToInitialise[i]);
        }
    }

    #endregion


    #region --- UPDATE LOOP ---

    private void Update()
    {
        for (int i = 0; i < m_ModulesList.Count; ++i)
        {
            m_ModulesList[i].UpdateLoop();
        }
    }

    #endregion


    #region --- MODULAR MANAGERS ---

    public void RegisterModularManagerForAutoInitialisation(IModularManagerInitialisable a_ModularManager)
    {
        if (!m_IsInitialised)
        {
            m_ModularManagersToInitialise.Add(a_ModularManager);
        }
        else
        {
            AutoInitialiseModularManager(a_ModularManager);
        }
    }

    private void AutoInitialiseModularManager(IModularManagerInitialisable a_ModularManager)
    {
        a_ModularManager.AutomaticallyRegisterModules();
        a_ModularManager.Initialise();
    }

    #endregion
}
