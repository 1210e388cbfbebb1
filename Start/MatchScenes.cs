// The match maps' content, as the Unity player would load it from their scene files (none exist): the game's real components, built by code.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Registers the map that maps.xml lists (MP_1, Crater's Valley, mission Deathmatch Demo) and builds what its scene
/// holds: ground and stored terrain data, environment and pathing, the mission with its spawn points, the managers the
/// match looks up, the player screens and HUD, the pause panel and the end screens.
/// </summary>
public static class MatchScenes
{
	/// <summary>The map's level name.</summary>
	public const string MAP = "MP_1";

	/// <summary>The map's mission.</summary>
	public const string MISSION = "Deathmatch Demo";

	/// <summary>Where each team's keep stands.</summary>
	public static readonly Vector3[] SPAWNS = { new Vector3(-20f, 0f, 0f), new Vector3(20f, 0f, 0f) };

	/// <summary>
	/// Registers the map's builder.
	/// </summary>
	public static void RegisterAll()
	{
		// Registers a lambda rather than building now, so BuildMap runs only when the host asks
		// for the scene named MP_1; the level name goes through as an argument so the same builder
		// can serve other level names.
		EngineHost.RegisterScene(MAP, () => BuildMap(MAP));
	}

	/// <summary>
	/// A map level (MP_1, or a campaign level built on the same shape): ground, terrain data, managers, screens, end
	/// screens, pause panel and the mission with its two spawn points, which it returns.
	/// </summary>
	internal static Mission BuildMap(string a_Map)
	{
		// The ground is a 400 by 400 by 1 box collider centred at y = -0.5, so its top face lies
		// exactly at y = 0 (-0.5 + 1/2), which is the height the spawn points use. Its layer is
		// looked up by the name Ground.
		GameObject l_Ground = new GameObject("Ground");
		l_Ground.layer = LayerMask.NameToLayer("Ground");
		l_Ground.AddComponent<BoxCollider>().size = new Vector3(400f, 1f, 400f);
		l_Ground.transform.position = new Vector3(0f, -0.5f, 0f);

		// Writes the stored terrain file, if it is missing, before the environment and its pathing
		// manager are added below, so the file is on disk by the time those components exist.
		WriteStoredMap(a_Map);
		GameObject l_EnvironmentObject = new GameObject("Environment");
		EnvironmentManager l_Environment = l_EnvironmentObject.AddComponent<EnvironmentManager>();
		l_Environment.m_Camera = Scenes.Child(l_EnvironmentObject, "Camera").AddComponent<Camera>();
		// An empty array rather than null, so the environment manager sees no ground pieces.
		l_Environment.m_GroundPieces = new GameObject[0];
		l_Environment.m_PathManager = l_EnvironmentObject.AddComponent<PathingManager>();
		MatchDevTools.Build(l_Environment);

		new GameObject("Statistics").AddComponent<GameStatisticsManager>();
		// The sound object is deactivated before its manager is added: Unity delays Awake on an
		// inactive object until it is activated, so the manager wakes only after its pool size,
		// source prefab and clips are set below.
		GameObject l_Sound = new GameObject("Sound");
		l_Sound.SetActive(false);
		E3CrappySoundManager l_SoundManager = l_Sound.AddComponent<E3CrappySoundManager>();
		l_SoundManager.m_PoolSize = 8;
		l_SoundManager.m_AudioSourcePrefab = Scenes.Prefab("AudioSource", AudioSourcePrefab);
		// GetFields with no flags returns the public fields only. Each public AudioClip field on
		// the sound manager gets its own quarter-second clip, so no sound the manager plays is
		// left unassigned.
		foreach (System.Reflection.FieldInfo l_Field in typeof(E3CrappySoundManager).GetFields())
		{
			if (l_Field.FieldType == typeof(AudioClip))
			{
				l_Field.SetValue(l_SoundManager, new AudioClip { length = 0.25f });
			}
		}
		// Activating here runs the manager's Awake with all its fields already in place.
		l_Sound.SetActive(true);
		// The returned book manager is not kept here.
		Book();
		// Empty named parents. TowersParent must exist before BuildScreens runs, because the
		// screen manager finds it by name with GameObject.Find, which returns null when nothing
		// has that name.
		new GameObject("ProjectilesParent");
		new GameObject("TowersParent");
		// Same inactive-then-configure pattern as the sound object: the wall pool starts with 4
		// instances and aims for 8, drawn from MatchPrefabs.m_Walls as it stands at this call.
		GameObject l_Pool = new GameObject("WallPool");
		l_Pool.SetActive(false);
		E3CrappyPoolManager l_PoolManager = l_Pool.AddComponent<E3CrappyPoolManager>();
		l_PoolManager.m_InitialPoolSize = 4;
		l_PoolManager.m_TargetPoolSize = 8;
		l_PoolManager.m_PoolPrefabs = MatchPrefabs.m_Walls;
		l_Pool.SetActive(true);
		// Screens, HUD, end screen and pause panel are built in this order; MatchHud.Build comes
		// after BuildScreens and so runs once the screen manager exists.
		BuildScreens();
		MatchHud.Build();
		BuildEndScreen();
		BuildPausePanel();
		// The mission is a child of the mission manager and takes the fixed mission name, whatever
		// a_Map is.
		MissionManager l_Missions = new GameObject("MissionManager").AddComponent<MissionManager>();
		Mission l_Mission = Scenes.Child(l_Missions.gameObject, "Mission").AddComponent<Mission>();
		l_Mission.m_MissionName = MISSION;
		MatchResources.Build(l_Mission);
		MatchUnits.BuildMap();
		// No neutral towers on this map: an empty array, not null.
		l_Mission.m_NeutralTowers = new TowerNode[0];
		// Builds two teams, Team0 and Team1, each with a single spawn waypoint at SPAWNS[i]: team
		// 0 at x = -20 and team 1 at x = 20, 40 m apart on the ground plane. m_TeamRules must
		// already hold at least two slots, since indexes 0 and 1 are written into it without
		// allocating it.
		for (int i = 0; i < 2; i++)
		{
			TeamSpecification l_Team = Scenes.Child(l_Mission.gameObject, "Team" + i).AddComponent<TeamSpecification>();
			GameObject l_Spawn = Scenes.Child(l_Team.gameObject, "Spawn");
			l_Spawn.transform.position = SPAWNS[i];
			// The spawn gets a collider and a renderer alongside its waypoint.
			l_Spawn.AddComponent<BoxCollider>();
			l_Spawn.AddComponent<MeshRenderer>();
			Waypoint l_Waypoint = l_Spawn.AddComponent<Waypoint>();
			// Both keep prefabs go on every spawn, so a team of either race can start from either
			// point.
			l_Waypoint.m_HumanMainBasePrefab = MatchPrefabs.m_HumanKeep;
			l_Waypoint.m_LizardMainBasePrefab = MatchPrefabs.m_LizardKeep;
			l_Team.m_Spawnpoints = new Waypoint[] { l_Waypoint };
			l_Mission.m_TeamRules[i] = l_Team;
		}
		// Fog is built last, once both teams and their spawn points are in the mission.
		MatchFog.Build(l_Mission);
		return l_Mission;
	}

