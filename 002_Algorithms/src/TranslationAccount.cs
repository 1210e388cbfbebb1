/*
 * Handles account server replies about logging in. Both handlers read a LoginStates value as the
 * first attribute of the message body via TranslationBase.decodeAttrib. NetworkMessage_Login
 * either shows a notification for a rejected login or sets the version-match and logged-in flags
 * on the NetworkManager. NetworkMessage_AccountLogin, on success, decodes the commander list,
 * hands it to the UI and raises the account-connected event.
 */
using UnityEngine;
using System.Collections.Generic;

public class TranslationAccount : TranslationBase
{
    /// <summary>
    /// Each failure state opens a single-choice notification with a Dismiss button. SUCCESSFUL sets
    /// both m_VersionMatch and m_LoggedIn. Any other state changes nothing.
    /// </summary>
    public static void NetworkMessage_Login(string a_MessageBody, NetworkManager a_NetworkManager)
    {
        switch (decodeAttrib<LoginStates>(ref a_MessageBody))
        {
            case (LoginStates.VERSION_MISMATCH): NotificationWindow.m_Instance.SetupMessage("Version Mistmatch", "Version is not up to date with server, please update your client", 
                NotificationWindow.MessageOptions.Single_Choice, false, "Dismiss", null, string.Empty, null, true); break;
            case (LoginStates.INCORRECT_LOGIN): NotificationWindow.m_Instance.SetupMessage("Incorrect Login", "Username or Password were entered incorrectly", 
                NotificationWindow.MessageOptions.Single_Choice, false, "Dismiss", null, string.Empty, null, true); break;
            case (LoginStates.ACCOUNT_BANNED): NotificationWindow.m_Instance.SetupMessage("Error", "Account is currently suspended", 
                NotificationWindow.MessageOptions.Single_Choice, false, "Dismiss", null, string.Empty, null, true); break;
            case (LoginStates.ACCOUNT_IN_SESSION): NotificationWindow.m_Instance.SetupMessage("Error", "This Account is currently logged in...", 
                NotificationWindow.MessageOptions.Single_Choice, false, "Dismiss", null, string.Empty, null, true); break;
            case (LoginStates.SUCCESSFUL): a_NetworkManager.m_VersionMatch = true;  a_NetworkManager.m_LoggedIn = true; break;
        }
    }

    /// <summary>
    /// Only SUCCESSFUL proceeds. The commander list that follows the state is decoded and passed to
    /// CommanderDataUI before OnAccountServerConnectedEvent is raised, so the data is already
    /// stored when the event fires. Other states only produce the first log.
    /// </summary>
    public static void NetworkMessage_AccountLogin(string a_MessageBody, NetworkManager a_NetworkManager)
    {
        Debug.Log("Logged in");
        LoginStates tCheck = decodeAttrib<LoginStates>(ref a_MessageBody);
        if (tCheck == LoginStates.SUCCESSFUL)
        {
            Debug.Log("SUCCESSFUL");
            List<CommanderData> tData = decodeAttrib<List<CommanderData>>(ref a_MessageBody);
            CommanderDataUI.AllocateCommanderDat(tData);
            GameManager.OnAccountServerConnectedEvent();            
        }        
    }
}
