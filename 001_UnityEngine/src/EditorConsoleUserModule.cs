/*
 * Simulates console sign-in in the editor: each sign-in request produces a DummyUser one frame
 * later, and a coroutine signs the primary user out when Left Ctrl, Left Shift and Z are pressed
 * together. All coroutines run on the ConsoleUserManager found on the same GameObject, so
 * Initialise must come first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EditorConsoleUserModule : IModularModuleBase, IConsoleUserModule
{
    #region --- VARIABLES ---

    ConsoleUserManager m_ConsoleUserManager;

    #endregion


    #region --- INITIALISATION ---

    public void Initialise(MonoBehaviour a_ConsoleUserManagerMB)
    {
        m_ConsoleUserManager = a_ConsoleUserManagerMB.GetComponent<ConsoleUserManager>();
        m_ConsoleUserManager.StartCoroutine(FakeUpdate());
    }
    /// <summary>
    /// Checks once per frame until the manager stops its coroutines; GetKeyDown makes the sign-out
    /// fire once per Z press, not on every frame Z is held.
    /// </summary>
    IEnumerator FakeUpdate()
    {
        while (true)
        {
            if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Z))
            {
                if (m_ConsoleUserManager.PrimaryUser != null)
                {
                    // Goes through ConsoleUserSignedOut so the user leaves AllUsers, PrimaryUser
                    // is cleared and the signed-out event fires.
                    m_ConsoleUserManager.ConsoleUserSignedOut(m_ConsoleUserManager.PrimaryUser);
                }
            }

            yield return null;
        }
    }

    public void Shutdown()
    {
    }

    #endregion


    #region --- SIGN IN ---

    public bool CanChangePrimaryUser()
    {
        return true;
    }

    public void DoChangePrimaryUser()
    {

    }

    public void SignInPrimaryUser(System.Action<bool, IConsoleUser> a_Callback, int a_RequestingJoystickID)
    {
        // The joystick id becomes the user tag, so joystick 0 yields the user ID "Dummy_0".
        m_ConsoleUserManager.StartCoroutine(SignInPrimaryUser_Coroutine(a_Callback, a_RequestingJoystickID.ToString()));
    }

    public void SignInPrimaryUser(System.Action<bool, IConsoleUser> a_Callback, string a_UserUniqueID)
    {
        m_ConsoleUserManager.StartCoroutine(SignInPrimaryUser_Coroutine(a_Callback, a_UserUniqueID));
    }

    IEnumerator SignInPrimaryUser_Coroutine(System.Action<bool, IConsoleUser> a_Callback, string a_UserTag)
    {
        // With a null callback the coroutine ends at once and no user is made.
        if (a_Callback != null)
        {
            // Delay 1 frame so we dont break anything in the flow before a user is actually created
            yield return null;

            DummyUser _DummyUser = new DummyUser("Dummy_" + a_UserTag, "Dummy User");
            a_Callback(true, _DummyUser);
        }
    }

    public void SignInSecondaryUser(System.Action<bool, IConsoleUser> a_Callback, int a_RequestingJoystickID)
    {
        // Secondary users are not offered in the editor; every call throws NotSupportedException.
        throw new System.NotSupportedException();
    }

    #endregion


    #region --- USERS ---

    public List<IConsoleUser> GetAllUsersKnownToConsole()
    {
        List<IConsoleUser> _DummyList = new List<IConsoleUser>();
        // A new list holding one fixed "DummyDummy" user is built on each call, so callers may
        // change it freely.
        _DummyList.Add(new DummyUser("DummyDummy", "Dummy User"));

        return _DummyList;
    }
    #endregion
}

public class DummyUser : IConsoleUser
{
    string m_UserUniqueID;
    string m_UserDisplayName;

    public DummyUser(string a_UserUniqueID, string a_UserDisplayName)
    {
        m_UserUniqueID = a_UserUniqueID;
        m_UserDisplayName = a_UserDisplayName;
    }

    public string UserUniqueID
    {
        get
        {
            return m_UserUniqueID;
        }
    }

    public string UserDisplayName
    {
        get
        {
            return m_UserDisplayName;
        }
    }

    public void GetUserIconAsync(ConsoleUserManager.UserIconSize a_IconSize, System.Action<bool, Texture2D> a_Callback)
    {
        if (a_Callback != null)
        {
            // Reports failure with no texture, so icon callers get a null image here.
            a_Callback(false, null);
        }
    }
}