	/// <summary>
	/// The book the match opens over the map (results, dialogue): its parent, camera, black fade, animation with its
	/// clips and the GUI camera it hides.
	/// </summary>
	public static BookManager Book()
	{
		// The book root stays inactive until every field is filled, so BookManager wakes with its
		// cameras, quad, animation and clips already set.
		GameObject l_Root = new GameObject("Book");
		l_Root.SetActive(false);
		BookManager l_Book = l_Root.AddComponent<BookManager>();
		l_Book.m_BookParent = Scenes.Child(l_Root, "BookParent");
		l_Book.m_BookCamera = Scenes.Child(l_Root, "BookCamera").AddComponent<Camera>();
		l_Book.m_GUIToHide = Scenes.Child(l_Root, "GUICamera").AddComponent<Camera>();
		l_Book.m_BlackQuad = Scenes.Child(l_Root, "BlackQuad").AddComponent<MeshRenderer>();
		l_Book.m_BlackQuad.material = new Material((Shader)null);
		l_Book.m_BookAnimation = Scenes.Child(l_Root, "BookAnimation").AddComponent<Animation>();
		// Empty arrays rather than null: the book has no render-texture or material switchers.
		l_Book.m_RenderTextureSwitchers = new RenderCameraSwitcher[0];
		l_Book.m_AdditionalRenderTextureSwitchers = new RenderCameraSwitcher[0];
		l_Book.m_MaterialSwitchers = new MaterialSwitcher[0];
		// Each public AnimationClip field of BookManager gets a clip named after the field and
		// registered on the book's Animation under that same name, so a field called Open would be
		// played by the name Open.
		foreach (System.Reflection.FieldInfo l_Field in typeof(BookManager).GetFields())
		{
			if (l_Field.FieldType == typeof(AnimationClip))
			{
				l_Field.SetValue(l_Book, Clip(l_Book.m_BookAnimation, l_Field.Name));
			}
		}
		l_Root.SetActive(true);
		return l_Book;
	}

	/// <summary>A clip of a quarter second named a_Name, added to a_Animation.</summary>
	internal static AnimationClip Clip(Animation a_Animation, string a_Name)
	{
		// The clip's name and its key in the Animation are the same string, and every clip lasts
		// 0.25 s.
		AnimationClip l_Clip = new AnimationClip();
		l_Clip.name = a_Name;
		l_Clip.length = 0.25f;
		a_Animation.AddClip(l_Clip, a_Name);
		return l_Clip;
	}

