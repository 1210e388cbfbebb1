using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The race tech tree menu: opening on a tower's node, node states, the info panel, neighbours, closing.</summary>
public class TechTreeTests
{
	private static T MakeNode<T>(Transform a_Parent, TechTreeUIElement_Settings a_Settings, TowerType a_Type, Vector3 a_Position, TechTreeNode a_ParentNode) where T : TechTreeNode
	{
		GameObject l_Object = new GameObject(a_Type.ToString());
		l_Object.transform.parent = a_Parent;
		l_Object.transform.localPosition = a_Position;
		T l_Node = l_Object.AddComponent<T>();
		l_Node.m_eTechType = a_Type;
		l_Node.m_listChildNodes = new List<TechTreeNode>();
		l_Node.m_refParentNode = a_ParentNode;
		if (a_ParentNode != null)
		{
			a_ParentNode.m_listChildNodes.Add(l_Node);
		}
		TechTreeUIElement_Icon l_Icon = l_Object.AddComponent<TechTreeUIElement_Icon>();
		l_Icon.m_refSettingsComponent = a_Settings;
		l_Icon.m_TechTreeNode = l_Node;
		l_Icon.m_refWidget = l_Object.AddComponent<UIWidget>();
		l_Icon.m_tScalingRoot = l_Object.transform;
		l_Icon.m_refIcon = GameDKit.Make<UISprite>("Icon");
		l_Icon.m_refIcon.spriteName = "icon-" + a_Type;
		l_Icon.m_refName = GameDKit.Make<UILabel>("Name");
		l_Icon.m_refName.text = a_Type.ToString();
		l_Icon.m_refHighlght = GameDKit.Make<UISprite>("Highlight");
		foreach (Component l_Part in new Component[] { l_Icon.m_refIcon, l_Icon.m_refName, l_Icon.m_refHighlght })
		{
			l_Part.transform.parent = l_Object.transform;
		}
		l_Node.m_refUIElement = l_Icon;
		return l_Node;
	}

	private static TechTreeUIElement_InfoPanel MakeInfoPanel()
	{
		TechTreeUIElement_InfoPanel l_Panel = GameDKit.Make<TechTreeUIElement_InfoPanel>("InfoPanel");
		foreach (System.Reflection.FieldInfo l_Field in typeof(TechTreeUIElement_InfoPanel).GetFields())
		{
			if (typeof(UIWidget).IsAssignableFrom(l_Field.FieldType))
			{
				l_Field.SetValue(l_Panel, new GameObject(l_Field.Name).AddComponent(l_Field.FieldType));
			}
		}
		l_Panel.m_SpriteArray_TowerSlots = new[] { GameDKit.Make<UISprite>("Tower0"), GameDKit.Make<UISprite>("Tower1") };
		l_Panel.m_SpriteArray_WeaponSlots = new[] { GameDKit.Make<UISprite>("Weapon0") };
		return l_Panel;
	}

	private static TechTreeManager MakeMenu(out TowerNode_Building a_Origin)
	{
		EngineHost.Reset();
		GameObject l_Prefab = EngineHost.CreatePrefab("HumanTree");
		TechTree l_Tree = l_Prefab.AddComponent<TechTree>();
		l_Tree.m_eRace = Race.RaceType.Human;
		l_Tree.m_goRoot = new GameObject("Root");
		l_Tree.m_goRoot.transform.parent = l_Prefab.transform;
		l_Tree.m_refBackgroundWidget = l_Prefab.AddComponent<UIWidget>();
		l_Tree.m_refSettings = l_Prefab.AddComponent<TechTreeUIElement_Settings>();
		Transform l_Root = l_Tree.m_goRoot.transform;
		l_Tree.m_refRootNode = MakeNode<TechTreeNode_Root>(l_Root, l_Tree.m_refSettings, TowerType.eHuman_Building_Keep, Vector3.zero, null);
		TechTreeNode l_Ballista = MakeNode<TechTreeNode_Unit>(l_Root, l_Tree.m_refSettings, TowerType.eHuman_Building_Ballista, new Vector3(100f, 0f, 0f), l_Tree.m_refRootNode);
		MakeNode<TechTreeNode_Unit>(l_Root, l_Tree.m_refSettings, TowerType.eHuman_Building_Trebuchet, new Vector3(200f, 0f, 0f), l_Ballista);
		MakeNode<TechTreeNode_Unit>(l_Root, l_Tree.m_refSettings, TowerType.eHuman_Building_Cannon, new Vector3(0f, 100f, 0f), l_Tree.m_refRootNode);
		foreach (TechTreeNode l_Node in l_Prefab.GetComponentsInChildren<TechTreeNode>(true))
		{
			l_Node.m_refTechTree = l_Tree;
		}

		TechTreeManager l_Menu = GameDKit.Make<TechTreeManager>("TechTreeManager");
		l_Menu.m_FadeWidget = GameDKit.Make<UIWidget>("Fade");
		l_Menu.m_UICamera = GameDKit.Make<Camera>("UICamera");
		l_Menu.m_UICamera.depth = 5f;
		l_Menu.m_HumanTreePrefab = l_Tree;
		l_Menu.m_InfoPanel = MakeInfoPanel();
		l_Menu.m_InfoPanel.m_TechTreeManager = l_Menu;
		GameObject l_Tower = new GameObject("OriginTower");
		l_Tower.SetActive(false);
		a_Origin = l_Tower.AddComponent<TowerNode_Building>();
		a_Origin.m_RaceType = Race.RaceType.Human;
		a_Origin.m_eTechType = TowerType.eHuman_Building_Ballista;
		return l_Menu;
	}

