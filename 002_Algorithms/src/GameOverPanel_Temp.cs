/*
 * Shows the end-of-game panel that names the winner, and sends the player back to the main menu on
 * Escape or the controller B button. Awake stores the static instance and hides the panel. Each
 * Show method sets the labels, then starts the ShowGameOver coroutine. That coroutine waits five
 * seconds and for the book to be idle before opening the panel and setting m_IsGameOverOpen, which
 * is what lets Update start listening for exit input. ExitToMainMenu resets the time scale, clears
 * the game, loads the menu scene through a blank level, and leaves any multiplayer session and
 * voice chat.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameOverPanel_Temp : MonoBehaviour
{
    public GameObject m_Parent;
    public UILabel m_BlueWinsLabel;
    public UILabel m_RedWinsLabel;
    public bool m_IsGameOverOpen = false;

    public static GameOverPanel_Temp m_Instance;

    public UILabel m_PlayerList;
    public UILabel m_TowerList;
    public UILabel m_PlacementList;

    void Awake()
    {      
        m_Instance = this;
        // With no parent assigned, this component's own object is the panel that gets hidden and
        // shown.
        if (m_Parent == null)
        {
            m_Parent = gameObject;
        }

        m_Parent.SetActive(false);
        m_IsGameOverOpen = false;
    }

    //-------------------
    // Update - Temp needs improving
    // Checks for input every update frame.
    //-------------------
    void Update()
    {
        // Exit input is ignored until the ShowGameOver coroutine has finished and opened the
        // panel.
        if (m_IsGameOverOpen)
        {
            if (Input.GetKeyDown(KeyCode.Escape) || MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetAnyXboxButtonDown(JoystickButton.B))
            {
                ExitToMainMenu();
            }
        }
    }

    //-------------------
    // ShowGameOverBlueWins
    // Sets the correct labels to be active and Inactive,
    // then displays the gameover screen.
    //-------------------
    public void ShowGameOverBlueWins()
    {
        m_BlueWinsLabel.gameObject.SetActive(true);
        m_RedWinsLabel.gameObject.SetActive(false);
        StartCoroutine(ShowGameOver());
    }

    //-------------------
    // ShowGameOverRedWins
    // Sets the correct labels to be active and Inactive,
    // then displays the gameover screen.
    //-------------------
    public void ShowGameOverRedWins()
    {
        m_BlueWinsLabel.gameObject.SetActive(false);
        m_RedWinsLabel.gameObject.SetActive(true);
        StartCoroutine(ShowGameOver());
    }

    //Get players color for the label
    public void ShowGameOver(Player a_Player)
    {
        m_BlueWinsLabel.gameObject.SetActive(true);
        m_RedWinsLabel.gameObject.SetActive(false);
        m_BlueWinsLabel.color = Color.white;
        // The text opens with the player's team color as a bracketed hex code so that the name
        // renders in that color, giving "[hex] Name Wins!".
        m_BlueWinsLabel.text =   "[" + TeamColorPicker.GetPlayerColor(a_Player.m_PlayerColor, a_Player.m_Race.m_PlayerRace).ToHex(false) + "] " + a_Player.m_PlayerName + " Wins!";
        StartCoroutine(ShowGameOver());
    }

    //-------------------
    // ShowGameOver - Temp needs improving
    // Waits a few seconds and for the book to be idle, shows the book,
    // then opens the gameover screen.
    //-------------------
    IEnumerator ShowGameOver()
    {
        yield return new WaitForSeconds(5f);

        if( BookManager.Instance != null )      
        {
            // Waits frame by frame while the book is busy, then one more frame before showing it.
            while( BookManager.Instance.IsBusy == true )
            {
                yield return null;
            }

            yield return null;

            BookManager.Instance.ShowBook(true, false);
        }

        m_Parent.SetActive(true);
        m_IsGameOverOpen = true;
    }


    public void PopulateEndGameScreen( List<Player> a_PlayerList )
    {
        // Walks the list from last to first and prepends each entry, so the lines end up in list
        // order. For players A and B, the text becomes "A\nB\n" ahead of any existing text, with
        // placements "1\n2\n". The list order is therefore taken as the ranking.
        for (int i = a_PlayerList.Count; i > 0; i --)
        {
            m_PlayerList.text =  a_PlayerList[i - 1].m_PlayerName + "\n" + m_PlayerList.text;
            m_TowerList.text = a_PlayerList[i - 1].m_TowerCount + "\n" + m_TowerList.text;
            m_PlacementList.text = i + "\n" + m_PlacementList.text;
        }

        Debug.LogError("End game screen loaded");
        StartCoroutine(ShowGameOver());
    }

    //-------------------
    // ExitToMainMenu
    // Loads the main menu.
    //-------------------
    public void ExitToMainMenu()
    {
        if( BookManager.Instance != null )
        {
            BookManager.Instance.ShowBook(false, true, false, null);
        }
        // Resets timeScale to 1 so the menu runs at normal speed even if the game was paused or
        // slowed.
        Time.timeScale = 1.0f;
        GameManager.GetInstance().ClearGame();
        LoadingScreen.ShowGenericLoadingScreen();
        
        JALVIBEXApplication.LoadLevelThroughBlank("scMainMenu");

        if( MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.CurrentMultiplayerSession != null )
        {
            MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.LeaveSession(MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.PrimaryUser, 
                                                                                              MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.CurrentMultiplayerSession,
                                                                                              null);
        }

        VoiceChatManager.Instance.EndVoiceChat();
    }

}
