// The objects the game keeps across level loads, as the first scene holds them: the game manager, the loading overlay, the notification window, the network manager (with the frame counter of online matches) and the save manager.
using UnityEngine;

/// <summary>
/// Builds the kept objects into the first scene (scConsoleManagersInit), each under a root kept with
/// DontDestroyOnLoad, so every later level (menus, maps) finds them.
/// </summary>
public static class KeptObjects
{
	/// <summary>
	/// Creates the kept objects and the match prefabs that the game manager and the save manager link.
	/// </summary>
	public static void Build()
	{
		MatchPrefabs.Build();
		BuildGameManager();
		LoadingOverlay();
		BuildNotificationWindow();
		GameObject l_Network = new GameObject("NetworkManager");
		Object.DontDestroyOnLoad(l_Network);
		l_Network.AddComponent<NetworkManager>();
		l_Network.AddComponent<FrameManager>();
		GameObject l_Saves = new GameObject("SaveLoadManager");
		l_Saves.SetActive(false);
		SaveLoadManager l_SaveManager = l_Saves.AddComponent<SaveLoadManager>();
		// Flyers load back through their flyer records (m_Flyers), not as towers.
		Scenes.Set(l_SaveManager, "m_TowerList", MatchPrefabs.m_Towers.FindAll(a_Tower => a_Tower.GetComponent<FlyerBehaviour>() == null).ToArray());
		Scenes.Set(l_SaveManager, "m_ProjectileList", MatchPrefabs.m_Projectiles.ToArray());
		Scenes.Set(l_SaveManager, "m_UnitList", MatchPrefabs.m_Units.ToArray());
		Scenes.Set(l_SaveManager, "m_BuffList", MatchPrefabs.m_Buffs.ToArray());
		Scenes.Set(l_SaveManager, "m_Flyers", MatchPrefabs.m_Flyers.ToArray());
		l_Saves.SetActive(true);
	}

	/// <summary>
	/// The game manager with its rules, the team, player and player-controller prefabs, and the level-loading helper.
	/// </summary>
	static void BuildGameManager()
	{
		GameObject l_Root = new GameObject("GameManager");
		Object.DontDestroyOnLoad(l_Root);
		l_Root.SetActive(false);
		GameManager l_Manager = l_Root.AddComponent<GameManager>();
		l_Manager.m_GameRules = l_Root.AddComponent<GameConditions>();
		l_Manager.m_Team_Prefab = EngineHost.CreatePrefab("Team");
		l_Manager.m_Team_Prefab.AddComponent<Team>();
		l_Manager.m_Player_Prefab = EngineHost.CreatePrefab("Player");
		l_Manager.m_Player_Prefab.AddComponent<Player>();
		GameObject l_Controller = EngineHost.CreatePrefab("PlayerController");
		l_Controller.AddComponent<PlayerController>();
		Scenes.Set(l_Manager, "m_PlayerControllerPrefab", l_Controller);
		l_Root.AddComponent<JALVIBEXApplicationHelper>();
		l_Root.SetActive(true);
	}

	/// <summary>
	/// The loading screen overlay with its fader (it keeps itself across loads).
	/// </summary>
	public static LoadingScreen LoadingOverlay()
	{
		GameObject l_Root = new GameObject("LoadingScreen");
		l_Root.SetActive(false);
		LoadingScreen l_Screen = l_Root.AddComponent<LoadingScreen>();
		l_Screen.m_LoadingScreen = Scenes.Child(l_Root, "Screen");
		l_Screen.m_Spinner = Scenes.Child(l_Root, "Spinner");
		l_Screen.m_SmallSpinner = Scenes.Child(l_Root, "SmallSpinner");
		l_Screen.m_ProgressBar = Scenes.Child(l_Root, "Bar").AddComponent<UISlider>();
		l_Screen.m_LoadingDescriptionText = Scenes.Child(l_Root, "Text").AddComponent<UILabel>();
		GameObject l_Fade = Scenes.Child(l_Root, "Fade");
		l_Screen.m_FadeShift = l_Fade.AddComponent<FadeShift>();
		l_Screen.m_FadeShift.m_FadeSprite = l_Fade.AddComponent<UISprite>();
		l_Root.SetActive(true);
		return l_Screen;
	}

	/// <summary>
	/// The notification window: its view (hidden), title and content labels, no-input icon, and the Yes, No and Other
	/// buttons with their labels and keyboard/pad controls (No left of Yes), each wired to the window's handler.
	/// </summary>
	static void BuildNotificationWindow()
	{
		GameObject l_Root = new GameObject("NotificationWindow");
		Object.DontDestroyOnLoad(l_Root);
		l_Root.SetActive(false);
		NotificationWindow l_Window = l_Root.AddComponent<NotificationWindow>();
		l_Window.m_ViewChild = Scenes.Child(l_Root, "View");
		l_Window.m_ViewChild.SetActive(false);
		l_Window.m_Title = Scenes.Child(l_Window.m_ViewChild, "Title").AddComponent<UILabel>();
		l_Window.m_Content = Scenes.Child(l_Window.m_ViewChild, "Content").AddComponent<UILabel>();
		l_Window.m_NoInputIcon = Scenes.Child(l_Window.m_ViewChild, "NoInput").AddComponent<UISprite>();
		l_Window.m_Yes = Scenes.Button(l_Window.m_ViewChild, "Yes", l_Window, "On_Yes_Clicked");
		l_Window.m_No = Scenes.Button(l_Window.m_ViewChild, "No", l_Window, "On_No_Clicked");
		l_Window.m_Other = Scenes.Button(l_Window.m_ViewChild, "Other", l_Window, "On_Other_Clicked");
		foreach (UIButton l_Button in new UIButton[] { l_Window.m_Yes, l_Window.m_No, l_Window.m_Other })
		{
			Scenes.Child(l_Button.gameObject, "Label").AddComponent<UILabel>();
			l_Button.gameObject.AddComponent<UIWidgetKeyboardControls>();
		}
		l_Window.m_No.GetComponent<UIWidgetKeyboardControls>().m_SelectOnRight = l_Window.m_Yes.GetComponent<UIWidgetKeyboardControls>();
		l_Window.m_Yes.GetComponent<UIWidgetKeyboardControls>().m_SelectOnLeft = l_Window.m_No.GetComponent<UIWidgetKeyboardControls>();
		l_Root.SetActive(true);
	}
}
