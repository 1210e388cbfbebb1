// The main menu's own parts beside its match pages: the UI camera and keyboard/pad navigation, the commanders page, the user's name, the signed-out panel, the pad prompt, the menu music, and Back/Escape on each page.
using UnityEngine;

/// <summary>
/// Builds into scMainMenu what the main menu holds beside the match pages (Scenes.BuildMenuSections calls it once the pages are built).
/// </summary>
public static class MenuPages
{
	/// <summary>
	/// The UI camera, the commanders page with its button on the root page, the change-user button, the user's name and
	/// picture, the just-signed-out panel, the pad prompt, the menu music, the options page's rows and its controls page
	/// (OptionsPages), a Back button, Escape (pad B) and keyboard/pad links on the pages a_Pages (and the commanders,
	/// options and controls pages; RebindKeyGUIManager switches off the latter's Escape), the Quit button
	/// (MainMenuHelper_TEMP) and keyboard/pad links between the root page's buttons.
	/// </summary>
	public static void Build(MainMenuManager a_Manager, GameObject a_Root, GraphicSettings a_Options, params GameObject[] a_Pages)
	{
		new GameObject("UI Camera").AddComponent<UICamera>();
		GameObject l_Menu = a_Manager.gameObject;

		GameObject l_Music = new GameObject("LevelMusic");
		l_Music.AddComponent<LevelMusicManager>().m_Clips = new AudioClip[] { new AudioClip() };
		SceneMusicManager l_SceneMusic = l_Music.AddComponent<SceneMusicManager>();
		l_SceneMusic.m_InvokeOnStart = true;
		l_SceneMusic.m_InvokeMethodOnStart = "PlayClip";
		l_SceneMusic.m_ClipIndexOnStart = 0;
		l_SceneMusic.m_Delay = 0f;

		GameObject l_User = Scenes.Child(l_Menu, "ConsoleUser");
		ConsoleUserIconAndNameGUI l_UserGUI = l_User.AddComponent<ConsoleUserIconAndNameGUI>();
		Scenes.Set(l_UserGUI, "m_Label", Scenes.Child(l_User, "UserName").AddComponent<UILabel>());
		Scenes.Set(l_UserGUI, "m_Texture", Scenes.Child(l_User, "UserPicture").AddComponent<UITexture>());
		Scenes.Set(a_Manager, "m_ConsoleUserIconAndNameGUI", l_UserGUI);
		a_Manager.m_ConsoleUserJustSignedOutParent = Scenes.Child(l_Menu, "JustSignedOut");
		a_Manager.m_ConsoleUserJustSignedOutParent.SetActive(false);
		Scenes.Child(a_Manager.m_ConsoleUserJustSignedOutParent, "Text").AddComponent<UILabel>().text = "You have been signed out.";
		Scenes.Button(a_Manager.m_ConsoleUserJustSignedOutParent, "OkButton", a_Manager, "HideConsoleUserJustSignedOut");

		GameObject l_Prompt = Scenes.Child(l_Menu, "ControllerPrompt");
		Scenes.Set(l_Prompt.AddComponent<ControllerConnectionHandlerMainMenu>(), "m_Parent", Scenes.Child(l_Prompt, "ReconnectPad"));
		l_Prompt.transform.GetChild(0).gameObject.SetActive(false);

		GameObject l_Commanders = Commanders(a_Manager, a_Root);
		OptionsPages.Build(a_Options, a_Manager.m_ConsoleSignInParent.transform.Find("PressAnyKey").gameObject);
		Scenes.Button(a_Root, "ChangeUserButton", a_Manager, "OnClick_ChangeUser");
		foreach (GameObject l_Page in a_Pages)
		{
			BackOut(a_Manager, l_Page);
		}
		BackOut(a_Manager, l_Commanders);
		GameObject l_Controls = OptionsPages.Controls(a_Manager.m_MainMenuParent, a_Options.gameObject);
		BackOut(a_Manager, a_Options.gameObject);
		l_Controls.GetComponent<RebindKeyGUIManager>().m_JoyStickKeyHandler = BackOut(a_Manager, l_Controls);
		Scenes.Button(a_Root, "QuitButton", a_Root.AddComponent<MainMenuHelper_TEMP>(), "QuitGame");
		LinkButtons(a_Root);
	}

