using UnityEngine;

/// <summary>What a match scene holds for the plate tracking test (PlateTrackingTests): child objects, pads, one player's screen.</summary>
internal static class MatchUIKit
{
	/// <summary>A child object of a parent holding one component of type T.</summary>
	internal static T Child<T>(GameObject a_Parent, string a_Name) where T : Component
	{
		GameObject l_Child = new GameObject(a_Name);
		l_Child.transform.SetParent(a_Parent.transform, false);
		return l_Child.AddComponent<T>();
	}

	/// <summary>A plain child object.</summary>
	internal static GameObject Child(GameObject a_Parent, string a_Name)
	{
		GameObject l_Child = new GameObject(a_Name);
		l_Child.transform.SetParent(a_Parent.transform, false);
		return l_Child;
	}

	/// <summary>The boot scene's ControllerManager with released devices and the given pads.</summary>
	internal static ControllerManager Pads(params string[] a_JoystickNames)
	{
		InputDevice.Clear();
		InputDevice.SetJoystickNames(a_JoystickNames);
		LocalPlayerPrefs.DeleteKey("Scheme");
		ControllerManager l_Manager = new GameObject("ControllerManager").AddComponent<ControllerManager>();
		EngineHost.RunFrame();
		return l_Manager;
	}

	/// <summary>
	/// Fills a root (a prefab, or a live object kept inactive) with one player's screen as the screen prefab holds it:
	/// camera rig with its camera and nearest-tower highlight, GUI camera, build menu with eight icons and power bar,
	/// both info panels, shoot cursor.
	/// </summary>
	internal static PlayerUIManager ScreenRig(GameObject a_Root)
	{
		PlayerUIManager l_Screen = a_Root.AddComponent<PlayerUIManager>();
		GameObject l_Rig = Child(a_Root, "CameraRig");
		l_Rig.transform.rotation = Quaternion.Euler(50f, 0f, 0f);
		l_Screen.m_LocalCamera = l_Rig.AddComponent<CameraControl>();
		l_Screen.m_LocalCamera.panSpeed = 18f;
		l_Screen.m_LocalCamera.m_ParticlesNearestTower = EngineHost.CreatePrefab("NearestParticles");
		NearestParticleManager l_Particles = l_Screen.m_LocalCamera.m_ParticlesNearestTower.AddComponent<NearestParticleManager>();
		l_Particles.m_HumanParticle = Child<ParticleSystem>(l_Particles.gameObject, "Human");
		l_Particles.m_LizardParticle = Child<ParticleSystem>(l_Particles.gameObject, "Lizard");
		Child<Camera>(l_Rig, "Camera").transform.localPosition = new Vector3(0f, 0f, -30f);
		l_Screen.m_ShootCursorController = Child<ShootCursorManager>(a_Root, "Cursor");
		l_Screen.m_ShootCursorController.m_CursorPrefab = EngineHost.CreatePrefab("ShootCursor");
		l_Screen.m_ShootCursorController.m_CursorCamera = Child<Camera>(l_Screen.m_ShootCursorController.gameObject, "CursorCamera");

		GameObject l_GuiObject = Child(a_Root, "GUI");
		GUIManager l_Gui = l_Screen.m_GUIScreen = l_GuiObject.AddComponent<GUIManager>();
		l_Gui.m_GUICamera = Child<Camera>(l_GuiObject, "GUICamera");
		l_Gui.m_ParticleCamera = Child<Camera>(l_GuiObject, "ParticleCamera");
		l_Gui.m_InfoPanel_SingleVersion = InfoPanel(l_GuiObject, "InfoPanel");
		l_Gui.m_InfoPanel_SSVersion = InfoPanel(l_GuiObject, "InfoPanelSS");
		l_Gui.m_TurnInfoManager = Child<TurnInformationManager>(l_GuiObject, "TurnInfo");
		l_Gui.m_TurnInfoManager.m_InfoBanner = Child(l_GuiObject, "Banner");
		l_Gui.m_MessageBox = Child<MessageBox>(l_GuiObject, "MessageBox");
		l_Gui.m_ControllerConnectionHandler = Child<ControllerConnectionHandler>(l_GuiObject, "Connection");
		l_Gui.m_PipManager = Child<PipManager>(l_GuiObject, "Pips");
		l_Gui.m_HealthBarHolder = Child(l_GuiObject, "Plates").transform;
		l_Gui.m_HelpBarHolder = Child(l_GuiObject, "HelpPlates").transform;
		l_Gui.m_TechTreeManagerPrefab = EngineHost.CreatePrefab("TechTree").AddComponent<TechTreeManager>();
		l_Gui.m_TechTreeManagerPrefab.m_FadeWidget = Child<UIWidget>(l_Gui.m_TechTreeManagerPrefab.gameObject, "Fade");

		GameObject l_MenuObject = Child(l_GuiObject, "BuildMenu");
		BuildMenu l_Menu = l_MenuObject.AddComponent<BuildMenu>();
		l_Menu.m_GUIManager = l_Gui;
		l_Menu.m_PowerBar = PowerBar(l_MenuObject);
		l_Menu.m_UIRoot = Child<UIRoot>(l_MenuObject, "Root");
		l_Menu.m_ProjectileName = Child<UILabel>(l_MenuObject, "Name");
		l_Menu.m_ProjectileDescription = Child<UILabel>(l_MenuObject, "Description");
		l_Menu.m_Selector = Child<UIWidget>(l_MenuObject, "Selector");
		l_Menu.m_Selector.gameObject.AddComponent<BoxCollider>();
		l_Menu.m_Selector.gameObject.SetActive(false);
		l_Menu.m_SelectorRing = Child<UISprite>(l_MenuObject, "Ring");
		l_Menu.m_Arrows = new GameObject[0];
		l_Menu.m_MenuItemIcons = new BuildMenuIcon[8];
		for (int i = 0; i < l_Menu.m_MenuItemIcons.Length; i++)
		{
			l_Menu.m_MenuItemIcons[i] = Icon(l_Menu, "Icon" + i);
		}
		GameDKit.Set(l_Menu, "m_CurrentlySelectedTowerBuildMenuIcon", Icon(l_Menu, "ChosenIcon"));
		GameDKit.Set(l_Menu, "m_SelfDestructButton", Child(l_MenuObject, "SelfDestruct"));
		return l_Screen;
	}

