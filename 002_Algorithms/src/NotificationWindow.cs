/*
 * A single modal notification window fed by a message queue. SetupMessage appends a
 * NotificationMessage to m_MessageLog and cancels any pending close. Update takes one message per
 * frame: it either shows the message at once or, when the window is visible and the message allows
 * delay, re-queues it a frame later with delay turned off. The shown message decides which buttons
 * appear and stores the callbacks the button handlers run before hiding. CloseWindow only sets
 * flags that Update applies, optionally after half a second, and EllipsisLoop animates trailing
 * dots while the window stays open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// One queued request, with fields matching SetupMessage's parameters. m_DelayIfOpen false makes
/// Update show it even over a visible window.
/// </summary>
public struct NotificationMessage
{
	public string m_Title, m_ContentMessage, m_Choice1, m_Choice2;
    public NotificationWindow.MessageOptions m_MessageOptions;
	public System.Action m_Choice1Callback, m_Choice2Callback;
    public bool m_EllipsisLoop, m_DelayIfOpen;

	public NotificationMessage(string a_Title, string a_ContentMessage, NotificationWindow.MessageOptions a_MessageOption, bool a_EllispisLoop = false, string a_Choice1 = "", System.Action a_Choice1Callback = null, string a_Choice2 = "", System.Action a_Choice2Callback = null, bool a_DelayIfOpen = true)
    {
        m_Title = a_Title;
        m_ContentMessage = a_ContentMessage;
        m_MessageOptions = a_MessageOption;
        m_EllipsisLoop = a_EllispisLoop;
		m_Choice1 = a_Choice1;
		m_Choice1Callback = a_Choice1Callback;
		m_Choice2 = a_Choice2;
		m_Choice2Callback = a_Choice2Callback;
        m_DelayIfOpen = a_DelayIfOpen;
    }
}

public class NotificationWindow : MonoBehaviour
{
	public GameObject m_ViewChild;
	public static NotificationWindow m_Instance;
	public UILabel m_Title;
	public UILabel m_Content;
	public UIButton m_Yes, m_No, m_Other;
	public UISprite m_NoInputIcon;

	/// <summary>
	/// Number of dots EllipsisLoop appends, cycling 1, 2, 3, 0. It is never reset between messages.
	/// </summary>
	int m_EllipsisCounter = 0;
	System.Action m_Choice1Callback, m_Choice2Callback;
	/// <summary>
	/// Message text without dots; EllipsisLoop rebuilds the label from it every second.
	/// </summary>
	string m_ContentString = string.Empty;

	/// <summary>
	/// First-in, first-out queue; Update removes at most one entry per frame.
	/// </summary>
	public List<NotificationMessage> m_MessageLog = new List<NotificationMessage>();

	bool m_CloseMenu = false;
    bool m_DelayedClose = false;
    /// <summary>
    /// Kept so a new SetupMessage can stop a pending half-second close before it hides the new
    /// message.
    /// </summary>
    Coroutine m_DelayedCloseRoutine;

    /// <summary>
    /// True while an EllipsisLoop should keep running. Clearing it ends the loop at its next
    /// wake-up and lets a new loop start.
    /// </summary>
    bool m_Ellipsing = false;

    public bool IsVisible
    {
        get { return m_ViewChild.activeInHierarchy; }
    }

    UIWidgetKeyboardControls m_YesKeyboardControls;
	UIWidgetKeyboardControls m_NoKeyboardControls;
	UIWidgetKeyboardControls m_OtherKeyboardControls;

	/// <summary>
	/// Registers this as the static instance other code calls. m_Yes, m_No and m_Other must be
	/// assigned, but their keyboard controls may be missing.
	/// </summary>
	void Awake()
	{
		m_Instance = this;
		m_YesKeyboardControls = m_Yes.GetComponent<UIWidgetKeyboardControls>();
		m_NoKeyboardControls = m_No.GetComponent<UIWidgetKeyboardControls>();
		m_OtherKeyboardControls = m_Other.GetComponent<UIWidgetKeyboardControls>();
	}

    void Update()
    {
		//Keyboard controls
		if (m_ViewChild.activeInHierarchy)
		{
			// Keeps keyboard focus on the visible buttons: the single button when it is shown,
			// otherwise No, unless Yes or No already holds the selection.
			if (m_Other.gameObject.activeInHierarchy)
			{
				if (m_OtherKeyboardControls != null)
					m_OtherKeyboardControls.ReselectIfNotSelected();
			}
			else if (m_YesKeyboardControls != null && m_NoKeyboardControls != null)
			{
				if (UIWidgetKeyboardControls.CurrentlySelectedKeyboardControls != m_YesKeyboardControls && UIWidgetKeyboardControls.CurrentlySelectedKeyboardControls != m_NoKeyboardControls)
					m_NoKeyboardControls.ReselectIfNotSelected();
			}
		}

        //Message log
        if (m_MessageLog.Count > 0)
        {
            NotificationMessage l_Message = m_MessageLog[0];
            m_MessageLog.RemoveAt(0);

            // Showing over an open window is postponed. DelayedUpdate re-submits the message next
            // frame with m_DelayIfOpen false, so it then replaces the current content.
            if (m_ViewChild.activeInHierarchy && l_Message.m_DelayIfOpen)
            {
                StartCoroutine(DelayedUpdate(l_Message.m_Title, l_Message.m_ContentMessage, l_Message.m_MessageOptions, l_Message.m_EllipsisLoop,
                l_Message.m_Choice1, l_Message.m_Choice1Callback, l_Message.m_Choice2, l_Message.m_Choice2Callback));
            }
            else
            {
                m_ViewChild.SetActive(true);

                m_Title.text = l_Message.m_Title;
                m_Content.text = l_Message.m_ContentMessage;
                m_ContentString = l_Message.m_ContentMessage;
                m_Choice1Callback = l_Message.m_Choice1Callback;
                m_Choice2Callback = l_Message.m_Choice2Callback;

                // Two_Choice puts the first choice text on No and the second on Yes. This matches
                // On_No_Clicked running the first callback and On_Yes_Clicked the second.
                switch (l_Message.m_MessageOptions)
                {
                    case MessageOptions.No_Input:
                        m_Yes.gameObject.SetActive(false);
                        m_No.gameObject.SetActive(false);
                        m_Other.gameObject.SetActive(false);
                        m_NoInputIcon.gameObject.SetActive(true);
                        break;
                    case MessageOptions.Single_Choice:
                        m_Other.gameObject.SetActive(true);
                        m_Yes.gameObject.SetActive(false);
                        m_No.gameObject.SetActive(false);
                        m_NoInputIcon.gameObject.SetActive(false);
                        m_Other.GetComponentInChildren<UILabel>().text = l_Message.m_Choice1;
                        break;
                    case MessageOptions.Two_Choice:
                        m_Yes.gameObject.SetActive(true);
                        m_No.gameObject.SetActive(true);
                        m_Other.gameObject.SetActive(false);
                        m_NoInputIcon.gameObject.SetActive(false);
                        m_No.GetComponentInChildren<UILabel>().text = l_Message.m_Choice1;
                        m_Yes.GetComponentInChildren<UILabel>().text = l_Message.m_Choice2;
                        break;
                }

                Debug.Log("NotificationWindow : " + l_Message.m_Title + " " + l_Message.m_EllipsisLoop);
                // A new loop starts only if none is running. A message without dots stops a
                // running loop, which ends at its next one-second tick.
                if (!m_Ellipsing && l_Message.m_EllipsisLoop)
                    StartCoroutine(EllipsisLoop());
                else if (!l_Message.m_EllipsisLoop)
                    m_Ellipsing = false;
            }
        }

        //Close window
        if (m_CloseMenu)
        {
            // Dots stop on any close. Both flags are cleared so the close happens once, and a
            // delayed close keeps its coroutine handle so SetupMessage can stop it.
            m_Ellipsing = false;
            if (m_DelayedClose)
                m_DelayedCloseRoutine = StartCoroutine(DelayedClose());
            else
                m_ViewChild.SetActive(false);

			m_CloseMenu = false;
            m_DelayedClose = false;
        }
    }

    public void SetupMessage(string a_Title, string a_ContentMessage, MessageOptions a_MessageOption, bool a_EllispisLoop = false, string a_Choice1 = "", System.Action a_Choice1Callback = null, string a_Choice2 = "", System.Action a_Choice2Callback = null, bool a_DelayIfOpen = true)
    {
        // A new message cancels a pending close so the close does not hide it; a message queued
        // again by DelayedUpdate (a_DelayIfOpen false) is not new and leaves the close running.
        m_CloseMenu = false;
        m_DelayedClose = false;
        if (a_DelayIfOpen && m_DelayedCloseRoutine != null)
            StopCoroutine(m_DelayedCloseRoutine);
		// Nothing is displayed here; a later Update shows the message. Because the close flags are
		// cleared first, calling CloseWindow and then SetupMessage in the same frame (as the
		// permission callbacks do) replaces the content instead of hiding the window.
		m_MessageLog.Add(new NotificationMessage(a_Title, a_ContentMessage, a_MessageOption, a_EllispisLoop, a_Choice1, a_Choice1Callback, a_Choice2, a_Choice2Callback, a_DelayIfOpen));
	}

	// Returns true if the NotificationWindow is open, false otherwise
	public bool ChangeTitle(string a_Title)
	{
		// Checks activeSelf, so a window under an inactive parent still counts as open here,
		// unlike IsVisible.
		if (m_ViewChild.activeSelf)
		{
			m_Title.text = a_Title;
			return true;
		}
		return false;
	}

    // Same as ChangeTitle, but with content
    public bool ChangeContent(string a_Content)
    {
        if (m_ViewChild.activeSelf)
        {
            m_Content.text = a_Content;
            m_ContentString = a_Content;
            return true;
        }
        return false;
    }

	/// <summary>
	/// Runs the callback before hiding. If the callback calls SetupMessage, that message is still
	/// shown, because the queue is read by a later Update.
	/// </summary>
	public void On_Other_Clicked()
	{
		if (m_Choice1Callback != null)
			m_Choice1Callback();

		m_ViewChild.SetActive(false);
	}

    public void On_No_Clicked()
    {
		if (m_Choice1Callback != null)
			m_Choice1Callback();

        m_ViewChild.SetActive(false);
    }

    public void On_Yes_Clicked()
    {
		if (m_Choice2Callback != null)
			m_Choice2Callback();

        m_ViewChild.SetActive(false);
    }

    /// <summary>
    /// Example: the content gains one dot, then two, three and none, changing each second. It stops
    /// when the window is deactivated or m_Ellipsing is cleared.
    /// </summary>
    IEnumerator EllipsisLoop()
    {
        m_Ellipsing = true;
        while (m_ViewChild.activeSelf && m_Ellipsing)
        {
            m_EllipsisCounter++;
            if (m_EllipsisCounter > 3)
            {
                m_EllipsisCounter = 0;
            }
            m_Content.text = m_ContentString + string.Empty.PadRight(m_EllipsisCounter, '.');
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Only flags the close for the next Update. A SetupMessage before then cancels it.
    /// </summary>
    public void CloseWindow(bool a_Delay = false)
    {
        m_CloseMenu = true;
        m_DelayedClose = a_Delay;
    }

    /// <summary>
    /// Waits one frame, then re-queues the message with a_DelayIfOpen false so Update shows it
    /// directly over the open window.
    /// </summary>
    IEnumerator DelayedUpdate(string a_Title, string a_ContentMessage, MessageOptions a_MessageOption, bool a_EllispisLoop = false, string a_Choice1 = "", System.Action a_Choice1Callback = null, string a_Choice2 = "", System.Action a_Choice2Callback = null)
    {
        yield return null; //Wait a frame
        SetupMessage(a_Title, a_ContentMessage, a_MessageOption, a_EllispisLoop, a_Choice1, a_Choice1Callback, a_Choice2, a_Choice2Callback, false);
    }

    /// <summary>
    /// Hides after half a second unless SetupMessage stops it first through m_DelayedCloseRoutine.
    /// </summary>
    IEnumerator DelayedClose()
    {
        yield return new WaitForSeconds(0.5f);
        m_ViewChild.SetActive(false);
    }

    public enum MessageOptions
    {
        No_Input = 0,
        Single_Choice,
        Two_Choice,
    }
}
