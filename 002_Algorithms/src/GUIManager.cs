/*
 * Runs one player's slice of the screen GUI. Awake fills in missing panel references from child
 * objects and creates the tech tree, wiring it to the GUI camera and the build menu. Initialize
 * must run next: it chooses the info panel variant, works out this player's viewport from the
 * player count and position, and sets up the message box for the game mode. Each frame,
 * InputUpdate either looks for input that opens the build menu on a tower or passes input to an
 * already open build menu. The class also keeps the tower info plates for EnableHealthBars and
 * raises the GUI camera while the controller-disconnected message is shown.
 */
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class GUIManager : MonoBehaviour
{
    public PlayerUIManager  m_PlayerUIManager;
    public Camera           m_GUICamera;
    public Camera           m_ParticleCamera;
    public BuildMenu        m_BuildMenu;
    public InfoPanel        m_InfoPanel;
    /// <summary>
    /// Two prefab variants; Initialize keeps one of them active and points m_InfoPanel at it.
    /// </summary>
    public InfoPanel        m_InfoPanel_SingleVersion;
    public InfoPanel        m_InfoPanel_SSVersion;
    public PlayerBorder     m_Border;
    public MessageBox       m_MessageBox;
    public TurnInformationManager m_TurnInfoManager;
    public bool m_ScreenHasFocus = false;
    public PlayerUIManager m_UIManager;
    public PipManager m_PipManager;

    public TechTreeManager m_TechTreeManagerPrefab;
    /// <summary>
    /// Created from m_TechTreeManagerPrefab in Awake and exposed read-only through
    /// TechTreeInstance.
    /// </summary>
    private TechTreeManager m_TechTreeManager = null;
    public TechTreeManager TechTreeInstance{get{return m_TechTreeManager;}}

    public TweenAlpha m_CinematicBars;
    public Transform m_HelpBarHolder;
    public Transform m_HealthBarHolder;
    public Transform m_WiiUCursor;
    /// <summary>
    /// Viewport rectangle worked out in Initialize and shared by the GUI and particle cameras.
    /// </summary>
    private Rect m_CameraRect;

    public GameObject m_ControllerDisconnectedMessage;
    /// <summary>
    /// Saved by ShowControllerDisconnectedMessage and restored by
    /// HideControllerDisconnectedMessage.
    /// </summary>
    private float m_GUICameraPreviousDepth = 1f;
    public ControllerConnectionHandler m_ControllerConnectionHandler;

    public GameObject m_PanelOtherStuff;

    /// <summary>
    /// Plates registered through AddTowerPlate; destroyed entries are removed lazily in
    /// EnableHealthBars.
    /// </summary>
    private List<TowerInfoPlate2D> m_TowerInfoPlates = new List<TowerInfoPlate2D>();

    public int m_ScreenID;

    /// <summary>
    /// Falls back to child components when the inspector references are empty, then builds the tech
    /// tree and hands it to the build menu, so m_BuildMenu must be found by that point.
    /// </summary>
    public void Awake()
    {
        if (m_BuildMenu == null)
            m_BuildMenu = GetComponentInChildren<BuildMenu>();

        if (m_InfoPanel == null)
            m_InfoPanel = GetComponentInChildren<InfoPanel>();

        if (m_TechTreeManager == null)
        {
            m_TechTreeManager = Instantiate(m_TechTreeManagerPrefab) as TechTreeManager;

            // On PSVR the tech tree is left without a parent, so the local values set below act as
            // world position, rotation and scale.
            if (!HelperFunctions.IsRunningPSVR)
                m_TechTreeManager.transform.SetParent(m_GUICamera.transform);

            // Reset after parenting so the tech tree sits at the GUI camera's origin and inherits
            // no offset.
            m_TechTreeManager.transform.localPosition = Vector3.zero;
            m_TechTreeManager.transform.localRotation = Quaternion.identity;
            m_TechTreeManager.transform.localScale = Vector3.one;
            m_TechTreeManager.m_UICamera = m_GUICamera;
            m_BuildMenu.m_TechTreeManager = m_TechTreeManager;
        }
    }

    //This function is used to initialize the screen based on the number of players.
    //It also addresses the potential of a gap in the players (i.e. no player 2) for SS.
    public void Initialize(int a_Position, int a_NumOfPlayers, int a_ScreenID, PlayerUIManager a_UIManager)
    {
        // One player uses the single-screen panel and any other count uses the split-screen one;
        // the unused variant is switched off.
        if (a_NumOfPlayers == 1)
        {
            m_InfoPanel = m_InfoPanel_SingleVersion;
            m_InfoPanel_SSVersion.gameObject.SetActive(false);
        }
        else
        {
            m_InfoPanel = m_InfoPanel_SSVersion;
            m_InfoPanel_SingleVersion.gameObject.SetActive(false);
        }

        m_InfoPanel.gameObject.SetActive(true);
        m_ControllerConnectionHandler.Initialize(a_UIManager.m_Player);
        m_UIManager = a_UIManager;
        m_ScreenID = a_ScreenID;

        // Number of rows in the grid: 1 for one or two players, 2 for three or four.
        int _NumOfHorizontalQuads = Mathf.CeilToInt(a_NumOfPlayers / 2f);
        m_BuildMenu.SetScreenID(m_ScreenID);

        // a_Position is 1-based. With three players the top slot spans both columns, so positions
        // 2 and 3 move to grid cells 3 and 4.
        int _TempInt = a_Position;
        if (a_NumOfPlayers == 3)
        {
            if (a_Position > 1)
            {
                _TempInt = a_Position + 1;
            }
        }

        // _PosY is the row counted from the top and _PosX the column. With four players, position
        // 3 gives _PosY = ceil(3/2) = 2 and _PosX = 3 - 2 = 1.
        int _PosY = Mathf.CeilToInt((float)_TempInt / (float)_NumOfHorizontalQuads);
        if (a_NumOfPlayers < 3)
        {
            // With one or two players there is a single row, so _PosX ends up equal to the
            // position.
            _PosY = 1;
        }
        int _PosX = _TempInt - ((_PosY - 1) * 2);

        float _WidthDivider = 2f;
        if (a_NumOfPlayers == 1)
        {
            _WidthDivider = 1f;
        }

        float _Width = 1f / _WidthDivider;
        float _Height = 1f / _NumOfHorizontalQuads;

        //If it is a special case of 3 players, and this is the first player, set the width to 1.
        if (a_NumOfPlayers == 3 && a_Position == 1)
        {
            _Width = 1;
        }

        // Unity viewport y runs up from the bottom, so row 1 gets the highest y. With three
        // players, position 1 gives (0, 0.5, 1, 0.5), the top half; position 2 gives (0, 0, 0.5,
        // 0.5); position 3 gives (0.5, 0, 0.5, 0.5). With two players, position 2 gives (0.5, 0,
        // 0.5, 1).
        m_CameraRect = new Rect(_Width * (_PosX - 1), (_Height * (_NumOfHorizontalQuads - 1)) - (_Height * (_PosY - 1)), _Width, _Height);

        m_GUICamera.rect = m_CameraRect;
        m_ParticleCamera.rect = m_CameraRect;

		// Local split-screen hides the round banner and the message box, online skirmish turns the
		// message box into chat, and every other mode moves it down.
		GameConditions.GameModeType currentGameMode_ = GameManager.GetInstance().m_GameRules.m_GameMode;
		if (currentGameMode_ == GameConditions.GameModeType.Local_Splitscreen)
		{
			m_TurnInfoManager.m_InfoBanner.SetActive(false);
            m_MessageBox.gameObject.SetActive(false);
		}
		else if (currentGameMode_ == GameConditions.GameModeType.Online_Skirmish)
		{
			m_MessageBox.SetupForChat();
		}
		else
		{
			// move the Mesage box down to the bottom of the screen in campaign and any other game mode besides SS or OS
			m_MessageBox.transform.localPosition = m_MessageBox.transform.localPosition - new Vector3(0 , m_MessageBox.transform.localPosition.y , 0);
		}

        // The picture-in-picture manager follows the same screen camera this player's raycasts
        // use.
        if (m_PipManager != null)
            m_PipManager.m_AttachedCamera = m_UIManager.m_LocalCamera.ScreenCamera;
    }

    //This is where the BuildMenu is activated.
    private void SetupBuildMenu(ref RaycastHit hit, List<Controller> a_Controllers, int i)
    {
        // Opens the build menu only for a flinger tower owned by this screen's player that has
        // something to fling and has not disabled its menu. The building's PlayerID is one higher
        // than m_PlayerID, hence the - 1.
        if (hit.transform.GetComponent<TowerNode_Flinger>() != null)
            if (hit.transform.GetComponent<TowerNode_Building>().m_HitPoints.PlayerID - 1 == m_UIManager.m_Player.m_PlayerID)
                if (hit.transform.GetComponent<TowerNode_Flinger>().m_ThingsToFling.Length > 0)
                    if (!hit.transform.GetComponent<TowerNode_Flinger>().m_DisableBuildMenu)
                    {
                        m_UIManager.m_LocalCamera.TrackBackToTower(hit.transform, 2);
                        m_BuildMenu.Enable(a_Controllers[i], hit.transform.GetComponent<TowerNode_Flinger>(), m_ScreenID);
                    }
    }

    /// <summary>
    /// Takes every controller for this screen and does nothing while input is locked or the game is
    /// not running. While the build menu is closed it looks for input that opens it; while the menu
    /// is open or aiming, input goes to the build menu instead.
    /// </summary>
    public void InputUpdate(List<Controller> a_Controllers)
    {
        if (m_UIManager != null)
            if (!m_UIManager.m_InputLocked && GameManager.GetInstance().m_CurrentState==GameManager.GameState.Running)
            {
                for (int i = 0; i < a_Controllers.Count; ++i)
                {
                    if (!m_BuildMenu.m_BuildMenuActive && !m_BuildMenu.m_isAiming)
                    {
                        if (GameManager.GetInstance().m_GameRules.m_TurnBased || !GameManager.GetInstance().m_GameRules.m_TurnBased)
                            if (!m_UIManager.m_LocalCamera.m_Tracking)
                            {
                                // Releasing down arrow makes the camera track back to the
                                // highlighted node and then opens the build menu on it.
                                if (a_Controllers[i].GetButtonUp(InputManager.INPUT_BUTTONS.DOWNARROW))
                                {
                                    bool buildMenuEnabled = false;


                                    if (!buildMenuEnabled)
                                    {
                                        if (m_UIManager.m_LocalCamera.m_CurrentlyHighlightedNode != null)
                                        {
                                            m_UIManager.m_LocalCamera.TrackBackToTower(m_UIManager.m_LocalCamera.m_CurrentlyHighlightedNode.transform, 2);
                                            m_BuildMenu.Enable(a_Controllers[i], m_UIManager.m_LocalCamera.m_CurrentlyHighlightedNode, m_ScreenID);
                                        }
                                    }
                                }
                                else if (a_Controllers[i].GetButtonDown(InputManager.INPUT_BUTTONS.BACKTRIGGER))
                                {
									bool plateMode = true;
									if (plateMode)
									{
										// Moves the shared static display type to the next enum
										// value, wrapping from the last value back to the first,
										// then notifies the listeners so every plate changes
										// together.
										TowerInfoPlate2D.m_PlateDisplayType = (TowerInfoPlate2D.PlateDisplayType)(((int)TowerInfoPlate2D.m_PlateDisplayType + 1) % System.Enum.GetValues (typeof(TowerInfoPlate2D.PlateDisplayType)).Length);
										if (TowerInfoPlate2D.OnPlateDisplayTypeChanged != null) {

											TowerInfoPlate2D.OnPlateDisplayTypeChanged(TowerInfoPlate2D.m_PlateDisplayType);
										}
									}
                                }
                                // Keyboard-and-mouse controllers on platforms other than PS4 can
                                // also open the menu by left-clicking or touching a tower, with a
                                // 100-unit raycast from this screen's camera.
                                if (a_Controllers[i] is KeyboardMouseController && !HelperFunctions.IsRunningOnPS4)
                                {
                                    RaycastHit hit;
									if (Input.GetMouseButtonDown(0) && Physics.Raycast(m_UIManager.m_LocalCamera.ScreenCamera.ScreenPointToRay(Input.mousePosition), out hit, 100))
									{
                                        SetupBuildMenu(ref hit, a_Controllers, i);
									}

                                    // Only the first touch is checked.
                                    if (Input.touchCount > 0)
                                    if (Physics.Raycast(m_UIManager.m_LocalCamera.ScreenCamera.ScreenPointToRay(new Vector3(Input.GetTouch(0).position.x,Input.GetTouch(0).position.y,0)), out hit, 100))
                                    {
                                        SetupBuildMenu(ref hit, a_Controllers, i);
                                    }
                                }
                            }
                    }
                    else
                    {
                        // When the build menu reports that it used the input, the method returns,
                        // so controllers later in the list get nothing this frame.
                        if (a_Controllers[i] is KeyboardMouseController)
                        {
                            if (!HelperFunctions.IsRunningOnPS4 && m_BuildMenu.HandleUserInput(a_Controllers[i]))
                                return;
                        }
                        else
                            if (m_BuildMenu.HandleUserInput(a_Controllers[i]))
                                return;
                    }
                }
            }
    }

    private void HandleMotionInput(int a_ControllerIndex)
    {
    }

    public void TweenCinematicBars(bool a_FadeIn)
    {
        if (a_FadeIn)
            m_CinematicBars.PlayForward();
        else
            m_CinematicBars.PlayReverse();
    }

    public void EnableHealthBars(bool a_Enable)
    {
        // Destroyed plates compare equal to null in Unity. They are removed here, and i steps back
        // so the element that slides into slot i is not skipped.
        for(int i = 0; i < m_TowerInfoPlates.Count; i++)
        {
            if(m_TowerInfoPlates[i] == null)
            {
                m_TowerInfoPlates.RemoveAt(i);
                i--;
            }
            else
                m_TowerInfoPlates[i].ShowPlate(a_Enable);
        }
    }

    public void AddTowerPlate(TowerInfoPlate2D a_NewPlate)
    {
        // A plate already in the list is ignored, so EnableHealthBars never toggles the same plate
        // twice.
        if (!m_TowerInfoPlates.Contains(a_NewPlate))
            m_TowerInfoPlates.Add(a_NewPlate);
    }

    public void RemoveTowerPlate(TowerInfoPlate2D a_PlateToRemove)
    {
        m_TowerInfoPlates.Remove(a_PlateToRemove);
    }

    public void WriteMessageToLog(string a_Message)
    {
        if (m_MessageBox != null)
            m_MessageBox.AddMessage(a_Message);
    }

    public void ActivateBuildMenu(TowerNode_Flinger m_Tower)
    {
        // Opened with no controller, unlike InputUpdate, which passes the controller that
        // triggered it.
        m_BuildMenu.Enable(null, m_Tower, m_ScreenID);
    }

    public void DeactivateBuildMenu()
    {
        m_BuildMenu.Disable();
        // Uses the tech tree reference that Awake gave to the build menu.
        m_BuildMenu.m_TechTreeManager.CloseTechTree();
    }

    public void ShowControllerDisconnectedMessage()
    {
        m_ControllerDisconnectedMessage.SetActive(true);
        // The current depth is saved before it is raised to 100, which draws the GUI camera above
        // the others; Hide restores it.
        m_GUICameraPreviousDepth = m_GUICamera.depth;
        m_GUICamera.depth = 100;
        m_GUICamera.enabled = true;
        m_PanelOtherStuff.SetActive(false);
    }

    public void HideControllerDisconnectedMessage()
    {
        m_ControllerDisconnectedMessage.SetActive(false);
        m_GUICamera.depth = m_GUICameraPreviousDepth;
        // The GUI camera is left disabled afterwards, whatever state it had before Show.
        m_GUICamera.enabled = false;
        m_PanelOtherStuff.SetActive(true);
    }
}