	/// <summary>A tower/projectile information panel with a three-heart bar.</summary>
	internal static InfoPanel InfoPanel(GameObject a_Parent, string a_Name)
	{
		InfoPanel l_Panel = Child<InfoPanel>(a_Parent, a_Name);
		GameObject l_Root = l_Panel.gameObject;
		l_Panel.m_DescriptionName = Child<UILabel>(l_Root, "Name");
		l_Panel.m_DescriptionInfo = Child<UILabel>(l_Root, "Info");
		l_Panel.m_SelectedIcon = Child<UITexture>(l_Root, "Icon");
		l_Panel.m_HealthBarInfo = Child<BlockHPBar>(l_Root, "Hearts");
		l_Panel.m_HealthBarInfo.m_Hearts = new[] { Child<UISprite>(l_Root, "H0"), Child<UISprite>(l_Root, "H1"), Child<UISprite>(l_Root, "H2") };
		l_Panel.m_HealthBarInfo.m_Backgrounds = new[] { Child<UISprite>(l_Root, "B0"), Child<UISprite>(l_Root, "B1"), Child<UISprite>(l_Root, "B2") };
		return l_Panel;
	}

	/// <summary>A power bar (compass rose, marker, aiming complex, last-shot marker, labels), inactive until its parent wakes.</summary>
	internal static PowerBar PowerBar(GameObject a_Parent)
	{
		GameObject l_Root = Child(a_Parent, "PowerBar");
		l_Root.SetActive(false);
		PowerBar l_Bar = l_Root.AddComponent<PowerBar>();
		l_Bar.m_CompassRose = Child(l_Root, "Rose");
		l_Bar.m_CompassRoseRenderer = l_Bar.m_CompassRose.AddComponent<MeshRenderer>();
		l_Bar.m_CompassRoseRenderer.sharedMaterial = new Material(Shader.Find("Particles/Additive"));
		l_Bar.m_PowerMarker = Child(l_Root, "Marker");
		l_Bar.m_AimingComplex = Child(l_Root, "Aim");
		l_Bar.m_LastShotMarker = Child(l_Root, "LastShot");
		l_Bar.m_PercentageLabel = Child<UILabel>(l_Root, "Percent");
		l_Bar.m_CurrentPowerLabel = Child<UILabel>(l_Root, "Power");
		l_Bar.m_MinPowerLabel = Child<UILabel>(l_Root, "Min");
		l_Bar.m_MaxPowerLabel = Child<UILabel>(l_Root, "Max");
		l_Root.SetActive(true);
		return l_Bar;
	}

