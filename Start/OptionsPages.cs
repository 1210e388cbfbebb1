// The options page's parts beside its graphics Apply button: the graphics choices, the volume sliders and the language option, and the kept language manager of the first scene.
using UnityEngine;

/// <summary>
/// Builds the language manager into the first scene and the options page's graphics, sound and language rows.
/// </summary>
public static class OptionsPages
{
	/// <summary>
	/// The kept language manager (I18nMonoBehaviour with English and Japanese, and its font swapper), as the first
	/// scene holds it.
	/// </summary>
	public static void Languages()
	{
		GameObject l_Root = new GameObject("I18n");
		l_Root.SetActive(false);
		I18nMonoBehaviour l_I18n = l_Root.AddComponent<I18nMonoBehaviour>();
		l_I18n.m_LanguagesNonEditor = new I18nLanguage[] { new I18nLanguage("English", "en_US"), new I18nLanguage("Japanese", "ja") };
		l_I18n.m_AssetSwapper = l_Root.AddComponent<I18nAssetSwapperNGUI>();
		l_I18n.m_AssetSwapper.m_FontLanguageGroups = new UIFontLanguageGroup[0];
		l_Root.SetActive(true);
	}

	/// <summary>
	/// On the options page a_Graphics: buttons for the next quality, VSync and shadows (kept by Apply), a slider for
	/// the master, music and sound volumes, and the language option (LanguageSwitcher); the sign-in screen's
	/// press-start label a_PressStart reads its text from the language files (I18nUILabel).
	/// </summary>
	public static void Build(GraphicSettings a_Graphics, GameObject a_PressStart)
	{
		GameObject l_Page = a_Graphics.gameObject;
		Scenes.Button(l_Page, "QualityButton", a_Graphics, "NextQuality");
		Scenes.Button(l_Page, "VSyncButton", a_Graphics, "ToggleVSync");
		Scenes.Button(l_Page, "ShadowsButton", a_Graphics, "NextShadows");
		foreach (VolumeTypes l_Type in new VolumeTypes[] { VolumeTypes.MASTER, VolumeTypes.MUSIC, VolumeTypes.SOUND })
		{
			GameObject l_Row = Scenes.Child(l_Page, l_Type + "Volume");
			l_Row.SetActive(false);
			AudioVolumeSwitcher l_Switcher = l_Row.AddComponent<AudioVolumeSwitcher>();
			l_Switcher.m_VolumeType = l_Type;
			l_Switcher.m_Slider = l_Row.AddComponent<UISlider>();
			l_Row.AddComponent<BoxCollider>();
			l_Row.SetActive(true);
		}

		MultiplayerOptionGUI l_Language = Scenes.Child(l_Page, "Language").AddComponent<MultiplayerOptionGUI>();
		l_Language.gameObject.AddComponent<BoxCollider>();
		l_Language.m_NameLabel = Scenes.Child(l_Language.gameObject, "Name").AddComponent<UILabel>();
		l_Language.m_ChoiceLabel = Scenes.Child(l_Language.gameObject, "Choice").AddComponent<UILabel>();
		l_Language.m_LeftArrow = Scenes.Button(l_Language.gameObject, "LanguageLeft", l_Language, "MoveLeft").gameObject.AddComponent<UISprite>();
		l_Language.m_RightArrow = Scenes.Button(l_Language.gameObject, "LanguageRight", l_Language, "MoveRight").gameObject.AddComponent<UISprite>();
		l_Language.m_Choices = new string[] { "English", "Japanese" };
		l_Language.gameObject.AddComponent<LanguageSwitcher>().m_LanguageOptions = l_Language;

		bool l_Shown = a_PressStart.activeSelf;
		a_PressStart.SetActive(false);
		a_PressStart.AddComponent<UILabel>();
		a_PressStart.AddComponent<I18nUILabel>().m_I18nKeyName = I18nConstants.TAG_TAP_TO_START;
		a_PressStart.SetActive(l_Shown);
	}
}
