/*
 * Gates a navigation button behind an account-server connection and online-content permission, and
 * shows an overlay label explaining why access is blocked. When connected, a click proceeds at
 * once if permission is already known; otherwise it asks PermissionsManager and waits for the
 * callback. When not connected, a click starts a reconnect. The callback records the primary user
 * in a static list shared by all instances, refreshes the overlay, and navigates only when a click
 * started the check. After an account-server reconnect, a delayed check runs with the click flag
 * cleared, so it refreshes state without navigating.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine.Events;

public class CommanderEntryButtonHelper : MonoBehaviour
{
    [SerializeField]
    private NavigateTo m_ActualNavigateTo;

    [SerializeField]
    private GameObject m_CannotAccessParent;

    [SerializeField]
    private UILabel m_CannotAccessErrorLabel;

    [SerializeField]
    private UnityEvent m_OnVRProceed;

    [SerializeField]
    private UnityEvent m_OnVRExited;

    /// <summary>
    /// Static, so a user who passed once is skipped by every instance for the rest of the process;
    /// the Contains check before Add keeps entries unique.
    /// </summary>
    private static List<IConsoleUser> m_UsersHavePassedPermissionCheck = new List<IConsoleUser>();

    /// <summary>
    /// Tells a user click apart from background checks, so PermissionCheckCallback navigates only
    /// after a click.
    /// </summary>
    private bool m_WasClicked = false;
    private bool HasFinishedCheckingPermissions
    {
        get
        {
            return MainMenuManager.m_HasFinishedCheckingPermissions;
        }
    }

    private bool IsConnectedToAccountServer
    {
        get
        {
            return (MonoBehaviourSingletonPersistent<NetworkInstance>.Instance.ServerConnected(ServerRole.AccountServer));
        }
    }

    private bool HasPermissionsToProceed
    {
        get
        {
            return MainMenuManager.m_HasOnlinePermissions;
        }
    }

    private void OnEnable()
    {
        UpdateCannotAccessDetails();
        // Both subscriptions are removed in OnDisable.
        NetworkManager.AccountServerDisconnectedEvent += NetworkManager_AccountServerDisconnectedEvent;
        GameManager.OnAccountServerConnected += GameManager_OnAccountServerConnected;
    }

    private void OnDisable()
    {
        NetworkManager.AccountServerDisconnectedEvent -= NetworkManager_AccountServerDisconnectedEvent;
        GameManager.OnAccountServerConnected -= GameManager_OnAccountServerConnected;
    }

    private void NetworkManager_AccountServerDisconnectedEvent()
    {
        UpdateCannotAccessDetails();
    }

    private void GameManager_OnAccountServerConnected()
    {
        StartCoroutine(DelayedPermissionsCheck());
    }

    private IEnumerator DelayedPermissionsCheck()
    {
        yield return new WaitForSeconds(0.5f);
        // Cleared so the callback from this background check refreshes the overlay but does not
        // navigate.
        m_WasClicked = false;
        MonoBehaviourSingletonPersistent<PermissionsManager>.Instance.CheckForPermission(PermissionsManager.PermissionType.ACCESS_ONLINE_CONTENT, string.Format("{0}","Access online content"), PermissionCheckCallback, false, true);
    }

    private void OnClick()
    {
        if (IsConnectedToAccountServer)
        {
            m_WasClicked = true;
            // Either the global permission flag or an earlier pass by the primary user skips the
            // prompt.
            if (HasPermissionsToProceed 
                || m_UsersHavePassedPermissionCheck.Contains(MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.PrimaryUser))
            {
                PermissionCheckCallback(true);
            }
            else
            {
                MonoBehaviourSingletonPersistent<PermissionsManager>.Instance.CheckForPermission(PermissionsManager.PermissionType.ACCESS_ONLINE_CONTENT, string.Format("{0}", "Access online content"), PermissionCheckCallback, true, true);
            }
        }
        else
        {
            Debug.LogError("Not connected to account server - cannot proceed.");
            // The click is not retried; once connected, the user has to click again.
            MonoBehaviourSingletonPersistent<NetworkInstance>.Instance.ConnectToAccountServer();
        }
    }

    void PermissionCheckCallback(bool a_CanProceed)
    {
        // A refusal changes nothing, so the overlay keeps its current message.
        if (a_CanProceed)
        {
            if (!m_UsersHavePassedPermissionCheck.Contains(MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.PrimaryUser))
            {
                m_UsersHavePassedPermissionCheck.Add(MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.PrimaryUser);
            }
            
            UpdateCannotAccessDetails();

            if(m_WasClicked)
            {
                m_ActualNavigateTo.OnClick();
                m_WasClicked = false;
            }
        }
    }

    public void UpdateCannotAccessDetails()
    {
        // Unity's overloaded equality treats a destroyed component as null, so a callback arriving
        // after destruction does nothing.
        if (this != null)
        {
            // The first failing condition picks the message. While the permission check is
            // unfinished the label reads CONNECTING even if the server is offline.
            if (!HasFinishedCheckingPermissions)
            {
                m_CannotAccessParent.SetActive(true);
                m_CannotAccessErrorLabel.text = "CONNECTING";
            }
            else if (!IsConnectedToAccountServer)
            {
                m_CannotAccessParent.SetActive(true);
                m_CannotAccessErrorLabel.text = "CANNOT ACCESS\nCOMMANDER\nCONFIG OFFLINE";
            }
            else if (!HasPermissionsToProceed 
                    && !m_UsersHavePassedPermissionCheck.Contains(MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.PrimaryUser))
            { 
                m_CannotAccessParent.SetActive(true);
                m_CannotAccessErrorLabel.text = "CANNOT ACCESS\nCOMMANDER\nCONFIG";
            }
            else
            {
                m_CannotAccessParent.SetActive(false);
            }
        }
    }

    public void ExitCommanderScreen()
    {
    }
}
