using System.Collections.Generic;
using UnityEngine;

/// <summary>What a match map scene holds for the match tests, and a persistent game manager that starts the match on it.</summary>
internal static class MatchScene
{
	/// <summary>The map's name ("MP_" levels use the fixed multiplayer bounds).</summary>
	internal const string MAP = "MP_MatchTest";

	/// <summary>The mission the local match setup starts.</summary>
	internal const string MISSION = "Deathmatch Demo";

	/// <summary>A keep launcher's reach.</summary>
	internal const float RANGE = 50f;

	/// <summary>The damage of the keep's shot (index 0).</summary>
	internal const float DAMAGE = 5f;

	/// <summary>Where each player's keep stands.</summary>
	internal static readonly Vector3[] SPAWNS = { new Vector3(-20f, 0f, 0f), new Vector3(20f, 0f, 0f) };

	/// <summary>
	/// A fresh world: the boot scenes (the blank level that loads go through) and the map registered; the game manager
	/// with its rules, team and player prefabs and the level-loading helper, the loading overlay and the notification
	/// window, kept across loads as the menu holds them.
	/// </summary>
	internal static GameManager Boot(bool a_TurnBased, GameConditions.GameModeType a_Mode)
	{
		EngineHost.Reset();
		Scenes.RegisterAll();
		EngineHost.RegisterScene(MAP, BuildMap);
		GameObject l_Root = new GameObject("Game");
		Object.DontDestroyOnLoad(l_Root);
		l_Root.SetActive(false);
		GameManager l_Manager = l_Root.AddComponent<GameManager>();
		l_Manager.m_GameRules = l_Root.AddComponent<GameConditions>();
		l_Manager.m_GameRules.m_TurnBased = a_TurnBased;
		l_Manager.m_GameRules.m_GameMode = a_Mode;
		l_Manager.m_Team_Prefab = EngineHost.CreatePrefab("Team");
		l_Manager.m_Team_Prefab.AddComponent<Team>();
		l_Manager.m_Player_Prefab = EngineHost.CreatePrefab("Player");
		l_Manager.m_Player_Prefab.AddComponent<Player>();
		l_Root.AddComponent<JALVIBEXApplicationHelper>();
		l_Root.SetActive(true);
		LoadingOverlay();
		GameObject l_Notification = new GameObject("Notification");
		Object.DontDestroyOnLoad(l_Notification);
		l_Notification.SetActive(false);
		NotificationWindow l_Window = l_Notification.AddComponent<NotificationWindow>();
		l_Window.m_ViewChild = Child(l_Notification, "View");
		l_Window.m_Yes = Child(l_Notification, "Yes").AddComponent<UIButton>();
		l_Window.m_No = Child(l_Notification, "No").AddComponent<UIButton>();
		l_Window.m_Other = Child(l_Notification, "Other").AddComponent<UIButton>();
		l_Notification.SetActive(true);
		return l_Manager;
	}

	/// <summary>The persistent loading screen overlay with its fader, as the first scene holds it.</summary>
	internal static LoadingScreen LoadingOverlay()
	{
		GameObject l_Root = new GameObject("LoadingScreen");
		l_Root.SetActive(false);
		LoadingScreen l_Screen = l_Root.AddComponent<LoadingScreen>();
		l_Screen.m_LoadingScreen = Child(l_Root, "Screen");
		l_Screen.m_Spinner = Child(l_Root, "Spinner");
		l_Screen.m_SmallSpinner = Child(l_Root, "SmallSpinner");
		l_Screen.m_ProgressBar = Child(l_Root, "Bar").AddComponent<UISlider>();
		l_Screen.m_LoadingDescriptionText = Child(l_Root, "Text").AddComponent<UILabel>();
		GameObject l_Fade = Child(l_Root, "Fade");
		l_Screen.m_FadeShift = l_Fade.AddComponent<FadeShift>();
		l_Screen.m_FadeShift.m_FadeSprite = l_Fade.AddComponent<UISprite>();
		l_Root.SetActive(true);
		return l_Screen;
	}