	/// <summary>The screen manager with one player screen and the prefab for more (split screen), the HUD and the player frames.</summary>
	static void BuildScreens()
	{
		// Inactive while built, for the same reason as the other roots: ScreenManager and the HUD
		// wake only after their references are filled.
		GameObject l_Root = new GameObject("Screens");
		l_Root.SetActive(false);
		ScreenManager l_Screens = l_Root.AddComponent<ScreenManager>();
		l_Screens.m_PlateList = new List<Base2DPlate>();
		l_Screens.m_TowersParent = GameObject.Find("TowersParent");
		// Screen0 is built in place under the root, and the prefab for further screens is produced
		// by the same Screen method, so extra split-screen players get the identical layout.
		l_Screens.m_Screens.Add(Screen(Scenes.Child(l_Root, "Screen0")));
		l_Screens.m_PlayerScreen_Prefab = Scenes.Prefab("PlayerScreen", () => Screen(EngineHost.CreatePrefab("PlayerScreen")).gameObject);
		GlobalGuiManager l_Hud = Scenes.Child(l_Root, "HUD").AddComponent<GlobalGuiManager>();
		l_Hud.m_TotalTimeLabel = Scenes.Child(l_Hud.gameObject, "Total").AddComponent<UILabel>();
		l_Hud.m_RemainingTimeLabel = Scenes.Child(l_Hud.gameObject, "Remaining").AddComponent<UILabel>();
		l_Hud.m_RoundNum = Scenes.Child(l_Hud.gameObject, "Round").AddComponent<UILabel>();
		l_Hud.m_TimeLeft = Scenes.Child(l_Hud.gameObject, "TimeLeft").AddComponent<UILabel>();
		l_Hud.m_TurnBasedSlider = Scenes.Child(l_Hud.gameObject, "TurnSlider").AddComponent<TurnBasedSlider>();
		// Four player sliders, Slider0 to Slider3, sized to match the loop below.
		l_Hud.m_TurnBasedSlider.m_PlayerSliders = new PlayerSlider[4];
		for (int i = 0; i < 4; i++)
		{
			l_Hud.m_TurnBasedSlider.m_PlayerSliders[i] = Slider(l_Hud.m_TurnBasedSlider.gameObject, "Slider" + i);
		}
		l_Hud.m_SplitScreen_TurnBased = Scenes.Child(l_Hud.gameObject, "TurnBased").transform;
		// Two boxes for the single-screen layout and two separate ones for split screen, each
		// built by PlayerBox.
		l_Hud.m_SinglePlayerBoxes = new MiniPlayerBox[] { PlayerBox(l_Hud.gameObject, "Box0"), PlayerBox(l_Hud.gameObject, "Box1") };
		l_Hud.m_SplitScreenBoxes = new MiniPlayerBox[] { PlayerBox(l_Hud.gameObject, "SplitBox0"), PlayerBox(l_Hud.gameObject, "SplitBox1") };
		l_Hud.m_SplitScreenResource = Scenes.Child(l_Hud.gameObject, "SplitResources").transform;
		l_Hud.m_HorizontalSplitter = Scenes.Child(l_Hud.gameObject, "Horizontal").AddComponent<UISprite>();
		l_Hud.m_HalfHorizontalSplitter = Scenes.Child(l_Hud.gameObject, "HalfHorizontal").AddComponent<UISprite>();
		l_Hud.m_VerticalSplitter = Scenes.Child(l_Hud.gameObject, "Vertical").AddComponent<UISprite>();
		l_Hud.m_ScoreAttack_Timer = Scenes.Child(l_Hud.gameObject, "ScoreAttack").transform;
		l_Hud.m_GameTimeGroup = Scenes.Child(l_Hud.gameObject, "GameTime").transform;
		l_Hud.m_MyTurnParent = Scenes.Child(l_Hud.gameObject, "MyTurn");
		l_Hud.m_OthersTurnParent = Scenes.Child(l_Hud.gameObject, "OthersTurn");
		// The HUD is handed to the screen manager before the root is activated, so it is set when
		// the manager wakes.
		l_Screens.m_GlobalScreenGUI = l_Hud;
		MatchChat.Feed(l_Hud.gameObject);
		l_Root.SetActive(true);
		Scenes.Child(l_Root, "Frames").AddComponent<PlayerFrameManager>().m_PlayerFrame_Prefab = Scenes.Prefab("PlayerFrame", FramePrefab);
	}

