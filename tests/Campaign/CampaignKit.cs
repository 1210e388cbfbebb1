using UnityEngine;

/// <summary>What a campaign level holds for the campaign tests: screen, book, dialogue flowchart, mission and quest.</summary>
internal static class CampaignKit
{
	/// <summary>A child object of a_Parent.</summary>
	internal static GameObject Child(GameObject a_Parent, string a_Name)
	{
		GameObject l_Child = new GameObject(a_Name);
		l_Child.transform.SetParent(a_Parent.transform, false);
		return l_Child;
	}

	/// <summary>
	/// The screen manager (kept inactive, the tests drive it) with one player screen: GUI, build menu,
	/// GUI camera, tech tree and the book-view camera rig.
	/// </summary>
	internal static PlayerUIManager MakeScreen()
	{
		GameObject l_Root = new GameObject("Screens");
		l_Root.SetActive(false);
		ScreenManager.m_Instance = l_Root.AddComponent<ScreenManager>();
		PlayerUIManager l_Screen = l_Root.AddComponent<PlayerUIManager>();
		l_Screen.m_GUIScreen = l_Root.AddComponent<GUIManager>();
		l_Screen.m_GUIScreen.m_BuildMenu = l_Root.AddComponent<BuildMenu>();
		l_Screen.m_GUIScreen.m_GUICamera = Child(l_Root, "GUICamera").AddComponent<Camera>();
		GameDKit.Set(l_Screen.m_GUIScreen, "m_TechTreeManager", l_Root.AddComponent<TechTreeManager>());
		ScreenManager.m_Instance.m_Screens.Add(l_Screen);
		GameObject l_Rig = Child(l_Root, "CameraRig");
		CameraControl l_Camera = l_Rig.AddComponent<CameraControl>();
		GameDKit.Set(l_Camera, "m_Camera", Child(l_Rig, "Camera").AddComponent<Camera>());
		GameDKit.Set(l_Camera, "camTransform", l_Camera.ScreenCamera.transform);
		ScreenManager.m_Instance.m_BookViewCameraControl = l_Camera;
		l_Screen.m_LocalCamera = l_Camera;
		PowerBar l_Bar = l_Root.AddComponent<PowerBar>();
		GameDKit.Set(l_Bar, "m_Instance", l_Bar);
		l_Screen.m_GUIScreen.m_BuildMenu.m_PowerBar = l_Bar;
		GameObject l_Global = Child(l_Root, "GlobalGUI");
		ScreenManager.m_Instance.m_GlobalScreenGUI = l_Global.AddComponent<GlobalGuiManager>();
		ScreenManager.m_Instance.m_GlobalScreenGUI.m_InGameUIParent = Child(l_Global, "InGameUI");
		return l_Screen;
	}

	/// <summary>The storybook rig: book parent, camera, black quad and an animation holding every clip the book plays.</summary>
	internal static BookManager MakeBook()
	{
		GameObject l_Sound = new GameObject("Sound");
		l_Sound.SetActive(false);
		E3CrappySoundManager.instance = l_Sound.AddComponent<E3CrappySoundManager>();
		GameObject l_Root = new GameObject("Book");
		l_Root.SetActive(false);
		BookManager l_Book = l_Root.AddComponent<BookManager>();
		l_Book.m_BookParent = Child(l_Root, "BookParent");
		l_Book.m_BookCamera = Child(l_Root, "BookCamera").AddComponent<Camera>();
		l_Book.m_BlackQuad = Child(l_Root, "BlackQuad").AddComponent<MeshRenderer>();
		l_Book.m_BlackQuad.material = new Material((Shader)null);
		l_Book.m_BookAnimation = Child(l_Root, "BookAnimation").AddComponent<Animation>();
		l_Book.m_RenderTextureSwitchers = new RenderCameraSwitcher[0];
		l_Book.m_AdditionalRenderTextureSwitchers = new RenderCameraSwitcher[0];
		l_Book.m_MaterialSwitchers = new MaterialSwitcher[0];
		l_Book.m_QuickPopOpenClip = Clip(l_Book.m_BookAnimation, "PopOpen");
		l_Book.m_QuickPopCloseAClip = Clip(l_Book.m_BookAnimation, "CloseA");
		l_Book.m_QuickPopCloseBClip = Clip(l_Book.m_BookAnimation, "CloseB");
		l_Book.m_TurnPageAClip = Clip(l_Book.m_BookAnimation, "TurnA");
		l_Book.m_TurnPageBClip = Clip(l_Book.m_BookAnimation, "TurnB");
		l_Root.SetActive(true);
		return l_Book;
	}

	/// <summary>The book's page GUI: background, two-page dialogue parent and the skip prompt.</summary>
	internal static BookGUI MakeBookGui()
	{
		GameObject l_Root = new GameObject("BookGUI");
		l_Root.SetActive(false);
		BookGUI l_Gui = l_Root.AddComponent<BookGUI>();
		l_Gui.m_NGUIBookBackground = Child(l_Root, "Background");
		l_Gui.m_2PageParent = Child(l_Root, "TwoPages");
		l_Gui.m_2PageParent.SetActive(false);
		l_Gui.m_SkipCutsceneLabel = Child(l_Root, "Skip").AddComponent<UILabel>();
		l_Gui.m_SkipCutsceneButtonIcon = Child(l_Root, "SkipIcon");
		l_Root.SetActive(true);
		return l_Gui;
	}

