/*
 * Switches the active I18n language between "en_US" and "ja", driven either by a
 * MultiplayerOptionGUI choice or by an integer index. Start and OnDestroy add and remove the
 * choice-changed handler as a pair. OnEnable moves the option widget so it agrees with the
 * language already loaded. Both input paths end in SetLanguage, which finds the matching language
 * and applies it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// LanguageSwitcher - Switches the I18n language.
/// </summary>
public class LanguageSwitcher : MonoBehaviour
{
    public MultiplayerOptionGUI m_LanguageOptions;

    /// <summary>
    /// Start.
    /// </summary>
    private void Start()
    {
        // Without an assigned option widget the component only responds through OnLanguageChanged.
        if( m_LanguageOptions != null )
        {
            m_LanguageOptions.ChoiceChangedEvent += HandleChoiceChangedEvent;
        }
    }

    /// <summary>
    /// OnDestroy.
    /// </summary>
    private void OnDestroy()
    {
        if( m_LanguageOptions != null )
        {
            // Removes the same handler Start added, so the option widget no longer calls into this
            // destroyed component.
            m_LanguageOptions.ChoiceChangedEvent -= HandleChoiceChangedEvent;
        }
    }

    /// <summary>
    /// OnEnable.
    /// </summary>
    private void OnEnable()
    {
        //Setup the correct language option choice.
        if( m_LanguageOptions != null && I18nManager.StaticLanguage.m_Locale == "ja" && m_LanguageOptions.GetCurrentlySelectedValue().ToLower() == "english" )
        {
            // When Japanese is active but the widget still shows "english", one step right brings
            // the displayed choice in line with the locale.
            m_LanguageOptions.MoveRight();
        }
    }

    /// <summary>
    /// HandleChoiceChangedEvent.
    /// </summary>
    void HandleChoiceChangedEvent( MultiplayerOptionGUI m_OptionGUI )
    {
        if( m_LanguageOptions != null )
        {
            // The match is case-insensitive, and every value other than "english" falls through to
            // "ja".
            if( m_LanguageOptions.GetCurrentlySelectedValue().ToLower() == "english" )
            {
                SetLanguage( "en_US" );
            }
            else
            {
                SetLanguage( "ja" );
            }
        }
    }

    /// <summary>
    /// OnLanguageChanged.
    /// </summary>
    public void OnLanguageChanged( int a_NewIndex )
    {
        // Index 0 maps to "en_US"; every other index, including negatives, maps to "ja".
        if( a_NewIndex == 0 )
        {
            SetLanguage( "en_US" );
        }
        else
        {
            SetLanguage( "ja" );
        }
    }

    /// <summary>
    /// SetLanguage.
    /// </summary>
    void SetLanguage( string a_Locale )
    {
        List<I18nLanguage> _Languages = I18nManager.GetAllAvailableLanguages();
        I18nLanguage _NewLocale = null;

        // A linear search that stops at the first language whose locale matches exactly.
        for( int i = 0; i < _Languages.Count; ++i )
        {
            if( _Languages[i].m_Locale == a_Locale )
            {
                _NewLocale = _Languages[i];
                break;
            }
        }

        // An unknown locale leaves the current language and strings untouched.
        if( _NewLocale != null )
        {
            I18nManager.LoadKeysAndTagsForLanguage( _NewLocale, false, false );
            I18nManager.Instance.SetLanguage( _NewLocale );
            I18nAssetSwapperNGUI.UpdateFontsToLanguage( _NewLocale );
            // Raised last, after keys, language and fonts have all been switched.
            I18nManager.ReloadStringsEvent();
        }
    }
}
