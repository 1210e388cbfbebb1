// The campaign levels' content, as the Unity player would load it from their scene files (none exist): the game's real components, built by code.
using System;
using System.Collections.Generic;
using System.Reflection;
using Fungus;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Registers the sixteen campaign levels that HelperFunctions chains (SP_Knight_1_1 to 8, SP_Lizard_1_1 to 8) and builds
/// each on the match map's shape: its campaign mission with its own quest, the quest's linked objects and triggers, the
/// AI opponent's waypoints, the book, the dialogue (databases, dialogue manager, flowchart with its say dialog), the
/// cutscene objects and the campaign end screen.
/// </summary>
public static class CampaignScenes
{
	/// <summary>The human levels, in campaign order.</summary>
	public static readonly string[] HUMAN_LEVELS = { "SP_Knight_1_1", "SP_Knight_1_2", "SP_Knight_1_3", "SP_Knight_1_4", "SP_Knight_1_5", "SP_Knight_1_6", "SP_Knight_1_7", "SP_Knight_1_8" };

	/// <summary>The lizard levels, in campaign order.</summary>
	public static readonly string[] LIZARD_LEVELS = { "SP_Lizard_1_1", "SP_Lizard_1_2", "SP_Lizard_1_3", "SP_Lizard_1_4", "SP_Lizard_1_5", "SP_Lizard_1_6", "SP_Lizard_1_7", "SP_Lizard_1_8" };

	/// <summary>Where the enemy's target tower stands (the quest's first target group, tracked by the level's trigger).</summary>
	public static readonly Vector3 TARGET = new Vector3(0f, 0f, 20f);

	/// <summary>Where the ruined keep that lizard mission 3's player repairs stands.</summary>
	public static readonly Vector3 RUIN = new Vector3(-20f, 0f, 15f);

	/// <summary>
	/// Registers every campaign level's builder.
	/// </summary>
	public static void RegisterAll()
	{
		foreach (string l_Level in HUMAN_LEVELS)
		{
			EngineHost.RegisterScene(l_Level, () => BuildLevel(l_Level));
		}
		foreach (string l_Level in LIZARD_LEVELS)
		{
			EngineHost.RegisterScene(l_Level, () => BuildLevel(l_Level));
		}
	}

	/// <summary>
	/// The level's mission tag, as HelperFunctions.GetNextCampaignMissionTag names the next one ("Campaign Human 0n", "Lizard 0n").
	/// </summary>
	public static string MissionTag(string a_Level)
	{
		int l_Number = Number(a_Level);
		return IsHuman(a_Level) ? "Campaign Human 0" + l_Number : "Lizard 0" + l_Number;
	}

	/// <summary>
	/// The level's quest script: the tutorial on the first human level, else Campaign_Human0n or Campaign_Lizard0n.
	/// </summary>
	public static Type QuestType(string a_Level)
	{
		int l_Number = Number(a_Level);
		if (IsHuman(a_Level))
		{
			return l_Number == 1 ? typeof(TutorialHelpers) : typeof(CampaignQuest).Assembly.GetType("Campaign_Human0" + l_Number);
		}
		return typeof(CampaignQuest).Assembly.GetType("Campaign_Lizard0" + l_Number);
	}

	static bool IsHuman(string a_Level)
	{
		return a_Level.StartsWith("SP_Knight");
	}

	static int Number(string a_Level)
	{
		return a_Level[a_Level.Length - 1] - '0';
	}