	/// <summary>Two local hot-seat or split-screen players, as the local match setup hands them to StartGame.</summary>
	internal static List<PlayerModel> Players()
	{
		List<PlayerModel> l_Models = new List<PlayerModel>();
		for (int i = 0; i < 2; i++)
		{
			List<Controller> l_Controls = new List<Controller>();
			l_Controls.Add(MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetKeyboardMouseController());
			l_Models.Add(new PlayerModel(i.ToString(), "Player " + (i + 1), string.Empty, true, false, i + 1, l_Controls, CommanderInfoHelper.GenerateBaseCommander(i == 0 ? CommanderCharacter.HUMAN_KNIGHT : CommanderCharacter.LIZARD_KNIGHT)));
		}
		return l_Models;
	}

	/// <summary>Starts a local match on the map, runs frames until the game manager reports it running, then past the 3 s lead-in of the first turn.</summary>
	internal static GameManager Start(bool a_TurnBased, GameConditions.GameModeType a_Mode = GameConditions.GameModeType.Local_Hotseat)
	{
		GameManager l_Manager = Boot(a_TurnBased, a_Mode);
		EngineHost.RunFrame();
		l_Manager.StartGame(MAP, MISSION, Players());
		EngineHost.RunUntil(() => l_Manager.m_CurrentState == GameManager.GameState.Running, 2000);
		EngineHost.RunFrames(200);
		return l_Manager;
	}

	/// <summary>
	/// Fires a player's shot from their keep at a point, as the build menu does once aimed (angle from +z towards +x,
	/// power as the share of the launcher's reach).
	/// </summary>
	internal static void FireAt(GameManager a_Manager, Player a_Player, int a_Projectile, Vector3 a_Target)
	{
		TowerNode_Building l_Keep = a_Player.m_Towers[0];
		Vector3 l_Offset = a_Target - l_Keep.transform.position;
		float l_Angle = Mathf.Atan2(l_Offset.x, l_Offset.z) * Mathf.Rad2Deg;
		if (l_Angle < 0f)
		{
			l_Angle += 360f;
		}
		a_Manager.FireProjectile(new SCCAction_FireProjectile(a_Player.m_PlayerID, l_Keep.m_TowerID, a_Projectile, l_Angle, l_Offset.magnitude / RANGE, a_Manager.GetTrackedID()));
	}

	/// <summary>Runs frames until the given turn (1-based) is under way and its player's screen takes input again.</summary>
	internal static bool RunToTurn(GameManager a_Manager, int a_Turn)
	{
		return EngineHost.RunUntil(() => a_Manager.m_Turn == a_Turn && a_Manager.m_CurrentState == GameManager.GameState.Running && a_Manager.m_WaitEvents == 0 && !ScreenManager.m_Instance.m_Screens[0].m_InputLocked, 1200);
	}

