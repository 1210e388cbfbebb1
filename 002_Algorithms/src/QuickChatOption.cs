/*
 * A node of the quick-chat menu tree whose children are keyed by key binding code. Select opens a
 * node that has children or player targeting by storing the caller's close callback and raising
 * the selected callback. A node with neither builds a GameMessage, applies DoMessageAction and
 * hands it straight to the callback. Each open node passes its own OnUserActionEvent to the child
 * it selects, so a finished message climbs back up the chain, with every ancestor adding its part.
 * While a close callback is stored, the node refuses another Select.
 */
using System.Collections.Generic;

public abstract class QuickChatOption
{
    public delegate     Dictionary<int, QuickChatOption>    Delegate_GetQuickChatOptionsDict                ();

    /// <summary>
    /// Caches the choices offered now: either the children or the player list from the delegate. It
    /// is cleared on each input and on reset so that it is rebuilt.
    /// </summary>
    private Dictionary<int, QuickChatOption>        m_CurrentOptionsDict                        = null;
    
    /// <summary>
    /// Makes the node open even with no children, so a player list can be offered instead of
    /// finishing at once.
    /// </summary>
    private                 bool                                m_SelectTargetUser                      = false;

    private event Delegate_GetQuickChatOptionsDict              m_GetSelectPlayerQuickChatOptionsDictDelegate   = null;

    private event System.Action<QuickChatOption, bool>          m_OnSelectedCallback                            = null;
    private event System.Action<QuickChatOption, GameMessage>   m_OnCloseCallback                               = null;

    private Dictionary<int, QuickChatOption>        m_QuickChatOptionsDict                      = new Dictionary<int, QuickChatOption>();



    /// <summary>
    /// The key code becomes the key under which a parent's AddOption stores this node.
    /// </summary>
    protected QuickChatOption(System.Action<QuickChatOption, bool> a_OnSelectedCallback, int a_KeyBindingCode, bool a_SelectTargetUser = false)
    {
        m_OnSelectedCallback = a_OnSelectedCallback;
        KeyBindingCode = a_KeyBindingCode;
        m_SelectTargetUser = a_SelectTargetUser;
    }



    public int KeyBindingCode                               { get; private set; }

    public Dictionary<int, QuickChatOption> CurrentOptionsDict
    {
        get
        {
            if (m_CurrentOptionsDict == null)       SelectActiveOptionsDict();
            return m_CurrentOptionsDict;
        }
    }

    public bool SetSelectPlayerQuickChatOptionsDictDelegate(Delegate_GetQuickChatOptionsDict a_Delegate)
    {
        m_GetSelectPlayerQuickChatOptionsDictDelegate = a_Delegate;
        return true;
    }

    /// <summary>
    /// Clears the delegate set by SetSelectPlayerQuickChatOptionsDictDelegate.
    /// </summary>
    public void ClearGetPlayerNameDelegate()
    {
        m_GetSelectPlayerQuickChatOptionsDictDelegate = null;
    }



    private void OnSelectedE(bool a_SelectedState)
    {
        if (m_OnSelectedCallback != null)       m_OnSelectedCallback(this, a_SelectedState);
    }

    private void OnClose(GameMessage a_Message)
    {
        // The callback is cleared before it runs, so the node is free for a new Select even if the
        // callback selects it again.
        System.Action<QuickChatOption, GameMessage> callback = m_OnCloseCallback;
        m_OnCloseCallback = null;
        if (callback != null)                   callback(this, a_Message);
    }



    public bool Select(System.Action<QuickChatOption, GameMessage> a_OnCloseCallback)
    {
        // Fail if the passed callback is null - you need a callback which knows when we've been closed due to selected options
        if (a_OnCloseCallback == null) return false;

        // Fail if there's already a callback set, which means we're currently interacting with another object
        if (m_OnCloseCallback != null) return false;

        SelectActiveOptionsDict();

        // A targeting node whose player list is empty or missing still opens, holding the callback
        // with nothing to pick.
        if (CurrentOptionsDict != null && CurrentOptionsDict.Count > 0)
        {
            m_OnCloseCallback = a_OnCloseCallback;
            OnSelectedE(true);
        }
        else if (m_SelectTargetUser)
        {
            m_OnCloseCallback = a_OnCloseCallback;
            OnSelectedE(true);
        }
        else
        {
            // Leaf path: the callback runs before Select returns and no selected event is raised,
            // so a leaf never joins the QuickChat stack.
            GameMessage newMessage = GameMessage.Create(GameMessage.MessageType.QuickChatMessage);
            DoMessageAction(newMessage);
            a_OnCloseCallback(this, newMessage);
        }
        
        return true;
    }



