/*
 * Lets every font in a group be redirected to a per-language font through NGUI's font replacement.
 * The last instance to run Awake registers itself statically, and the static UpdateFontsToLanguage
 * forwards to it. If no instance exists, the call does nothing.
 */
using UnityEngine;

[System.Serializable]
public class UIFontCombination
{
	public I18nLanguage m_Language;
	public UIFont m_LanguageFont;
}

[System.Serializable]
public class UIFontLanguageGroup
{
	public UIFont m_BaseFont;
	public UIFontCombination[] m_PossibleCombinations;
}

public class I18nAssetSwapperNGUI : MonoBehaviour 
{
	
	private static I18nAssetSwapperNGUI m_Instance = null;

	public UIFontLanguageGroup[] m_FontLanguageGroups;

	void Awake()
	{
		m_Instance = this;
	}

	public static void UpdateFontsToLanguage(I18nLanguage a_Language)
	{
		if(m_Instance != null)
		{
			m_Instance._UpdateFontsToLanguage(a_Language);
		}
	}

	public void _UpdateFontsToLanguage(I18nLanguage a_Language)
	{
		foreach(UIFontLanguageGroup FontGroup in m_FontLanguageGroups)
		{
			bool found = false;
			
			foreach(UIFontCombination FontCombination in FontGroup.m_PossibleCombinations)
			{
				// A combination must match both language and locale. The first match wins, and any
				// later duplicates are ignored.
				if(FontCombination.m_Language.m_Language == a_Language.m_Language && FontCombination.m_Language.m_Locale == a_Language.m_Locale)
				{
					FontGroup.m_BaseFont.replacement = FontCombination.m_LanguageFont;
					found = true;
					break;
				}
			}
			
			// With no match, the base font keeps whatever replacement it already had.
			if(!found)
			{
				Debug.LogWarning("Couldnt find a matching font for the language ["+a_Language+"] to update the font ["+FontGroup.m_BaseFont.name+"].", FontGroup.m_BaseFont);
			}
		}
	}

}
