/*
 * Fills one player's row on the end screen. It also switches a view-profile button and the account
 * picture according to controller type and platform. m_PlayerNameFull is read through
 * HelperFunctions.GetSplitValue: index 1 gives the user tag and index 2 gives the console type
 * number. The profile button and profile view appear only when that console type matches the local
 * platform.
 */
using UnityEngine;
using System.Collections;
using System;

public class EndScreenGUI_PlayerBox : MonoBehaviour
{
    public string m_PlayerNameFull;

    public UISprite m_CommanderIcon;
    public UITexture m_UserAccountPicture;
    public UITexture m_UserAccountPictureOtherPlatform;
    public UILabel m_PlayerName;

    public UILabel m_TowersBuilt;
    public UILabel m_TowersDestroyed;
    public UILabel m_TowersLost;

    public UILabel m_Accuracy;
    public UILabel m_Duration;

    public UISprite m_TeamColor;

    public UILabel m_RankLabel;

    public GameObject m_ViewProfileButton;
    public UILabel m_ScoreLabel;

    public UIWidgetKeyboardControls m_WidgetControls;

    /// <summary>
    /// Waits one frame before subscribing and applying the last controller type.
    /// </summary>
    private IEnumerator Start()
    {
        yield return null;

        ControllerManager.ControllerTypeChanged += OnControllerTypeChanged;
        if (ControllerManager.m_LastControllerUsed != null)
        {
            OnControllerTypeChanged(ControllerManager.m_LastControllerUsed.GetType());
        }
    }

    private void OnDestroy()
    {
        // Unsubscribes from the static event so it does not keep calling into a destroyed box.
        ControllerManager.ControllerTypeChanged -= OnControllerTypeChanged;
    }

    /// <summary>
    /// Keyboard and mouse show the profile button for same-platform players with a tag. Joystick
    /// hides it. Other controller types change nothing.
    /// </summary>
    private void OnControllerTypeChanged(Type a_NewType)
    {
        if (a_NewType == typeof(KeyboardMouseController))
        {
            if (!string.IsNullOrEmpty(m_PlayerNameFull))
            {
                string tag = HelperFunctions.GetSplitValue(m_PlayerNameFull, 1);
                if (!string.IsNullOrEmpty(tag))
                {
                    string consoleType = HelperFunctions.GetSplitValue(m_PlayerNameFull, 2);
                    int consoleTypeInt = 0;
                    // An unparsable or missing console type leaves 0, which is then compared as a
                    // ConsoleType.
                    int.TryParse(consoleType, out consoleTypeInt);

                    if (HelperFunctions.IsConsoleTypeSamePlatform((ConsoleType)consoleTypeInt, NetworkManager.GetConsole()))
                    {
                        ShowViewProfileButton();
                    }
                }
            }
        }
        else if (a_NewType == typeof(JoystickController))
        {
            HideViewProfileButton();
        }
    }

    private void ShowViewProfileButton()
    {
        // Narrows the name label to make room for the button, and disables this object's collider
        // while the button is shown.
        m_PlayerName.width = 290;
        m_PlayerName.maxLineCount = 2;
        m_ViewProfileButton.SetActive(true);

        Collider collider = GetComponent<Collider>();
        if (collider != null)
        {
            collider.enabled = false;
        }
    }

    private void HideViewProfileButton()
    {
        Collider collider = GetComponent<Collider>();
        if (collider != null)
        {
            // Restores the collider disabled by ShowViewProfileButton.
            collider.enabled = true;
        }

        m_ViewProfileButton.SetActive(false);
    }

    /// <summary>
    /// Opens the profile for the tag only when it is non-empty and from the same platform.
    /// </summary>
    public void ShowUserProfile()
    {
        if (!string.IsNullOrEmpty(m_PlayerNameFull))
        {
            string tag = HelperFunctions.GetSplitValue(m_PlayerNameFull, 1);
            if (!string.IsNullOrEmpty(tag))
            {
                string consoleType = HelperFunctions.GetSplitValue(m_PlayerNameFull, 2);
                int consoleTypeInt = 0;
                int.TryParse(consoleType, out consoleTypeInt);

                if (HelperFunctions.IsConsoleTypeSamePlatform((ConsoleType)consoleTypeInt, NetworkManager.GetConsole()))
                {
                    UserProfileDisplayManager.Instance.ShowUserProfile(ConsoleUserManager.Instance.PrimaryUser, tag);
                }
            }
        }
    }

    /// <summary>
    /// Hides both pictures, then shows the other-platform placeholder or requests an icon
    /// asynchronously.
    /// </summary>
    public void UpdateUserAccountPicture(string a_PlayerNameFull)
    {
        m_UserAccountPicture.gameObject.SetActive(false);
        m_UserAccountPictureOtherPlatform.gameObject.SetActive(false);

        string consoleType = HelperFunctions.GetSplitValue(m_PlayerNameFull, 2);
        int consoleTypeInt = 0;
        int.TryParse(consoleType, out consoleTypeInt);

        bool isLocalMatch = GameManager.Instance.m_GameRules.m_GameMode == GameConditions.GameModeType.Local_Hotseat || GameManager.Instance.m_GameRules.m_GameMode == GameConditions.GameModeType.Local_Splitscreen;
        bool isSameConsoleType = HelperFunctions.IsConsoleTypeSamePlatform((ConsoleType)consoleTypeInt, NetworkManager.GetConsole());

        // Online opponents from another platform get the placeholder picture only.
        if (!isLocalMatch && !isSameConsoleType)
        {
            m_UserAccountPicture.gameObject.SetActive(false);
            m_UserAccountPictureOtherPlatform.gameObject.SetActive(true);
        }
        else
        {
            string tag = HelperFunctions.GetSplitValue(m_PlayerNameFull, 1);
            // Local matches, and the primary user's own tag, use the primary user's icon. Other
            // tags are looked up through the profile display manager.
            if (isLocalMatch || tag == ConsoleUserManager.Instance.PrimaryUser.UserUniqueID)
            {
                ConsoleUserManager.Instance.PrimaryUser.GetUserIconAsync(ConsoleUserManager.UserIconSize.Medium, (bool a_Success, Texture2D a_Texture) =>
                {
                    // The callback can arrive after this object is destroyed; Unity's null check
                    // skips it then, and failed loads leave the picture hidden.
                    if (this != null && a_Success)
                    {
                        m_UserAccountPicture.mainTexture = a_Texture;
                        m_UserAccountPicture.gameObject.SetActive(true);
                    }
                });
            }
            else
            {
                UserProfileDisplayManager.Instance.GetUserIconAsync(ConsoleUserManager.Instance.PrimaryUser, tag, ConsoleUserManager.UserIconSize.Medium, (bool a_Success, Texture2D a_Texture) =>
                {
                    if (this != null && a_Success)
                    {
                        m_UserAccountPicture.mainTexture = a_Texture;
                        m_UserAccountPicture.gameObject.SetActive(true);
                    }
                });
            }
        }
    }
}
