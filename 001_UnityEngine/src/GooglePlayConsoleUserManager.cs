#if UNITY_ANDROID && DEVICE_BUILD
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public class GooglePlayConsoleUserManager : IModularModuleBase, IConsoleUserModule
{
    #region --- VARIABLES ---

    ConsoleUserManager m_ConsoleUserManager;

    #endregion


    #region --- INITIALISATION ---

    public void Initialise(MonoBehaviour a_ConsoleUserManagerMB)
    {
        m_ConsoleUserManager = a_ConsoleUserManagerMB.GetComponent<ConsoleUserManager>();
    }
    
    public void Shutdown()
    {
    }

    #endregion


    #region --- SIGN IN ---

    public bool CanChangePrimaryUser()
    {
        return false;
    }

    public void DoChangePrimaryUser()
    {

    }

    public void SignInPrimaryUser(System.Action<bool, IConsoleUser> a_Callback, int a_RequestingJoystickID)
    {
        SignInPrimaryUser(a_Callback, a_RequestingJoystickID.ToString());
    }

    public void SignInPrimaryUser(System.Action<bool, IConsoleUser> a_Callback, string a_UserUniqueID)
    {
        Social.localUser.Authenticate((bool success) =>
        {
            if(success)
            {
                a_Callback(true, new GooglePlayUser());
            }
            else
            {
                a_Callback(false, null);
            }
        }
        );
    }

    public void SignInSecondaryUser(System.Action<bool, IConsoleUser> a_Callback, int a_RequestingJoystickID)
    {
        throw new System.NotSupportedException();
    }

    #endregion


    #region --- USERS ---

    public List<IConsoleUser> GetAllUsersKnownToConsole()
    {
        List<IConsoleUser> _DummyList = new List<IConsoleUser>();
        _DummyList.Add(new GooglePlayUser());

        return _DummyList;
    }

    #endregion
}
#endif