	/// <summary>One build menu icon with its labels, sprite and badges.</summary>
	static BuildMenuIcon Icon(BuildMenu a_Menu, string a_Name)
	{
		BuildMenuIcon l_Icon = Child<BuildMenuIcon>(a_Menu.gameObject, a_Name);
		GameObject l_Root = l_Icon.gameObject;
		l_Icon.m_MyBuildMenu = a_Menu;
		l_Icon.m_NameLabel = Child<UILabel>(l_Root, "Name");
		l_Icon.m_NoBuildLabel = Child<UILabel>(l_Root, "NoBuild");
		l_Icon.m_IconSprite = Child<UISprite>(l_Root, "Sprite");
		l_Icon.m_BuildTimeComplex = Child(l_Root, "BuildTime");
		l_Icon.m_BuildTimeLabel = Child<UILabel>(l_Root, "BuildTimeLabel");
		l_Icon.m_GemIcon = Child(l_Root, "Gem");
		l_Icon.m_GoldIcon = Child(l_Root, "Gold");
		l_Icon.m_DefensiveIcon = Child(l_Root, "Defensive");
		l_Icon.m_Highlights = new UIButton[0];
		return l_Icon;
	}

	/// <summary>
	/// A running local match (GameDMatch) of two players on a 200 x 200 ground plane, with the sound pool, the towers'
	/// parent and a screen manager whose live screen 0 belongs to player 1 (keyboard) and is not yet awake.
	/// </summary>
	internal static PlayerUIManager Match(out GameManager a_Game, bool a_TurnBased = true)
	{
		a_Game = GameDMatch.Make(a_TurnBased);
		a_Game.m_CurrentState = GameManager.GameState.Running;
		a_Game.m_Turn = 1;
		GameManager.UnpauseGame();
		// No dialogue or tower destruction is running when the match begins (earlier tests may leave these statics set).
		CameraControl.m_DelayedDestructionsInProgress = 0;
		typeof(DialogueManager).GetField("m_InDialogue", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
		BookManager.Instance.m_GUIToHide = Child<Camera>(BookManager.Instance.gameObject, "BookGUICamera");
		ControllerManager l_Pads = Pads("Controller (Xbox One For Windows)");
		GameObject l_Ground = new GameObject("Ground");
		l_Ground.layer = LayerMask.NameToLayer("Ground");
		l_Ground.AddComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);
		l_Ground.transform.position = new Vector3(0f, -0.5f, 0f);
		GameObject l_TowersParent = new GameObject("TowersParent");
		GameObject l_Sound = new GameObject("Sound");
		l_Sound.SetActive(false);
		l_Sound.AddComponent<E3CrappySoundManager>().m_PoolSize = 0;
		l_Sound.SetActive(true);
		GameObject l_Root = new GameObject("Screens");
		ScreenManager l_Screens = l_Root.AddComponent<ScreenManager>();
		l_Screens.m_GlobalScreenGUI = Child<GlobalGuiManager>(l_Root, "Hud");
		l_Screens.m_TowersParent = l_TowersParent;
		GameObject l_ScreenObject = Child(l_Root, "Screen0");
		l_ScreenObject.SetActive(false);
		PlayerUIManager l_Screen = ScreenRig(l_ScreenObject);
		l_Screens.m_Screens.Add(l_Screen);
		Player l_Player = a_Game.m_PlayerList[0];
		l_Player.m_IsLocalPlayer = true;
		l_Player.m_ControllerList = new System.Collections.Generic.List<Controller> { l_Pads.GetKeyboardMouseController() };
		l_Screen.m_Player = l_Player;
		l_Screen.m_Controllers = l_Player.m_ControllerList;
		ControllerManager.m_LastControllerUsed = l_Pads.GetKeyboardMouseController();
		return l_Screen;
	}
}