	/// <summary>The map: ground, terrain data, the mission with its two spawn points, and the screen and HUD the match reaches.</summary>
	static void BuildMap()
	{
		GameObject l_Ground = new GameObject("Ground");
		l_Ground.layer = LayerMask.NameToLayer("Ground");
		l_Ground.AddComponent<BoxCollider>().size = new Vector3(400f, 1f, 400f);
		l_Ground.transform.position = new Vector3(0f, -0.5f, 0f);

		WriteStoredMap();
		GameObject l_EnvironmentObject = new GameObject("Environment");
		EnvironmentManager l_Environment = l_EnvironmentObject.AddComponent<EnvironmentManager>();
		l_Environment.m_Camera = Child(l_EnvironmentObject, "Camera").AddComponent<Camera>();
		l_Environment.m_GroundPieces = new GameObject[0];
		l_Environment.m_PathManager = l_EnvironmentObject.AddComponent<PathingManager>();

		new GameObject("Statistics").AddComponent<GameStatisticsManager>();
		GameObject l_Sound = new GameObject("Sound");
		l_Sound.SetActive(false);
		E3CrappySoundManager l_SoundManager = l_Sound.AddComponent<E3CrappySoundManager>();
		l_SoundManager.m_PoolSize = 0;
		l_Sound.SetActive(true);
		GameObject l_Book = new GameObject("Book");
		l_Book.SetActive(false);
		BookManager l_BookManager = l_Book.AddComponent<BookManager>();
		l_BookManager.m_RenderTextureSwitchers = new RenderCameraSwitcher[0];
		GameDKit.Set(l_BookManager, "m_BookParent", Child(l_Book, "BookParent"));
		l_Book.SetActive(true);
		new GameObject("ProjectilesParent");
		new GameObject("TowersParent");
		GameObject l_Fog = new GameObject("FogOfWar");
		l_Fog.SetActive(false);
		FogOfWarManager l_FogManager = l_Fog.AddComponent<FogOfWarManager>();
		l_FogManager.m_FowLUT = new Texture2D(8, 8);
		l_FogManager.m_FowLUTR = new Texture2D(8, 8);
		l_Fog.SetActive(true);
		BuildScreens();
		BuildEndScreen();
		MissionManager l_Missions = new GameObject("MissionManager").AddComponent<MissionManager>();
		Mission l_Mission = Child(l_Missions.gameObject, "Mission").AddComponent<Mission>();
		l_Mission.m_MissionName = MISSION;
		l_Mission.m_Resources = new Resource[0];
		l_Mission.m_NeutralTowers = new TowerNode[0];
		for (int i = 0; i < 2; i++)
		{
			TeamSpecification l_Team = Child(l_Mission.gameObject, "Team" + i).AddComponent<TeamSpecification>();
			GameObject l_Spawn = Child(l_Team.gameObject, "Spawn");
			l_Spawn.transform.position = SPAWNS[i];
			l_Spawn.AddComponent<BoxCollider>();
			l_Spawn.AddComponent<MeshRenderer>();
			Waypoint l_Waypoint = l_Spawn.AddComponent<Waypoint>();
			l_Waypoint.m_HumanMainBasePrefab = Keep("HumanKeep", TowerType.eHuman_Building_Keep, TowerType.eHuman_Building_Trebuchet);
			l_Waypoint.m_LizardMainBasePrefab = Keep("LizardKeep", TowerType.eLizardmen_Building_Keep, TowerType.eLizardmen_Building_Trebuchet);
			l_Team.m_Spawnpoints = new Waypoint[] { l_Waypoint };
			l_Mission.m_TeamRules[i] = l_Team;
		}
	}

	/// <summary>The screen manager with one player screen and the prefab for more (split screen), the HUD and the player frames.</summary>
	static void BuildScreens()
	{
		GameObject l_Root = new GameObject("Screens");
		l_Root.SetActive(false);
		ScreenManager l_Screens = l_Root.AddComponent<ScreenManager>();
		l_Screens.m_PlateList = new List<Base2DPlate>();
		l_Screens.m_TowersParent = GameObject.Find("TowersParent");
		l_Screens.m_Screens.Add(Screen(Child(l_Root, "Screen0")));
		l_Screens.m_PlayerScreen_Prefab = EngineHost.CreatePrefab("PlayerScreen");
		Screen(l_Screens.m_PlayerScreen_Prefab);
		GlobalGuiManager l_Hud = Child(l_Root, "HUD").AddComponent<GlobalGuiManager>();
		l_Hud.m_TotalTimeLabel = Child(l_Hud.gameObject, "Total").AddComponent<UILabel>();
		l_Hud.m_RemainingTimeLabel = Child(l_Hud.gameObject, "Remaining").AddComponent<UILabel>();
		l_Hud.m_RoundNum = Child(l_Hud.gameObject, "Round").AddComponent<UILabel>();
		l_Hud.m_TimeLeft = Child(l_Hud.gameObject, "TimeLeft").AddComponent<UILabel>();
		l_Hud.m_TurnBasedSlider = Child(l_Hud.gameObject, "TurnSlider").AddComponent<TurnBasedSlider>();
		l_Hud.m_TurnBasedSlider.m_PlayerSliders = new PlayerSlider[4];
		for (int i = 0; i < 4; i++)
		{
			l_Hud.m_TurnBasedSlider.m_PlayerSliders[i] = Slider(l_Hud.m_TurnBasedSlider.gameObject, "Slider" + i);
		}
		l_Hud.m_SplitScreen_TurnBased = Child(l_Hud.gameObject, "TurnBased").transform;
		l_Hud.m_SinglePlayerBoxes = new MiniPlayerBox[] { PlayerBox(l_Hud.gameObject, "Box0"), PlayerBox(l_Hud.gameObject, "Box1") };
		l_Hud.m_SplitScreenBoxes = new MiniPlayerBox[] { PlayerBox(l_Hud.gameObject, "SplitBox0"), PlayerBox(l_Hud.gameObject, "SplitBox1") };
		l_Hud.m_SplitScreenResource = Child(l_Hud.gameObject, "SplitResources").transform;
		l_Hud.m_HorizontalSplitter = Child(l_Hud.gameObject, "Horizontal").AddComponent<UISprite>();
		l_Hud.m_HalfHorizontalSplitter = Child(l_Hud.gameObject, "HalfHorizontal").AddComponent<UISprite>();
		l_Hud.m_VerticalSplitter = Child(l_Hud.gameObject, "Vertical").AddComponent<UISprite>();
		l_Hud.m_ScoreAttack_Timer = Child(l_Hud.gameObject, "ScoreAttack").transform;
		l_Hud.m_GameTimeGroup = Child(l_Hud.gameObject, "GameTime").transform;
		l_Screens.m_GlobalScreenGUI = l_Hud;
		l_Root.SetActive(true);
		Child(l_Root, "Frames").AddComponent<PlayerFrameManager>().m_PlayerFrame_Prefab = FramePrefab();
	}

