/*
 * A node whose DoMessageAction appends its text as a Text part. With a_UserSelect it first opens
 * for a player choice, and that choice's subject setting joins the same message.
 */
using System;

public sealed class QuickChatOption_Message : QuickChatOption
{
    private string      m_MessageName       = null;
    private string      m_MessageText       = null;

    public QuickChatOption_Message(Action<QuickChatOption, bool> a_OnSelectedCallback, int a_KeyBindingCode, string a_MessageName, string a_MessageText, bool a_UserSelect = false)
        : base(a_OnSelectedCallback, a_KeyBindingCode, a_UserSelect)
    {
        m_MessageName = a_MessageName;
        m_MessageText = a_MessageText;
    }

    public string MessageName { get { return m_MessageName; } }
    public string MessageText { get { return m_MessageText; } }

    protected override void DoMessageAction(GameMessage a_Message)
    {
        // Safety check(s)
        if (a_Message == null) return;

        // The text may hold GameMessage.REPLACE_STRING_PLAYER_NAME, which display replaces with
        // the subject's name.
        a_Message.AddMessageContentPart(GameMessageContentPart.PartType.Text, m_MessageText);
    }
}
