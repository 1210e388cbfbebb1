/*
 * Gives NGUI widgets keyboard and controller navigation. Each widget links to a neighbour for each
 * of the four arrow directions, and a key press moves NGUI's selection along those links, skipping
 * widgets that are inactive or whose collider is missing or disabled. A static list shared by all
 * instances records selections in order, with the current one last, so focus can fall back to an
 * earlier widget when the current one is disabled. Escape goes to m_Parent or, when there is none,
 * clicks the most recently enabled back handler, with a three-frame debounce.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIWidgetKeyboardControls : MonoBehaviour
{
    public bool m_StartsSelected = false;

    public UIWidgetKeyboardControls m_SelectOnClick;

    [Header("Selection Directions")]
    public UIWidgetKeyboardControls m_SelectOnUp;
    public UIWidgetKeyboardControls m_SelectOnDown;
    public UIWidgetKeyboardControls m_SelectOnLeft;
    public UIWidgetKeyboardControls m_SelectOnRight;

    [Header("Auto Return Selection")]
    [SerializeField]
    bool m_AutoSelectOnUp;
    [SerializeField]
    bool m_AutoUpdateOnDown;
    [SerializeField]
    bool m_AutoUpdateOnLeft;
    [SerializeField]
    bool m_AutoUpdateOnRight;

    /// <summary>
    /// Target for Escape on this widget. When null, Escape goes to the shared back-handler list
    /// instead.
    /// </summary>
    public UIWidgetKeyboardControls m_Parent;

    /// <summary>
    /// While enabled, registers this widget as a back handler that receives an OnClick when the
    /// back key is pressed.
    /// </summary>
    public bool m_SelectOnCancel = false;

    [SerializeField]
    UIWidgetKeyboardControlsGroup m_ControlsGroup;

    [SerializeField]
    UISlider m_Slider;

    [SerializeField]
    bool m_OnSelectionSendMouseEvents = false;

    [HideInInspector]
    public List<EventDelegate> onSelected = new List<EventDelegate>();
    [HideInInspector]
    public List<EventDelegate> onDeselected = new List<EventDelegate>();
    [HideInInspector]
    public List<EventDelegate> onPressedLeft = new List<EventDelegate>();
    [HideInInspector]
    public List<EventDelegate> onPressedRight = new List<EventDelegate>();
    [HideInInspector]
    public List<EventDelegate> onPressedDown = new List<EventDelegate>();
    [HideInInspector]
    public List<EventDelegate> onPressedUp = new List<EventDelegate>();

    public void SetControlsGroup(UIWidgetKeyboardControlsGroup a_ControlsGroup)
    {
        m_ControlsGroup = a_ControlsGroup;
    }

    enum Direction : int
    {
        Down,
        Up,
        Left,
        Right,
        None
    }

    /// <summary>
    /// Selection history shared by all instances; the last entry is the current selection. A widget
    /// can appear more than once, because selecting appends without removing earlier copies.
    /// </summary>
    protected static List<UIWidgetKeyboardControls> m_LastSelectedWidgets = new List<UIWidgetKeyboardControls>();
    /// <summary>
    /// Index 0 is the most recently enabled handler, and it is the one the back key clicks.
    /// </summary>
    protected static List<UIWidgetKeyboardControls> m_ListOfBackHandlers = new List<UIWidgetKeyboardControls>();
    /// <summary>
    /// While true, further back presses are ignored. It is cleared three frames after being set.
    /// </summary>
    protected static bool m_JustHandledBackPress = false;

    /// <summary>
    /// Set as a side effect by GetKeyboardControlsToSelect and read by OnAboutToBeSelected on the
    /// widget being moved to.
    /// </summary>
    private static Direction m_CurrentDirection = Direction.None;

    public static UIWidgetKeyboardControls CurrentlySelectedKeyboardControls
    {
        get
        {
            if(m_LastSelectedWidgets.Count > 0)
            {
                return m_LastSelectedWidgets[m_LastSelectedWidgets.Count - 1];
            }

            return null;
        }
    }

    void OnEnable()
    {
        if (m_StartsSelected)
        {
            StartCoroutine(DeyaledReselect());
        }

        if(m_SelectOnCancel)
        {
            // Inserted at the front so the latest enabled handler takes the back key ahead of
            // older ones.
            m_ListOfBackHandlers.Insert(0, this);
        }
    }

    void OnDisable()
    {
        if(m_SelectOnCancel)
        {
            m_ListOfBackHandlers.Remove(this);
        }

        // Check if this is the last one in the list
        if(m_LastSelectedWidgets.Count > 0 && m_LastSelectedWidgets[m_LastSelectedWidgets.Count - 1] == this)
        {
            if (StaticMonoBehaviourEvents.Instance != null)
            {
                // Refocus to the previous widget that was selected
                StaticMonoBehaviourEvents.Instance.StartCoroutine(RefocusToKeyboardControlsDelayed());
            }
        }
    }

    IEnumerator RefocusToKeyboardControlsDelayed()
    {
        yield return null;

        RefocusToKeyboardControls();
    }

    IEnumerator DeyaledReselect()
    {
        yield return null;

        Reselect();
    }

    public static void OnBackKeyPressed()
    {
        if (!m_JustHandledBackPress)
        {
            m_JustHandledBackPress = true;

            // The front handler gets an OnClick. The debounce is set even when there is no
            // handler.
            if(m_ListOfBackHandlers.Count > 0 && m_ListOfBackHandlers[0] != null)
            {
                UICamera.Notify(m_ListOfBackHandlers[0].gameObject, "OnClick", null, true);
            }

            // Repeated calls within the next three frames then do nothing.
            StaticMonoBehaviourEvents.Instance.StartCoroutine(ResetBackKeyPressDelayed(3));
        }
    }

    public static void SetBackKeyJustPressed()
    {
        // Marks the back key as handled without clicking any handler, so an OnBackKeyPressed call
        // in the next three frames is ignored.
        m_JustHandledBackPress = true;
        StaticMonoBehaviourEvents.Instance.StartCoroutine(ResetBackKeyPressDelayed(3));
    }

    protected static IEnumerator ResetBackKeyPressDelayed(int a_NumFrames)
    {
        int _CurrentNumFrames = 0;

        while (_CurrentNumFrames < a_NumFrames)
        {
            yield return null;
            _CurrentNumFrames++;
        }

        m_JustHandledBackPress = false;
    }

    public static void RefocusToKeyboardControls()
    {
        // Walks the history newest first, removing each entry that is inactive or has no enabled
        // collider, and selects the first usable one. Selecting appends that widget again, so it
        // then sits both at its old place and at the end. An empty or all-invalid history leaves
        // the selection as it is.
        for (int _Index = m_LastSelectedWidgets.Count - 1; _Index >= 0; _Index--)
        {
            if(NGUITools.GetActive(m_LastSelectedWidgets[_Index]) &&
                m_LastSelectedWidgets[_Index].GetComponent<Collider>() != null &&
                m_LastSelectedWidgets[_Index].GetComponent<Collider>().enabled)
            {
                m_LastSelectedWidgets[_Index].SelectWidgetKeyboardControls();
                return;
            }
            else
            {
                // Was invalid, so remove it
                m_LastSelectedWidgets.RemoveAt(_Index);
            }
        }
    }

    [ContextMenu("Reselect")]
    public void Reselect()
    {
        // Drops one existing entry for this widget, so the selection below appends it at the end.
        m_LastSelectedWidgets.Remove(this);

        // Unity's overloaded equality reports a destroyed component as null, so a destroyed widget
        // is skipped.
        if (this != null)
        {
            // If this widget is unusable, no key is passed, so no link is followed and nothing is
            // selected, though OnHover is still sent.
            SelectWidgetKeyboardControls();
            UICamera.Notify(this.gameObject, "OnHover", true, false);
        }
    }

    public void ReselectIfNotSelected()
    {
        if (NGUITools.GetActive(this) && this.GetComponent<Collider>() != null && this.GetComponent<Collider>().enabled)
        {
            if (CurrentlySelectedKeyboardControls != this)
            {
                m_LastSelectedWidgets.Remove(this);
                SelectWidgetKeyboardControls();
            }
        }
    }

    private void FireDeselectedEvent()
    {
        // Exceptions from handlers are swallowed, so a failing delegate cannot stop the selection
        // change that called this.
        try
        {
            EventDelegate.Execute(this.onDeselected);
        }
        catch (System.Exception _Exception)
        {

        }

        if(m_OnSelectionSendMouseEvents)
        {
            UICamera.Notify(this.gameObject, "OnHover", false, true);
        }
    }

    private void FireSelectedEvent()
    {
        try
        {
            EventDelegate.Execute(this.onSelected);
        }
        catch (System.Exception _Exception)
        {

        }

        if (m_OnSelectionSendMouseEvents)
        {
            UICamera.Notify(this.gameObject, "OnHover", true, true);
        }
    }

    public void SelectWidgetKeyboardControls(KeyCode a_KeyPressed = KeyCode.None, bool a_ResetControlScheme = false)
    {
        if (NGUITools.GetActive(this) && this.GetComponent<Collider>() != null && this.GetComponent<Collider>().enabled)
        {
            // The previous current widget gets its deselected event first. If that widget is this
            // one, it is deselected and then selected again.
            if (CurrentlySelectedKeyboardControls != null)
            {
                CurrentlySelectedKeyboardControls.FireDeselectedEvent();
            }

            FireSelectedEvent();

            // Read before selectedObject is assigned, so that a_ResetControlScheme can restore the
            // scheme that was current before this call.
            UICamera.ControlScheme _ControlScheme = UICamera.currentScheme;

            m_LastSelectedWidgets.Add(this);
            UICamera.selectedObject = this.gameObject;
            

            if (a_ResetControlScheme)
            {
                UICamera.currentScheme = _ControlScheme;
            }
        }
        else
        {
            // This widget cannot take the selection, so the link for the pressed key is followed
            // until a usable widget turns up. For example, A is disabled, A's right link is B,
            // also disabled, and B's right link is C: pressing Right lands on C, and C is told it
            // came from A. With KeyCode.None no link is followed.
            UIWidgetKeyboardControls _ControlsToSelect = GetKeyboardControlsToSelect(a_KeyPressed);
            UIWidgetKeyboardControls _OriginalKeyboardControlsToSelect = _ControlsToSelect;
            HashSet<UIWidgetKeyboardControls> _Visited = new HashSet<UIWidgetKeyboardControls>();

            while (_ControlsToSelect != null)
            {
                if (NGUITools.GetActive(_ControlsToSelect) && 
                    _ControlsToSelect.GetComponent<Collider>() != null && 
                    _ControlsToSelect.GetComponent<Collider>().enabled)
                {
                    _ControlsToSelect.OnAboutToBeSelected(this);

                    // The recursive call takes the first branch, since this widget has just passed
                    // the same check.
                    _ControlsToSelect.SelectWidgetKeyboardControls(a_KeyPressed);

                    break;
                }
                else
                {
                    _Visited.Add(_ControlsToSelect);
                    _ControlsToSelect = _ControlsToSelect.GetKeyboardControlsToSelect(a_KeyPressed);

                    // Stops once the chain comes back to a widget already visited, so a loop of
                    // unusable widgets cannot spin forever.
                    if (_OriginalKeyboardControlsToSelect == _ControlsToSelect || _Visited.Contains(_ControlsToSelect))
                    {
                        break;
                    }
                }
            }
        }
    }

    protected void OnAboutToBeSelected(UIWidgetKeyboardControls a_FromUIWidgetKeyboardControls)
    {
        // Check to see if this has anything to automatically update it's selections
        if (a_FromUIWidgetKeyboardControls == null)
        {
            return;
        }

        // No direction means the key was neither an arrow nor Tab, so links are left alone.
        if(m_CurrentDirection == Direction.None)
        {
            return;
        }

        // Records the reverse link. Arriving by moving Down points this widget's up link back at
        // the widget navigation came from, so pressing Up returns there; the other directions
        // mirror this.
        switch (m_CurrentDirection)
        {
            case Direction.Down:
                if (m_AutoSelectOnUp)
                {
                    m_SelectOnUp = a_FromUIWidgetKeyboardControls;
                }
                break;

            case Direction.Up:
                if (m_AutoUpdateOnDown)
                {
                    m_SelectOnDown = a_FromUIWidgetKeyboardControls;
                }
                break;

            case Direction.Left:
                if (m_AutoUpdateOnRight)
                {
                    m_SelectOnRight = a_FromUIWidgetKeyboardControls;
                }
                break;

            case Direction.Right:
                if (m_AutoUpdateOnLeft)
                {
                    m_SelectOnLeft = a_FromUIWidgetKeyboardControls;
                }
                break;
        }
    }

    protected UIWidgetKeyboardControls GetKeyboardControlsToSelect(KeyCode a_Key)
    {
        // Returns the neighbour for the key and also records the direction used.
        switch (a_Key)
        {
            case KeyCode.LeftArrow:
                m_CurrentDirection = Direction.Left;
                return m_SelectOnLeft;

            case KeyCode.RightArrow:
                m_CurrentDirection = Direction.Right;
                return m_SelectOnRight;

            case KeyCode.DownArrow:
                m_CurrentDirection = Direction.Down;
                return m_SelectOnDown;

            case KeyCode.UpArrow:
                m_CurrentDirection = Direction.Up;
                return m_SelectOnUp;

            case KeyCode.Tab:
                // Shift+Tab tries the left, up, down and right links in that order, and Tab tries
                // right, down, up and left. The first assigned link wins, and the recorded
                // direction matches it.
                if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                {
                    // Tab back
                    if(m_SelectOnLeft != null)
                    {
                        m_CurrentDirection = Direction.Left;
                        return m_SelectOnLeft;
                    }
                    if(m_SelectOnUp != null)
                    {
                        m_CurrentDirection = Direction.Up;
                        return m_SelectOnUp;
                    }
                    if(m_SelectOnDown != null)
                    {
                        m_CurrentDirection = Direction.Down;
                        return m_SelectOnDown;
                    }
                    if(m_SelectOnRight != null)
                    {
                        m_CurrentDirection = Direction.Right;
                        return m_SelectOnRight;
                    }

                    m_CurrentDirection = Direction.None;
                    return null;
                }
                else
                {
                    // Tab forward
                    if(m_SelectOnRight != null)
                    {
                        m_CurrentDirection = Direction.Right;
                        return m_SelectOnRight;
                    }
                    if(m_SelectOnDown != null)
                    {
                        m_CurrentDirection = Direction.Down;
                        return m_SelectOnDown;
                    }
                    if(m_SelectOnUp != null)
                    {
                        m_CurrentDirection = Direction.Up;
                        return m_SelectOnUp;
                    }
                    if(m_SelectOnLeft != null)
                    {
                        m_CurrentDirection = Direction.Left;
                        return m_SelectOnLeft;
                    }

                    m_CurrentDirection = Direction.None;
                    return null;
                }
                
            default:
                m_CurrentDirection = Direction.None;
                return null;
        }
    }

    void OnKey(KeyCode a_Key)
    {
        // Escape never follows a link. It goes either to the parent, where selecting with Escape
        // follows no links if the parent is itself unusable, or to the global back handling.
        if(a_Key == KeyCode.Escape && m_Parent == null)
        {
            OnBackKeyPressed();
        }
        else if (a_Key == KeyCode.Escape && m_Parent != null)
        {
            m_Parent.SelectWidgetKeyboardControls(a_Key);
        }
        else
        {
            if (a_Key == KeyCode.LeftArrow)
            {
                try
                {
                    EventDelegate.Execute(this.onPressedLeft);
                }
                catch (System.Exception _Exception)
                {

                }
            }
            if (a_Key == KeyCode.RightArrow)
            {
                try
                {
                    EventDelegate.Execute(this.onPressedRight);
                }
                catch (System.Exception _Exception)
                {

                }
            }
            if (a_Key == KeyCode.DownArrow)
            {
                try
                {
                    // While the slider can still move in the pressed direction, the method returns
                    // here, skipping both onPressedDown and navigation. A bottom-to-top slider at
                    // 0.4 keeps focus when Down is pressed; at 0, Down fires the event and moves
                    // on.
                    if(m_Slider != null)
                    {
                        if(m_Slider.fillDirection == UIProgressBar.FillDirection.BottomToTop && m_Slider.value > 0)
                        {
                            // Just move the slider down
                            return;
                        }
                        else if (m_Slider.fillDirection == UIProgressBar.FillDirection.TopToBottom && m_Slider.value < 1)
                        {
                            // Just move the slider down
                            return;
                        }
                    }

                    EventDelegate.Execute(this.onPressedDown);
                }
                catch (System.Exception _Exception)
                {

                }
            }
            if (a_Key == KeyCode.UpArrow)
            {
                try
                {
                    if (m_Slider != null)
                    {
                        if (m_Slider.fillDirection == UIProgressBar.FillDirection.BottomToTop && m_Slider.value < 1)
                        {
                            // Just move the slider up
                            return;
                        }
                        else if (m_Slider.fillDirection == UIProgressBar.FillDirection.TopToBottom && m_Slider.value > 0)
                        {
                            // Just move the slider up
                            return;
                        }
                    }

                    EventDelegate.Execute(this.onPressedUp);
                }
                catch (System.Exception _Exception)
                {

                }
            }

            // Runs for every key except Escape. Keys other than the arrows and Tab find no target.
            UIWidgetKeyboardControls _ControlsToSelect = GetKeyboardControlsToSelect(a_Key);

            if (_ControlsToSelect != null)
            {
                _ControlsToSelect.OnAboutToBeSelected(this);

                _ControlsToSelect.SelectWidgetKeyboardControls(a_Key);
            }
        }
    }

    void OnClick()
    {
        if(NGUITools.GetActive(this) && m_SelectOnClick != null)
        {
            m_SelectOnClick.SelectWidgetKeyboardControls();
        }
    }
}