	/// <summary>
	/// One player's screen on a_Screen: camera, GUI with its panels, build menu, power bar, turn banner and shot cursor.
	/// The screen's input and camera motion stay off (not under test).
	/// </summary>
	static PlayerUIManager Screen(GameObject a_Screen)
	{
		PlayerUIManager l_Screen = a_Screen.AddComponent<PlayerUIManager>();
		l_Screen.m_LocalCamera = Child(a_Screen, "Camera").AddComponent<CameraControl>();
		l_Screen.m_LocalCamera.m_ParticlesNearestTower = EngineHost.CreatePrefab("NearestTowerParticles");
		l_Screen.m_LocalCamera.enabled = false;
		l_Screen.m_LocalCamera.m_CameraShake = l_Screen.m_LocalCamera.gameObject.AddComponent<CameraShake>();
		l_Screen.enabled = false;
		GUIManager l_Gui = Child(a_Screen, "GUI").AddComponent<GUIManager>();
		l_Screen.m_GUIScreen = l_Gui;
		l_Gui.m_MessageBox = Child(l_Gui.gameObject, "Messages").AddComponent<MessageBox>();
		l_Gui.m_PipManager = Child(l_Gui.gameObject, "Pips").AddComponent<PipManager>();
		l_Gui.m_InfoPanel = Child(l_Gui.gameObject, "Info").AddComponent<InfoPanel>();
		l_Gui.m_InfoPanel.m_TimerSlider = Child(l_Gui.gameObject, "Timer").AddComponent<UISlider>();
		l_Gui.m_InfoPanel_SingleVersion = l_Gui.m_InfoPanel;
		l_Gui.m_InfoPanel_SSVersion = Child(l_Gui.gameObject, "InfoSS").AddComponent<InfoPanel>();
		l_Gui.m_ControllerConnectionHandler = Child(l_Gui.gameObject, "Controllers").AddComponent<ControllerConnectionHandler>();
		l_Gui.m_BuildMenu = Child(l_Gui.gameObject, "BuildMenu").AddComponent<BuildMenu>();
		GameObject l_Bar = Child(l_Gui.gameObject, "PowerBar");
		PowerBar l_PowerBar = l_Bar.AddComponent<PowerBar>();
		l_PowerBar.m_CompassRose = Child(l_Bar, "Compass");
		l_PowerBar.m_CompassRoseRenderer = l_PowerBar.m_CompassRose.AddComponent<MeshRenderer>();
		l_PowerBar.m_CompassRoseRenderer.material = new Material((Shader)null);
		l_PowerBar.m_AimingComplex = Child(l_Bar, "Aiming");
		l_PowerBar.m_LastShotMarker = Child(l_Bar, "LastShot");
		l_Gui.m_BuildMenu.m_PowerBar = l_PowerBar;
		GameDKit.Set(l_Gui.m_BuildMenu, "m_CurrentlySelectedTowerBuildMenuIcon", Child(l_Gui.m_BuildMenu.gameObject, "Chosen").AddComponent<BuildMenuIcon>());
		l_Gui.m_BuildMenu.m_ProjectileName = Child(l_Gui.m_BuildMenu.gameObject, "Name").AddComponent<UILabel>();
		l_Gui.m_GUICamera = Child(l_Gui.gameObject, "GUICamera").AddComponent<Camera>();
		l_Gui.m_ParticleCamera = Child(l_Gui.gameObject, "ParticleCamera").AddComponent<Camera>();
		Child(l_Screen.m_LocalCamera.gameObject, "View").AddComponent<Camera>();
		l_Gui.m_TechTreeManagerPrefab = TechTreePrefab();
		l_Screen.m_ShootCursorController = Child(a_Screen, "Cursor").AddComponent<ShootCursorManager>();
		l_Screen.m_ShootCursorController.m_CursorPrefab = EngineHost.CreatePrefab("CursorPrefab");
		l_Screen.m_ShootCursorController.m_CursorCamera = Child(a_Screen, "CursorCamera").AddComponent<Camera>();
		TurnInformationManager l_Turns = Child(l_Gui.gameObject, "TurnInfo").AddComponent<TurnInformationManager>();
		l_Turns.m_TurnTime = Child(l_Turns.gameObject, "Time").AddComponent<UILabel>();
		l_Turns.m_RoundInfo = Child(l_Turns.gameObject, "Round").AddComponent<UILabel>();
		l_Turns.m_InfoBanner = Child(l_Turns.gameObject, "Banner");
		l_Turns.m_InfoBannerLabel = Child(l_Turns.m_InfoBanner, "Label").AddComponent<UILabel>();
		l_Gui.m_TurnInfoManager = l_Turns;
		return l_Screen;
	}

