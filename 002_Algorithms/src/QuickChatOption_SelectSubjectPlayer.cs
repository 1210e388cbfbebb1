/*
 * A player-choice node that stamps its player ID and screen name on the message as the subject.
 * Without children, and with targeting off, Select completes it at once and passes the message to
 * its parent.
 */
using System;

public sealed class QuickChatOption_SelectSubjectPlayer : QuickChatOption
{
    private int         m_SubjectPlayerID   = -1;
    private string      m_PlayerScreenName  = null;
    private object      m_Context           = null;

    public QuickChatOption_SelectSubjectPlayer(Action<QuickChatOption, bool> a_OnSelectedCallback, int a_KeyBindingCode, int a_SubjectPlayerID, string a_PlayerScreenName, object a_Context = null)
        : base(a_OnSelectedCallback, a_KeyBindingCode, false)
    {
        m_SubjectPlayerID = a_SubjectPlayerID;
        m_PlayerScreenName = a_PlayerScreenName;
        m_Context = a_Context;
    }

    public int SubjectPlayerID { get { return m_SubjectPlayerID; } }
    public string PlayerScreenName { get { return m_PlayerScreenName; } }
    public object Context { get { return m_Context; } }

    protected override void DoMessageAction(GameMessage a_Message)
    {
        // Safety check(s)
        if (a_Message == null) return;

        // Both ID and screen name are set, so GetMessageString fills the name placeholder from the
        // screen name without the static delegate, unless the name is empty.
        a_Message.SetSubjectPlayerID(SubjectPlayerID);
        a_Message.SetSubjectPlayerScreenName(PlayerScreenName);
    }
}
