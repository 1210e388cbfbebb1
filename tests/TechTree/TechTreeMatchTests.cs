using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static MatchUIKit;

/// <summary>The race tech tree opened from a tower's build menu in a running match: Y / the button, key navigation, closing.</summary>
public class TechTreeMatchTests
{
	/// <summary>One tree node with its icon (widget, sprite, name, highlight) under a parent.</summary>
	static TechTreeNode Node<T>(Transform a_Parent, TechTreeUIElement_Settings a_Settings, TowerType a_Type, float a_X, float a_Y, TechTreeNode a_ParentNode) where T : TechTreeNode
	{
		GameObject l_Object = new GameObject(a_Type.ToString());
		l_Object.transform.SetParent(a_Parent, false);
		l_Object.transform.localPosition = new Vector3(a_X, a_Y, 0f);
		T l_Node = l_Object.AddComponent<T>();
		l_Node.m_eTechType = a_Type;
		l_Node.m_refParentNode = a_ParentNode;
		if (a_ParentNode != null)
		{
			a_ParentNode.m_listChildNodes.Add(l_Node);
		}
		TechTreeUIElement_Icon l_Icon = l_Node.m_refUIElement = l_Object.AddComponent<TechTreeUIElement_Icon>();
		l_Icon.m_refSettingsComponent = a_Settings;
		l_Icon.m_TechTreeNode = l_Node;
		l_Icon.m_refWidget = l_Object.AddComponent<UIWidget>();
		l_Icon.m_tScalingRoot = l_Object.transform;
		l_Icon.m_refIcon = Child<UISprite>(l_Object, "Icon");
		l_Icon.m_refName = Child<UILabel>(l_Object, "Name");
		l_Icon.m_refName.text = a_Type.ToString();
		l_Icon.m_refHighlght = Child<UISprite>(l_Object, "Highlight");
		return l_Node;
	}

	/// <summary>A race's tree prefab holding only its root node.</summary>
	static TechTree Tree(Race.RaceType a_Race, TowerType a_Keep)
	{
		TechTree l_Tree = EngineHost.CreatePrefab(a_Race + "Tree").AddComponent<TechTree>();
		l_Tree.m_eRace = a_Race;
		l_Tree.m_goRoot = Child(l_Tree.gameObject, "Root");
		l_Tree.m_refBackgroundWidget = l_Tree.gameObject.AddComponent<UIWidget>();
		l_Tree.m_refSettings = l_Tree.gameObject.AddComponent<TechTreeUIElement_Settings>();
		l_Tree.m_refRootNode = (TechTreeNode_Root)Node<TechTreeNode_Root>(l_Tree.m_goRoot.transform, l_Tree.m_refSettings, a_Keep, 0f, 0f, null);
		l_Tree.m_refRootNode.m_refTechTree = l_Tree;
		return l_Tree;
	}

