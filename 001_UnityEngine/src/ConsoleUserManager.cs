using UnityEngine;
using System.Collections.Generic;

public class ConsoleUserManager : ModularManagerBase<ConsoleUserManager, IConsoleUserModule>
{
    public event System.Action<IConsoleUser> OnConsoleUserSignedIn;
    public event System.Action<IConsoleUser> OnConsoleUserSignedOut;

    #region --- VARIABLES ---

    public enum UserIconSize
    {
        Small,
        Medium,
        Large,
    }

    IConsoleUserModule m_PrimaryConsoleUserModule;
    private IConsoleUserModule PrimaryConsoleUserModule
    {
        get
        {
            // No primary module yet, and there's some modules registered
            if (m_PrimaryConsoleUserModule == null && m_ModulesList.Count > 0)
            {
                m_PrimaryConsoleUserModule = m_ModulesList[0];
            }

            return m_PrimaryConsoleUserModule;
        }
    }

    static Dictionary<string, Texture2D> m_CachedUserImagesDict = new Dictionary<string, Texture2D>();

    List<IConsoleUser> m_AllUsers = new List<IConsoleUser>();
    public List<IConsoleUser> AllUsers
    {
        get
        {
            return m_AllUsers;
        }
    }

    IConsoleUser m_PrimaryUser;
    public IConsoleUser PrimaryUser
    {
        get
        {
            return m_PrimaryUser;
        }
        set
        {
            m_PrimaryUser = value;
            LastValidPrimaryUser = value;
        }
    }

    IConsoleUser m_LastValidPrimaryUser;
    public IConsoleUser LastValidPrimaryUser
    {
        get
        {
            return m_LastValidPrimaryUser;
        }
        private set
        {
            if (value != null)
            {
                m_LastValidPrimaryUser = value;
            }
        }
    }

    #endregion


    #region --- EVENTS ---

    void OnConsoleUserSignedInEvent(IConsoleUser a_UserSignedIn)
    {
        if (OnConsoleUserSignedIn != null)
        {
            OnConsoleUserSignedIn(a_UserSignedIn);
        }
    }

    void OnConsoleUserSignedOutEvent(IConsoleUser a_UserSignedOut)
    {
        if (OnConsoleUserSignedOut != null)
        {
            OnConsoleUserSignedOut(a_UserSignedOut);
        }
    }

    #endregion


    #region --- INITIALISATION ---

    protected override void Awake()
    {
        base.Awake();

        MonoBehaviourSingletonPersistent<RootConsoleManager>.Instance.RegisterModularManagerForAutoInitialisation(this);
    }
    
    protected override IConsoleUserModule GetModuleForPlatform(SupportedModulePlatforms a_Platform)
    {
        switch (a_Platform)
        {
            case SupportedModulePlatforms.Editor:
                return new EditorConsoleUserModule();
#if UNITY_ANDROID && DEVICE_BUILD
            case SupportedModulePlatforms.GooglePlay:
                return new GooglePlayConsoleUserManager();
#endif
            default:
                return new EditorConsoleUserModule();
        }
    }

    #endregion


    #region --- CONSOLE USERS ---

    private void AddNewConsoleUser(IConsoleUser a_ConsoleUserToAdd)
    {
        if (a_ConsoleUserToAdd != null && !m_AllUsers.Contains(a_ConsoleUserToAdd))
        {
            m_AllUsers.Add(a_ConsoleUserToAdd);
            OnConsoleUserSignedInEvent(a_ConsoleUserToAdd);
        }
    }

    private void RemoveConsoleUser(IConsoleUser a_ConsoleUserToRemove)
    {
        m_AllUsers.Remove(a_ConsoleUserToRemove);

        if (a_ConsoleUserToRemove == PrimaryUser)
        {
            PrimaryUser = null;
        }
    }

