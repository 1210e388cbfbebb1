// The scenes' content, as the Unity player would load it from scene files (none exist): the game's real components, built by code.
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
	/// Registers every scene builder; the first scene gets build index 0.
	/// </summary>
	public static void RegisterAll()
	{
		EngineHost.RegisterScene(FIRST_SCENE, BuildConsoleManagersInit);
		EngineHost.RegisterScene(JALVIBEXApplication.BLANK_LEVEL_NAME, BuildBlank);
		EngineHost.RegisterScene(PRE_MAIN_MENU_SCENE, BuildPreMainMenu);
		EngineHost.RegisterScene(MAIN_MENU_SCENE, BuildMainMenu);
	}

	/// <summary>
	/// Loads the first scene, as the player does at launch (it is in place at the end of the next frame).
	/// </summary>
	public static void LoadFirstScene()
	{
		SceneManager.LoadScene(FIRST_SCENE);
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
		Add<JALVIBEXInput>();
		Add<ControllerManager>();
		Add<jalvibexAssetBundleManager>();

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
	/// The pre-menu level: the version number display, whose label shows in the menu levels.
	/// </summary>
	static void BuildPreMainMenu()
	{
		GameObject l_Version = new GameObject("VersionNumber");
		Set(l_Version.AddComponent<VersionNumberDisplay>(), "m_VersionLabel", l_Version.AddComponent<UILabel>());
	}

	/// <summary>
	/// The main menu level: MainMenuManager with the console sign-in screen, which signs in the primary user.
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
		l_Menu.AddComponent<MainMenuManager>().m_ConsoleSignInParent = l_SignIn;
	}

	/// <summary>
	/// A root object named after the component, holding one.
	/// </summary>
	static T Add<T>() where T : Component
	{
		return new GameObject(typeof(T).Name).AddComponent<T>();
	}

	/// <summary>
	/// A new child of a_Parent.
	/// </summary>
	static GameObject Child(GameObject a_Parent, string a_Name)
	{
		GameObject l_Child = new GameObject(a_Name);
		l_Child.transform.SetParent(a_Parent.transform, false);
		return l_Child;
	}

	/// <summary>
	/// Sets a serialized private field, as a scene file would.
	/// </summary>
	static void Set(object a_Target, string a_Field, object a_Value)
	{
		a_Target.GetType().GetField(a_Field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(a_Target, a_Value);
	}
}