	/// <summary>
	/// Player 1's screen in a running match, its tech tree manager prefab holding a human tree (keep; ballista right of it
	/// with the trebuchet further right; cannon above) and an info panel; the build menu is open on a human trebuchet.
	/// </summary>
	static PlayerUIManager OpenMenu(out TechTreeManager a_Trees)
	{
		PlayerUIManager l_Screen = Match(out GameManager l_Game);
		TechTreeManager l_Prefab = l_Screen.m_GUIScreen.m_TechTreeManagerPrefab;
		l_Prefab.m_LizardTreePrefab = Tree(Race.RaceType.Lizardmen, TowerType.eLizardmen_Building_Keep);
		TechTree l_Tree = l_Prefab.m_HumanTreePrefab = Tree(Race.RaceType.Human, TowerType.eHuman_Building_Keep);
		Transform l_Root = l_Tree.m_goRoot.transform;
		TechTreeNode l_Ballista = Node<TechTreeNode_Unit>(l_Root, l_Tree.m_refSettings, TowerType.eHuman_Building_Ballista, 100f, 0f, l_Tree.m_refRootNode);
		Node<TechTreeNode_Unit>(l_Root, l_Tree.m_refSettings, TowerType.eHuman_Building_Trebuchet, 200f, 0f, l_Ballista);
		Node<TechTreeNode_Unit>(l_Root, l_Tree.m_refSettings, TowerType.eHuman_Building_Cannon, 0f, 100f, l_Tree.m_refRootNode);
		foreach (TechTreeNode l_Node in l_Tree.GetComponentsInChildren<TechTreeNode>(true))
		{
			l_Node.m_refTechTree = l_Tree;
		}
		TechTreeUIElement_InfoPanel l_Panel = l_Prefab.m_InfoPanel = Child<TechTreeUIElement_InfoPanel>(l_Prefab.gameObject, "InfoPanel");
		foreach (System.Reflection.FieldInfo l_Field in typeof(TechTreeUIElement_InfoPanel).GetFields())
		{
			if (typeof(UIWidget).IsAssignableFrom(l_Field.FieldType))
			{
				l_Field.SetValue(l_Panel, Child(l_Panel.gameObject, l_Field.Name).AddComponent(l_Field.FieldType));
			}
		}
		l_Panel.m_SpriteArray_TowerSlots = new[] { Child<UISprite>(l_Panel.gameObject, "Tower0") };
		l_Panel.m_SpriteArray_WeaponSlots = new[] { Child<UISprite>(l_Panel.gameObject, "Weapon0") };
		l_Panel.m_TechTreeManager = l_Prefab;

		TowerNode_Building l_Tower = Tower(l_Game, 1, Vector3.zero, Shot("Boulder", 2f));
		l_Tower.m_RaceType = Race.RaceType.Human;
		l_Screen.gameObject.SetActive(true);
		l_Screen.AttachPlayer(l_Game.m_PlayerList[0]);
		l_Screen.Initialize(1, 1, 0);
		EngineHost.RunFrames(30);
		Assert.True(EngineHost.RunUntil(() => !l_Screen.m_LocalCamera.m_Tracking && l_Screen.m_LocalCamera.m_CurrentlyHighlightedNode == l_Tower.m_TowerNodeFlinger, 300));
		Tap(KeyCode.K);
		Assert.True(l_Screen.m_GUIScreen.m_BuildMenu.m_BuildMenuActive);
		a_Trees = l_Screen.m_GUIScreen.TechTreeInstance;
		return l_Screen;
	}

	/// <summary>The tree node selected now, by tower type.</summary>
	static TowerType Selected(TechTreeManager a_Trees)
	{
		return a_Trees.GetComponentInChildren<TechTree>().m_refSelectedNode.m_eTechType;
	}

	[Fact]
	public void YOpensTheTowersNodeKeysWalkTheLinksAndTClosesIt()
	{
		PlayerUIManager l_Screen = OpenMenu(out TechTreeManager l_Trees);
		BuildMenu l_Menu = l_Screen.m_GUIScreen.m_BuildMenu;

		Tap(KeyCode.Y);
		EngineHost.RunFrames(200);
		Assert.True(l_Trees.IsTechTreeOpen() && GameDKit.Get<bool>(l_Menu, "m_BuildTreeActive"));
		Assert.Equal(TowerType.eHuman_Building_Trebuchet, Selected(l_Trees));
		Assert.Equal("eHuman_Building_Trebuchet", l_Trees.m_InfoPanel.m_refName.text);
		Assert.Equal(100f, l_Trees.m_UICamera.depth);
		Assert.Same(l_Screen.m_GUIScreen.m_GUICamera, l_Trees.m_UICamera);

		InputDevice.SetKey(KeyCode.A, true);
		EngineHost.RunFrame();
		Assert.Equal(TowerType.eHuman_Building_Ballista, Selected(l_Trees));
		EngineHost.RunFrame();
		Assert.Equal(TowerType.eHuman_Building_Ballista, Selected(l_Trees));
		EngineHost.RunFrames(20);
		InputDevice.SetKey(KeyCode.A, false);
		EngineHost.RunFrame();
		Assert.Equal(TowerType.eHuman_Building_Keep, Selected(l_Trees));
		InputDevice.SetKey(KeyCode.W, true);
		EngineHost.RunFrame();
		InputDevice.SetKey(KeyCode.W, false);
		EngineHost.RunFrame();
		Assert.Equal(TowerType.eHuman_Building_Cannon, Selected(l_Trees));

		Tap(KeyCode.T);
		EngineHost.RunFrames(100);
		Assert.False(l_Trees.IsTechTreeOpen() || GameDKit.Get<bool>(l_Menu, "m_BuildTreeActive"));
		Assert.NotEqual(100f, l_Trees.m_UICamera.depth);
	}

