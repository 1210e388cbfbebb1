// The options page's parts beside its graphics Apply button: the graphics choices, the volume sliders, the language, control type and cross-play options and the controls page, and the kept language manager of the first scene.
using UnityEngine;

/// <summary>
/// Builds the language manager into the first scene, the options page's graphics, sound and language rows, and the
/// controls page it leads to.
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
	/// the master, music and sound volumes, the language, control type and cross-play options, and the Apply button
	/// below them; the sign-in screen's press-start label a_PressStart reads its text from the language files (I18nUILabel).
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

		MultiplayerOptionGUI l_Language = Row(l_Page, "Language", "English", "Japanese");
		l_Language.gameObject.AddComponent<LanguageSwitcher>().m_LanguageOptions = l_Language;
		Row(l_Page, "ControlType", "Slingshot", "Inverted slingshot", "Precision", "Inverted precision").gameObject.AddComponent<ControlTypeSwitcher>();
		Row(l_Page, "CrossPlay", "On", "Off").gameObject.AddComponent<CrossPlaySwitcher>();
		a_Graphics.m_ApplyButton = Scenes.Button(l_Page, "ApplyButton", a_Graphics, "ApplyChanges");
		Scenes.Fill(a_Graphics);

		bool l_Shown = a_PressStart.activeSelf;
		a_PressStart.SetActive(false);
		a_PressStart.AddComponent<UILabel>();
		a_PressStart.AddComponent<I18nUILabel>().m_I18nKeyName = I18nConstants.TAG_TAP_TO_START;
		a_PressStart.SetActive(l_Shown);
	}

	/// <summary>
	/// An option row a_Name on a_Page with its choices and the arrow buttons (a_Name Left and Right) that step them.
	/// </summary>
	static MultiplayerOptionGUI Row(GameObject a_Page, string a_Name, params string[] a_Choices)
	{
		MultiplayerOptionGUI l_Row = Scenes.Child(a_Page, a_Name).AddComponent<MultiplayerOptionGUI>();
		l_Row.gameObject.AddComponent<BoxCollider>();
		l_Row.m_NameLabel = Scenes.Child(l_Row.gameObject, "Name").AddComponent<UILabel>();
		l_Row.m_ChoiceLabel = Scenes.Child(l_Row.gameObject, "Choice").AddComponent<UILabel>();
		l_Row.m_LeftArrow = Scenes.Button(l_Row.gameObject, a_Name + "Left", l_Row, "MoveLeft").gameObject.AddComponent<UISprite>();
		l_Row.m_RightArrow = Scenes.Button(l_Row.gameObject, a_Name + "Right", l_Row, "MoveRight").gameObject.AddComponent<UISprite>();
		l_Row.m_Choices = a_Choices;
		return l_Row;
	}

	/// <summary>The scheme list's item prefab: selection sprite, name, collider and keyboard controls.</summary>
	static GameObject SchemeItem()
	{
		ControlSchemeItem l_Item = EngineHost.CreatePrefab("ControlSchemeItem").AddComponent<ControlSchemeItem>();
		l_Item.m_SelectionSprite = Scenes.Child(l_Item.gameObject, "Selection").AddComponent<UISprite>();
		l_Item.m_SchemeNameLabel = Scenes.Child(l_Item.gameObject, "Name").AddComponent<UILabel>();
		l_Item.gameObject.AddComponent<BoxCollider>();
		l_Item.gameObject.AddComponent<UIWidgetKeyboardControls>();
		return l_Item.gameObject;
	}

	/// <summary>
	/// The controls page behind the options page's Controls button (a_Options): the scheme list (RebindKeyGUIManager
	/// with its item prefab), the new-scheme and delete popups, the key prompt, and the rebind panel with a primary
	/// and an alternate RebindKeyButton for each action id the scheme holds (quick chat 26 to 32 among them) and each
	/// axis.
	/// </summary>
	public static GameObject Controls(GameObject a_Parent, GameObject a_Options)
	{
		GameObject l_Page = Scenes.Section(a_Parent, a_Options, "Controls", out _);
		RebindKeyGUIManager l_Manager = l_Page.AddComponent<RebindKeyGUIManager>();
		l_Manager.m_ControlSchemeItem = Scenes.Prefab("ControlSchemeItem", SchemeItem);
		l_Manager.m_ControlSchemeItemList = new System.Collections.Generic.List<ControlSchemeItem>();
		l_Manager.m_SchemeListParent = Scenes.Child(l_Page, "SchemeList");
		l_Manager.m_SchemeListParent.AddComponent<UIGrid>();
		l_Manager.m_SchemeListSelectorControls = Scenes.Child(l_Page, "SchemeListSelector").AddComponent<UIWidgetKeyboardControls>();
		l_Manager.m_SchemeListSelectorControls.gameObject.AddComponent<BoxCollider>();
		l_Manager.m_KeyBoardSelected = true;
		l_Manager.m_HideWhenControlsOpen = new GameObject[0];
		l_Manager.m_ShowWhenControlsOpen = new GameObject[0];
		l_Manager.m_OpenControlsManagerButton = Scenes.Button(l_Page, "OpenControlsButton", l_Manager, "OpenControlsManager").gameObject;
		Scenes.Button(l_Page, "NewSchemeButton", l_Manager, "OpenNewSchemeWindow");
		Scenes.Button(l_Page, "DeleteSchemeButton", l_Manager, "OpenDeleteWindow");
		l_Manager.m_NewSchemePopUpParent = Scenes.Child(l_Page, "NewSchemePopup");
		l_Manager.m_NewSchemeLabel = Scenes.Child(l_Manager.m_NewSchemePopUpParent, "NewSchemeName").AddComponent<UIInput>();
		Scenes.Button(l_Manager.m_NewSchemePopUpParent, "CreateSchemeButton", l_Manager, "CreateNewScheme");
		l_Manager.m_DeleteSchemePopupParent = Scenes.Child(l_Page, "DeleteSchemePopup");
		l_Manager.m_DeleteSchemeLabel = Scenes.Child(l_Manager.m_DeleteSchemePopupParent, "DeleteSchemeName").AddComponent<UILabel>();
		Scenes.Button(l_Manager.m_DeleteSchemePopupParent, "ConfirmDeleteButton", l_Manager, "DeleteCurrentScheme");
		Scenes.Button(l_Manager.m_DeleteSchemePopupParent, "CancelDeleteButton", l_Manager, "CloseDeleteWindow");
		l_Manager.m_AssignKeyDialogBox = Scenes.Child(l_Page, "AssignKeyDialog");
		l_Manager.m_AssignKeyDialogBox.AddComponent<BoxCollider>();
		l_Manager.m_AssignKeyDialogBox.AddComponent<UIWidgetKeyboardControls>();

		GameObject l_Panel = l_Manager.m_ControlsManagerObject = Scenes.Child(l_Page, "ControlsManager");
		Scenes.Button(l_Panel, "ControllerTypeButton", l_Manager, "ChangeControllerType");
		Scenes.Button(l_Panel, "SaveControlsButton", l_Manager, "SaveAndExit");
		l_Manager.m_BackButton = Scenes.Button(l_Panel, "CloseControlsButton", l_Manager, "CloseControlsManager").gameObject;
		foreach (int l_ID in System.Enum.GetValues(typeof(GameplayAction)))
		{
			RebindPair(l_Manager, ((GameplayAction)l_ID).ToString(), l_ID, RebindKeyButton.ControlMethod.KeyButton);
		}
		foreach (int l_ID in System.Enum.GetValues(typeof(MenuAction)))
		{
			RebindPair(l_Manager, "Menu " + (MenuAction)l_ID, l_ID, RebindKeyButton.ControlMethod.KeyButton);
		}
		for (int l_ID = 26; l_ID <= 32; l_ID++)
		{
			RebindPair(l_Manager, "Quick Chat " + (l_ID - 25), l_ID, RebindKeyButton.ControlMethod.KeyButton);
		}
		foreach (int l_ID in System.Enum.GetValues(typeof(GameplayAxis)))
		{
			RebindPair(l_Manager, ((GameplayAxis)l_ID).ToString(), l_ID, RebindKeyButton.ControlMethod.Axis);
		}
		Scenes.Fill(l_Manager);
		l_Manager.m_NewSchemePopUpParent.SetActive(false);
		l_Manager.m_DeleteSchemePopupParent.SetActive(false);
		l_Manager.m_AssignKeyDialogBox.SetActive(false);
		l_Panel.SetActive(false);
		return l_Page;
	}

	/// <summary>
	/// A primary (named Rebind or AxisRebind and the id) and an alternate (the same and Alt) rebind button for one id on the rebind panel,
	/// each pointing at the other; a click begins the rebind.
	/// </summary>
	static void RebindPair(RebindKeyGUIManager a_Manager, string a_Label, int a_ID, RebindKeyButton.ControlMethod a_Method)
	{
		RebindKeyButton[] l_Pair = new RebindKeyButton[2];
		for (int i = 0; i < 2; i++)
		{
			string l_Name = (a_Method == RebindKeyButton.ControlMethod.Axis ? "AxisRebind" : "Rebind") + a_ID + (i == 1 ? "Alt" : "");
			l_Pair[i] = Scenes.Child(a_Manager.m_ControlsManagerObject, l_Name).AddComponent<RebindKeyButton>();
			l_Pair[i].gameObject.AddComponent<BoxCollider>();
			l_Pair[i].gameObject.AddComponent<UIWidgetKeyboardControls>();
			l_Pair[i].gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(l_Pair[i], "BeginRebind"));
			l_Pair[i].m_RebindManager = a_Manager;
			l_Pair[i].m_InputConstant = a_ID;
			l_Pair[i].m_ControlMethod = a_Method;
			l_Pair[i].m_AltKey = i == 1;
			Scenes.Fill(l_Pair[i]).m_ControlNameLabel.text = a_Label;
		}
		l_Pair[0].m_PrimaryKey = l_Pair[1];
		l_Pair[1].m_PrimaryKey = l_Pair[0];
	}
}
