/*
 * Manages the per-player screen layout and the 2D plates that float over world targets.
 * ConfigureSingleScreen or ConfigureSplitScreen attaches local players to PlayerUIManager screens
 * in m_Screens, creating extra screens from m_PlayerScreen_Prefab, and sets camera limits by
 * screen count. The turn and timer methods write round, time and turn state into the
 * GlobalGuiManager, and in online games a coroutine counts down the local player's turn. Tower,
 * tutorial and score plates are all created into the shared m_PlateList, which the show, resize,
 * language-refresh and removal methods then walk. Awake sets the static m_Instance so other code
 * can reach this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenManager : MonoBehaviour
{
    public enum ScreenConfig
    {
        Single_Screen,
        Split_Screen,
    }

    /// <summary>
    /// Added to a tower's height to place its name plate above it.
    /// </summary>
    public const float c_NamePlateOffset = 1.75f;


    public GameObject m_PlayerScreen_Prefab;
    /// <summary>
    /// Set in Awake, so the most recently woken instance is the one stored.
    /// </summary>
    public static ScreenManager m_Instance;

    public GlobalGuiManager m_GlobalScreenGUI;
    public GUIManager m_GUIManager;
    /// <summary>
    /// Set once AddNewPlayer has attached a player to the existing first screen, so later players
    /// get newly created screens.
    /// </summary>
    private bool m_FirstCameraHookedUp;

    //Member Variables
    public ScreenManager.ScreenConfig m_ScreenConfiguration = ScreenConfig.Single_Screen;

    /// <summary>
    /// The list index is the screen ID used by getCameraControl and getGUIManager;
    /// ConfigureSingleScreen expects index 0 to exist already.
    /// </summary>
    public List<PlayerUIManager> m_Screens = new List<PlayerUIManager>();


    [HideInInspector]
    protected Vector3 m_ViewportMidpoint = new Vector3(0.5f, 0.5f, 1.0f);

    //Manage Tower NamePlates
    public GameObject m_TowerPlatePrefab;
    public GameObject m_HelpPlatePrefab;
    public ScoreInfoPlate2D m_ScorePlatePrefab;
    /// <summary>
    /// Shared by all plate kinds; entries can become null once plates are destroyed, so the loops
    /// check for null.
    /// </summary>
    public List<Base2DPlate> m_PlateList;
    /// <summary>
    /// Holds the last value given to ShowTowerPlates; CheckIfShowPlate applies it to newly created
    /// tower plates.
    /// </summary>
    protected bool m_ShowPlates = true;
    [HideInInspector]
    public Transform m_PlateToIgnore;

    public GameObject m_TowersParent;
    public float m_CameraClampRange = 110.0f;

    public CameraControl m_BookViewCameraControl;

    private int m_CurrentGameTurnLimit;

    //Methods
    void Awake()
    {
        m_Instance = this;

        //Add Language change notification
        I18nManager.ReloadStrings -= OnLanguageChanged;
        I18nManager.ReloadStrings += OnLanguageChanged;
    }

    // Use this for initialization
    void Start()
    {
        if (m_TowersParent != null)
        {
            var _Rigidbody = m_TowersParent.GetComponent<Rigidbody>();

            if (_Rigidbody != null)
            {
                Destroy(_Rigidbody);
            }
        }
        else
        {
            Debug.LogError("TowersParent isn't hooked up, please hook it up. (Only if you can't click on towers to select)");
        }

        if (m_BookViewCameraControl != null)
        {
            // The book-view camera is active only on levels whose name does not start with "MP".
            m_BookViewCameraControl.gameObject.SetActive(!JALVIBEXApplication.loadedLevelName.StartsWith("MP"));
        }
    }

    void OnDestroy()
    {
        //Remove Language change notification
        I18nManager.ReloadStrings -= OnLanguageChanged;
    }

    public void ConfigureSingleScreen(Player _LocalPlayer)
    {
        m_ScreenConfiguration = ScreenConfig.Single_Screen;
        if (m_GlobalScreenGUI != null)
        {
            m_GlobalScreenGUI.SetupSingleScreen(_LocalPlayer);
        }

        // Single screen always uses m_Screens[0], initialised as screen 1 of 1 at index 0.
        m_Screens[0].AttachPlayer(_LocalPlayer, true);
        m_Screens[0].Initialize(1, 1, 0);
        m_Screens[0].m_GUIScreen.m_MessageBox.gameObject.SetActive(true);

        if (m_GlobalScreenGUI != null && m_GlobalScreenGUI.m_SinglePlayerBoxes[0] != null && m_Screens[0] != null && m_Screens[0].QuickChatMenu != null)
        {
            m_GlobalScreenGUI.m_SinglePlayerBoxes[0].SetupQuickChatMenu(m_Screens[0].QuickChatMenu);
        }
        else
        {
            Debug.LogError("[" + gameObject.name + "] Failed to set up quickchat menu link", gameObject);
        }
    }

    public void ConfigureSplitScreen(List<Player> _LocalPlayers)
    {
        m_GlobalScreenGUI.SetupSplitScreen(_LocalPlayers);
        m_ScreenConfiguration = ScreenConfig.Split_Screen;
        if (m_GlobalScreenGUI != null)
        {
            m_GlobalScreenGUI.gameObject.SetActive(true);
        }

        //START SPLIT SCREEN CONFIGURATION
        //Get each player's screen set up

        for (int i = 0; i < _LocalPlayers.Count; i++)
        {
            // AddNewPlayer fills the existing first screen for the first player and instantiates
            // screens for the rest. When m_Screens starts with one unused screen, player i ends up
            // on m_Screens[i], matching the m_ScreenID set here.
            AddNewPlayer(_LocalPlayers[i]);
            _LocalPlayers[i].m_ScreenID = i;
        }

        // The camera radius depends on screen count: 2 screens give 54, 4 give 45, and any other
        // count keeps 40.
        float _MaximumCameraRadius = 40.0f;
        switch (m_Screens.Count)
        {
            case 2:
                _MaximumCameraRadius = 54.0f;
                break;
            case 4:
                _MaximumCameraRadius = 45.0f;
                break;
        }

        for (int i = 0; i < m_Screens.Count; i++)
        {
            // Screens are numbered from 1 and also get the total count and their zero-based index;
            // for example, the third of four screens gets (3, 4, 2).
            m_Screens[i].Initialize((i + 1), m_Screens.Count, i);

            m_Screens[i].m_LocalCamera.maxRadius = _MaximumCameraRadius;
            m_Screens[i].m_LocalCamera.panSpeed = 18.0f;
            m_Screens[i].m_LocalCamera.rotationSpeedController = 1.3f;
            m_Screens[i].m_LocalCamera.zoomSpeed = 11.0f;
        }

        for (int i = 0; i < m_Screens.Count; i++)
        {
            // The anchors of each pip manager widget are recomputed only after every screen has
            // been initialised.
            UIWidget _WidgetToRecalculate = m_Screens[i].m_GUIScreen.m_PipManager.GetComponent<UIWidget>();
            if (_WidgetToRecalculate != null)
            {
                _WidgetToRecalculate.ResetAndUpdateAnchors();
            }
        }
    }

    public void AddNewPlayer(Player _Player)
    {
        PlayerUIManager _ScreenComponent = null;
        // The first call, when exactly one screen exists, reuses that screen instead of
        // instantiating a new one.
        if (!m_FirstCameraHookedUp && m_Screens.Count == 1)
        {
            m_Screens[0].AttachPlayer(_Player, true);
            m_FirstCameraHookedUp = true;
            return;
        }
        // New screens take the prefab's position and rotation, are parented under this object, and
        // are then given the prefab's local position.
        _ScreenComponent = ((GameObject)Instantiate(m_PlayerScreen_Prefab, m_PlayerScreen_Prefab.transform.position, m_PlayerScreen_Prefab.transform.localRotation)).GetComponent<PlayerUIManager>();
        _ScreenComponent.gameObject.transform.parent = transform;
        _ScreenComponent.transform.localPosition = m_PlayerScreen_Prefab.transform.localPosition;
        _ScreenComponent.AttachPlayer(_Player, true);

        m_Screens.Add(_ScreenComponent);
    }

    public void DisableGUI(bool _Disable)
    {
        // While a completed campaign is active, the call is ignored and the GUI state is left as
        // it is.
        if (CampaignQuest.CampaignActive && MonoBehaviourSingleton<CampaignQuest>.Instance.CampaignComplete)
        {
            return;
        }

        if (m_GlobalScreenGUI != null)
        {
            m_GlobalScreenGUI.gameObject.SetActive(!_Disable);
        }
        if (m_GUIManager != null)
        {
            // For the GUIManager, disabling turns off its GUI camera rather than deactivating its
            // object.
            m_GUIManager.m_GUICamera.enabled = !_Disable;
        }
    }

    public CameraControl getCameraControl(int _ScreenID = 0)
    {
        // _ScreenID indexes m_Screens directly, so an out-of-range ID throws.
        return m_Screens[_ScreenID].m_LocalCamera;
    }

    public GUIManager getGUIManager(int _ScreenID)
    {
        return m_Screens[_ScreenID].m_GUIScreen;
    }

    public void SetupTimer(int _TurnLimit, int _CurrentPlayer = 0, int _CurrentTime = 0)
    {
        m_CurrentGameTurnLimit = _TurnLimit;
        m_GlobalScreenGUI.m_TimeLeft.text = EndScreenGUI_MatchStats.FormatTimeForEndScreen(_CurrentTime, true);

        m_GlobalScreenGUI.m_TurnBasedSlider.Initialise(GameManager.Instance.m_PlayerList,_TurnLimit);

        // A turn limit of -1 means no limit: the time text shows "N/A" and UpdateTimer stops
        // changing it.
        if (m_CurrentGameTurnLimit == -1)
        {
            m_GlobalScreenGUI.m_TimeLeft.text = "N/A";
        }
    }

    public void UpdateTimer(float _CurrentTime)
    {
        // The text only changes while there is a turn limit and shots remain, so the last time
        // shown stays once shots run out.
        if (m_CurrentGameTurnLimit != -1 && GameManager.Instance.m_ShotsRemaining > 0)
        {
            m_GlobalScreenGUI.m_TimeLeft.text = EndScreenGUI_MatchStats.FormatTimeForEndScreen(_CurrentTime, true);
        }
    }

    public void StartNewTurn(int _Round, Player _Player, int _PlayerIndex, int _CurrentTime = 0)
    {
        m_GlobalScreenGUI.m_RoundNum.text = _Round.ToString();

        if (!GameManager.Instance.IsOnlineGame)
        {
            // Offline, the player boxes are filled starting from the current player and wrapping
            // round the list. With 3 players and _PlayerIndex 2, the boxes get players 2, 0 and 1,
            // capped by the number of boxes.
            int _CurrentPlayerNum = _PlayerIndex;
            for (int i = 0; i < m_GlobalScreenGUI.m_SinglePlayerBoxes.Length && i < GameManager.Instance.m_PlayerList.Count; ++i)
            {
                m_GlobalScreenGUI.m_SinglePlayerBoxes[i].Setup(GameManager.Instance.m_PlayerList[_CurrentPlayerNum]);
                _CurrentPlayerNum = (_CurrentPlayerNum + 1) % GameManager.Instance.m_PlayerList.Count;
            }
        }
        else
        {
            // Online, only the local player's turn starts the countdown; another player's turn
            // stops it.
            bool isMyTurn = _Player.m_IsLocalPlayer;
            m_GlobalScreenGUI.m_MyTurnParent.SetActive(isMyTurn);
            m_GlobalScreenGUI.m_OthersTurnParent.SetActive(!isMyTurn);

            if (isMyTurn)
            {
                // The coroutine is started by name so that StopCoroutine with the same string can
                // end it.
                StartCoroutine("OnlineTurnCounter");
            }
            else
            {
                StopCoroutine("OnlineTurnCounter");
            }

        }

        m_GlobalScreenGUI.m_TurnBasedSlider.NewTurn(_PlayerIndex);
    }

    IEnumerator OnlineTurnCounter()
    {
        // Counts whole seconds from the turn limit down to 0, updating once per second. A limit of
        // 30 shows 30 through 0 over about 31 seconds, then writes 0 once more.
        int _TimeRemaining = m_CurrentGameTurnLimit;

        while (_TimeRemaining >= 0)
        {
            UpdateTimer(_TimeRemaining);
            yield return new WaitForSeconds(1.0f);
            _TimeRemaining--;
        }

        UpdateTimer(0);
    }

    //Creates the Tower NamePlates
    public TowerInfoPlate2D NewNamePlate(TowerNode_Building _Tower, int _Player)
    {
        //NAMEPLATE
        TowerInfoPlate2D _InfoPlate = Instantiate(m_TowerPlatePrefab).GetComponent<TowerInfoPlate2D>();
        // From here on, the plate receives the tower's cooldown-change events.
        _Tower.OnCooldownChange += _InfoPlate.OnStunStateChanged;
        _InfoPlate.PlateInitialize(_Player, _Tower.transform, false);
        // The plate sits m_TowerHeight plus c_NamePlateOffset above the tower; shield energy is 0
        // when the tower has no energy shield.
        _InfoPlate.InfoInitialize(_Tower.m_HitPoints.m_MaximumHP, Vector3.up * (_Tower.m_TowerHeight + c_NamePlateOffset), _Tower.m_EnergyShield != null ? _Tower.m_EnergyShield.m_TotalShieldEnergy : 0);

        // The display name comes from the flinger when there is one, otherwise from the tower
        // name; both go to TranslateTowerName.
        string _TowerName = _Tower.m_TowerNodeFlinger == null ? _Tower.m_TowerName : _Tower.m_TowerNodeFlinger.m_DisplayName;
        _InfoPlate.m_NamePlate.text = HelperFunctions.TranslateTowerName(_Tower.m_TowerName, _TowerName);

        m_PlateList.Add(_InfoPlate);
        // A new tower plate follows the current m_ShowPlates setting.
        CheckIfShowPlate(_InfoPlate);
        return _InfoPlate;
    }

    public TutorialInfoPlate2D NewTutorialPlate(Transform _Target, string _TextID, string _SpriteName, float _SizeMultiple = 1, Action _Callback = null, TutorialInfoPlate2D.CloseCondition _CloseCondition = TutorialInfoPlate2D.CloseCondition.TARGET)
    {
        TutorialInfoPlate2D _InfoPlate = Instantiate(m_HelpPlatePrefab).GetComponent<TutorialInfoPlate2D>();
        _InfoPlate.PlateInitialize(0, _Target, true);
        _InfoPlate.HelpInitialize(_TextID, _SpriteName, _Callback, _CloseCondition, _SizeMultiple);
        m_PlateList.Add(_InfoPlate);
        return _InfoPlate;
    }

    public ScoreInfoPlate2D NewScoreInfoPlate(Vector3 _Position, int _Player, int _ScoreGain)
    {
        // The score plate follows a temporary empty object at _Position, which is destroyed after
        // 8 seconds.
        GameObject _Holder = new GameObject();
        _Holder.transform.position = _Position;
        ScoreInfoPlate2D _InfoPlate = Instantiate(m_ScorePlatePrefab);
        _InfoPlate.PlateInitialize(_Player, _Holder.transform, false);
        _InfoPlate.InitializeScorePlate(_ScoreGain);
        m_PlateList.Add(_InfoPlate);
        Destroy(_Holder, 8);
        return _InfoPlate;
    }

    public void RemoveAllTutorialPlates()
    {
        // This loop does not remove entries from m_PlateList; ShowTowerPlates later drops entries
        // that compare equal to null.
        for (int i = 0; i < m_PlateList.Count; i++)
        {
            if (m_PlateList[i] is TutorialInfoPlate2D)
            {
                (m_PlateList[i] as TutorialInfoPlate2D).ForceDestroy();
            }
        }
    }

    void OnLanguageChanged()
    {
        if (m_PlateList != null && m_PlateList.Count > 0)
        {
            for (int i = 0; i < m_PlateList.Count; i++)
            {
                // Only tower plates are retranslated, from their stored English name with an empty
                // display name.
                if (m_PlateList[i] is TowerInfoPlate2D)
                {
                    (m_PlateList[i] as TowerInfoPlate2D).m_NamePlate.text = HelperFunctions.TranslateTowerName((m_PlateList[i] as TowerInfoPlate2D).EnglishTowerName, string.Empty);
                }
            }
        }
    }

    //to turn the nameplates on/off
    public void ShowTowerPlates(bool _Show)
    {
        m_ShowPlates = _Show;

        //Loops the list of nameplates to destroy associated nameplates
        if (m_PlateList != null && m_PlateList.Count > 0)
        {
            // Destroyed plates are removed in the same pass, and i-- makes the loop recheck the
            // entry that shifted into slot i.
            for (int i = 0; i < m_PlateList.Count; i++)
            {
                if (m_PlateList[i] != null)
                {
                    if (m_PlateList[i].PlateTarget != m_PlateToIgnore)
                    {
                        m_PlateList[i].ShowPlate(_Show);
                    }
                }
                else //Removes nameplate if destroyed
                {
                    m_PlateList.RemoveAt(i);
                    i--;
                }
            }
        }
    }

    //Displays tutorial towers and text
    public void ShowTowerPlateFromTarget(Transform _Target)
    {
        if (m_PlateList != null && m_PlateList.Count > 0)
        {
            for (int i = 0; i < m_PlateList.Count; i++)
            {
                if (m_PlateList[i] != null)
                {
                    // Only tower and tutorial plates on that target are shown; null entries are
                    // skipped here, not removed.
                    if (m_PlateList[i].PlateTarget == _Target && (m_PlateList[i] is TowerInfoPlate2D || m_PlateList[i] is TutorialInfoPlate2D))
                    {
                        m_PlateList[i].ShowPlate(true);
                    }
                }
            }
        }
    }

    public void CheckIfShowPlate(Base2DPlate _Plate)
    {
        if (m_PlateList != null && m_PlateList.Count > 0)
        {
            for (int i = 0; i < m_PlateList.Count; i++)
            {
                // Applies m_ShowPlates to _Plate only if it is a tower plate already in the list.
                if (m_PlateList[i] != null && m_PlateList[i] == _Plate && (m_PlateList[i] is TowerInfoPlate2D))
                {
                    (m_PlateList[i] as TowerInfoPlate2D).ShowPlate(m_ShowPlates);
                }
            }
        }
    }

    //Displays tutorial towers and text
    public void ShowTutorialInfoPlates()
    {
        if (m_PlateList != null && m_PlateList.Count > 0)
        {
            for (int i = 0; i < m_PlateList.Count; i++)
            {
                if (m_PlateList[i] != null && m_PlateList[i] is TutorialInfoPlate2D)
                {
                    m_PlateList[i].ShowPlate(true);
                }
            }
        }
    }

    //adjust naemplate text size
    public void UpdatePlateSize(float _Percentage)
    {

        if (m_PlateList != null && m_PlateList.Count > 0)
        {
            for (int i = 0; i < m_PlateList.Count; i++)
            {
                // The percentage is passed unchanged to each tower plate's AdjustSize.
                if (m_PlateList[i] != null && m_PlateList[i] is TowerInfoPlate2D)
                {
                    (m_PlateList[i] as TowerInfoPlate2D).AdjustSize(_Percentage);
                }
            }
        }
    }

    //Gets the Layer numbers for each player's camera layers
    int GetLayer(int _ScreenID)
    {
        // Maps screen IDs 0 to 3 to the four named player layers; any other ID returns 0.
        switch (_ScreenID)
        {
            case 0:
                return LayerMask.NameToLayer("SIEGECOM_PLAYER_1");
            case 1:
                return LayerMask.NameToLayer("SIEGECOM_PLAYER_2");
            case 2:
                return LayerMask.NameToLayer("SIEGECOM_PLAYER_3");
            case 3:
                return LayerMask.NameToLayer("SIEGECOM_PLAYER_4");
        }

        return 0;
    }

    //to remove nameplates when tower is destroyed
    public void RemovePlate(Base2DPlate _Plate)
    {
        //Loops the list of nameplates to know which ones to remove
        for (int i = 0; i < m_PlateList.Count; i++)
        {
            // Matching entries are compared by reference.
            if (_Plate == m_PlateList[i])
            {
                m_PlateList.RemoveAt(i);
            }
        }
    }

    public void DestroyAllHelpPlates()
    {
        // This has the same effect as RemoveAllTutorialPlates.
        for (int i = 0; i < m_PlateList.Count; i++)
        {
            if (m_PlateList[i] is TutorialInfoPlate2D)
            {
                (m_PlateList[i] as TutorialInfoPlate2D).ForceDestroy();
            }
        }
    }
}