	[Fact]
	public void TheButtonOpensTheTreeWithoutNavigation()
	{
		PlayerUIManager l_Screen = OpenMenu(out TechTreeManager l_Trees);
		l_Screen.m_GUIScreen.m_BuildMenu.OnClick_OpenTechTree();
		EngineHost.RunFrames(200);
		Assert.True(l_Trees.IsTechTreeOpen());
		Assert.Equal(TowerType.eHuman_Building_Trebuchet, Selected(l_Trees));

		InputDevice.SetKey(KeyCode.A, true);
		EngineHost.RunFrames(2);
		InputDevice.SetKey(KeyCode.A, false);
		EngineHost.RunFrame();
		Assert.Equal(TowerType.eHuman_Building_Trebuchet, Selected(l_Trees));
	}

	[Fact]
	public void TheStickNeedsANarrowerAngleThanKeysAndBackLeavesTheTreeOpenInAMatch()
	{
		PlayerUIManager l_Screen = OpenMenu(out TechTreeManager l_Trees);
		Controller l_Pad = MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetAllJoystickControllers()[0];
		Controller l_Keyboard = l_Screen.m_Player.m_ControllerList[0];
		l_Trees.OpenTechTree(l_Screen.m_GUIScreen.m_BuildMenu.m_MenuTarget.ThisBuilding, new List<Controller> { l_Pad, l_Keyboard });
		EngineHost.RunFrames(200);
		TechTreeNode l_Selected = l_Trees.GetComponentInChildren<TechTree>().m_refSelectedNode;
		Assert.Null(l_Selected.GetNeighbouringNode(new Vector3(-1f, 0.55f, 0f), false, false));
		Assert.NotNull(l_Selected.GetNeighbouringNode(new Vector3(-1f, 0.55f, 0f), false, true));

		InputDevice.SetAxis("Joy1 Axis 1", -1f);
		EngineHost.RunFrame();
		InputDevice.Clear();
		EngineHost.RunFrame();
		Assert.Equal(TowerType.eHuman_Building_Ballista, Selected(l_Trees));

		InputDevice.SetKey(KeyCode.Z, true);
		EngineHost.RunFrame();
		InputDevice.SetKey(KeyCode.Z, false);
		EngineHost.RunFrames(100);
		Assert.True(l_Trees.IsTechTreeOpen());
	}

	[Fact]
	public void AnotherRacesTowerRebuildsTheTreeAndAnUnknownTypeOpensOnTheRoot()
	{
		PlayerUIManager l_Screen = OpenMenu(out TechTreeManager l_Trees);
		BuildMenu l_Menu = l_Screen.m_GUIScreen.m_BuildMenu;
		Tap(KeyCode.Y);
		EngineHost.RunFrames(200);
		TechTree l_Human = l_Trees.GetComponentInChildren<TechTree>();
		Tap(KeyCode.T);
		EngineHost.RunFrames(200);
		l_Menu.OnClick_OpenTechTree();
		EngineHost.RunFrames(200);
		Assert.Same(l_Human, l_Trees.GetComponentInChildren<TechTree>());
		l_Trees.CloseTechTree();
		EngineHost.RunFrames(200);

		TowerNode_Building l_Tower = l_Menu.m_MenuTarget.ThisBuilding;
		l_Tower.m_RaceType = Race.RaceType.Lizardmen;
		l_Tower.m_eTechType = TowerType.eLizardmen_Building_Ballista;
		l_Menu.OnClick_OpenTechTree();
		EngineHost.RunFrames(200);
		TechTree l_Lizard = l_Trees.GetComponentInChildren<TechTree>();
		Assert.True(l_Human == null && l_Trees.IsTechTreeOpen());
		Assert.Equal(Race.RaceType.Lizardmen, l_Lizard.m_eRace);
		Assert.Equal(TowerType.eLizardmen_Building_Keep, Selected(l_Trees));
	}
}
