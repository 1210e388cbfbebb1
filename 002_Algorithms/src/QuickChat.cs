/*
 * Drives a key-driven quick-chat menu built as a tree of QuickChatOption objects. A subclass
 * supplies the root through CreateQuickChatMenu, and Initialise builds it once. OnInputReceived
 * sends key codes to the option on top of m_ActiveQuickChatOptionStack or, when nothing is open,
 * opens the root. Options push and pop themselves on that stack through OnQuickChatOptionSelected,
 * and a finished message returns to OnUserActionEvent, which sends its JSON through
 * NetworkManager. Changes only set a flag, which LateUpdate turns into at most one
 * OnQuickChatOptionsChangedCallback per frame.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class QuickChat : MonoBehaviour
{
    /// <summary>
    /// Static, like the key bindings, so the setting applies to every menu. QuickChatOption reads
    /// it to decide what a null message from a child does.
    /// </summary>
    private static bool     m_BackButtonClosesQuickChatTree     = false;



    [Header("QuickChat")]
    [SerializeField]        bool                                m_InitialiseOnStart                     = false;
    /// <summary>
    /// When true, emptying the stack reopens the root at once, so the menu never stays closed.
    /// </summary>
    [SerializeField]        bool                                m_AlwaysOpen                            = true;

    private                 QuickChatOption                     m_QuickChatMenuRoot                     = null;  // Root option, generally just a place holder
    private                 bool                                m_QuickChatOptionsChanged               = false;

    /// <summary>
    /// Open options, from the root at index 0 to the one receiving input at the end; an option
    /// appears at most once.
    /// </summary>
    private                 List<QuickChatOption>               m_ActiveQuickChatOptionStack            = new List<QuickChatOption>();



    // Key bindings which need to be defined (and instantiated from) from inside our Unity project
    private static int      m_KeyBinding_OpenMenu                   = -1;
    /// <summary>
    /// All three bindings stay -1 until a subclass sets them through the protected setters below.
    /// OnInputReceived compares against OpenMenu, and QuickChatOption.OnInput compares against
    /// Cancel.
    /// </summary>
    private static int      m_KeyBinding_Select                     = -1;
    private static int      m_KeyBinding_Cancel                     = -1;



    public static int KeyBinding_OpenMenu { get { return m_KeyBinding_OpenMenu; } protected set { m_KeyBinding_OpenMenu = value; } }
    public static int KeyBinding_Select { get { return m_KeyBinding_Select; } protected set { m_KeyBinding_Select = value; } }
    public static int KeyBinding_Cancel { get { return m_KeyBinding_Cancel; } protected set { m_KeyBinding_Cancel = value; } }



    public static bool BackButtonClosesQuickChatTree { get { return m_BackButtonClosesQuickChatTree; } protected set { m_BackButtonClosesQuickChatTree = value; } }



	/// <summary>
	/// Receives the top option's current choices, or null when the stack is empty. It is raised
	/// only from LateUpdate.
	/// </summary>
	public event System.Action<Dictionary<int, QuickChatOption>> OnQuickChatOptionsChangedCallback;

	private void OnQuickChatOptionsChanged()
    {
        Dictionary<int, QuickChatOption> currentOptionsDict = null;
        // Reading CurrentOptionsDict may refill the option's cache, which includes calling its
        // player-list delegate again.
        if (m_ActiveQuickChatOptionStack.Count > 0)             currentOptionsDict = m_ActiveQuickChatOptionStack[m_ActiveQuickChatOptionStack.Count - 1].CurrentOptionsDict;
        if (OnQuickChatOptionsChangedCallback != null)          OnQuickChatOptionsChangedCallback(currentOptionsDict);
    }



    public virtual bool ShowQuickChatMenu { get { return true; } }
    public virtual bool MenuIsOpen { get { return m_ActiveQuickChatOptionStack.Count > 0; } }



    protected virtual void Start()
    {
        if (m_InitialiseOnStart)                Initialise();
    }



    /// <summary>
    /// Builds the root once; a second call logs an error and returns false. It returns true even
    /// when CreateQuickChatMenu gives null, after logging that failure.
    /// </summary>
    public virtual bool Initialise()
    {
        // Safety check(s)
        if (m_QuickChatMenuRoot != null)
        {
            Debug.LogError("[" + name + "] Trying to initialise Quick Chat menu but this menu is already initialised!", this.gameObject);
            return false;
        }

        if (!ShowQuickChatMenu) return false;

        m_QuickChatMenuRoot = CreateQuickChatMenu();
        if (m_QuickChatMenuRoot == null)
        {
            Debug.LogError("[" + name + "] Failed to create a quick chat menu!", this.gameObject);
        }
        else
        {
            // Closing right after creation leaves an empty stack. The flag set below still
            // announces that empty state.
            CloseQuickChatMenu();
        }

        m_QuickChatOptionsChanged = true;

        return true;
    }



    public virtual void ResetQuickChatMenu()
    {
        // Safety check(s)
        if (!ShowQuickChatMenu) return;

        if (m_ActiveQuickChatOptionStack.Count > 0)
        {
            // Walks the stack from top to bottom, resetting each option so it drops its stored
            // close callback and can be selected again.
            for (int i = 0, n = m_ActiveQuickChatOptionStack.Count - 1; n >= i; --n)
            {
                m_ActiveQuickChatOptionStack[n].ResetState();
            }
        }
        m_ActiveQuickChatOptionStack.Clear();

        // The stack was just cleared, so the Count test always passes and only m_AlwaysOpen
        // decides whether the root reopens.
        if (m_ActiveQuickChatOptionStack.Count < 1 && m_AlwaysOpen)                             m_QuickChatMenuRoot.Select(OnUserActionEvent);
        
        m_QuickChatOptionsChanged = true;
    }



    /// <summary>
    /// Does the same reset as ResetQuickChatMenu but never reopens the root, whatever m_AlwaysOpen
    /// says.
    /// </summary>
    public virtual void CloseQuickChatMenu()
    {
        // Safety check(s)
        if (!ShowQuickChatMenu) return;
        
        if (m_ActiveQuickChatOptionStack.Count > 0)
        {
            for (int i = m_ActiveQuickChatOptionStack.Count - 1; i >= 0; --i)
            {
                m_ActiveQuickChatOptionStack[i].ResetState();
            }
        }
        m_ActiveQuickChatOptionStack.Clear();

        m_QuickChatOptionsChanged = true;
    }



    protected void OnQuickChatOptionSelected(QuickChatOption a_Option, bool a_SelectedState)
    {
        // Safety check(s)
        if (a_Option == null) return;

        if (a_SelectedState)
        {
            // Selecting pushes an option unless it is already open. An option that re-raises its
            // selection, as QuickChatOption does on a back step, is not stacked twice.
            if (m_ActiveQuickChatOptionStack.Count < 1 || !m_ActiveQuickChatOptionStack.Contains(a_Option))
            {
                m_ActiveQuickChatOptionStack.Add(a_Option);
                m_QuickChatOptionsChanged = true;
            }
        }
        else
        {
            int stackCount = m_ActiveQuickChatOptionStack.Count;
            // Deselection pops only the top option, and a deselect from a deeper option is
            // ignored. If this empties the stack, the menu goes through ResetQuickChatMenu.
            if (stackCount > 0 && m_ActiveQuickChatOptionStack[stackCount - 1] == a_Option)
            {
                m_ActiveQuickChatOptionStack.RemoveAt(stackCount - 1);
                if (m_ActiveQuickChatOptionStack.Count < 1)
                {
                    ResetQuickChatMenu();
                }
                else
                {
                    m_QuickChatOptionsChanged = true;
                }
            }
        }
    }



    private void LateUpdate()
    {
        // The flag is cleared before the event is raised, so changes made by listeners are
        // reported on the next frame.
        if (m_QuickChatOptionsChanged)
        {
            m_QuickChatOptionsChanged = false;
            OnQuickChatOptionsChanged();
        }
    }



    public bool OnInputReceived(int a_KeyBindingCode)
    {
		// An open menu takes all input, so the open-menu key is checked only when nothing is open.
		if (m_ActiveQuickChatOptionStack.Count > 0)
        {
            return m_ActiveQuickChatOptionStack[m_ActiveQuickChatOptionStack.Count - 1].OnInput(a_KeyBindingCode);
        }
        else if (a_KeyBindingCode == KeyBinding_OpenMenu)
        {
            return m_QuickChatMenuRoot.Select(OnUserActionEvent);
        }

        return false;
    }



    private void OnUserActionEvent(QuickChatOption a_QuickChatOption, GameMessage a_Message)
    {
        if (a_Message != null)
        {
            // DoMessageAction runs before serializing, so a subclass can add to the message as the
            // last step. Nothing is sent if ToJsonString returns null, for example when no content
            // part was added.
            DoMessageAction(a_Message);
            Debug.LogError("Sending chat message: [" + a_Message.MessageString + "], Json string: [" + a_Message.ToJsonString() + "]");
            string chatMessage = a_Message.ToJsonString();
            if (!string.IsNullOrEmpty(chatMessage))         NetworkManager.SendChatMessage(chatMessage);
        }

        int stackCount = m_ActiveQuickChatOptionStack.Count;
        // Pops the root if it is still on top; if that empties the stack, the menu is reset below.
        if (stackCount > 0 && m_ActiveQuickChatOptionStack[stackCount - 1] == a_QuickChatOption)
        {
            m_ActiveQuickChatOptionStack.RemoveAt(stackCount - 1);
            m_QuickChatOptionsChanged = true;
        }

        if (m_ActiveQuickChatOptionStack.Count < 1)     ResetQuickChatMenu();
    }



    protected virtual void DoMessageAction(GameMessage a_Message)
    {
    }



    protected abstract QuickChatOption CreateQuickChatMenu();
}
