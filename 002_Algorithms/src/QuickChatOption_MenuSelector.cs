/*
 * A menu node that only groups child options under a name; it adds nothing to a message and never
 * uses player targeting.
 */
using System;

public sealed class QuickChatOption_MenuSelector : QuickChatOption
{
    private string      m_MenuName          = null;

    public QuickChatOption_MenuSelector(Action<QuickChatOption, bool> a_OnSelectedCallback, int a_KeyBindingCode, string a_MenuName)
        : base(a_OnSelectedCallback, a_KeyBindingCode, false)
    {
        m_MenuName = a_MenuName;
    }

    public string MenuName { get { return m_MenuName; } }
}