	/// <summary>
	/// One campaign level: the map's shape with its mission made the level's campaign mission holding its quest, then the
	/// campaign parts.
	/// </summary>
	static void BuildLevel(string a_Level)
	{
		Mission l_Mission = MatchScenes.BuildMap(a_Level);
		l_Mission.m_MissionName = MissionTag(a_Level);
		l_Mission.m_Type = Mission.MissionType.Campaign;
		ScreenManager l_Screens = UnityEngine.Object.FindObjectOfType<ScreenManager>();
		CameraControl l_Camera = l_Screens.m_Screens[0].m_LocalCamera;
		l_Screens.m_BookViewCameraControl = l_Camera;
		GameObject l_InGame = Scenes.Child(l_Screens.m_GlobalScreenGUI.gameObject, "InGameUI");
		l_Screens.m_GlobalScreenGUI.m_InGameUIParent = l_InGame;

		BuildBookGui();
		BuildDialogue();
		BuildEndscreen();
		BuildCutscene(l_Camera, l_InGame);
		BuildAIWaypoints(IsHuman(a_Level) ? TowerType.eLizardmen_Building_Trebuchet : TowerType.eHuman_Building_Trebuchet);
		BuildQuest(l_Mission, a_Level);
		BuildOutro(l_Mission, l_Mission.GetComponent<CampaignQuest>());
	}

	/// <summary>
	/// The quest on the mission object with the objects its fields link: waypoint and target prefabs, waypoint and
	/// cinematic transforms, the enemy target tower in its first target group, and the fields its own script adds.
	/// </summary>
	static void BuildQuest(Mission a_Mission, string a_Level)
	{
		GameObject l_Object = a_Mission.gameObject;
		CampaignQuest l_Quest = (CampaignQuest)l_Object.AddComponent(QuestType(a_Level));
		l_Quest.m_MissionTag = a_Mission.m_MissionName;
		l_Quest.m_WaypointObjectivePrefab = Scenes.Prefab("WaypointMarker", WaypointMarker);
		l_Quest.m_TargetPrefab = Scenes.Prefab("TargetMarker", () => EngineHost.CreatePrefab("TargetMarker"));
		l_Quest.m_WayPointTransforms = Points(l_Object, "Waypoint", 8);
		l_Quest.m_WayPointObjectives = new OccupyWaypoint[0];
		l_Quest.m_CinematicTransforms = Points(l_Object, "Cinematic", 8);
		l_Quest.m_EnemyAgentGroups = new List<CampaignQuest.EnemyAgentGroup>();
		TowerNode_Building l_Target = Target(l_Object, IsHuman(a_Level) ? TowerType.eLizardmen_Building_Trebuchet : TowerType.eHuman_Building_Trebuchet);
		CampaignQuest.TargetGroup l_Group = new CampaignQuest.TargetGroup();
		l_Group.m_Targets.Add(l_Target);
		l_Quest.m_TargetGroups = new List<CampaignQuest.TargetGroup> { l_Group };
		LinkFields(l_Quest, l_Target);
		BuildTriggers(l_Object, l_Quest, l_Target);
		if (a_Level == "SP_Lizard_1_3")
		{
			BuildRepairKeep(a_Mission, l_Quest);
		}
		if (l_Quest is TutorialHelpers)
		{
			TutorialHelpers l_Tutorial = (TutorialHelpers)l_Quest;
			l_Tutorial.m_DragonSpawner = Scenes.Child(l_Object, "DragonSpawn").AddComponent<Campaign_01_DragonSpawn>();
			l_Tutorial.m_DragonSpawner.m_FirstWave = new MissileEffect[0];
			l_Tutorial.m_DragonSpawner.m_SecondWave = new MissileEffect[0];
			l_Tutorial.m_DragonSpawner.m_ThirdWave = new MissileEffect[0];
			l_Tutorial.m_EnabledProjectiles = Scenes.Child(l_Object, "EnabledProjectiles").AddComponent<CampaignEnabledProjectiles>();
			l_Tutorial.m_HelperBoxPrefab = Scenes.Prefab("HelperBox", () => EngineHost.CreatePrefab("HelperBox"));
			l_Tutorial.m_WaypointFroms = Points(l_Object, "WaypointFrom", 8);
		}
	}

