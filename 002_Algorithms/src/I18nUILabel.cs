/*
 * Shows a translated string on the attached UILabel. The key is looked up by name on
 * initialisation and on language change. UpdateText then writes the key's translation, applies its
 * font size and, during play, offsets the label from m_OriginalPosition. A missing key shows a
 * placeholder and logs an error.
 */
using UnityEngine;

[RequireComponent (typeof(UILabel))]
[ExecuteInEditMode]
public class I18nUILabel : I18nBaseText
{
    private I18nKey m_I18nKey;
    private UILabel m_UILabel;

    [HideInInspector]public string m_I18nKeyName;

    /// <summary>
    /// Fetched lazily on first use; RequireComponent keeps a UILabel on the object.
    /// </summary>
    public UILabel Label
    {
        get
        {
            if (m_UILabel == null)
            {
                m_UILabel = gameObject.GetComponent<UILabel>();
            }

            return m_UILabel;
        }

        set
        {
            m_UILabel = value;
        }
    }

    protected override void InitialiseI18nText()
    {
        ReloadKeyFromFile();
    }

    protected override void ReloadStringNewLanguage()
    {
        ReloadKeyFromFile();
    }

    public void ReloadKeyFromFile()
    {
        I18nKey a_Key = I18nManager.GetI18nKey(m_I18nKeyName);
        SetI18nKey(a_Key);
    }

    /// <summary>
    /// Passing false stores the key without refreshing, so a caller can update the text later.
    /// </summary>
    public void SetI18nKey(I18nKey a_Key, bool a_UpdateText = true)
    {
        m_I18nKey = a_Key;
        
        if (a_UpdateText)
        {
            UpdateText();
        }
    }

    public override void UpdateText()
    {
        string a_TranslatedString = string.Empty;

        if (m_I18nKey == null)
        {
            a_TranslatedString = "I18N_NULL_KEY";
            Debug.LogError("I18n Key not configured for I18nUILabel [" + gameObject + "]!", gameObject);
        }
        else
            a_TranslatedString = I18nManager.GetTranslatedString(m_I18nKey);

        // This marker from the lookup is logged but still displayed.
        if (a_TranslatedString == "I18N_NULL_TAG")
            Debug.LogError("TAG Not configured for this I18nUILabel!", gameObject);
        
       

        SetText(a_TranslatedString);

        // Reading the label back reports any difference between the string set and the text the
        // label holds.
        if (GetText() != a_TranslatedString)
        {
            Debug.LogError("I18nUILabel's text on [" + gameObject.name + "] is not the same as the translation string! Is now [" + GetText() + "], should be [" + a_TranslatedString + "].", gameObject);
        }

        if (m_I18nKey != null)
        {
            SetCharacterSize(m_I18nKey.m_CharacterSize);
            SetCharacterSpacing(m_I18nKey.m_CharacterSpacing);
            SetLineSpacing(m_I18nKey.m_LineSpacing);
        }

        UpdateTextMesh();
        UpdateTextPosition();


    }

    /// <summary>
    /// Runs only in play mode. The position is rebuilt from m_OriginalPosition each time, so
    /// repeated calls don't add up.
    /// </summary>
    public override void UpdateTextPosition()
    {
        if (Application.isPlaying && m_I18nKey != null)
        {
            Vector3 a_AdjustedStartingPoint = m_OriginalPosition;
            a_AdjustedStartingPoint.x += m_I18nKey.m_XOffset;
            a_AdjustedStartingPoint.y += m_I18nKey.m_YOffset;
            transform.localPosition = a_AdjustedStartingPoint;
        }
    }

    public override void SetText(string text)
    {
        if (Label.text != text)
            Label.text = text;
    }

    /// <summary>
    /// The float size is rounded to a whole font size, so 14.6 becomes 15. The label is written
    /// only when the value changes.
    /// </summary>
    public override void SetCharacterSize(float characterSize)
    {
        int intSize = Mathf.RoundToInt(characterSize);   // Convert Float to Int

        if (Label.fontSize != intSize)
            Label.fontSize = intSize;
    }

    public override void SetCharacterSpacing(float characterSpacing)
    {
    }

    public override void SetLineSpacing(float lineSpacing)
    {
    }

    public override string GetText()
    {
        return Label.text;
    }
    /// <summary>
    /// Reads the transform's x scale, while the spacing getters return a fixed 1.
    /// </summary>
    public override float GetCharacterSize()
    {
        return Label.transform.localScale.x;
    }
    public override float GetCharacterSpacing()
    {
        return 1.0f;
    }
    public override float GetLineSpacing()
    {
        return 1.0f;
    }

    public I18nKey GetKey()
    {
        return m_I18nKey;
    }

    public override void UpdateTextMesh()
    {
    }

    
}