    public bool AddOption(QuickChatOption a_Option)
    {
        // Safety check(s)
        if (a_Option == null) return false;

        // Key codes must be unique among siblings, so a second option on the same key is refused.
        if (m_QuickChatOptionsDict.ContainsKey(a_Option.KeyBindingCode)) return false;

        m_QuickChatOptionsDict.Add(a_Option.KeyBindingCode, a_Option);
        
        return true;
    }



    public bool RemoveOption(QuickChatOption a_Option)
    {
        // Safety check(s)
        if (a_Option == null) return false;

        if (!m_QuickChatOptionsDict.ContainsKey(a_Option.KeyBindingCode)) return false;
        // Only the same instance is removed, so a different option sharing the key stays in place.
        if (m_QuickChatOptionsDict[a_Option.KeyBindingCode] != a_Option) return false;

        m_QuickChatOptionsDict.Remove(a_Option.KeyBindingCode);

        return true;
    }



    public virtual void ResetState()
    {
        m_CurrentOptionsDict = null;
        m_OnCloseCallback = null;
    }



    public bool OnInput(int a_KeyBindingCode)
    {
        // Dropping the cache makes the choices be fetched again for every key, so a changed player
        // list shows at once.
        m_CurrentOptionsDict = null;

        if (a_KeyBindingCode == QuickChat.KeyBinding_Cancel)
        {
            // Cancel closes this node without calling its close callback, so the parent gets no
            // message; only the selected(false) event informs the stack.
            m_OnCloseCallback = null;
            OnSelectedE(false);
            return true;
        }

        // Safety check(s)
        SelectActiveOptionsDict();
        if (CurrentOptionsDict == null) return false;
        if (CurrentOptionsDict.Count < 1) return false;
        if (!CurrentOptionsDict.ContainsKey(a_KeyBindingCode)) return false;
        if (CurrentOptionsDict[a_KeyBindingCode] == null) return false;

        // The chosen child reports back through this node's OnUserActionEvent. A key that matches
        // no choice returns false.
        return CurrentOptionsDict[a_KeyBindingCode].Select(OnUserActionEvent);
    }



    private void SelectActiveOptionsDict()
    {
        // Only apply a list of available target users to add to a <select subject user> stacked quick-chat option
        // if there aren't any other options available... if there are any valid child options, then those will be selected instead.
        if (m_SelectTargetUser && m_GetSelectPlayerQuickChatOptionsDictDelegate != null && m_QuickChatOptionsDict.Count < 1)
        {
            // Children take precedence: the player list replaces them only for a targeting node
            // that has a delegate set and no children.
            m_CurrentOptionsDict = m_GetSelectPlayerQuickChatOptionsDictDelegate();
        }
        else
        {
            m_CurrentOptionsDict = m_QuickChatOptionsDict;
        }
    }



    private void OnUserActionEvent(QuickChatOption a_QuickChatOption, GameMessage a_Message)
    {
        // A message means a child finished: this node deselects, adds its own part and passes the
        // message to its parent. For a targeting Message option, a chosen
        // QuickChatOption_SelectSubjectPlayer first sets the subject, and then this node adds the
        // text.
        if (a_Message != null)
        {
            OnSelectedE(false);
            DoMessageAction(a_Message);
            OnClose(a_Message);
        }
        else
        {
            // A null message is a back step from a child. Depending on the static QuickChat
            // setting, it either closes the whole chain upward or reopens this node.
            if (QuickChat.BackButtonClosesQuickChatTree)
            {
                OnClose(null);
            }
            else
            {
                OnSelectedE(true);
            }
        }
    }



    protected virtual void DoMessageAction(GameMessage a_Message)
    {
    }
}