	/// <summary>
	/// The level's trigger with its IDs: the target tower's fall (trigger 1) moves the quest on a step (effect 1).
	/// </summary>
	static void BuildTriggers(GameObject a_Parent, CampaignQuest a_Quest, TowerNode_Building a_Target)
	{
		Event_InvokeMethod l_Step = Scenes.Child(a_Parent, "Event_NextStep").AddComponent<Event_InvokeMethod>();
		l_Step.EventID = 1;
		l_Step.myUnityEvent = new UnityEvent();
		l_Step.myUnityEvent.AddListener(a_Quest.ProceedToNextStep);
		Event_OnTargetDestroyed l_Destroyed = Scenes.Child(a_Parent, "Event_TargetDestroyed").AddComponent<Event_OnTargetDestroyed>();
		l_Destroyed.TriggerID = 1;
		l_Destroyed.m_ObjectsToTrack = new Hitpoints[] { a_Target.m_HitPoints };
		l_Destroyed.m_EventsToTrigger = new CampaignCustomEvent[] { l_Step };
	}

	/// <summary>
	/// Lizard mission 3's keep to mend: a ruined keep of player one's beside their own, at half its hit points (on the
	/// towers' layer 17, which the repair shot heals), with the trigger that moves the quest to its repaired step (2) once
	/// it is whole again; player one's spawn raises a copy of the lizard keep whose last icon is the repair shot.
	/// </summary>
	static void BuildRepairKeep(Mission a_Mission, CampaignQuest a_Quest)
	{
		TowerNode_Building l_Ruin = Target(a_Mission.gameObject, TowerType.eLizardmen_Building_Keep);
		l_Ruin.name = "RuinedKeep";
		l_Ruin.transform.position = RUIN;
		l_Ruin.gameObject.layer = 17;
		l_Ruin.m_PlayerToAssignTo = 1;
		l_Ruin.m_HitPoints.m_StartHP = MatchPrefabs.HITPOINTS / 2f;
		Event_InvokeMethod l_Step = Scenes.Child(a_Mission.gameObject, "Event_KeepRepaired").AddComponent<Event_InvokeMethod>();
		l_Step.EventID = 3;
		l_Step.myUnityEvent = new UnityEvent();
		l_Step.myUnityEvent.AddListener(() => a_Quest.ProceedToStep(2));
		Event_OnTowerRepaired l_Repaired = Scenes.Child(a_Mission.gameObject, "Event_OnTowerRepaired").AddComponent<Event_OnTowerRepaired>();
		l_Repaired.m_Target = l_Ruin.m_HitPoints;
		l_Repaired.m_TriggerEffect = new CampaignCustomEvent[] { l_Step };
		l_Repaired.m_DestroyOnTrigger = true;

		a_Mission.m_TeamRules[0].m_Spawnpoints[0].m_LizardMainBasePrefab = Scenes.Prefab("RepairKeepPrefab", RepairKeep);
	}

	/// <summary>The copy of the lizard keep whose last icon is the repair shot, which heals half a keep's hit points.</summary>
	static GameObject RepairKeep()
	{
		GameObject l_Keep = UnityEngine.Object.Instantiate(MatchPrefabs.m_LizardKeep, EngineHost.CreatePrefab("RepairKeepPrefab").transform);
		l_Keep.name = MatchPrefabs.m_LizardKeep.name;
		GameObject l_Shot = EngineHost.CreatePrefab("RepairShot");
		Projectile l_Projectile = l_Shot.AddComponent<Projectile>();
		l_Shot.AddComponent<Projectile_Repair>().m_HealAmount = MatchPrefabs.HITPOINTS / 2f;
		TowerNode_Flinger l_Flinger = l_Keep.GetComponent<TowerNode_Flinger>();
		l_Flinger.m_ThingsToFling = (Projectile[])l_Flinger.m_ThingsToFling.Clone();
		l_Flinger.m_ThingsToFling[l_Flinger.m_ThingsToFling.Length - 1] = l_Projectile;
		return l_Keep;
	}