	/// <summary>
	/// A Back button on a_Page (its own BackButton where it has one, else one that goes back a step,
	/// MainMenuManager.GoBack), Escape (pad B) while it is shown running the same, and keyboard links between its
	/// buttons. Returns the Escape handler.
	/// </summary>
	internal static UIXbox360Events BackOut(MainMenuManager a_Manager, GameObject a_Page)
	{
		Transform l_Own = a_Page.transform.Find("BackButton");
		UIButton l_Back = l_Own != null ? l_Own.GetComponent<UIButton>() : Scenes.Button(a_Page, "PageBackButton", a_Manager, "GoBack");
		UIXbox360Events l_Escape = a_Page.AddComponent<UIXbox360Events>();
		l_Escape.m_ButtonToTrigger = JoystickButton.B;
		l_Escape.onButtonPressed = l_Back.onClick;
		LinkButtons(a_Page);
		return l_Escape;
	}

	/// <summary>
	/// Keyboard controls on each button of a_Page (a child with the collider NGUI selects by, and no controls of its
	/// own), linked top to bottom; the first is selected when the page shows.
	/// </summary>
	static void LinkButtons(GameObject a_Page)
	{
		UIWidgetKeyboardControls l_Previous = null;
		foreach (Transform l_Child in a_Page.transform)
		{
			if (l_Child.GetComponent<Collider>() == null || l_Child.GetComponent<UIWidgetKeyboardControls>() != null)
			{
				continue;
			}
			UIWidgetKeyboardControls l_Controls = l_Child.gameObject.AddComponent<UIWidgetKeyboardControls>();
			l_Controls.m_StartsSelected = l_Previous == null;
			if (l_Previous != null)
			{
				l_Previous.m_SelectOnDown = l_Controls;
				l_Controls.m_SelectOnUp = l_Previous;
			}
			l_Previous = l_Controls;
		}
	}

