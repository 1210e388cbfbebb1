/*
 * Sets up and drives one player's split-screen view. Initialize works out the camera viewport from
 * the seat and player count, creates or reuses the GUI screen, and hides the other players'
 * layers. AttachPlayer binds the player, its controllers and team-coloured particles. The shoot
 * cursor is set up by whichever of AttachPlayer and Initialize runs second, since each checks that
 * the other has run. Each frame, Update passes controller input to the camera, GUI and quick chat
 * unless the game is paused, a lock is set, or an input pause is counting down. Enlarge and Shrink
 * animate the viewport between its computed bounds and full screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerUIManager : MonoBehaviour
{
    public CameraControl    m_LocalCamera;
    public GameObject       m_GUIPrefab;
    public GUIManager       m_GUIScreen;
    public ShootCursorManager m_ShootCursorController;

    public Player m_Player;
    public List<Controller> m_Controllers = new List<Controller>();

    public Transform m_WiiUCursor;

    /// <summary>
    /// This lock gates only camera input in Update; m_InputLocked separately gates GUI and
    /// quick-chat input.
    /// </summary>
    public MonoLock m_MovementLock = new MonoLock();

    private int m_ScreenID;
    private bool m_Initialized;
    public bool m_InputLocked;

    /// <summary>
    /// The viewport Initialize computed; Enlarge and Shrink animate between it and full screen.
    /// </summary>
    private Rect m_Bounds;

    private bool m_Animating;

    private float m_InputPauseDuration = 0.0f;
    /// <summary>
    /// Non-null while an input pause is counting down; Update treats that as blocking all input.
    /// </summary>
    private Coroutine m_InputPauseCoroutine = null;

    [SerializeField]
    private QuickChat_SCC m_QuickChat = null;
    public QuickChat_SCC QuickChatMenu { get { return m_QuickChat; } }
    public void AttachPlayer(Player a_Player, bool a_ResetControls = true)
    {
	    // With a_ResetControls false, or no controller list, the current controllers stay.
	    if (a_Player.m_ControllerList != null && a_ResetControls == true)
	    {
	        m_Controllers = a_Player.m_ControllerList;
	    }

	    if (CampaignQuest.CampaignActive == false &&  a_Player.m_Towers.Count > 0 && a_Player.m_Towers[0] != null)
        {
            m_LocalCamera.TrackBackToTower(a_Player.m_Towers[0].transform, 2.0f);
        }

        m_Player = a_Player;
        // GetComponentsInChildren skips inactive objects, so the particle object is switched on
        // for the lookup and off again afterward; Clear and Play restart each system in the new
        // team colour.
        m_LocalCamera.m_CurrentParticlesNearestTowerGO.SetActive(true);

        var temp = m_LocalCamera.m_CurrentParticlesNearestTowerGO.GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem s in temp)
        {
            s.startColor = TeamColorPicker.GetPlayerColor(a_Player.m_PlayerColor, a_Player.m_Race.m_PlayerRace);
            s.Clear();
            s.Play();
        }

        m_LocalCamera.m_CurrentParticlesNearestTowerGO.SetActive(false);

        if (m_Initialized == true)
        {
            m_ShootCursorController.Initialize(m_ScreenID, m_LocalCamera.ScreenCamera.rect, TeamColorPicker.GetPlayerColor(a_Player.m_PlayerColor, a_Player.m_Race.m_PlayerRace));
        }
    }

    public void DettachPlayer()
    {
        m_Player = null;
    }

    public void Initialize(int a_Position, int a_NumOfPlayers, int a_ScreenID)
    {
        m_ScreenID = a_ScreenID;

        m_LocalCamera.m_CameraID = a_Position - 1;

        // Rows = ceil(players / 2): 1 or 2 players give 1 row, 3 or 4 give 2.
        int l_Rows = (int)Mathf.CeilToInt(a_NumOfPlayers / 2f);
        int l_Position = a_Position;

        if(a_NumOfPlayers == 3 && a_Position > 1)
        {    //This is a special case because we have to make space for the third player!
            // With three players, seat 1 takes the whole top row, so seats 2 and 3 move to slots 3
            // and 4 of a 2x2 grid.
            l_Position = a_Position + 1;
        }

        // l_Col is the row counted from the top: slots 1–2 give 1, slots 3–4 give 2.
        int l_Col = (int)Mathf.CeilToInt((float)l_Position / (float)l_Rows); 

        if(a_NumOfPlayers < 3)
        {
            l_Col = 1;
        }

        // Position within the row: slot 3 gives 3 - 2 = 1, slot 4 gives 2.
        int l_ActualPositionForCamera = l_Position - (l_Col - 1) * 2;

        float l_Divisions = 2f;

        if (a_NumOfPlayers == 1)
        {
            l_Divisions = 1f;
        }

        float l_FactorX = 1f / l_Divisions;
        float l_FactorY = 1f / l_Rows;

        // The three-player first seat spans the full width.
        if (a_NumOfPlayers == 3 && a_Position == 1)
        {
            l_FactorX = 1f;
        }
        	
	    if (m_GUIScreen == null)
	    {
	        m_GUIScreen = (Instantiate(m_GUIPrefab, m_GUIPrefab.transform.localPosition, Quaternion.identity) as GameObject).GetComponent<GUIManager>();
	        m_GUIScreen.transform.parent = ScreenManager.m_Instance.m_GlobalScreenGUI.gameObject.transform.parent;
	        // Each new GUI instance sits l_Position double screen widths to the right of the
	        // prefab's position, so different seats do not overlap.
	        m_GUIScreen.transform.localPosition = m_GUIPrefab.transform.localPosition + new Vector3(l_Position * (2 * Screen.width), 0, 0);
	        m_GUIScreen.transform.localScale = m_GUIPrefab.transform.localScale;
        }

        m_GUIScreen.m_PlayerUIManager = this;
        m_GUIScreen.Initialize(a_Position, a_NumOfPlayers, a_ScreenID, this);

        m_LocalCamera.m_UIManager = this;

        // Viewport y starts at the bottom, so the top row gets y = FactorY * (rows - 1). With four
        // players, seat 3 is slot 3, row 2, position 1, giving rect (0, 0, 0.5, 0.5), the
        // bottom-left quarter. With three players, seat 1 gives (0, 0.5, 1, 0.5).
        m_LocalCamera.gameObject.GetComponentInChildren<Camera>().rect = new Rect(l_FactorX * (l_ActualPositionForCamera - 1), l_FactorY * (l_Rows - 1) - l_FactorY * (l_Col - 1), l_FactorX, l_FactorY);

        m_Bounds = m_LocalCamera.gameObject.GetComponentInChildren<Camera>().rect;

        // Keeps x and z and drops the camera's height to 0.
        m_LocalCamera.transform.position = Vector3.zero + new Vector3(m_LocalCamera.transform.position.x, 0, m_LocalCamera.transform.position.z);

        //This is some dirty handling due to the fact the BOTG prefabs are not seperated by Camera for each player instance...
        switch (m_ScreenID)
        {
            // Each case clears the other three players' layers, so screen n still sees
            // SIEGECOM_PLAYER_(n+1) alone of the four; IDs outside 0–3 leave the mask unchanged.
            // Since << binds tighter than |, the shifted bits are combined before ~ inverts them.
            case 0:
                m_LocalCamera.ScreenCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("SIEGECOM_PLAYER_2") | 
                                                            1 << LayerMask.NameToLayer("SIEGECOM_PLAYER_3") | 
                                                            1 << LayerMask.NameToLayer("SIEGECOM_PLAYER_4"));
                break;
            case 1:
                m_LocalCamera.ScreenCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("SIEGECOM_PLAYER_1") | 
                                                            1 << LayerMask.NameToLayer("SIEGECOM_PLAYER_3") | 
                                                            1 << LayerMask.NameToLayer("SIEGECOM_PLAYER_4"));
                break;
            case 2:
                m_LocalCamera.ScreenCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("SIEGECOM_PLAYER_2") | 
                                                            1 << LayerMask.NameToLayer("SIEGECOM_PLAYER_1") | 
                                                            1 << LayerMask.NameToLayer("SIEGECOM_PLAYER_4"));
                break;
            case 3:
                m_LocalCamera.ScreenCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("SIEGECOM_PLAYER_2") | 
                                                            1 << LayerMask.NameToLayer("SIEGECOM_PLAYER_3") | 
                                                            1 << LayerMask.NameToLayer("SIEGECOM_PLAYER_1"));
                break;
        }

        m_Initialized = true;

        if (m_Player != null)
        {
            m_ShootCursorController.Initialize(m_ScreenID, m_LocalCamera.ScreenCamera.rect, TeamColorPicker.GetPlayerColor(m_Player.m_PlayerColor, m_Player.m_Race.m_PlayerRace));

            // Quick chat is set up only once a player is attached and the menu is meant to show.
            if (QuickChatMenu != null && QuickChatMenu.ShowQuickChatMenu == true)
            {
                QuickChatMenu.SetMenuType(QuickChat_SCC.MenuType.CompetitiveMultiplayer);
                QuickChatMenu.Initialise();
            }
        }
    }

    public void Enlarge()
    {
        // Depth 20 draws this camera above the others; it returns to 0 only when a shrink
        // finishes.
        m_LocalCamera.ScreenCamera.depth = 20.0f;
        // Stopping all coroutines cancels a pending shrink, so a later shrink cannot undo this
        // enlargement. A running input pause is started again, or input would stay blocked.
        StopAllCoroutines();
        if (m_InputPauseCoroutine != null)
            m_InputPauseCoroutine = StartCoroutine(Coroutine_InputEnableDelay());
        StartCoroutine(ScreenScaleRoutine(true, 0.25f));
    }

    /// <summary>
    /// A shrink waits one second first, which gives Enlarge time to cancel it through
    /// StopAllCoroutines.
    /// </summary>
    private IEnumerator ScreenScaleRoutine(bool a_Enlarge, float a_TimeToScale)
    {
        if (!a_Enlarge)
        {
            yield return new WaitForSeconds(1.0f);
        }

        m_Animating = true;

        float _currentTime = 0;


        while (m_Animating)
        {
            _currentTime += Time.deltaTime;

            if (a_Enlarge)
            {
                // Mathf.Lerp clamps t at 1, so the frame that overshoots lands exactly on the
                // target; 0.25 s takes about 15 frames at 60 fps.
                m_LocalCamera.ScreenCamera.rect = new Rect(Mathf.Lerp(m_Bounds.x, 0, _currentTime / a_TimeToScale),
                                                            Mathf.Lerp(m_Bounds.y, 0, _currentTime / a_TimeToScale),
                                                            Mathf.Lerp(m_Bounds.width, 1.0f, _currentTime / a_TimeToScale),
                                                            Mathf.Lerp(m_Bounds.height, 1.0f, _currentTime / a_TimeToScale));
            }
            else
            {
                m_LocalCamera.ScreenCamera.rect = new Rect(Mathf.Lerp(0, m_Bounds.x, _currentTime / a_TimeToScale),
                                                            Mathf.Lerp(0, m_Bounds.y, _currentTime / a_TimeToScale),
                                                            Mathf.Lerp(1.0f, m_Bounds.width, _currentTime / a_TimeToScale),
                                                            Mathf.Lerp(1.0f, m_Bounds.height, _currentTime / a_TimeToScale));
            }

            if (_currentTime > a_TimeToScale)
            {
                m_Animating = false;

                // Depth drops only at the end of a shrink, so the view stays in front while it
                // shrinks.
                if(!a_Enlarge)
                    m_LocalCamera.ScreenCamera.depth = 0.0f;
            }

            yield return null;
        }

        yield return null;
    }

    public void Shrink()
    {
        StartCoroutine(ScreenScaleRoutine(false, 0.25f));
    }

    public void DeselectTower()
    {
        m_LocalCamera.DeselectTower();
    }

    public void PauseInputForInterval(float a_Duration)
    {
        // Keeps the longer of the remaining pause and the new request: with 0.5 s left, a 2 s
        // request gives 2 s, while a 0.3 s request with 1 s left changes nothing.
        if (a_Duration > m_InputPauseDuration)
        {
            m_InputPauseDuration = a_Duration;
        }

        // Only one countdown runs; later calls just extend its duration.
        if (m_InputPauseCoroutine == null) {
            m_InputPauseCoroutine = StartCoroutine(Coroutine_InputEnableDelay());
        }
    }

    private IEnumerator Coroutine_InputEnableDelay()
    {
        while (m_InputPauseDuration > 0.0f)
        {
            // Time spent paused or in any other game state does not count down.
            if (GameManager.GetInstance().m_CurrentState == GameManager.GameState.Running)
            {
                m_InputPauseDuration -= Time.deltaTime;
            }

            yield return null;
        }

        Debug.Log("Finished pausing input.");
        // Clearing the handle is what reopens input in Update.
        m_InputPauseCoroutine = null;
    }

    void Update()
    {

        // If either pause flag is set, no input is forwarded at all.
        if (PauseGamePanel_TEMP.IsPaused == false && GameManager.IsGamePaused() == false) 
        {
            if (!m_MovementLock.Locked && m_InputPauseCoroutine == null)
            {
                m_LocalCamera.InputUpdate(m_Controllers);
            }

            if (m_InputLocked == false && m_InputPauseCoroutine == null)
            {
                m_GUIScreen.InputUpdate(m_Controllers);

                if (QuickChatMenu != null)
                {
                    QuickChatMenu.InputUpdate(m_Controllers);
                }
            }
        }
    }
}