	/// <summary>
	/// The capture waypoint prefab that the quest places on a waypoint: its zone's collider and the parts OccupyWaypoint
	/// switches (inactive, VR inactive and active looks, time counter) with the projector it fades.
	/// </summary>
	static OccupyWaypoint WaypointMarker()
	{
		GameObject l_Marker = EngineHost.CreatePrefab("WaypointMarker");
		l_Marker.AddComponent<BoxCollider>().size = new Vector3(10f, 2f, 10f);
		OccupyWaypoint l_Waypoint = Scenes.Fill(l_Marker.AddComponent<OccupyWaypoint>());
		l_Marker.GetComponentInChildren<Projector>(true).material = new Material((Shader)null);
		return l_Waypoint;
	}

	/// <summary>
	/// The enemy's target tower standing on the map: a copy of the match's tower prefab of type a_Type (one the save
	/// manager lists, so a save rebuilds it), placed for the AI player.
	/// </summary>
	static TowerNode_Building Target(GameObject a_Parent, TowerType a_Type)
	{
		TowerNode_Building l_Tower = UnityEngine.Object.Instantiate(MatchPrefabs.m_Towers.Find(a_Tower => a_Tower.m_eTechType == a_Type), a_Parent.transform);
		l_Tower.name = "TargetTower";
		l_Tower.transform.position = TARGET;
		l_Tower.m_PlayerToAssignTo = 2;
		return l_Tower;
	}

