/*
 * Runs the control-scheme screen. OnEnable builds one list item per scheme loaded by
 * SchemeSaveLoadHelper, creating a locked default when none exist, then reselects the scheme whose
 * ID is stored in LocalPlayerPrefs, or else the first; OnDisable destroys the items. Selection is
 * kept as a pair, the ControlScheme and its list item, and adding or deleting items re-links
 * up/down navigation. Holding the joystick cancel or delete button fills progress sprites through
 * timers that Update drains. SaveAndExit writes every scheme, stores the selected ID and resets
 * input defaults for the keyboard and two Xbox controllers.
 */
using System.Collections.Generic;
using UnityEngine;

public class RebindKeyGUIManager : MonoBehaviour
{
    public GameObject m_AssignKeyDialogBox;
    public GameObject m_AssignKeyDialogBoxKeyboardMouseParent;
    public GameObject m_AssignKeyDialogBoxJoystickParent;
    public GameObject m_ControlSchemeItem;
    public GameObject m_ControlsManagerObject;
    public GameObject m_OpenControlsManagerButton;
    public GameObject m_SchemeListParent;
    public GameObject m_NewSchemePopUpParent;
    public GameObject m_DeleteSchemePopupParent;
    public UISprite m_AssignKeyJoystickCancelProgressSprite;
    public UISprite m_AssignKeyJoystickClearProgressSprite;
    public UILabel m_ControlsManagerLabel;
    public UILabel m_AssignKeyDialogText;
    public UILabel m_CurrentSchemeLabel;
    public UIInput m_NewSchemeLabel;
    public UILabel m_DeleteSchemeLabel;
    public GameObject m_DeleteOptionsKeyBoard;
    public GameObject m_DeleteOptionsController;
    public UIScrollView m_KeyScrollView;
    public UIWidgetKeyboardControls m_SchemeListSelectorControls;
    public UIXbox360Events m_JoyStickKeyHandler;
    public GameObject[] m_HideWhenControlsOpen;
    public GameObject[] m_ShowWhenControlsOpen;
    /// <summary>
    /// Delay, in the same seconds as the hold timers, before the fill bar rises above zero; Update
    /// subtracts it from both the timer and the hold target.
    /// </summary>
    public float m_TimeToWaitBeforeShowingProgress = 0.1f;
    /// <summary>
    /// Hold target: UpdateJoystickCancelProgress and UpdateJoystickDeleteProgress return true once
    /// their timer reaches this value.
    /// </summary>
    public float m_TimeToHoldForExitingButton = 1.1f;
    /// <summary>
    /// Created empty in Awake; Refresh asks every entry to reload its key text, so the labels
    /// follow the selected scheme and device type.
    /// </summary>
    public List<RebindKeyButton> m_RebindButtons;
    /// <summary>
    /// List order sets the navigation ring, the ID given to a new scheme and the order passed to
    /// SaveAllSchemes.
    /// </summary>
    public List<ControlSchemeItem> m_ControlSchemeItemList;
    public int m_ChosenControllerIndex;
    public ControlScheme m_CurrentlySelectedScheme;
    public ControlSchemeItem m_CurrentlySelectedSchemeItem;
    public bool m_KeyBoardSelected;
    public GameObject m_BackButton;
    /// <summary>
    /// Hold timers: the Update*Progress methods raise them at twice deltaTime, Update drains them
    /// at deltaTime, and ShowDialog resets them to zero.
    /// </summary>
    private float m_TimeHeldCancelButton;
    private float m_TimeHeldDeleteButton;
    private void OnEnable()
    {
        // InitializeList appends, so the list must start empty; OnDisable destroys and clears the
        // items to keep each enable/disable pair balanced.
        InitializeList(SchemeSaveLoadHelper.LoadAllSchemes());
        if (m_ControlSchemeItemList.Count < 1)
        {
            // With no saved schemes, a default with ID 0 is made; m_DevTheme set to true makes
            // OpenDeleteWindow refuse it.
            ControlScheme _NewScheme = new ControlScheme();
            _NewScheme.m_Name = "Default (Locked)";
            _NewScheme.m_ID = 0;
            _NewScheme.m_DevTheme = true;
            CreateNewScheme(_NewScheme);
            // By now SortSchemeInList's single-item case has selected the new item, so
            // m_CurrentlySelectedScheme is this default.
            SchemeSaveLoadHelper.SaveOneScheme(m_CurrentlySelectedScheme);
        }
        if (LocalPlayerPrefs.HasKey("Scheme"))
        {
            // If no item matches the stored ID, the first item is selected.
            bool _Found = false;
            // The loop doesn't stop at a match, so with duplicate IDs the last matching item ends
            // up selected.
            for (int i = 0; i < m_ControlSchemeItemList.Count; i++)
            {
                if (m_ControlSchemeItemList[i].m_SchemeActual.m_ID == LocalPlayerPrefs.GetInt("Scheme"))
                {
                    SelectScheme(m_ControlSchemeItemList[i]);
                    _Found = true;
                }
            }
            if (!_Found)
            {
                SelectScheme(m_ControlSchemeItemList[0]);
            }
        }
        else
        {
            SelectScheme(m_ControlSchemeItemList[0]);
        }
        Refresh();
        // The joystick key handler stays off while this screen is enabled and is turned back on in
        // OnDisable.
        if (m_JoyStickKeyHandler != null)
        {
            m_JoyStickKeyHandler.enabled = false;
        }
    }
    private void OnDisable()
    {
        for (int i = 0; i < m_ControlSchemeItemList.Count; i++)
        {
            Destroy(m_ControlSchemeItemList[i].gameObject);
        }
        m_ControlSchemeItemList.Clear();
        if (m_JoyStickKeyHandler != null)
        {
            m_JoyStickKeyHandler.enabled = true;
        }
    }
    private void Awake()
    {
        m_RebindButtons = new List<RebindKeyButton>();
    }
    private void Start()
    {
        // Only the keyboard and mouse controller (index 0) gets defaults at startup; SaveAndExit
        // applies indices 0 to 2.
        ApplyScheme(0);
    }
    private void Update()
    {
        if (m_TimeHeldCancelButton > 0)
        {
            m_TimeHeldCancelButton -= Time.deltaTime;
            if (m_TimeHeldCancelButton < 0)
            {
                m_TimeHeldCancelButton = 0;
            }
            float _Length = 0.0f;
            // Fill maps timer values from the wait time up to the hold target onto 0 to 1. With
            // the defaults 0.1 and 1.1, a timer of 0.6 gives (0.6 - 0.1) / 1.0 = 0.5; below 0.1
            // the value is negative.
            float _TimeAdjusted = m_TimeHeldCancelButton - m_TimeToWaitBeforeShowingProgress;
            _Length = (_TimeAdjusted) / (m_TimeToHoldForExitingButton - m_TimeToWaitBeforeShowingProgress);
            m_AssignKeyJoystickCancelProgressSprite.fillAmount = _Length;
        }
        if (m_TimeHeldDeleteButton > 0)
        {
            m_TimeHeldDeleteButton -= Time.deltaTime;
            if (m_TimeHeldDeleteButton < 0)
            {
                m_TimeHeldDeleteButton = 0;
            }
            float _Length = 0.0f;
            float _TimeAdjusted = m_TimeHeldDeleteButton - m_TimeToWaitBeforeShowingProgress;
            _Length = (_TimeAdjusted) / (m_TimeToHoldForExitingButton - m_TimeToWaitBeforeShowingProgress);
            m_AssignKeyJoystickClearProgressSprite.fillAmount = _Length;
        }
        if (m_BackButton != null)
        {
            // B on any Xbox pad closes the manager, but only while the back button is the selected
            // UI object.
            if (MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetAnyXboxButtonDown(JoystickButton.B))
            {
                if (UICamera.selectedObject == m_BackButton)
                {
                    CloseControlsManager();
                }
            }
        }
    }
    #region Basic Scheme Functions
    public void CreateNewScheme(ControlScheme a_NewScheme)
    {
        // Saves first, then adds one list item; InitializeList re-links navigation for the whole
        // list.
        SchemeSaveLoadHelper.SaveOneScheme(a_NewScheme);
        InitializeList(new List<ControlScheme> { a_NewScheme });
    }
    /// <summary>
    /// The new-scheme popup's confirm: a scheme named as its field, with the next free ID, selected.
    /// </summary>
    public void CreateNewScheme()
    {
        ControlScheme _NewScheme = new ControlScheme();
        _NewScheme.m_Name = m_NewSchemeLabel.value;
        // The next ID is the last list item's ID plus one: with items whose IDs are 0, 1 and 4 in
        // that order, the new scheme gets 5.
        _NewScheme.m_ID = m_ControlSchemeItemList[m_ControlSchemeItemList.Count - 1].m_SchemeActual.m_ID + 1;
        CreateNewScheme(_NewScheme);
        // CreateNewScheme appended the new item, so the last entry is the one just made.
        SelectScheme(m_ControlSchemeItemList[m_ControlSchemeItemList.Count - 1]);
        m_NewSchemePopUpParent.SetActive(false);
    }
    public void OpenNewSchemeWindow()
    {
        // The default name uses the current item count, so three items give "Scheme Number. 3".
        m_NewSchemeLabel.value = "Scheme Number. " + m_ControlSchemeItemList.Count;
        m_NewSchemePopUpParent.SetActive(true);
    }
    public void DeleteCurrentScheme()
    {
        var isSchemefound = false;
        // Matches by item reference. The flag limits deletion to one item, and since RemoveAt
        // shifts later items, the loop simply carries on over the shorter list.
        for (int i = 0; i < m_ControlSchemeItemList.Count; i++)
        {
            if (m_ControlSchemeItemList[i] == m_CurrentlySelectedSchemeItem)
            {
                if (!isSchemefound)
                {
                    SchemeSaveLoadHelper.DeleteOneScheme(m_CurrentlySelectedScheme.m_ID);
                    Destroy(m_ControlSchemeItemList[i].gameObject);
                    m_ControlSchemeItemList.RemoveAt(i);
                    Debug.Log("Scheme Deleted");
                    isSchemefound = true;
                }
            }
        }
        // Selection falls back to the first remaining item.
        if (m_ControlSchemeItemList.Count > 0)
        {
            SelectScheme(m_ControlSchemeItemList[0]);
        }
        CloseDeleteWindow();
        // Re-links navigation after the removal; with one item left, this also selects that item
        // again.
        SortSchemeInList();

    }
    public void SelectScheme(ControlSchemeItem _SchemeItem)
    {
        // Hides the previous item's selection sprite before switching, so only the newly chosen
        // item shows it.
        if (m_CurrentlySelectedSchemeItem != null)
        {
            m_CurrentlySelectedSchemeItem.m_SelectionSprite.gameObject.SetActive(false);
        }
        m_CurrentlySelectedScheme = _SchemeItem.m_SchemeActual;
        m_CurrentlySelectedSchemeItem = _SchemeItem;
        m_CurrentlySelectedSchemeItem.m_SelectionSprite.gameObject.SetActive(true);
        // Refresh reloads every rebind button's text, the grid is repositioned, and the header
        // shows the scheme's name.
        Refresh();
        m_SchemeListParent.GetComponent<UIGrid>().Reposition();
        m_CurrentSchemeLabel.text = m_CurrentlySelectedSchemeItem.m_SchemeActual.m_Name;
    }
    void ApplyScheme(int a_ControllerIndex)
    {
        // Index 0 means the keyboard and mouse controller; any other value is passed to
        // GetXboxController as an Xbox pad index. Either way, that controller's input group is
        // reset with SetDefaults.
        if (a_ControllerIndex == 0)
        {
            Controller _KeyboardController = MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetKeyboardMouseController();
            JALVIBEXInput.GetInputGroup(_KeyboardController.InputOwnerIndex).SetDefaults(_KeyboardController);
        }
        else
        {
            Controller _XBoxController = MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetXboxController(a_ControllerIndex);
            JALVIBEXInput.GetInputGroup(_XBoxController.InputOwnerIndex).SetDefaults(_XBoxController);
        }
    }
    private void InitializeList(List<ControlScheme> a_Schemes)
    {
        for (int i = 0; i < a_Schemes.Count; i++)
        {
            // The template is cloned and then activated, so it may sit inactive in the scene.
            GameObject clone = Instantiate(m_ControlSchemeItem) as GameObject;
            ControlSchemeItem _Item = clone.GetComponent<ControlSchemeItem>();
            _Item.gameObject.SetActive(true);
            // Setting transform.parent keeps the world transform, which changes local scale;
            // resetting it to one sizes the item to the list.
            _Item.gameObject.transform.parent = m_SchemeListParent.transform;
            _Item.transform.localScale = Vector3.one;
            _Item.Initialize(a_Schemes[i]);
            m_ControlSchemeItemList.Add(_Item);
        }
        SortSchemeInList();
    }
    /// <summary>
    /// No reordering happens here. Items are linked in a wrap-around ring for up/down navigation,
    /// and the selector's click target is the first item. With three items, item 0 goes down to 1
    /// and up to 2, and item 2 goes down to 0 and up to 1. A single item is selected and given no
    /// links; an empty list only repositions the grid.
    /// </summary>
    public void SortSchemeInList()
    {
        for (int i = 0; i < m_ControlSchemeItemList.Count; i++)
        {
            if (m_ControlSchemeItemList.Count == 1)
            {
                SelectScheme(m_ControlSchemeItemList[0]);
                m_SchemeListSelectorControls.m_SelectOnClick = m_ControlSchemeItemList[i].GetComponent<UIWidgetKeyboardControls>();
            }
            else if (i == 0)
            {
                m_SchemeListSelectorControls.m_SelectOnClick = m_ControlSchemeItemList[i].GetComponent<UIWidgetKeyboardControls>();
                m_ControlSchemeItemList[i].GetComponent<UIWidgetKeyboardControls>().m_SelectOnDown = m_ControlSchemeItemList[i + 1].GetComponent<UIWidgetKeyboardControls>();
                m_ControlSchemeItemList[i].GetComponent<UIWidgetKeyboardControls>().m_SelectOnUp = m_ControlSchemeItemList[m_ControlSchemeItemList.Count - 1].GetComponent<UIWidgetKeyboardControls>();
            }
            else if (i == m_ControlSchemeItemList.Count - 1)
            {
                m_ControlSchemeItemList[i].GetComponent<UIWidgetKeyboardControls>().m_SelectOnDown = m_ControlSchemeItemList[0].GetComponent<UIWidgetKeyboardControls>();
                m_ControlSchemeItemList[i].GetComponent<UIWidgetKeyboardControls>().m_SelectOnUp = m_ControlSchemeItemList[i - 1].GetComponent<UIWidgetKeyboardControls>();
            }
            else
            {
                m_ControlSchemeItemList[i].GetComponent<UIWidgetKeyboardControls>().m_SelectOnDown = m_ControlSchemeItemList[i + 1].GetComponent<UIWidgetKeyboardControls>();
                m_ControlSchemeItemList[i].GetComponent<UIWidgetKeyboardControls>().m_SelectOnUp = m_ControlSchemeItemList[i - 1].GetComponent<UIWidgetKeyboardControls>();
            }
        }
        m_SchemeListParent.GetComponent<UIGrid>().Reposition();
    }
    #endregion
    #region ControlsUI
    public void ChangeControllerType()
    {
        // Flips between the keyboard/mouse and controller views; Refresh then reloads button text
        // and the header label.
        if (m_KeyBoardSelected)
        {
            m_KeyBoardSelected = false;
        }
        else
        {
            m_KeyBoardSelected = true;
        }
        Refresh();
    }
    public void Refresh()
    {
        for (int i = 0; i < m_RebindButtons.Count; i++)
        {
            m_RebindButtons[i].LoadKeyValueText();
        }
        if (!m_KeyBoardSelected)
        {
            m_ControlsManagerLabel.text = "CONTROLLER ";
        }
        else
        {
            m_ControlsManagerLabel.text = "KEYBOARD / MOUSE";
        }
    }
    public bool UpdateJoystickCancelProgress()
    {
        // Called once per frame while held, this adds 2 × deltaTime while Update takes away 1 ×
        // deltaTime, a net gain of deltaTime. With the default 1.1 target, about 1.1 s of holding
        // returns true. Once released, the timer drains back to 0.
        m_TimeHeldCancelButton += Time.deltaTime * 2f;
        return m_TimeHeldCancelButton >= m_TimeToHoldForExitingButton;
    }
    public bool UpdateJoystickDeleteProgress()
    {
        // Same timing as the cancel hold, on its own timer and fill sprite.
        m_TimeHeldDeleteButton += Time.deltaTime * 2f;
        return m_TimeHeldDeleteButton >= m_TimeToHoldForExitingButton;
    }
    #endregion
    #region Assign Key Box
    public void ShowDialog(string a_ControlName)
    {
        m_AssignKeyDialogBox.SetActive(true);
        if (m_AssignKeyDialogBoxKeyboardMouseParent != null)
        {
            // Only the panel that matches m_KeyBoardSelected is shown.
            m_AssignKeyDialogBoxKeyboardMouseParent.SetActive(m_KeyBoardSelected);
        }
        if (m_AssignKeyDialogBoxJoystickParent != null)
        {
            // Opening the joystick panel zeroes both timers and fills, so an earlier hold can't
            // carry into this dialog.
            m_TimeHeldCancelButton = 0.0f;
            m_TimeHeldDeleteButton = 0.0f;
            m_AssignKeyJoystickCancelProgressSprite.fillAmount = 0.0f;
            m_AssignKeyJoystickClearProgressSprite.fillAmount = 0.0f;
            m_AssignKeyDialogBoxJoystickParent.SetActive(!m_KeyBoardSelected);
        }
        m_AssignKeyDialogText.text = a_ControlName;
        // Hands keyboard/controller navigation to the dialog's own widget controls.
        m_AssignKeyDialogBox.GetComponent<UIWidgetKeyboardControls>().SelectWidgetKeyboardControls(KeyCode.None, false);
    }
    public void HideDialog(string a_ControlName)
    {
        m_AssignKeyDialogBox.SetActive(false);
    }
    #endregion
    public void SaveAndExit()
    {
        // Schemes are written out in list order.
        ControlScheme[] _ArrayOfSchemes = new ControlScheme[m_ControlSchemeItemList.Count];
        for (int i = 0; i < m_ControlSchemeItemList.Count; i++)
        {
            _ArrayOfSchemes[i] = m_ControlSchemeItemList[i].m_SchemeActual;
        }
        SchemeSaveLoadHelper.SaveAllSchemes(_ArrayOfSchemes);
        if (m_CurrentlySelectedScheme != null)
        {
            // Stored under "Scheme", the key OnEnable reads to reselect this scheme next time.
            LocalPlayerPrefs.SetInt("Scheme", m_CurrentlySelectedScheme.m_ID);
        }
        // Defaults go to the keyboard and mouse controller and to Xbox controllers 1 and 2.
        ApplyScheme(0);
        ApplyScheme(1);
        ApplyScheme(2);
        CloseControlsManager();
    }
    #region Open And Close Controls Manager
    public void OpenControlsManager()
    {
        m_ControlsManagerObject.SetActive(true);
        m_OpenControlsManagerButton.SetActive(false);
    }
    public void CloseControlsManager()
    {
        m_ControlsManagerObject.SetActive(false);
        m_OpenControlsManagerButton.SetActive(true);
    }
    public void OpenDeleteWindow()
    {
        // Schemes with m_DevTheme set, such as the default made in OnEnable, never open the delete
        // popup.
        if (!m_CurrentlySelectedScheme.m_DevTheme)
        {
            m_DeleteSchemeLabel.text = m_CurrentlySelectedScheme.m_Name;
            m_DeleteSchemePopupParent.SetActive(true);
        }
    }
    public void CloseDeleteWindow()
    {
        m_DeleteSchemePopupParent.SetActive(false);
    }
    #endregion
    #region Navigation
    public void Navigate(UIWidget a_Button, bool a_Up = false)
    {
        int _RowAmount = m_RebindButtons.Count / 2;
        int _RowSize = a_Button.height;
        _RowAmount *= _RowSize;
        _RowSize += 8; //Magic Number...  Alert! 
    }
    #endregion
    #region String Text Functions 
    public void GetJoyStickSprite(JoystickButton a_KeyCode, UISprite a_Sprite)
    {
        // Adds a ConsoleButtonSprite if the sprite lacks one. For any button other than None, that
        // component receives the button type and ReAssign; None hides the sprite's object.
        var _ButtonSprite = a_Sprite.GetComponent<ConsoleButtonSprite>();
        if (_ButtonSprite == null)
        {
            _ButtonSprite = a_Sprite.gameObject.AddComponent<ConsoleButtonSprite>();
        }
        if (a_KeyCode != JoystickButton.None)
        {
            if (_ButtonSprite != null)
            {
                _ButtonSprite.m_ButtonType = a_KeyCode;
                _ButtonSprite.ReAssign();
            }
            else
            {
                switch (a_KeyCode.ToString())
                {
                    case "A":
                        a_Sprite.spriteName = "XboxOne_A";
                        break;
                    case "B":
                        a_Sprite.spriteName = "XboxOne_B";
                        break;
                    case "X":
                        a_Sprite.spriteName = "XboxOne_X";
                        break;
                    case "Y":
                        a_Sprite.spriteName = "XboxOne_Y";
                        break;
                    case "LB":
                        a_Sprite.spriteName = "XboxOne_LB";
                        break;
                    case "RB":
                        a_Sprite.spriteName = "XboxOne_RB";
                        break;
                    case "LT":
                        a_Sprite.spriteName = "XboxOne_LT";
                        break;
                    case "RT":
                        a_Sprite.spriteName = "XboxOne_RT";
                        break;
                    case "LJ":
                        a_Sprite.spriteName = "XboxOne_Left_Stick";
                        break;
                    case "RJ":
                        a_Sprite.spriteName = "XboxOne_Right_Stick";
                        break;
                    case "DpadUp":
                        a_Sprite.spriteName = "XboxOne_Dpad_Up";
                        break;
                    case "DpadDown":
                        a_Sprite.spriteName = "XboxOne_Dpad_Down";
                        break;
                    case "DpadLeft":
                        a_Sprite.spriteName = "XboxOne_Dpad_Left";
                        break;
                    case "DpadRight":
                        a_Sprite.spriteName = "XboxOne_Dpad_Right";
                        break;
                    case "Back":
                        a_Sprite.spriteName = "XboxOne_Windows";
                        break;
                    case "Start":
                        a_Sprite.spriteName = "XboxOne_Menu";
                        break;
                    case "LeftStickLeft":
                        a_Sprite.spriteName = "XboxOne_Left_Stick";
                        break;
                    case "LeftStickRight":
                        a_Sprite.spriteName = "XboxOne_Left_Stick";
                        break;
                    case "LeftStickUp":
                        a_Sprite.spriteName = "XboxOne_Left_Stick";
                        break;
                    case "LeftStickDown":
                        a_Sprite.spriteName = "XboxOne_Left_Stick";
                        break;
                    case "RightStickLeft":
                        a_Sprite.spriteName = "XboxOne_Right_Stick";
                        break;
                    case "RightStickRight":
                        a_Sprite.spriteName = "XboxOne_Right_Stick";
                        break;
                    case "RightStickDown":
                        a_Sprite.spriteName = "XboxOne_Right_Stick";
                        break;
                    case "RightStickUp":
                        a_Sprite.spriteName = "XboxOne_Right_Stick";
                        break;
                    case "None":
                        a_Sprite.gameObject.SetActive(false);
                        break;
                    default:
                        a_Sprite.gameObject.SetActive(false);
                        break;
                }
            }
        }
        else
        {
            a_Sprite.gameObject.SetActive(false);
        }
    }
    public string GetKeyboardString(string a_Keycode)
    {
        // Turns a few key names into display text, maps "None" to "Unassigned" and returns any
        // other name unchanged; the +-suffixed mouse-axis names share the plain axis labels.
        switch (a_Keycode)
        {
            case "Space":
                return "Spacebar";
            case "Mouse X":
                return "Mouse Horizontal";
            case "Mouse Y":
                return "Mouse Vertical";
            case "Mouse X+":
                return "Mouse Horizontal";
            case "Mouse Y+":
                return "Mouse Vertical";
            case "Mouse0":
                return "Left Mouse Button";
            case "Mouse1":
                return "Right Mouse Button";
            case "Mouse2":
                return "Middle Mouse Button";
            case "None":
                return "Unassigned";
            default:
                return a_Keycode;
        }
    }
    public void ReCheckScrollBar()
    {
        // Returns the key scroll view to its reset position.
        m_KeyScrollView.ResetPosition();
    }
    #endregion
}