	/// <summary>
	/// One player's screen on a_Screen: camera rig with its view camera, GUI with its panels and the pad-disconnected
	/// message, build menu with its icons and power bar, turn banner and shot cursor.
	/// </summary>
	static PlayerUIManager Screen(GameObject a_Screen)
	{
		// The rig is pitched 50 degrees down and the view camera sits 30 m back along the rig's
		// local z. Rotated by the rig, that offset is about (0, 23, -19.3) (30 × sin 50 ≈ 23, 30 ×
		// cos 50 ≈ 19.3), so the camera looks down at the rig's origin from above and behind.
		PlayerUIManager l_Screen = a_Screen.AddComponent<PlayerUIManager>();
		GameObject l_Rig = Scenes.Child(a_Screen, "CameraRig");
		l_Rig.transform.rotation = Quaternion.Euler(50f, 0f, 0f);
		l_Screen.m_LocalCamera = l_Rig.AddComponent<CameraControl>();
		l_Screen.m_LocalCamera.panSpeed = 18f;
		l_Screen.m_LocalCamera.m_ParticlesNearestTower = Scenes.Prefab("NearestTowerParticles", NearestParticles);
		l_Screen.m_LocalCamera.m_CameraShake = l_Rig.AddComponent<CameraShake>();
		Scenes.Child(l_Rig, "View").AddComponent<Camera>().transform.localPosition = new Vector3(0f, 0f, -30f);
		GUIManager l_Gui = Scenes.Child(a_Screen, "GUI").AddComponent<GUIManager>();
		l_Screen.m_GUIScreen = l_Gui;
		l_Gui.m_MessageBox = Scenes.Child(l_Gui.gameObject, "Messages").AddComponent<MessageBox>();
		l_Gui.m_PipManager = Scenes.Child(l_Gui.gameObject, "Pips").AddComponent<PipManager>();
		l_Gui.m_InfoPanel = InfoPanel(l_Gui.gameObject, "Info");
		// The single-screen info panel is the same object as m_InfoPanel; only the split-screen
		// version, InfoSS, is a separate panel.
		l_Gui.m_InfoPanel_SingleVersion = l_Gui.m_InfoPanel;
		l_Gui.m_InfoPanel_SSVersion = InfoPanel(l_Gui.gameObject, "InfoSS");
		l_Gui.m_ControllerConnectionHandler = Scenes.Child(l_Gui.gameObject, "Controllers").AddComponent<ControllerConnectionHandler>();
		l_Gui.m_ControllerDisconnectedMessage = Scenes.Child(l_Gui.gameObject, "ControllerDisconnected");
		// The pad-disconnected message starts hidden.
		l_Gui.m_ControllerDisconnectedMessage.SetActive(false);
		l_Gui.m_PanelOtherStuff = Scenes.Child(l_Gui.gameObject, "OtherStuff");
		l_Gui.m_HealthBarHolder = Scenes.Child(l_Gui.gameObject, "Plates").transform;
		l_Gui.m_HelpBarHolder = Scenes.Child(l_Gui.gameObject, "HelpPlates").transform;
		l_Gui.m_BuildMenu = Scenes.Child(l_Gui.gameObject, "BuildMenu").AddComponent<BuildMenu>();
		// Back reference from the build menu to its GUI.
		l_Gui.m_BuildMenu.m_GUIManager = l_Gui;
		GameObject l_Bar = Scenes.Child(l_Gui.m_BuildMenu.gameObject, "PowerBar");
		PowerBar l_PowerBar = l_Bar.AddComponent<PowerBar>();
		l_PowerBar.m_CompassRose = Scenes.Child(l_Bar, "Compass");
		l_PowerBar.m_CompassRoseRenderer = l_PowerBar.m_CompassRose.AddComponent<MeshRenderer>();
		l_PowerBar.m_CompassRoseRenderer.material = new Material((Shader)null);
		l_PowerBar.m_PowerMarker = Scenes.Child(l_Bar, "Marker");
		l_PowerBar.m_AimingComplex = Scenes.Child(l_Bar, "Aiming");
		l_PowerBar.m_LastShotMarker = Scenes.Child(l_Bar, "LastShot");
		l_PowerBar.m_PercentageLabel = Scenes.Child(l_Bar, "Percent").AddComponent<UILabel>();
		l_PowerBar.m_CurrentPowerLabel = Scenes.Child(l_Bar, "Power").AddComponent<UILabel>();
		l_PowerBar.m_MinPowerLabel = Scenes.Child(l_Bar, "Min").AddComponent<UILabel>();
		l_PowerBar.m_MaxPowerLabel = Scenes.Child(l_Bar, "Max").AddComponent<UILabel>();
		l_Gui.m_BuildMenu.m_PowerBar = l_PowerBar;
		GameObject l_MenuObject = l_Gui.m_BuildMenu.gameObject;
		l_Gui.m_BuildMenu.m_UIRoot = Scenes.Child(l_MenuObject, "Root").AddComponent<UIRoot>();
		l_Gui.m_BuildMenu.m_ProjectileName = Scenes.Child(l_MenuObject, "Name").AddComponent<UILabel>();
		l_Gui.m_BuildMenu.m_ProjectileDescription = Scenes.Child(l_MenuObject, "Description").AddComponent<UILabel>();
		l_Gui.m_BuildMenu.m_Selector = Scenes.Child(l_MenuObject, "Selector").AddComponent<UIWidget>();
		// The selector gets a collider and then starts inactive.
		l_Gui.m_BuildMenu.m_Selector.gameObject.AddComponent<BoxCollider>();
		l_Gui.m_BuildMenu.m_Selector.gameObject.SetActive(false);
		l_Gui.m_BuildMenu.m_SelectorRing = Scenes.Child(l_MenuObject, "Ring").AddComponent<UISprite>();
		l_Gui.m_BuildMenu.m_Arrows = new GameObject[0];
		Scenes.Set(l_Gui.m_BuildMenu, "m_SelfDestructButton", Scenes.Child(l_MenuObject, "SelfDestruct"));
		// Eight menu icons, Icon0 to Icon7; the loop reads the array length, so changing the 8
		// changes how many icons are built. The Chosen icon below is extra and not part of this
		// array.
		l_Gui.m_BuildMenu.m_MenuItemIcons = new BuildMenuIcon[8];
		for (int i = 0; i < l_Gui.m_BuildMenu.m_MenuItemIcons.Length; i++)
		{
			l_Gui.m_BuildMenu.m_MenuItemIcons[i] = Icon(l_Gui.m_BuildMenu, "Icon" + i);
		}
		Scenes.Set(l_Gui.m_BuildMenu, "m_CurrentlySelectedTowerBuildMenuIcon", Icon(l_Gui.m_BuildMenu, "Chosen"));
		l_Gui.m_GUICamera = Scenes.Child(l_Gui.gameObject, "GUICamera").AddComponent<Camera>();
		// An orthographic size of 1 makes the GUI camera's view two world units tall (half-height
		// 1).
		l_Gui.m_GUICamera.orthographic = true;
		l_Gui.m_GUICamera.orthographicSize = 1f;
		l_Gui.m_ParticleCamera = Scenes.Child(l_Gui.gameObject, "ParticleCamera").AddComponent<Camera>();
		l_Gui.m_TechTreeManagerPrefab = Scenes.Prefab("TechTree", MatchTechTree.Prefab);
		l_Screen.m_ShootCursorController = Scenes.Child(a_Screen, "Cursor").AddComponent<ShootCursorManager>();
		// The cursor prefab is a bare host prefab with no components added here.
		l_Screen.m_ShootCursorController.m_CursorPrefab = Scenes.Prefab("CursorPrefab", () => EngineHost.CreatePrefab("CursorPrefab"));
		l_Screen.m_ShootCursorController.m_CursorCamera = Scenes.Child(a_Screen, "CursorCamera").AddComponent<Camera>();
		TurnInformationManager l_Turns = Scenes.Child(l_Gui.gameObject, "TurnInfo").AddComponent<TurnInformationManager>();
		l_Turns.m_TurnTime = Scenes.Child(l_Turns.gameObject, "Time").AddComponent<UILabel>();
		l_Turns.m_RoundInfo = Scenes.Child(l_Turns.gameObject, "Round").AddComponent<UILabel>();
		l_Turns.m_InfoBanner = Scenes.Child(l_Turns.gameObject, "Banner");
		l_Turns.m_InfoBannerLabel = Scenes.Child(l_Turns.m_InfoBanner, "Label").AddComponent<UILabel>();
		l_Gui.m_TurnInfoManager = l_Turns;
		// Quick chat is attached last, once the screen's GUI, build menu and turn info exist.
		MatchChat.QuickChat(l_Screen);
		return l_Screen;
	}