	/// <summary>
	/// Links the serialized fields the quest's own script adds: objects and transforms get children, animations their
	/// clips, tower fields the target tower, shields a child with the parts a shield looks up (Shield), arrays empty lists.
	/// </summary>
	static void LinkFields(CampaignQuest a_Quest, TowerNode_Building a_Target)
	{
		for (Type l_Type = a_Quest.GetType(); l_Type != typeof(CampaignQuest); l_Type = l_Type.BaseType)
		{
			foreach (FieldInfo l_Field in l_Type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!(l_Field.IsPublic || l_Field.IsDefined(typeof(SerializeField), false)) || l_Field.GetValue(a_Quest) != null)
				{
					continue;
				}
				Type l_FieldType = l_Field.FieldType;
				GameObject l_Child = l_FieldType.IsArray ? null : Scenes.Child(a_Quest.gameObject, l_Field.Name);
				if (l_FieldType.IsArray)
				{
					l_Field.SetValue(a_Quest, Array.CreateInstance(l_FieldType.GetElementType(), 0));
				}
				else if (l_FieldType == typeof(GameObject))
				{
					l_Field.SetValue(a_Quest, l_Child);
				}
				else if (l_FieldType == typeof(Transform))
				{
					l_Field.SetValue(a_Quest, l_Child.transform);
				}
				else if (l_FieldType == typeof(AnimationClip))
				{
					l_Field.SetValue(a_Quest, MatchScenes.Clip(a_Quest.GetComponent<Animation>() ?? a_Quest.gameObject.AddComponent<Animation>(), l_Field.Name));
				}
				else if (l_FieldType == typeof(TowerNode_Building))
				{
					l_Field.SetValue(a_Quest, a_Target);
				}
				else if (typeof(AAShield).IsAssignableFrom(l_FieldType))
				{
					l_Field.SetValue(a_Quest, Shield(l_Child, l_FieldType));
				}
				else if (typeof(Component).IsAssignableFrom(l_FieldType))
				{
					l_Field.SetValue(a_Quest, l_Child.AddComponent(l_FieldType));
				}
			}
		}
	}

	/// <summary>
	/// A shield of type a_Type on a_Object with the parts its own code looks up: its building with hit points (neither
	/// grown nor plated) and its bubble.
	/// </summary>
	static Component Shield(GameObject a_Object, Type a_Type)
	{
		TowerNode_Building l_Tower = a_Object.AddComponent<TowerNode_Building>();
		l_Tower.m_SkipGrowingMeshes = true;
		l_Tower.m_HitPoints = a_Object.AddComponent<Hitpoints>();
		l_Tower.m_HitPoints.m_NoHealthPlate = true;
		AAShield l_Shield = (AAShield)a_Object.AddComponent(a_Type);
		l_Shield.m_BubbleEffect = MatchTowers.Bubble(a_Object, a_Type.Name);
		return l_Shield;
	}

	/// <summary>a_Count empty transforms under a_Parent, spread along the map's middle.</summary>
	static Transform[] Points(GameObject a_Parent, string a_Name, int a_Count)
	{
		Transform[] l_Points = new Transform[a_Count];
		for (int i = 0; i < a_Count; i++)
		{
			l_Points[i] = Scenes.Child(a_Parent, a_Name + i).transform;
			l_Points[i].position = new Vector3(-10f + 3f * i, 0f, 10f);
		}
		return l_Points;
	}

	/// <summary>
	/// The book's page GUI (the map holds the book itself): background, two-page dialogue parent, page cameras and the
	/// skip prompt.
	/// </summary>
	static void BuildBookGui()
	{
		GameObject l_GuiRoot = new GameObject("BookGUI");
		l_GuiRoot.SetActive(false);
		BookGUI l_Gui = l_GuiRoot.AddComponent<BookGUI>();
		l_Gui.m_NGUIBookBackground = Scenes.Child(l_GuiRoot, "Background");
		l_Gui.m_2PageParent = Scenes.Child(l_GuiRoot, "TwoPages");
		l_Gui.m_2PageParent.SetActive(false);
		l_Gui.m_1PageParent = Scenes.Child(l_GuiRoot, "OnePage");
		l_Gui.m_LeftPageCamera = Scenes.Child(l_GuiRoot, "LeftPageCamera").AddComponent<Camera>();
		l_Gui.m_RightPageCamera = Scenes.Child(l_GuiRoot, "RightPageCamera").AddComponent<Camera>();
		l_Gui.m_SkipCutsceneLabel = Scenes.Child(l_GuiRoot, "Skip").AddComponent<UILabel>();
		l_Gui.m_SkipCutsceneButtonIcon = Scenes.Child(l_GuiRoot, "SkipIcon");
		l_GuiRoot.SetActive(true);
	}

	/// <summary>
	/// The dialogue: the character and dialogue databases reading Characters.csv and Dialogues.csv (they keep
	/// themselves across loads: built once), the dialogue manager with its continue button, and the Fungus flowchart
	/// with the level's say dialog and its input.
	/// </summary>
	static void BuildDialogue()
	{
		if (MonoBehaviourSingleton<CharactersDatabase>.Instance == null)
		{
			Scenes.Add<CharactersDatabase>();
		}
		if (MonoBehaviourSingleton<DialoguesDatabase>.Instance == null)
		{
			Scenes.Add<DialoguesDatabase>();
		}
		GameObject l_Manager = new GameObject("DialogueManager");
		l_Manager.SetActive(false);
		DialogueManager l_Dialogue = l_Manager.AddComponent<DialogueManager>();
		l_Dialogue.m_ContinueButton = Scenes.Button(l_Manager, "ContinueButton", l_Dialogue, "ContinueDialogue");
		l_Manager.SetActive(true);

		Flowchart l_Flowchart = new GameObject("Flowchart").AddComponent<Flowchart>();
		GameObject l_Say = new GameObject("SayDialog");
		l_Say.SetActive(false);
		SCC_SayDialog l_Dialog = l_Say.AddComponent<SCC_SayDialog>();
		l_Dialog.m_DialogueCameras = new Camera[] { Scenes.Child(l_Say, "DialogueCamera").AddComponent<Camera>() };
		l_Dialog.m_ContinueIcon = Scenes.Child(l_Say, "ContinueIcon").AddComponent<Image>();
		l_Dialog.m_ContinueText = Scenes.Child(l_Say, "ContinueText").AddComponent<Text>();
		l_Say.AddComponent<DialogInput>();
		l_Say.SetActive(true);
		l_Flowchart.m_SayDialog = l_Dialog;
	}

	/// <summary>
	/// The campaign end screen: root, title, the result labels fading in, and its Retry and Exit buttons.
	/// </summary>
	static void BuildEndscreen()
	{
		GameObject l_Root = new GameObject("CampaignEndscreen");
		l_Root.SetActive(false);
		CampaignEndscreen l_End = l_Root.AddComponent<CampaignEndscreen>();
		l_End.m_refRootWidget = Scenes.Child(l_Root, "Root").AddComponent<UIWidget>();
		l_End.m_TitleLabel = Scenes.Child(l_Root, "Title").AddComponent<UILabel>();
		l_End.m_TowersBuiltLabel_Count = Scenes.Child(l_Root, "TowersBuilt").AddComponent<UILabel>();
		l_End.m_TowersLostLabel_Count = Scenes.Child(l_Root, "TowersLost").AddComponent<UILabel>();
		l_End.m_EnemyTowersDestroyedLabel_Count = Scenes.Child(l_Root, "EnemyTowersDestroyed").AddComponent<UILabel>();
		l_End.m_UnitsDestroyed_Count = Scenes.Child(l_Root, "UnitsDestroyed").AddComponent<UILabel>();
		CampaignEndscreen.UIWidgetArray l_Group = new CampaignEndscreen.UIWidgetArray();
		l_Group.m_arrWidgets = new UIWidget[] { l_End.m_TitleLabel, l_End.m_TowersBuiltLabel_Count, l_End.m_TowersLostLabel_Count, l_End.m_EnemyTowersDestroyedLabel_Count, l_End.m_UnitsDestroyed_Count };
		l_End.m_arrFadeInWidgets = new CampaignEndscreen.UIWidgetArray[] { l_Group };
		Scenes.Button(l_End.m_refRootWidget.gameObject, "RetryButton", l_End, "RetryCampaign");
		Scenes.Button(l_End.m_refRootWidget.gameObject, "ExitButton", l_End, "ExitToCampaignMenu");
		l_Root.SetActive(true);
	}

	/// <summary>
	/// The intro cutscene on the player's camera: its helper with one shot camera and its animation, the in-game UI it
	/// hides, and the level music it hands back to.
	/// </summary>
	static void BuildCutscene(CameraControl a_Camera, GameObject a_InGame)
	{
		GameObject l_Music = new GameObject("Music");
		l_Music.AddComponent<LevelMusicManager>().m_Clips = new AudioClip[] { new AudioClip() };
		CutsceneHelper l_Cutscene = new GameObject("Cutscene").AddComponent<CutsceneHelper>();
		l_Cutscene.m_CameraController = a_Camera;
		l_Cutscene.m_DisableDuringCutscene = new GameObject[] { a_InGame };
		l_Cutscene.m_MusicInvokeMethodOnEnd = "PlayClip";
		l_Cutscene.m_MusicClipIndexOnEnd = 0;
		CutsceneHelper.CutsceneCameraAnimation l_Shot = new CutsceneHelper.CutsceneCameraAnimation();
		l_Shot.m_Camera = Scenes.Child(l_Cutscene.gameObject, "ShotCamera").AddComponent<Camera>();
		l_Shot.m_Animation = l_Shot.m_Camera.gameObject.AddComponent<Animation>();
		l_Shot.m_Animation.clip = MatchScenes.Clip(l_Shot.m_Animation, "Intro");
		l_Shot.m_Animation.clip.length = 10f;
		l_Cutscene.m_CutsceneCameraAnimations = new CutsceneHelper.CutsceneCameraAnimation[] { null, l_Shot };
		a_Camera.m_CutsceneHelper = l_Cutscene;
	}

	/// <summary>
	/// The AI opponent's building waypoints around the enemy's keep (cluster group 0) for its race's a_Tower, listed by
	/// their manager.
	/// </summary>
	static void BuildAIWaypoints(TowerType a_Tower)
	{
		GameObject l_Root = new GameObject("AIWaypoints");
		l_Root.SetActive(false);
		AIWaypointManager l_Manager = l_Root.AddComponent<AIWaypointManager>();
		l_Manager.m_LinkDistance = 15f;
		l_Manager.m_DisabledConstructionGroups = new int[0];
		List<AIWaypoint> l_Points = new List<AIWaypoint>();
		for (int i = 0; i < 4; i++)
		{
			GameObject l_Point = Scenes.Child(l_Root, "AIWaypoint" + i);
			l_Point.transform.position = MatchScenes.SPAWNS[1] + new Vector3(-10f, 0f, -15f + 10f * i);
			AIWaypoint l_Waypoint = l_Point.AddComponent<AIWaypoint>();
			l_Waypoint.m_AIClusterGroup = 0;
			l_Waypoint.m_DesiredRadius = 3f;
			l_Waypoint.m_DesiredTowerAtPoint = a_Tower;
			l_Points.Add(l_Waypoint);
		}
		l_Manager.m_WayPointList = l_Points.ToArray();
		l_Root.SetActive(true);
	}

	/// <summary>
	/// The message that each level's quest says on the step right before the one completing it (its outro), as the level's
	/// flowchart names that block; the tutorial completes on no line.
	/// </summary>
	static readonly Dictionary<Type, string> OUTROS = new Dictionary<Type, string>
	{
		{ typeof(Campaign_Human02), "02Main_5" }, { typeof(Campaign_Human03), "03Main_5" }, { typeof(Campaign_Human04), "04Main_5" },
		{ typeof(Campaign_Human05), "05Main_3" }, { typeof(Campaign_Human06), "06Main_3" }, { typeof(Campaign_Human07), "07Main_4" },
		{ typeof(Campaign_Human08), "08Main_4" }, { typeof(Campaign_Lizard01), "Outro1_1" }, { typeof(Campaign_Lizard02), "Outro1_2" },
		{ typeof(Campaign_Lizard03), "Outro1_3" }, { typeof(Campaign_Lizard04), "Outro1_4" }, { typeof(Campaign_Lizard05), "Outro1_5" },
		{ typeof(Campaign_Lizard06), "Outro1_6" }, { typeof(Campaign_Lizard07), "Outro1_7" }, { typeof(Campaign_Lizard08), "Outro1_8" },
	};

	/// <summary>
	/// The level's way to its outro, as its scene holds it: unless a_Quest's script places its own capture zones
	/// (SetupNextWaypoint), the mission's zone at its first waypoint (a landing there moves the quest to the outro); and in
	/// the flowchart, the outro's block ends with the quest's ProceedToNextStep.
	/// </summary>
	static void BuildOutro(Mission a_Mission, CampaignQuest a_Quest)
	{
		if (!(a_Quest is TutorialHelpers || a_Quest is Campaign_Human08 || a_Quest is Campaign_Lizard07))
		{
			OccupyWaypoint l_Zone = UnityEngine.Object.Instantiate(a_Quest.m_WaypointObjectivePrefab, a_Quest.m_WayPointTransforms[0]);
			l_Zone.transform.localScale = new Vector3(.5f, .5f, .5f);
			a_Mission.m_OccupyObjectiveWaypoints.Add(l_Zone);
		}
		if (OUTROS.TryGetValue(a_Quest.GetType(), out string l_Outro))
		{
			UnityEvent l_End = new UnityEvent();
			l_End.AddListener(a_Quest.ProceedToNextStep);
			UnityEngine.Object.FindObjectOfType<Flowchart>().m_BlockEnds[l_Outro] = l_End;
		}
	}
}
