/*
 * Holds one serialisable translation entry: a tag name, its text and the language it belongs to.
 * PopulateFromTag copies another tag's text and language into this one but leaves the name
 * unchanged.
 */
using UnityEngine;
using System;


[Serializable]
public class I18nTag
{
    public const char I18N_TAG_SEPARATING_CHAR = '=';
    public const string I18N_TAG_REPRESENTS_SEPARATING_CHAR = "_EQ_";

    public string m_TagName;
    public string m_Text;
    public I18nLanguage m_Language;

    public I18nTag() { }

    public I18nTag(string tagName, string text, string language, string locale)
    {
        m_TagName = tagName;
        m_Text = text;
        m_Language = new I18nLanguage( language, locale );

    }

    public void PopulateFromTag( I18nTag a_Other )
    {
        m_Text = a_Other.m_Text;
        m_Language = a_Other.m_Language;   // Reference
    }

    
    
}