	/// <summary>The end-of-match results screen with its player box prefab.</summary>
	static void BuildEndScreen()
	{
		GameObject l_Screen = new GameObject("EndScreen");
		l_Screen.SetActive(false);
		EndScreenGUI_MatchStats l_End = l_Screen.AddComponent<EndScreenGUI_MatchStats>();
		l_End.m_Parent = Child(l_Screen, "Parent");
		l_End.m_Parent.SetActive(false);
		l_End.m_Grid = Child(l_Screen, "Grid").AddComponent<UIGrid>();
		l_End.m_MatchTimeLabel = Child(l_Screen, "MatchTime").AddComponent<UILabel>();
		l_End.m_ScoreLabel = Child(l_Screen, "Score");
		GameDKit.Set(l_End, "m_ViewGamercardLabel", Child(l_Screen, "Gamercard").AddComponent<UILabel>());
		GameObject l_Prefab = EngineHost.CreatePrefab("PlayerBox");
		GameObject[] l_Parts = new GameObject[11];
		for (int i = 0; i < l_Parts.Length; i++)
		{
			l_Parts[i] = Child(l_Prefab, "Part" + i);
		}
		EndScreenGUI_PlayerBox l_Box = l_Prefab.AddComponent<EndScreenGUI_PlayerBox>();
		l_Box.m_CommanderIcon = l_Parts[0].AddComponent<UISprite>();
		l_Box.m_UserAccountPicture = l_Parts[1].AddComponent<UITexture>();
		l_Box.m_UserAccountPictureOtherPlatform = l_Parts[2].AddComponent<UITexture>();
		l_Box.m_PlayerName = l_Parts[3].AddComponent<UILabel>();
		l_Box.m_TowersBuilt = l_Parts[4].AddComponent<UILabel>();
		l_Box.m_TowersDestroyed = l_Parts[5].AddComponent<UILabel>();
		l_Box.m_TowersLost = l_Parts[6].AddComponent<UILabel>();
		l_Box.m_Accuracy = l_Parts[7].AddComponent<UILabel>();
		l_Box.m_TeamColor = l_Parts[8].AddComponent<UISprite>();
		l_Box.m_RankLabel = l_Parts[9].AddComponent<UILabel>();
		l_Box.m_ScoreLabel = l_Parts[10].AddComponent<UILabel>();
		l_Box.m_WidgetControls = l_Prefab.AddComponent<UIWidgetKeyboardControls>();
		l_End.m_PlayerBoxPrefab = l_Box;
		l_Screen.SetActive(true);
	}