	/// <summary>The sound manager's pooled source prefab: the game's audio source on an engine AudioSource.</summary>
	static GameObject AudioSourcePrefab()
	{
		GameObject l_Prefab = EngineHost.CreatePrefab("AudioSource");
		// Links the game's audio source wrapper to an engine AudioSource on the same prefab
		// object.
		l_Prefab.AddComponent<E3CrappyAudioSource>().m_AudioSource = l_Prefab.AddComponent<AudioSource>();
		return l_Prefab;
	}

	/// <summary>The nearest tower's particles prefab: the human and lizard highlight.</summary>
	static GameObject NearestParticles()
	{
		GameObject l_Prefab = EngineHost.CreatePrefab("NearestTowerParticles");
		NearestParticleManager l_Particles = l_Prefab.AddComponent<NearestParticleManager>();
		// Separate particle systems for the human and lizard highlights, on their own children.
		l_Particles.m_HumanParticle = Scenes.Child(l_Prefab, "Human").AddComponent<ParticleSystem>();
		l_Particles.m_LizardParticle = Scenes.Child(l_Prefab, "Lizard").AddComponent<ParticleSystem>();
		return l_Prefab;
	}

	/// <summary>A tower and shot information panel with its timer and a three-heart bar.</summary>
	static InfoPanel InfoPanel(GameObject a_Parent, string a_Name)
	{
		InfoPanel l_Panel = Scenes.Child(a_Parent, a_Name).AddComponent<InfoPanel>();
		GameObject l_Root = l_Panel.gameObject;
		l_Panel.m_TimerSlider = Scenes.Child(l_Root, "Timer").AddComponent<UISlider>();
		l_Panel.m_DescriptionName = Scenes.Child(l_Root, "Name").AddComponent<UILabel>();
		l_Panel.m_DescriptionInfo = Scenes.Child(l_Root, "Info").AddComponent<UILabel>();
		l_Panel.m_SelectedIcon = Scenes.Child(l_Root, "Icon").AddComponent<UITexture>();
		l_Panel.m_HealthBarInfo = Scenes.Child(l_Root, "Hearts").AddComponent<BlockHPBar>();
		// Both arrays have three slots to match the loop. The hearts and their backgrounds are
		// children of the panel root, not of the Hearts object.
		l_Panel.m_HealthBarInfo.m_Hearts = new UISprite[3];
		l_Panel.m_HealthBarInfo.m_Backgrounds = new UISprite[3];
		for (int i = 0; i < 3; i++)
		{
			l_Panel.m_HealthBarInfo.m_Hearts[i] = Scenes.Child(l_Root, "Heart" + i).AddComponent<UISprite>();
			l_Panel.m_HealthBarInfo.m_Backgrounds[i] = Scenes.Child(l_Root, "HeartBack" + i).AddComponent<UISprite>();
		}
		return l_Panel;
	}

