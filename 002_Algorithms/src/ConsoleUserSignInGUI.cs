/*
 * Drives the sign-in screen that turns a console user into the primary user and then readies the
 * game. On enable it either resumes with an existing primary user or, once ConsoleUserManager is
 * initialised, signs in through joystick 0; while a game invite is being processed it waits for a
 * press instead. A successful sign-in loads that user's save into LocalPlayerPrefs (skipped for an
 * existing user), connects the account server and, 0.1 seconds later, tells MainMenuManager that
 * sign-in finished. A failed sign-in shows the press-any-key panel, where Update sends joystick
 * presses back into StartGettingPrimaryUser.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ConsoleUserSignInGUI : MonoBehaviour
{
    [SerializeField]
    private GameObject m_PressAnyKeyParent;
    [SerializeField]
    private GameObject m_LoadingParent;
    [SerializeField]
    private UILabel m_LoadingLabel;

    private int m_CurrentUnityJoystickIDSigningIn = 0;
    /// <summary>
    /// Set when the press-any-key panel is shown and cleared whenever the loading panel or an
    /// invite message appears; Update only polls input while it is true.
    /// </summary>
    private bool m_CheckForAnyKeyPressed = false;
    public static Texture2D m_GamerPicTexture;

    /// <summary>
    /// True when OnEnable found a primary user already signed in; LoadStorageData then skips
    /// reloading the save.
    /// </summary>
    bool m_IsExistingUserSigningIn;

    /// <summary>
    /// Static, so it is shared by every instance and every enable: only the first OnEnable without
    /// a primary user skips the signed-out message.
    /// </summary>
    static bool m_FirstTimeOnEnable = true;

    void OnEnable()
    {
        if (ConsoleUserManager.Instance.PrimaryUser != null)
        {
            // An existing user goes straight to the success path without a new sign-in request.
            m_IsExistingUserSigningIn = true;
            OnPrimaryUserSignedIn(true, ConsoleUserManager.Instance.PrimaryUser);
            m_FirstTimeOnEnable = false;
            return;
        }

        m_IsExistingUserSigningIn = false;

        // If there is no primary user on a later enable, the main menu is told that the user
        // signed out, after the delay of 1 passed to CallFunctionDelayed.
        if (!m_FirstTimeOnEnable)
        {
            //Sign in fail
            HelperFunctions.CallFunctionDelayed(() =>
            {
                if (MainMenuManager.Instance != null)
                {
                    MainMenuManager.Instance.ShowConsoleUserJustSignedOut();
                }
            },
            1);
        }

        // Sign-in has to wait until the manager is initialised; the callback runs at once if it
        // already is.
        ConsoleUserManager.Instance.FireOnInitialisedOrNow(() =>
        {
            if (SCCConsoleGameInviteManager.IsCurrentlyProcessingGameInvite)
            {
                ShowPressAnyKeyParent();
            }
            else 
            {
                StartGettingPrimaryUser(0);//Try to sign in user
            }
        });

        m_FirstTimeOnEnable = false;
    }

    public void ShowPressAnyKeyParent()
    {
        m_PressAnyKeyParent.SetActive(true);
        m_LoadingParent.SetActive(false);

        m_CheckForAnyKeyPressed = true;
    }

    void StartGettingPrimaryUser(int a_JoystickID)
    {
        m_PressAnyKeyParent.SetActive(false);
        m_LoadingParent.SetActive(true);
        m_LoadingLabel.text = "SIGNING IN...";

        m_CheckForAnyKeyPressed = false;

        // OnPrimaryUserSignedIn receives the result, and the loading panel stays up until then.
        ConsoleUserManager.Instance.SignInPrimaryUser(OnPrimaryUserSignedIn, a_JoystickID);
    }

    void OnPrimaryUserSignedIn(bool a_Success, IConsoleUser a_ConsoleUser)
    {
        if (a_Success)
        {
            LoadStorageData();
        }
        else
        {
            Debug.LogWarning("Failed to sign in!");
            ShowPressAnyKeyParent();
        }
    }

    void LoadStorageData()
    {
        // Storage is not reloaded for a user who was already signed in before this screen opened.
        if (m_IsExistingUserSigningIn)
        {
            ConnectToServerAfterUserSignsIn();
        }
        else
        {
            m_PressAnyKeyParent.SetActive(false);
            m_LoadingParent.SetActive(true);
            m_LoadingLabel.text = "LOADING GAME SAVE...";

            StorageManager.Instance.LoadStorageForUser(ConsoleUserManager.Instance.PrimaryUser, OnStorageDataLoaded);
        }


    }

    //When Storage Data has been retrieved
    void OnStorageDataLoaded(bool a_Success, byte[] a_DataLoaded)
    {                  
        // The whole byte array goes to DeserializePlayerPrefs whatever a_Success says, and the
        // connection step follows either way.
        LocalPlayerPrefs.DeserializePlayerPrefs(a_DataLoaded);

        ConnectToServerAfterUserSignsIn();
    }

    void ConnectToServerAfterUserSignsIn()
    {
        m_PressAnyKeyParent.SetActive(false);
        m_LoadingParent.SetActive(true);
        m_LoadingLabel.text = "CONNECTING TO SERVER...";

        // If the account server is already connected, only the login flag is raised; otherwise a
        // connection is started, and any exception from it is logged rather than stopping sign-in.
        if (NetworkInstance.Instance.m_AccountServer.Connected)
        {
            Debug.Log("Account Server Already Connected, Attempting Login");
            NetworkManager.m_Instance.m_AttemptAccountLogin = true;
        }
        else
        {
            try
            {
                NetworkInstance.Instance.ConnectToAccountServer();
            }
            catch (Exception e)
            {
                Debug.LogError("Exception trying to start a connection to account server [" + e + "].");
            }
        }

        // FinishedSigningIn runs after this short delay whether or not the connection attempt
        // succeeded.
        HelperFunctions.CallFunctionDelayedTime(() =>
        {            
            FinishedSigningIn();
        }, 0.1f);//slow down just a bit, to give more time for the user signin to react     
    }




    void FinishedSigningIn()
    {
        if (MainMenuManager.Instance != null)
        {
            MainMenuManager.Instance.ConsoleUserFinishedSigningIn();
        }
    }

    /// <summary>
    /// Used while joining by invite: the given text is shown in the loading panel and key presses
    /// stop being watched.
    /// </summary>
    public void ShowConsoleUserJoiningGameByInvite(string a_Text)
    {
        m_PressAnyKeyParent.SetActive(false);
        m_LoadingParent.SetActive(true);
        m_LoadingLabel.text = a_Text;

        m_CheckForAnyKeyPressed = false;
    }
    
    void Update()
    {
        //Only check for "Any Key" pressed when video has finished and if no exit message box present
        if (m_CheckForAnyKeyPressed && IntroVideoController.AllVideosFinishedPlaying)
        {
            if(NotificationWindow.m_Instance == null || !NotificationWindow.m_Instance.IsVisible)
            {
                // Keyboard keys are gathered here, but OnAnyKeyPressed only acts on joystick
                // buttons.
                List<KeyCode> _KeyboardKeysPressed = HelperFunctions.GetAllKeyboardKeysPressed(InputKeyPressType.Down);
                List<KeyCode> _JoystickButtonsPressed = HelperFunctions.GetAllJoystickKeysPressed(InputKeyPressType.Down);
                OnAnyKeyPressed(_KeyboardKeysPressed, _JoystickButtonsPressed);          
            }
        }
    }

    //Don't need to check KeyboardKeysPressed because will already be checked by update mouse input flag receiving what keys got pressed
    void OnAnyKeyPressed(List<KeyCode> a_KeyboardKeysPressed, List<KeyCode> a_JoystickButtonsPressed)
    {
        // Each pressed button that maps to a joystick ID of zero or more starts a sign-in on that
        // joystick; a negative ID is only logged.
        for (int i = 0; i < a_JoystickButtonsPressed.Count; i++)
        {
            int _UnityJoystickID = HelperFunctions.GetUnityJoystickIDFromKeyCode(a_JoystickButtonsPressed[i]);
            if (_UnityJoystickID >= 0)
            {
                StartGettingPrimaryUser(_UnityJoystickID);
            }
            else
            {
                Debug.LogWarning("KeyCode [" + a_JoystickButtonsPressed[i] + "] gave Unity Joystick ID [" + _UnityJoystickID + "].");
            }
        }
    }
}