	/// <summary>The tech tree prefab that each screen's GUI opens from the build menu (its fader only).</summary>
	static TechTreeManager TechTreePrefab()
	{
		GameObject l_Prefab = EngineHost.CreatePrefab("TechTree");
		GameObject l_Fade = Child(l_Prefab, "Fade");
		TechTreeManager l_Tree = l_Prefab.AddComponent<TechTreeManager>();
		l_Tree.m_FadeWidget = l_Fade.AddComponent<UIWidget>();
		return l_Tree;
	}

	/// <summary>The player frame prefab: name, avatar, highlight, background and resource icons.</summary>
	static GameObject FramePrefab()
	{
		GameObject l_Prefab = EngineHost.CreatePrefab("PlayerFrame");
		GameObject l_Name = Child(l_Prefab, "Name");
		GameObject l_Avatar = Child(l_Prefab, "Avatar");
		GameObject l_Highlight = Child(l_Prefab, "Highlight");
		GameObject l_Background = Child(l_Prefab, "Background");
		GameObject l_Gold = Child(l_Prefab, "Gold");
		GameObject l_Gems = Child(l_Prefab, "Gems");
		PlayerFrame l_Frame = l_Prefab.AddComponent<PlayerFrame>();
		l_Frame.m_PlayerName = l_Name.AddComponent<UILabel>();
		l_Frame.m_PlayerAvatar = l_Avatar.AddComponent<UITexture>();
		l_Frame.m_Highlight = l_Highlight.AddComponent<UISprite>();
		l_Frame.m_BackgroundFrame = l_Background.AddComponent<UISprite>();
		l_Frame.m_GoldUI = l_Gold;
		l_Frame.m_GemUI = l_Gems;
		return l_Prefab;
	}

	/// <summary>One player's part of the turn slider.</summary>
	static PlayerSlider Slider(GameObject a_Parent, string a_Name)
	{
		PlayerSlider l_Slider = Child(a_Parent, a_Name).AddComponent<PlayerSlider>();
		l_Slider.m_Widget = l_Slider.gameObject.AddComponent<UIWidget>();
		l_Slider.m_Label = Child(l_Slider.gameObject, "Label").AddComponent<UILabel>();
		l_Slider.m_SlidingSprite = Child(l_Slider.gameObject, "Fill").AddComponent<UISprite>();
		l_Slider.m_ShadowSprite = Child(l_Slider.gameObject, "Shadow").AddComponent<UISprite>();
		return l_Slider;
	}

	/// <summary>A HUD player box with its portrait, gold, gem and unit widgets.</summary>
	static MiniPlayerBox PlayerBox(GameObject a_Parent, string a_Name)
	{
		MiniPlayerBox l_Box = Child(a_Parent, a_Name).AddComponent<MiniPlayerBox>();
		l_Box.m_CommanderIcon = Child(l_Box.gameObject, "Icon").AddComponent<UISprite>();
		l_Box.m_GoldIcon = Child(l_Box.gameObject, "Gold");
		l_Box.m_GemsIcon = Child(l_Box.gameObject, "Gems");
		l_Box.m_UnitsCount = Child(l_Box.gameObject, "Units").AddComponent<UILabel>();
		l_Box.m_Colourables = new UIWidget[0];
		return l_Box;
	}

	/// <summary>The map's stored terrain data, as a level ships it: 175 m square, flat at height 0 (stored level 109 of 255), nothing blocked.</summary>
	static void WriteStoredMap()
	{
		string l_Folder = System.IO.Path.Combine(Application.dataPath, "Resources", "CollisionMaps");
		string l_File = System.IO.Path.Combine(l_Folder, MAP + ".txt");
		if (System.IO.File.Exists(l_File))
		{
			return;
		}
		string l_Sep = NetworkCodes.MESSAGE_DELIMITER.ToString();
		System.IO.Directory.CreateDirectory(l_Folder);
		System.IO.File.WriteAllText(l_File, string.Join(l_Sep, "-87.5", "87.5", "175", "175", "1024", "1024", new string((char)109, 1024 * 1024), "1024", "1024", new string('0', 1024 * 1024), "0", "0", "0", ""));
	}