	/// <summary>One build menu icon with its labels, sprite and badges.</summary>
	static BuildMenuIcon Icon(BuildMenu a_Menu, string a_Name)
	{
		BuildMenuIcon l_Icon = Scenes.Child(a_Menu.gameObject, a_Name).AddComponent<BuildMenuIcon>();
		GameObject l_Root = l_Icon.gameObject;
		l_Icon.m_MyBuildMenu = a_Menu;
		l_Icon.m_NameLabel = Scenes.Child(l_Root, "Name").AddComponent<UILabel>();
		l_Icon.m_NoBuildLabel = Scenes.Child(l_Root, "NoBuild").AddComponent<UILabel>();
		l_Icon.m_IconSprite = Scenes.Child(l_Root, "Sprite").AddComponent<UISprite>();
		l_Icon.m_BuildTimeComplex = Scenes.Child(l_Root, "BuildTime");
		l_Icon.m_BuildTimeLabel = Scenes.Child(l_Root, "BuildTimeLabel").AddComponent<UILabel>();
		l_Icon.m_GemIcon = Scenes.Child(l_Root, "Gem");
		l_Icon.m_GoldIcon = Scenes.Child(l_Root, "Gold");
		l_Icon.m_DefensiveIcon = Scenes.Child(l_Root, "Defensive");
		// An empty array rather than null: the icon has no highlight buttons.
		l_Icon.m_Highlights = new UIButton[0];
		return l_Icon;
	}

	/// <summary>The end-of-match results screen with its player box prefab and the commander screen it leads to.</summary>
	static void BuildEndScreen()
	{
		GameObject l_Screen = new GameObject("EndScreen");
		// The root is inactive while built. The stats parent is also switched off on its own, so
		// it stays hidden after the root is activated at the end.
		l_Screen.SetActive(false);
		EndScreenGUI_MatchStats l_End = l_Screen.AddComponent<EndScreenGUI_MatchStats>();
		l_End.m_Parent = Scenes.Child(l_Screen, "Parent");
		l_End.m_Parent.SetActive(false);
		l_End.m_Grid = Scenes.Child(l_Screen, "Grid").AddComponent<UIGrid>();
		l_End.m_MatchTimeLabel = Scenes.Child(l_Screen, "MatchTime").AddComponent<UILabel>();
		l_End.m_ScoreLabel = Scenes.Child(l_Screen, "Score");
		Scenes.Set(l_End, "m_ViewGamercardLabel", Scenes.Child(l_Screen, "Gamercard").AddComponent<UILabel>());
		l_End.m_PlayerBoxPrefab = Scenes.Prefab("PlayerBox", PlayerBoxPrefab);
		EndScreenGUI_Commander l_Commander = Scenes.Child(l_Screen, "Commander").AddComponent<EndScreenGUI_Commander>();
		// Scenes.Fill must set the commander screen's m_Parent, because the next line dereferences
		// it.
		Scenes.Fill(l_Commander);
		l_Commander.m_Parent.SetActive(false);
		l_End.m_CommanderEndScreen = l_Commander;
		l_Screen.SetActive(true);
	}

	/// <summary>The results screen's player box prefab: commander icon, pictures, name, tower counts, accuracy, team colour, rank and score.</summary>
	static EndScreenGUI_PlayerBox PlayerBoxPrefab()
	{
		GameObject l_Prefab = EngineHost.CreatePrefab("PlayerBox");
		EndScreenGUI_PlayerBox l_Box = l_Prefab.AddComponent<EndScreenGUI_PlayerBox>();
		l_Box.m_CommanderIcon = Scenes.Child(l_Prefab, "Icon").AddComponent<UISprite>();
		l_Box.m_UserAccountPicture = Scenes.Child(l_Prefab, "Picture").AddComponent<UITexture>();
		l_Box.m_UserAccountPictureOtherPlatform = Scenes.Child(l_Prefab, "PictureOther").AddComponent<UITexture>();
		l_Box.m_PlayerName = Scenes.Child(l_Prefab, "Name").AddComponent<UILabel>();
		l_Box.m_TowersBuilt = Scenes.Child(l_Prefab, "Built").AddComponent<UILabel>();
		l_Box.m_TowersDestroyed = Scenes.Child(l_Prefab, "Destroyed").AddComponent<UILabel>();
		l_Box.m_TowersLost = Scenes.Child(l_Prefab, "Lost").AddComponent<UILabel>();
		l_Box.m_Accuracy = Scenes.Child(l_Prefab, "Accuracy").AddComponent<UILabel>();
		l_Box.m_TeamColor = Scenes.Child(l_Prefab, "TeamColour").AddComponent<UISprite>();
		l_Box.m_RankLabel = Scenes.Child(l_Prefab, "Rank").AddComponent<UILabel>();
		l_Box.m_ScoreLabel = Scenes.Child(l_Prefab, "ScoreLabel").AddComponent<UILabel>();
		// Keyboard controls sit on the prefab root itself rather than on a child.
		l_Box.m_WidgetControls = l_Prefab.AddComponent<UIWidgetKeyboardControls>();
		return l_Box;
	}

