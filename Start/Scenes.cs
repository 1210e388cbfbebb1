// The scenes' content, as the Unity player would load it from scene files (none exist): the game's real components, built by code.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Registers with the engine stand-in a builder for each scene that the boot reaches, in build order: the first scene,
/// the blank level and the two menu levels. Each builder creates what that scene's code needs and no more.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The first scene of a desktop build (on Android AndroidLoadOBBThenProceed loads it).
	/// </summary>
	public const string FIRST_SCENE = "scConsoleManagersInit";

	/// <summary>
	/// The level that IntroVideoController loads additively before the main menu.
	/// </summary>
	public const string PRE_MAIN_MENU_SCENE = "scPreMainMenu";

	/// <summary>
	/// The main menu level.
	/// </summary>
	public const string MAIN_MENU_SCENE = "scMainMenu";

	/// <summary>
	/// The prefabs that the levels link, by name (Prefab).
	/// </summary>
	static readonly Dictionary<string, UnityEngine.Object> s_Prefabs = new Dictionary<string, UnityEngine.Object>();

	/// <summary>
	/// Registers every scene builder; the first scene gets build index 0.
	/// </summary>
	public static void RegisterAll()
	{
#if UNITY_ANDROID && DEVICE_BUILD
		AndroidScenes.Register();
#endif
		EngineHost.RegisterScene(FIRST_SCENE, BuildConsoleManagersInit);
		EngineHost.RegisterScene(JALVIBEXApplication.BLANK_LEVEL_NAME, BuildBlank);
		EngineHost.RegisterScene(PRE_MAIN_MENU_SCENE, BuildPreMainMenu);
		EngineHost.RegisterScene(MAIN_MENU_SCENE, BuildMainMenu);
		MatchScenes.RegisterAll();
		CampaignScenes.RegisterAll();
	}

	/// <summary>
	/// Loads the first scene, as the player does at launch (it is in place at the end of the next frame); on Android,
	/// the OBB scene that loads it.
	/// </summary>
	public static void LoadFirstScene()
	{
#if UNITY_ANDROID && DEVICE_BUILD
		SceneManager.LoadScene(AndroidScenes.LOAD_OBB_SCENE);
#else
		SceneManager.LoadScene(FIRST_SCENE);
#endif
	}

	/// <summary>
	/// The console managers (RootConsoleManager first, the modular managers that register with it), input, the
	/// asset bundle manager, and IntroVideoController with its logos, which goes on to load the menu levels.
	/// </summary>
	static void BuildConsoleManagersInit()
	{
		Add<RootConsoleManager>();
		Add<StorageManager>();
		Add<ConsoleUserManager>();
		Add<PermissionsManager>();
		Add<ProfanityFilterManager>();
		Add<GamePresenceManager>();
		Add<MultiplayerSessionManager>();
		Add<SCCConsoleGameInviteManager>();
		Add<JALVIBEXInput>();
		Add<ControllerManager>();
		Add<jalvibexAssetBundleManager>();
		KeptObjects.Build();
		OptionsPages.Languages();

		GameObject l_Intro = new GameObject("IntroVideo");
		GameObject l_VideoParent = Child(l_Intro, "VideoParent");
		GameObject l_Video = Child(l_VideoParent, "Video");
		IntroVideoController l_Controller = l_Intro.AddComponent<IntroVideoController>();
		l_Controller.m_SkipVideos = false;
		l_Controller.m_VideoParent = l_VideoParent;
		l_Controller.m_VideoGameObject = l_Video;
		l_Controller.m_VideoAudioSource = l_Video.AddComponent<AudioSource>();
		l_Controller.m_FirstLogo = Child(l_VideoParent, "FirstLogo");
		l_Controller.m_SecondLogo = Child(l_VideoParent, "SecondLogo");
		Set(l_Controller, "m_LoadingSpinnerParent", Child(l_Intro, "LoadingSpinner"));
	}

	/// <summary>
	/// The blank level: PreGameplay with its loading bar; it loads JALVIBEXApplication.levelToLoadAfterBlank.
	/// </summary>
	static void BuildBlank()
	{
		GameObject l_Blank = new GameObject("PreGameplay");
		UISprite l_Bar = Child(l_Blank, "LoadingBar").AddComponent<UISprite>();
		l_Blank.AddComponent<PreGameplay>().m_Bars = new UISprite[] { l_Bar };
	}

	/// <summary>
	/// The pre-menu level: the version number display, kept across loads, whose label shows in the menu levels.
	/// </summary>
	static void BuildPreMainMenu()
	{
		GameObject l_Version = new GameObject("VersionNumber");
		Set(l_Version.AddComponent<VersionNumberDisplay>(), "m_VersionLabel", l_Version.AddComponent<UILabel>());
		UnityEngine.Object.DontDestroyOnLoad(l_Version);
	}

	/// <summary>
	/// The main menu level: MainMenuManager with the console sign-in screen, which signs in the primary user, and the
	/// menu it then shows.
	/// Optional fields that the code checks for null stay null.
	/// </summary>
	static void BuildMainMenu()
	{
		GameObject l_Menu = new GameObject("MainMenu");
		GameObject l_SignIn = Child(l_Menu, "ConsoleSignIn");
		GameObject l_Loading = Child(l_SignIn, "Loading");
		ConsoleUserSignInGUI l_SignInGUI = l_SignIn.AddComponent<ConsoleUserSignInGUI>();
		Set(l_SignInGUI, "m_PressAnyKeyParent", Child(l_SignIn, "PressAnyKey"));
		Set(l_SignInGUI, "m_LoadingParent", l_Loading);
		Set(l_SignInGUI, "m_LoadingLabel", Child(l_Loading, "LoadingLabel").AddComponent<UILabel>());
		MainMenuManager l_Manager = l_Menu.AddComponent<MainMenuManager>();
		l_Manager.m_ConsoleSignInParent = l_SignIn;
		l_Manager.m_MainMenuParent = Child(l_Menu, "Menu");
		l_Manager.m_MainMenuParent.SetActive(false);
		BuildMenuSections(l_Manager);
	}

	/// <summary>
	/// The signed-in menu, shown once a user signs in: the root page with a button (NavigateTo) to each section, the
	/// custom match page with the local player selection (four slots) it opens, the online pages (OnlinePages), the
	/// create-game page reading the shipped maps, the graphics options, the menu's other pages and parts (MenuPages) and
	/// the campaign page (CampaignMenu).
	/// </summary>
	static void BuildMenuSections(MainMenuManager a_Manager)
	{
		GameObject l_Parent = a_Manager.m_MainMenuParent;
		GameObject l_Root = Child(l_Parent, "Root");

		GameObject l_CustomMatch = Section(l_Parent, l_Root, "CustomMatch", out a_Manager.m_GameSetupNavigator);
		GameObject l_Selection = Child(l_Parent, "LocalSelection");
		GameObject l_Slots = Child(l_Selection, "Slots");
		l_Slots.SetActive(false);
		LocalPlayerMenuUI[] l_SlotList = new LocalPlayerMenuUI[4];
		for (int i = 0; i < l_SlotList.Length; i++)
		{
			l_SlotList[i] = Fill(Child(l_Slots, "Slot" + i).AddComponent<LocalPlayerMenuUI>());
			Set(l_SlotList[i], "m_TraitUI", Fill(Child(l_SlotList[i].gameObject, "Traits").AddComponent<LocalPlayerTraitUI>()));
		}
		LocalPlayerSelectionManager l_SelectionManager = l_Selection.AddComponent<LocalPlayerSelectionManager>();
		Set(l_SelectionManager, "m_CharacterSlots", l_SlotList);
		Set(l_SelectionManager, "m_ParentGO", l_Slots);
		Set(l_SelectionManager, "m_PrevScreen", l_CustomMatch);
		Fill(l_SelectionManager);
		CustomMatchUIManager l_CustomMatchManager = l_CustomMatch.AddComponent<CustomMatchUIManager>();
		Set(l_CustomMatchManager, "m_LocalSelectionWindow", l_SelectionManager);
		Set(l_CustomMatchManager, "m_MapList", new string[] { "RANDOM", "MP_1" });
		Set(l_CustomMatchManager, "m_ScoreAttackGroup", new GameObject[0]);
		OnlinePages.Build(a_Manager, l_Root, l_CustomMatchManager);
		Fill(l_CustomMatchManager);
		foreach (string l_Handler in new string[] { "TurnType", "TurnLength", "Connectivity", "MapSize", "Map", "AIEnabled", "GameMode", "Start", "Back" })
		{
			Button(l_CustomMatch, l_Handler + "Button", l_CustomMatchManager, "OnClick_" + l_Handler);
		}
		l_CustomMatch.transform.Find("BackButton").GetComponent<UIButton>().onClick.Add(new EventDelegate(a_Manager, "GoBack"));
		UIXbox360Events l_Join = l_Slots.AddComponent<UIXbox360Events>();
		l_Join.m_ButtonToTrigger = JoystickButton.A;
		l_Join.onButtonPressed.Add(new EventDelegate(l_SelectionManager, "OnClick_Activation"));

		CreateGameMenuManager l_CreateGame = Section(l_Parent, l_Root, "CreateGame", out _).AddComponent<CreateGameMenuManager>();
		foreach (FieldInfo l_Field in typeof(CreateGameMenuManager).GetFields())
		{
			if (l_Field.FieldType == typeof(MultiplayerOptionGUI))
			{
				MultiplayerOptionGUI l_Option = Child(l_CreateGame.gameObject, l_Field.Name).AddComponent<MultiplayerOptionGUI>();
				l_Option.gameObject.AddComponent<BoxCollider>();
				l_Option.m_NameLabel = Child(l_Option.gameObject, "Name").AddComponent<UILabel>();
				l_Option.m_ChoiceLabel = Child(l_Option.gameObject, "Choice").AddComponent<UILabel>();
				l_Option.m_LeftArrow = Button(l_Option.gameObject, "Left", l_Option, "MoveLeft").gameObject.AddComponent<UISprite>();
				l_Option.m_RightArrow = Button(l_Option.gameObject, "Right", l_Option, "MoveRight").gameObject.AddComponent<UISprite>();
				l_Option.m_Choices = new string[] { "0", "1" };
				l_Field.SetValue(l_CreateGame, l_Option);
			}
		}
		l_CreateGame.m_TurnTime_GUI.m_Choices = new string[] { "Unlimited", "30", "60" };
		Button(l_CreateGame.gameObject, "SplitscreenButton", l_CreateGame, "SetLocalSplitscreen");
		Button(l_CreateGame.gameObject, "HotseatButton", l_CreateGame, "SetLocalHotseat");
		Button(l_CreateGame.gameObject, "CreateButton", l_CreateGame, "CreateGame");
		GraphicSettings l_Graphics = Section(l_Parent, l_Root, "Options", out _).AddComponent<GraphicSettings>();
		GameObject l_Campaign = CampaignMenu.Build(a_Manager, l_Parent, l_Root);
		MenuPages.Build(a_Manager, l_Root, l_Graphics, l_CreateGame.gameObject, l_CustomMatch, l_Campaign);
		// After the pages' own Escape handlers: the Escape that closes the selection does not also leave the page it shows.
		UIXbox360Events l_Cancel = l_Slots.AddComponent<UIXbox360Events>();
		l_Cancel.m_ButtonToTrigger = JoystickButton.B;
		l_Cancel.onButtonPressed.Add(new EventDelegate(l_SelectionManager, "OnClick_Cancel"));
	}

	/// <summary>
	/// A hidden page of the menu and the root page's button (NavigateTo, with its collider) that swaps the root page for it.
	/// </summary>
	internal static GameObject Section(GameObject a_Parent, GameObject a_Root, string a_Name, out NavigateTo a_Button)
	{
		GameObject l_Section = Child(a_Parent, a_Name);
		l_Section.SetActive(false);
		a_Button = Child(a_Root, a_Name + "Button").AddComponent<NavigateTo>();
		a_Button.gameObject.AddComponent<BoxCollider>();
		a_Button.m_PreviousSection = new GameObject[] { a_Root };
		a_Button.m_NextSection = new GameObject[] { l_Section };
		return l_Section;
	}

	/// <summary>
	/// Gives each unset serialized GameObject field of a_Target a new child, and each unset widget or engine component
	/// field a child holding one, as the scene file links them.
	/// </summary>
	internal static T Fill<T>(T a_Target) where T : Component
	{
		foreach (FieldInfo l_Field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			Type l_Type = l_Field.FieldType;
			bool l_Serialized = l_Field.IsPublic || l_Field.IsDefined(typeof(SerializeField), false);
			bool l_Part = l_Type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(l_Type) && l_Type.Assembly != typeof(T).Assembly);
			if (l_Serialized && l_Part && l_Field.GetValue(a_Target) as UnityEngine.Object == null)
			{
				GameObject l_Child = Child(a_Target.gameObject, l_Field.Name);
				l_Field.SetValue(a_Target, l_Type == typeof(GameObject) ? l_Child : l_Child.AddComponent(l_Type));
			}
		}
		return a_Target;
	}

	/// <summary>
	/// A clickable button child of a_Parent (UIButton with the collider that NGUI's enabled state and clicks read),
	/// whose onClick runs a_Method on a_Target, as the scene wires it.
	/// </summary>
	internal static UIButton Button(GameObject a_Parent, string a_Name, MonoBehaviour a_Target, string a_Method)
	{
		UIButton l_Button = Child(a_Parent, a_Name).AddComponent<UIButton>();
		l_Button.gameObject.AddComponent<BoxCollider>();
		l_Button.onClick.Add(new EventDelegate(a_Target, a_Method));
		return l_Button;
	}

	/// <summary>
	/// A root object named after the component, holding one.
	/// </summary>
	internal static T Add<T>() where T : Component
	{
		return new GameObject(typeof(T).Name).AddComponent<T>();
	}

	/// <summary>
	/// A new child of a_Parent.
	/// </summary>
	internal static GameObject Child(GameObject a_Parent, string a_Name)
	{
		GameObject l_Child = new GameObject(a_Name);
		l_Child.transform.SetParent(a_Parent.transform, false);
		return l_Child;
	}

	/// <summary>
	/// The prefab named a_Name that a level links: a_Build builds it on the first load that links it, later loads link
	/// the same one, as a player loads its assets once. An engine reset destroys it, and the next load builds it anew.
	/// </summary>
	internal static T Prefab<T>(string a_Name, Func<T> a_Build) where T : UnityEngine.Object
	{
		if (!s_Prefabs.TryGetValue(a_Name, out UnityEngine.Object l_Prefab) || l_Prefab == null)
		{
			l_Prefab = a_Build();
			s_Prefabs[a_Name] = l_Prefab;
		}
		return (T)l_Prefab;
	}

	/// <summary>
	/// Sets a serialized private field, as a scene file would.
	/// </summary>
	internal static void Set(object a_Target, string a_Field, object a_Value)
	{
		a_Target.GetType().GetField(a_Field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(a_Target, a_Value);
	}
}