	/// <summary>A damaging shot prefab: the flight and the splash damage on landing.</summary>
	static Projectile Shot()
	{
		GameObject l_Shot = EngineHost.CreatePrefab("Shot");
		Projectile l_Projectile = l_Shot.AddComponent<Projectile>();
		Projectile_Base l_Base = l_Shot.AddComponent<Projectile_Base>();
		l_Base.m_Damage = DAMAGE;
		l_Base.m_SplashRadius = 3f;
		return l_Projectile;
	}

	/// <summary>A builder shot prefab that raises a tower of the given type where it lands (no wall chain).</summary>
	static Projectile Builder(TowerType a_Type)
	{
		GameObject l_Shot = EngineHost.CreatePrefab("Builder" + a_Type);
		Projectile l_Projectile = l_Shot.AddComponent<Projectile>();
		BuilderEffect l_Builder = l_Shot.AddComponent<BuilderEffect>();
		l_Builder.m_BuildWalls = false;
		l_Projectile.m_BuilderEffect = l_Builder;
		l_Builder.m_TowerToBuildPrefab = Tower(a_Type.ToString(), a_Type).GetComponent<TowerNode_Building>();
		l_Builder.m_TowerToBuildPrefab.m_IllegalPlacementHitMarkerPrefab = EngineHost.CreatePrefab("IllegalMarker");
		return l_Projectile;
	}

	/// <summary>A keep prefab: the tower with its launcher, which fires a damaging shot (0) and a builder shot (1) for the race's tower.</summary>
	static GameObject Keep(string a_Name, TowerType a_Type, TowerType a_Builds)
	{
		GameObject l_Keep = Tower(a_Name, a_Type);
		Transform l_Muzzle = Child(l_Keep, "Muzzle").transform;
		l_Muzzle.localPosition = new Vector3(0f, 3f, 0f);
		TowerNode_Building l_Tower = l_Keep.GetComponent<TowerNode_Building>();
		l_Tower.m_TowerNodeFlinger = l_Keep.AddComponent<TowerNode_Flinger>();
		l_Tower.m_TowerNodeFlinger.m_ProjectileEmissionLocator = l_Muzzle;
		l_Tower.m_TowerNodeFlinger.m_ProjectileRange = RANGE;
		l_Tower.m_TowerNodeFlinger.m_ProjectileSpeed = 45f;
		l_Tower.m_TowerNodeFlinger.m_ThingsToFling = new Projectile[] { Shot(), Builder(a_Builds) };
		return l_Keep;
	}

	/// <summary>A tower prefab: its growing mesh, collider and hit points.</summary>
	static GameObject Tower(string a_Name, TowerType a_Type)
	{
		GameObject l_Prefab = EngineHost.CreatePrefab(a_Name);
		l_Prefab.AddComponent<BoxCollider>();
		Child(l_Prefab, "Mesh");
		TowerNode_Building l_Tower = l_Prefab.AddComponent<TowerNode_Building>();
		l_Tower.m_eTechType = a_Type;
		l_Tower.m_xLength = 4f;
		l_Tower.m_zLength = 4f;
		l_Tower.m_HitPoints = l_Prefab.AddComponent<Hitpoints>();
		l_Tower.m_HitPoints.m_MaximumHP = 10f;
		l_Tower.m_HitPoints.m_CurrentHP = 10f;
		l_Tower.m_HitPoints.m_NoHealthPlate = true;
		return l_Prefab;
	}

	/// <summary>A new child of a_Parent.</summary>
	internal static GameObject Child(GameObject a_Parent, string a_Name)
	{
		GameObject l_Child = new GameObject(a_Name);
		l_Child.transform.SetParent(a_Parent.transform, false);
		return l_Child;
	}
}