	[Fact]
	public void OpeningShowsTheTowersNodeAndClosingFadesOut()
	{
		TowerNode_Building l_Origin;
		TechTreeManager l_Menu = MakeMenu(out l_Origin);
		EngineHost.RunFrame();

		l_Menu.OpenTechTree(l_Origin, new List<Controller>());
		EngineHost.RunFrames(200);
		TechTree l_Tree = l_Menu.GetComponentInChildren<TechTree>();
		TechTreeNode l_Ballista = l_Tree.m_refRootNode.SearchTreeForUnitType(TowerType.eHuman_Building_Ballista);
		TechTreeNode l_Cannon = l_Tree.m_refRootNode.SearchTreeForUnitType(TowerType.eHuman_Building_Cannon);

		Assert.True(l_Menu.IsTechTreeOpen());
		Assert.Same(l_Ballista, l_Tree.m_refSelectedNode);
		Assert.Equal(100f, l_Menu.m_UICamera.depth);
		Assert.Equal(1f, l_Menu.m_FadeWidget.alpha);
		Assert.Equal("eHuman_Building_Ballista", l_Menu.m_InfoPanel.m_refName.text);
		Assert.Equal("icon-eHuman_Building_Ballista", l_Menu.m_InfoPanel.m_refIcon.spriteName);
		Assert.Equal(1f, l_Menu.m_InfoPanel.m_refWidget.alpha);
		Assert.True(l_Ballista.m_refUIElement.m_refHighlght.gameObject.activeSelf);
		Assert.Equal(0.3f, l_Cannon.m_refUIElement.m_refWidget.alpha, 3);
		Assert.Same(l_Cannon, l_Tree.m_refRootNode.GetNeighbouringNode(Vector3.up, true, false));
		Assert.Same(l_Tree.m_refRootNode, l_Ballista.GetNeighbouringNode(Vector3.left, true, false));
		Assert.Null(l_Ballista.GetNeighbouringNode(Vector3.up, true, true));

		l_Menu.CloseTechTree();
		EngineHost.RunFrames(200);

		Assert.False(l_Menu.IsTechTreeOpen());
		Assert.Equal(5f, l_Menu.m_UICamera.depth);
		Assert.False(l_Menu.m_FadeWidget.gameObject.activeSelf);
	}

	[Fact]
	public void IconsShrinkOneStepPerNodeAwayFromTheSelection()
	{
		TowerNode_Building l_Origin;
		TechTreeManager l_Menu = MakeMenu(out l_Origin);
		l_Menu.OpenTechTree(l_Origin, new List<Controller>());
		EngineHost.RunFrames(200);
		TechTree l_Tree = l_Menu.GetComponentInChildren<TechTree>();

		l_Tree.m_refRootNode.Select(true);
		EngineHost.RunFrames(200);

		TechTreeUIElement_Settings l_Settings = l_Tree.m_refSettings;
		float l_OneStep = Mathf.Max(l_Settings.m_fIconScale_Max - l_Settings.m_fIconScale_StepDelta, l_Settings.m_fIconScale_Min);
		Assert.Equal(l_Settings.m_fIconScale_Max, l_Tree.m_refRootNode.transform.localScale.x, 3);
		Assert.Equal(l_OneStep, l_Tree.m_refRootNode.SearchTreeForUnitType(TowerType.eHuman_Building_Ballista).transform.localScale.x, 3);
		l_Settings.m_fIconScale_Min = 0f;
		l_Tree.m_refRootNode.SearchTreeForUnitType(TowerType.eHuman_Building_Cannon).Select(true);
		EngineHost.RunFrames(200);
		Assert.Equal(l_Settings.m_fIconScale_Max - 3 * l_Settings.m_fIconScale_StepDelta, l_Tree.m_refRootNode.SearchTreeForUnitType(TowerType.eHuman_Building_Trebuchet).transform.localScale.x, 3);
	}
}