    public override void RegisterNewModule(IConsoleUserModule a_ModuleToRegister)
    {
        base.RegisterNewModule(a_ModuleToRegister);

        // If we have two or more registered user managers, there may be an ISSUE!
        // Basically this would mean that the game has been built for two platforms that behave in a way that needs to be handled differently!
        if (m_ModulesList.Count > 1)
        {
            Debug.LogError("Registering multiple different Console User Modules is not supported. Can only handle one user management system at a time.");
        }
    }

    public bool CanChangePrimaryUser()
    {
        if (PrimaryConsoleUserModule != null)
        {
            return PrimaryConsoleUserModule.CanChangePrimaryUser();
        }
        else
        {
            return false;
        }
    }

    public void DoChangePrimaryUser()
    {
        if (PrimaryConsoleUserModule != null)
        {
            try
            {
                PrimaryConsoleUserModule.DoChangePrimaryUser();
            }
            catch (System.NotSupportedException)
            {
                Debug.Log("Change primary user not supported on this module.");
            }
            catch (System.Exception e)
            {
                Debug.LogError("Change primary user exception [" + e + "].");
            }
        }
        PrimaryUser = null;
        AllUsers.Clear();
    }

    public void SignInPrimaryUser(System.Action<bool, IConsoleUser> a_Callback, int a_RequestingJoystickID)
    {
        if (a_Callback != null)
        {
            if (PrimaryConsoleUserModule != null)
            {
                PrimaryConsoleUserModule.SignInPrimaryUser((bool a_Success, IConsoleUser a_ConsoleUser) =>
                    {
                        PrimaryUser = a_ConsoleUser;
                        AddNewConsoleUser(a_ConsoleUser);
                        a_Callback(a_Success, a_ConsoleUser);
                    }, a_RequestingJoystickID);
            }
            else
            {
                Debug.LogError("No Console User Module to handle this sign in request!");
                a_Callback(false, null);
            }
        }
    }

    public void SignInPrimaryUser(System.Action<bool, IConsoleUser> a_Callback, string a_UserUniqueID)
    {
        if (a_Callback != null)
        {
            if (PrimaryConsoleUserModule != null)
            {
                PrimaryConsoleUserModule.SignInPrimaryUser((bool a_Success, IConsoleUser a_ConsoleUser) =>
                    {
                        PrimaryUser = a_ConsoleUser;
                        AddNewConsoleUser(a_ConsoleUser);
                        a_Callback(a_Success, a_ConsoleUser);
                    }, a_UserUniqueID);
            }
            else
            {
                Debug.LogError("No Console User Module to handle this sign in request!");
                a_Callback(false, null);
            }
        }
    }

    public void ConsoleUserSignedOut(IConsoleUser a_ConsoleUserSignedOut)
    {
        RemoveConsoleUser(a_ConsoleUserSignedOut);
        OnConsoleUserSignedOutEvent(a_ConsoleUserSignedOut);
    }

    #endregion


    #region --- USER IMAGES ---

    static Texture2D GetCachedUserImageForUser(IConsoleUser a_ConsoleUser, UserIconSize a_IconSize)
    {
        string _CacheKey = a_ConsoleUser != null ? a_ConsoleUser.UserUniqueID + a_IconSize : null;
        if (a_ConsoleUser != null && m_CachedUserImagesDict.ContainsKey(_CacheKey))
        {
            return m_CachedUserImagesDict[_CacheKey];
        }

        return null;
    }

    static void SetCachedUserImageForUser(IConsoleUser a_ConsoleUser, UserIconSize a_IconSize, Texture2D a_CachedImage)
    {
        string _CacheKey = a_ConsoleUser.UserUniqueID + a_IconSize;
        m_CachedUserImagesDict[_CacheKey] = a_CachedImage;
    }

    #endregion


    #region --- USERS ---

    public List<IConsoleUser> GetAllUsersKnownToConsole()
    {
        if (PrimaryConsoleUserModule != null)
        {
            return PrimaryConsoleUserModule.GetAllUsersKnownToConsole();
        }
        return null;
    }
    #endregion
}