	/// <summary>
	/// The pause panel (hidden until Escape or pad Start) under the match's menu manager, with its Resume, Save, Load
	/// and Quit buttons.
	/// </summary>
	static void BuildPausePanel()
	{
		GameObject l_Menus = new GameObject("PauseMenus");
		// The menu manager's object stays active; only the pause panel under it is built inactive
		// and activated once its fields are set.
		l_Menus.AddComponent<MainMenuManager>();
		GameObject l_Root = Scenes.Child(l_Menus, "PausePanel");
		l_Root.SetActive(false);
		PauseGamePanel_TEMP l_Panel = l_Root.AddComponent<PauseGamePanel_TEMP>();
		l_Panel.m_Parent = Scenes.Child(l_Root, "Panel");
		Scenes.Set(l_Panel, "m_PlayersListButtonParent", Scenes.Child(l_Panel.m_Parent, "Players"));
		Scenes.Set(l_Panel, "m_PlayersListButtonKeyboardControls", Scenes.Child(l_Panel.m_Parent, "PlayersButton").AddComponent<UIWidgetKeyboardControls>());
		Scenes.Set(l_Panel, "m_OptionsButtonKeyboardControls", Scenes.Child(l_Panel.m_Parent, "OptionsButton").AddComponent<UIWidgetKeyboardControls>());
		Scenes.Set(l_Panel, "m_MapNameLabel", Scenes.Child(l_Panel.m_Parent, "Map").AddComponent<UILabel>());
		Scenes.Set(l_Panel, "m_GameTime", Scenes.Child(l_Panel.m_Parent, "Time").AddComponent<UILabel>());
		Scenes.Set(l_Panel, "m_PauseMenuRestartButton", Scenes.Child(l_Panel.m_Parent, "Restart"));
		// An empty array: nothing is shown only in VR.
		Scenes.Set(l_Panel, "m_OnlyShowInVR", new GameObject[0]);
		// Resume, Quit and Save are wired to methods by name. SaveLoadManager.Instance is read
		// now, while BuildMap runs, so the save manager must already exist at that point.
		Scenes.Button(l_Panel.m_Parent, "ResumeButton", l_Panel, "HidePauseMenu");
		Scenes.Button(l_Panel.m_Parent, "QuitButton", l_Panel, "QuitGame");
		Scenes.Button(l_Panel.m_Parent, "SaveButton", SaveLoadManager.Instance, "SaveGameState");
		// Load is wired by hand to ResumeAndLoad instead of straight to LoadGameState, so it can
		// wait for the book and leave the pause first. Like the other buttons it has a box
		// collider.
		UIButton l_Load = Scenes.Child(l_Panel.m_Parent, "LoadButton").AddComponent<UIButton>();
		l_Load.gameObject.AddComponent<BoxCollider>();
		l_Load.onClick.Add(new EventDelegate(ResumeAndLoad));
		l_Root.SetActive(true);
	}

	/// <summary>
	/// The pause panel's Load: leaves the pause as Resume does, then loads the save (the fade to the saved level runs on
	/// game time, which the pause stops). The pause's book refuses to close while it is still opening, so both wait for it.
	/// </summary>
	static void ResumeAndLoad()
	{
		// The click delegate takes no arguments, so the panel is looked up when Load is clicked.
		// The coroutine runs on the panel because this static class has no MonoBehaviour of its
		// own. FindObjectOfType returns only active objects.
		PauseGamePanel_TEMP l_Panel = UnityEngine.Object.FindObjectOfType<PauseGamePanel_TEMP>();
		l_Panel.StartCoroutine(ResumeAndLoad(l_Panel));
	}

	static System.Collections.IEnumerator ResumeAndLoad(PauseGamePanel_TEMP a_Panel)
	{
		// Checks once per frame while a book exists and is busy; with no book it goes on at once.
		// yield return null resumes on the next frame even when the time scale is zero, so the
		// wait still advances while the game is paused.
		while (BookManager.Instance != null && BookManager.Instance.IsBusy)
		{
			yield return null;
		}
		// The pause menu is hidden before the load starts, in the order the summary explains.
		a_Panel.HidePauseMenu();
		SaveLoadManager.Instance.LoadGameState();
	}