	private static AnimationClip Clip(Animation a_Animation, string a_Name)
	{
		AnimationClip l_Clip = new AnimationClip();
		l_Clip.name = a_Name;
		l_Clip.length = 0.25f;
		a_Animation.AddClip(l_Clip, a_Name);
		return l_Clip;
	}

	/// <summary>The scene's mission list holding one campaign mission, with the quest script T on the mission object.</summary>
	internal static T MakeQuest<T>(string a_MissionTag) where T : CampaignQuest
	{
		MissionManager l_Missions = new GameObject("Missions").AddComponent<MissionManager>();
		GameObject l_MissionObject = Child(l_Missions.gameObject, a_MissionTag);
		Mission l_Mission = l_MissionObject.AddComponent<Mission>();
		l_Mission.m_MissionName = a_MissionTag;
		l_Mission.m_Type = Mission.MissionType.Campaign;
		T l_Quest = l_MissionObject.AddComponent<T>();
		l_Quest.m_MissionTag = a_MissionTag;
		return l_Quest;
	}

	/// <summary>The player's keep, which the quest's fail check watches.</summary>
	internal static TowerNode_Building MakeKeep()
	{
		GameObject l_Object = new GameObject("Keep");
		l_Object.SetActive(false);
		TowerNode_Building l_Keep = l_Object.AddComponent<TowerNode_Building>();
		l_Keep.m_HitPoints = l_Object.AddComponent<Hitpoints>();
		l_Keep.m_HitPoints.m_CurrentHP = 100f;
		return l_Keep;
	}

	/// <summary>
	/// The kept managers of a match (game manager with team and player prefabs, scene-change helper, statistics, loading
	/// screen) and the blank level that level changes go through.
	/// </summary>
	internal static GameManager MakeManagers()
	{
		EngineHost.RegisterScene(JALVIBEXApplication.BLANK_LEVEL_NAME, () =>
		{
			GameObject l_Blank = new GameObject("PreGameplay");
			l_Blank.AddComponent<PreGameplay>().m_Bars = new UISprite[] { l_Blank.AddComponent<UISprite>() };
		});
		KeptObjects.LoadingOverlay();
		return KeptManagers();
	}

	/// <summary>The kept managers alone: game manager (local hot-seat) with team and player prefabs, scene-change helper, statistics.</summary>
	internal static GameManager KeptManagers()
	{
		GameObject l_Managers = new GameObject("Managers");
		Object.DontDestroyOnLoad(l_Managers);
		l_Managers.AddComponent<JALVIBEXApplicationHelper>();
		l_Managers.AddComponent<GameStatisticsManager>();
		GameManager l_Manager = l_Managers.AddComponent<GameManager>();
		l_Manager.m_GameRules = l_Managers.AddComponent<GameConditions>();
		l_Manager.m_GameRules.m_GameMode = GameConditions.GameModeType.Local_Hotseat;
		l_Manager.m_PlayerControllers = new System.Collections.Generic.List<PlayerController>();
		l_Manager.m_Team_Prefab = EngineHost.CreatePrefab("Team");
		l_Manager.m_Team_Prefab.AddComponent<Team>();
		l_Manager.m_Player_Prefab = EngineHost.CreatePrefab("Player");
		l_Manager.m_Player_Prefab.AddComponent<Player>();
		return l_Manager;
	}

	/// <summary>A team under the game manager holding one player made from a player model, as StartGame seats them.</summary>
	internal static Player Seat(GameManager a_Manager, string a_Name)
	{
		Team l_Team = Child(a_Manager.gameObject, "Team - " + a_Name).AddComponent<Team>();
		GameObject l_Object = Child(l_Team.gameObject, a_Name);
		l_Object.SetActive(false);
		Player l_Player = l_Object.AddComponent<Player>();
		l_Player.Initialize(new PlayerModel("0", a_Name, string.Empty, true, false, 1, new System.Collections.Generic.List<Controller>(), CommanderInfoHelper.GenerateBaseCommander(CommanderCharacter.HUMAN_KNIGHT)));
		l_Team.m_Players.Add(l_Player);
		a_Manager.m_Teams.Add(l_Team);
		return l_Player;
	}

	/// <summary>The end screen's widgets as the level holds them: root, title and one group of widgets to fade in.</summary>
	internal static CampaignEndscreen MakeEndscreen()
	{
		GameObject l_Root = new GameObject("Endscreen");
		l_Root.SetActive(false);
		CampaignEndscreen l_End = l_Root.AddComponent<CampaignEndscreen>();
		l_End.m_refRootWidget = Child(l_Root, "Root").AddComponent<UIWidget>();
		l_End.m_TitleLabel = Child(l_Root, "Title").AddComponent<UILabel>();
		CampaignEndscreen.UIWidgetArray l_Group = new CampaignEndscreen.UIWidgetArray();
		l_Group.m_arrWidgets = new UIWidget[] { Child(l_Root, "Stat").AddComponent<UILabel>() };
		l_End.m_arrFadeInWidgets = new[] { l_Group, new CampaignEndscreen.UIWidgetArray() };
		l_Root.SetActive(true);
		return l_End;
	}
}