	/// <summary>
	/// The commander stage (CommanderUIManager with a menu model for each commander, always there for the match pages)
	/// and the commanders page: the commander's data (title, description, race, win/loss, towers and units, level,
	/// experience bar) with its trait tree (two trait slots a branch and the free points), the change-commander
	/// button and the selection window with a button for each commander. The root page's button (CommanderEntryButtonHelper)
	/// opens it once the account server and the online permission allow.
	/// </summary>
	static GameObject Commanders(MainMenuManager a_Manager, GameObject a_Root)
	{
		GameObject l_Parent = a_Manager.m_MainMenuParent;
		GameObject l_Stage = Scenes.Child(l_Parent, "CommanderStage");
		CommanderUIManager l_Commanders = l_Stage.AddComponent<CommanderUIManager>();
		l_Commanders.m_MenuModels = new CommanderMenuModel[4];
		for (int i = 0; i < l_Commanders.m_MenuModels.Length; i++)
		{
			l_Commanders.m_MenuModels[i] = Scenes.Child(l_Stage, "Model" + i).AddComponent<CommanderMenuModel>();
			l_Commanders.m_MenuModels[i].m_CommanderIdentity = (CommanderCharacter)i;
			l_Commanders.m_MenuModels[i].gameObject.SetActive(i == 0);
		}
		l_Commanders.m_CurrentMenuModel = l_Commanders.m_MenuModels[0];
		l_Commanders.m_HideWhenSelectingCommander = new GameObject[0];

		GameObject l_Page = Scenes.Child(l_Parent, "Commanders");
		l_Page.SetActive(false);
		l_Commanders.m_TraitWindow = Scenes.Child(l_Page, "TraitWindow");
		// The commander's data sits on the always-shown stage: it picks the saved commander at load (the game server login sends it).
		CommanderDataUI l_Data = Scenes.Child(l_Stage, "CommanderData").AddComponent<CommanderDataUI>();
		l_Commanders.m_CommanderDataManager = l_Data;
		GameObject l_Traits = Scenes.Child(l_Commanders.m_TraitWindow, "Traits");
		TraitManager l_TraitManager = l_Traits.AddComponent<TraitManager>();
		Scenes.Set(l_TraitManager, "m_LeftBranch", new TraitUI[] { Trait(l_Traits, 0, 0), Trait(l_Traits, 0, 1) });
		Scenes.Set(l_TraitManager, "m_RightBranch", new TraitUI[] { Trait(l_Traits, 1, 0), Trait(l_Traits, 1, 1) });
		Scenes.Set(l_TraitManager, "m_FreeTraitPoints", Scenes.Child(l_Traits, "FreePoints").AddComponent<UILabel>());
		Scenes.Set(l_Data, "m_TraitUIManager", l_TraitManager);
		Scenes.Fill(l_Data);
		Scenes.Button(l_Commanders.m_TraitWindow, "ChangeCommanderButton", l_Commanders, "OnClick_ChangeCommander");
		l_Commanders.m_CommanderSelectionWindow = Scenes.Child(l_Page, "Selection");
		l_Commanders.m_CommanderSelectionWindow.SetActive(false);
		for (int i = 0; i < 4; i++)
		{
			CommanderSelection l_Pick = Scenes.Child(l_Commanders.m_CommanderSelectionWindow, "Commander" + i).AddComponent<CommanderSelection>();
			l_Pick.m_Character = (CommanderCharacter)i;
			Scenes.Button(l_Pick.gameObject, "PickButton" + i, l_Pick, "OnClick_SelectCommander");
		}

		GameObject l_Button = Scenes.Child(a_Root, "CommandersButton");
		l_Button.SetActive(false);
		l_Button.AddComponent<BoxCollider>();
		NavigateTo l_Navigate = Scenes.Child(l_Button, "Navigate").AddComponent<NavigateTo>();
		l_Navigate.m_PreviousSection = new GameObject[] { a_Root };
		l_Navigate.m_NextSection = new GameObject[] { l_Page };
		CommanderEntryButtonHelper l_Helper = l_Button.AddComponent<CommanderEntryButtonHelper>();
		Scenes.Set(l_Helper, "m_ActualNavigateTo", l_Navigate);
		GameObject l_CannotAccess = Scenes.Child(l_Button, "CannotAccess");
		Scenes.Set(l_Helper, "m_CannotAccessParent", l_CannotAccess);
		Scenes.Set(l_Helper, "m_CannotAccessErrorLabel", l_CannotAccess.AddComponent<UILabel>());
		Scenes.Set(a_Manager, "m_CommanderEntryButtonHelper", l_Helper);
		l_Button.SetActive(true);
		return l_Page;
	}

	/// <summary>
	/// A trait slot of the branch a_Branch at a_Depth: image, level, the frame button that levels it up, info and title.
	/// </summary>
	static TraitUI Trait(GameObject a_Parent, int a_Branch, int a_Depth)
	{
		TraitUI l_Trait = Scenes.Child(a_Parent, "Trait" + a_Branch + a_Depth).AddComponent<TraitUI>();
		Scenes.Set(l_Trait, "m_Branch", a_Branch);
		Scenes.Set(l_Trait, "m_Depth", a_Depth);
		l_Trait.m_TraitFrame = Scenes.Button(l_Trait.gameObject, "Frame", l_Trait, "OnClick_Trait").gameObject.AddComponent<UISprite>();
		return Scenes.Fill(l_Trait);
	}
}