	/// <summary>The player frame prefab: name, avatar, highlight, background and resource icons.</summary>
	static GameObject FramePrefab()
	{
		GameObject l_Prefab = EngineHost.CreatePrefab("PlayerFrame");
		// The frame's gold and gem parts are plain child objects; its name, avatar, highlight and
		// background are widgets.
		PlayerFrame l_Frame = l_Prefab.AddComponent<PlayerFrame>();
		l_Frame.m_PlayerName = Scenes.Child(l_Prefab, "Name").AddComponent<UILabel>();
		l_Frame.m_PlayerAvatar = Scenes.Child(l_Prefab, "Avatar").AddComponent<UITexture>();
		l_Frame.m_Highlight = Scenes.Child(l_Prefab, "Highlight").AddComponent<UISprite>();
		l_Frame.m_BackgroundFrame = Scenes.Child(l_Prefab, "Background").AddComponent<UISprite>();
		l_Frame.m_GoldUI = Scenes.Child(l_Prefab, "Gold");
		l_Frame.m_GemUI = Scenes.Child(l_Prefab, "Gems");
		return l_Prefab;
	}

	/// <summary>One player's part of the turn slider.</summary>
	static PlayerSlider Slider(GameObject a_Parent, string a_Name)
	{
		PlayerSlider l_Slider = Scenes.Child(a_Parent, a_Name).AddComponent<PlayerSlider>();
		// The slider's own widget sits on the same object, and its label, fill and shadow are
		// children.
		l_Slider.m_Widget = l_Slider.gameObject.AddComponent<UIWidget>();
		l_Slider.m_Label = Scenes.Child(l_Slider.gameObject, "Label").AddComponent<UILabel>();
		l_Slider.m_SlidingSprite = Scenes.Child(l_Slider.gameObject, "Fill").AddComponent<UISprite>();
		l_Slider.m_ShadowSprite = Scenes.Child(l_Slider.gameObject, "Shadow").AddComponent<UISprite>();
		return l_Slider;
	}

	/// <summary>A HUD player box with its name, portrait, gold, gem and unit widgets.</summary>
	static MiniPlayerBox PlayerBox(GameObject a_Parent, string a_Name)
	{
		MiniPlayerBox l_Box = Scenes.Child(a_Parent, a_Name).AddComponent<MiniPlayerBox>();
		l_Box.m_PlayerName = Scenes.Child(l_Box.gameObject, "Name").AddComponent<UILabel>();
		l_Box.m_CommanderIcon = Scenes.Child(l_Box.gameObject, "Icon").AddComponent<UISprite>();
		l_Box.m_GoldIcon = Scenes.Child(l_Box.gameObject, "Gold");
		l_Box.m_GemsIcon = Scenes.Child(l_Box.gameObject, "Gems");
		l_Box.m_UnitsCount = Scenes.Child(l_Box.gameObject, "Units").AddComponent<UILabel>();
		// An empty array rather than null: the box has no widgets to colour.
		l_Box.m_Colourables = new UIWidget[0];
		return l_Box;
	}

	/// <summary>
	/// The map's stored terrain data under Resources/CollisionMaps, as the level ships it (written once where it is
	/// missing): 175 m square, flat at height 0 (stored level 109 of 255), nothing blocked.
	/// </summary>
	static void WriteStoredMap(string a_Map)
	{
		// If UNITY_RESOURCES_PATH is set and not empty, it replaces Application.dataPath/Resources
		// as the resources root. For example, with no variable and a dataPath of /game/Data, the
		// file is /game/Data/Resources/CollisionMaps/MP_1.txt.
		string l_Root = System.Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
		string l_Folder = Path.Combine(string.IsNullOrEmpty(l_Root) ? Path.Combine(Application.dataPath, "Resources") : l_Root, "CollisionMaps");
		string l_File = Path.Combine(l_Folder, a_Map + ".txt");
		// An existing file is never rewritten, so edits made to it survive and this method writes
		// it at most once.
		if (File.Exists(l_File))
		{
			return;
		}
		string l_Sep = NetworkCodes.MESSAGE_DELIMITER.ToString();
		Directory.CreateDirectory(l_Folder);
		// Fields are joined with the network message delimiter: the bounds -87.5 and 87.5 (half of
		// 175, so the square is centred on the origin), the 175 by 175 size, a 1024 by 1024 grid
		// followed by 1,048,576 characters of code 109, a second 1024 by 1024 grid of 1,048,576
		// '0' characters, three zeros, and an empty last field, so the text ends with a delimiter.
		// The file holds a little over two million characters.
		File.WriteAllText(l_File, string.Join(l_Sep, "-87.5", "87.5", "175", "175", "1024", "1024", new string((char)109, 1024 * 1024), "1024", "1024", new string('0', 1024 * 1024), "0", "0", "0", ""));
	}
}
