/*
 * Builds a label from a centre string, optional translated prefix and suffix tags, and optional
 * untranslated prefix and suffix texts, ordered as the key specifies. The key and both tags are
 * looked up by name without intermediate refreshes, and then UpdateText runs once. Setting Text,
 * FloatValue or IntValue rebuilds the label, and numbers are written with grouping and no
 * decimals. The result goes to the UILabel and m_CombinedText, followed by the key's font size
 * and, in play mode, its position offset.
 */
using System.Globalization;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UILabel))]
public class I18nUILabelPrefixSuffix : I18nBaseText
{
    private I18nKey m_I18nKey;
    private I18nTag m_PrefixTag;
    private I18nTag m_SuffixTag;
    private UILabel m_UILabel;

    [HideInInspector] public string m_I18nKeyName;
    [HideInInspector] public string m_PrefixTagName;
    [HideInInspector] public string m_SuffixTagName;
    [HideInInspector] public bool m_ShowPrefix = true;
    [HideInInspector] public bool m_ShowSuffix = true;

    /// <summary>
    /// m_Text is the centre part. The prefix and suffix texts are inserted untranslated when their
    /// show flags are set.
    /// </summary>
    [HideInInspector] public string m_Text;
    [HideInInspector] public string m_PrefixText;
    [HideInInspector] public string m_SuffixText;
    [HideInInspector] public bool m_ShowPrefixText;
    [HideInInspector] public bool m_ShowSuffixText;

    /// <summary>
    /// Copy of the last composed string, kept in step by SetText.
    /// </summary>
    [HideInInspector] public string m_CombinedText;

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

    public string Text
    {
        get
        {
            return m_Text;
        }

        set
        {
            m_Text = value;
            UpdateText();
        }
    }

    /// <summary>
    /// float.TryParse sets the result to 0 on failure, so the NaN start value is never returned.
    /// The setter writes N0, so 1234.6 becomes "1,235" in an English culture.
    /// </summary>
    public float FloatValue 
    {
        get
        {
            float a_ReturnFloat = float.NaN;
            float.TryParse(Text, out a_ReturnFloat);

            return a_ReturnFloat;
        }

        set
        {
            Text = value.ToString("N0");
        }
    }

    /// <summary>
    /// TryParse yields 0 on failure, not int.MinValue. Current-culture group separators are
    /// accepted, so "1,234" reads back as 1234, matching the N0 setter.
    /// </summary>
    public int IntValue
    {
        get
        { 
            int a_ReturnInt = int.MinValue;
            int.TryParse(Text, NumberStyles.Integer | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out a_ReturnInt);

            return a_ReturnInt;
        }

        set
        {
            Text = value.ToString("N0");
        }
    }

    protected override void InitialiseI18nText()
    {
        ReloadKeyAndTagsFromFile();
    }

    protected override void ReloadStringNewLanguage()
    {
        ReloadKeyAndTagsFromFile();
    }

    /// <summary>
    /// All three values are stored with updates suppressed, so a single UpdateText sees the new key
    /// and tags together.
    /// </summary>
    public void ReloadKeyAndTagsFromFile()
    {
        I18nKey a_Key = I18nManager.GetI18nKey(m_I18nKeyName);
        I18nTag a_PrefixTag = I18nManager.GetI18nTag(m_PrefixTagName);
        I18nTag a_SuffixTag = I18nManager.GetI18nTag(m_SuffixTagName);

        SetI18nKey(a_Key, false);
        SetI18nPrefixTag(a_PrefixTag, false);
        SetI18nSuffixTag(a_SuffixTag, false);

        UpdateText();
    }

    public void SetI18nKey(I18nKey a_Key, bool a_UpdateText = true)
    {
        m_I18nKey = a_Key;
        
        if (a_UpdateText)
        {
            UpdateText();
        }
    }

    public void SetI18nPrefixTag(I18nTag a_PrefixTag, bool a_UpdateText = true)
    {
        m_PrefixTag = a_PrefixTag;

        if (a_UpdateText)
        {
            UpdateText();
        }
    }

    public void SetI18nSuffixTag(I18nTag a_SuffixTag, bool a_UpdateText = true)
    {
        m_SuffixTag = a_SuffixTag;

        if (a_UpdateText)
        {
            UpdateText();
        }
    }

    /// <summary>
    /// Without a key the method returns before anything is written, so the label keeps its old
    /// text. The key supplies both the text case and the ordering.
    /// </summary>
    public override void UpdateText()
    {
        TextCase a_Case = TextCase.None;
        if (m_I18nKey != null)
        {
            a_Case = m_I18nKey.m_TextCase;
        }
        else
        {
            Debug.LogWarning("I18nKey not set for I18nLabelPrefixSuffix [" + gameObject + "]!", gameObject);
            return;
        }

        // Both tags are translated in the key's case. A missing tag's marker becomes an empty
        // string, so that part simply drops out.
        string a_PrefixString = I18nManager.GetTranslatedString(m_PrefixTag, a_Case);
        string a_SuffixString = I18nManager.GetTranslatedString(m_SuffixTag, a_Case);

        if (a_PrefixString == "I18N_NULL_TAG")
        {
            Debug.Log("Prefix tag is null!");
            a_PrefixString = string.Empty;
        }

        if (a_SuffixString == "I18N_NULL_TAG")
        {
            Debug.Log("Suffix tag is null!");
            a_SuffixString = string.Empty;
        }


        string a_FinalString = string.Empty;
        
        string a_TranslatedPrefixPart = string.Empty;
        string a_TranslatedSuffixPart = string.Empty;

        string a_NonTranslatedMidPrefixPart = string.Empty;
        string a_NonTranslatedMidSuffixPart = string.Empty;

        if (m_ShowPrefix)
        {
            a_TranslatedPrefixPart = a_PrefixString;
        }

        if (m_ShowPrefixText)
        {
            a_NonTranslatedMidPrefixPart = m_PrefixText;
        }

        if (m_ShowSuffixText)
        {
            a_NonTranslatedMidSuffixPart = m_SuffixText;
        }

        if (m_ShowSuffix)
        {
            a_TranslatedSuffixPart = a_SuffixString;
        }

        // In all six orders the untranslated prefix text takes second place and the untranslated
        // suffix text fourth. For example, PrefixCentreSuffix with prefix "Level ", text "5" and
        // all else hidden gives "Level 5". A value matching none of the six leaves the string
        // empty.
        if (m_I18nKey.m_PrefixSuffixOrdering == PrefixSuffixOrder.CentrePrefixSuffix)
            a_FinalString = m_Text 
                + a_NonTranslatedMidPrefixPart + a_TranslatedPrefixPart
                + a_NonTranslatedMidSuffixPart + a_TranslatedSuffixPart;

        else if (m_I18nKey.m_PrefixSuffixOrdering == PrefixSuffixOrder.CentreSuffixPrefix)
            a_FinalString = m_Text
                + a_NonTranslatedMidPrefixPart + a_TranslatedSuffixPart
                + a_NonTranslatedMidSuffixPart + a_TranslatedPrefixPart;

        else if (m_I18nKey.m_PrefixSuffixOrdering == PrefixSuffixOrder.PrefixCentreSuffix)
            a_FinalString = a_TranslatedPrefixPart + a_NonTranslatedMidPrefixPart 
                + m_Text + a_NonTranslatedMidSuffixPart + a_TranslatedSuffixPart;

        else if (m_I18nKey.m_PrefixSuffixOrdering == PrefixSuffixOrder.PrefixSuffixCentre)
            a_FinalString = a_TranslatedPrefixPart + a_NonTranslatedMidPrefixPart 
                + a_TranslatedSuffixPart + a_NonTranslatedMidSuffixPart + m_Text;

        else if (m_I18nKey.m_PrefixSuffixOrdering == PrefixSuffixOrder.SuffixCentrePrefix)
            a_FinalString = a_TranslatedSuffixPart + a_NonTranslatedMidPrefixPart 
                + m_Text + a_NonTranslatedMidSuffixPart + a_TranslatedPrefixPart;

        else if (m_I18nKey.m_PrefixSuffixOrdering == PrefixSuffixOrder.SuffixPrefixCentre)
            a_FinalString = a_TranslatedSuffixPart + a_NonTranslatedMidPrefixPart 
                + a_TranslatedPrefixPart + a_NonTranslatedMidSuffixPart + m_Text;

        SetText(a_FinalString);

        if (GetText() != a_FinalString)
        {
            Debug.LogError("I18nUILabelPrefixSuffix's text on [" + gameObject + "] is not the same as the translation string! Is now [" + GetText() + "], should be [" + a_FinalString + "].", gameObject);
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

    public override void UpdateTextPosition()
    {
        // Applies the key's offsets to m_OriginalPosition afresh each time, only while playing.
        if (Application.isPlaying && m_I18nKey != null)
        {
            Vector3 a_AdjustedStartingPoint = m_OriginalPosition;
            a_AdjustedStartingPoint.x += m_I18nKey.m_XOffset;
            a_AdjustedStartingPoint.y += m_I18nKey.m_YOffset;
            transform.localPosition = a_AdjustedStartingPoint;
        }
    }

    /// <summary>
    /// Keeps m_CombinedText equal to what the label shows.
    /// </summary>
    public override void SetText(string a_Text)
    {
        if (Label.text != a_Text)
            Label.text = a_Text;

        if (m_CombinedText != a_Text)
            m_CombinedText = a_Text;

        
    }

    /// <summary>
    /// Rounds to a whole font size, so 11.4 becomes 11, and writes only on change.
    /// </summary>
    public override void SetCharacterSize(float a_CharacterSize)
    {
        int intSize = Mathf.RoundToInt(a_CharacterSize);   // Convert Float to Int

        if (Label.fontSize != intSize)
            Label.fontSize = intSize;
    }

    public override void SetCharacterSpacing(float a_CharacterSpacing)
    {
    }

    public override void SetLineSpacing(float a_LineSpacing)
    {
    }

    public override string GetText()
    {
        return Label.text;
    }
    /// <summary>
    /// Reads the transform's x scale; SetCharacterSize writes fontSize instead.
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

    public override void UpdateTextMesh()
    {
    }
}
