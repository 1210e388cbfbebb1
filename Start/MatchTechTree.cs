// The tech tree prefab that each player screen's GUI opens from the build menu, as the prefab file holds it: the
// fader, the info panel and each race's tree, whose nodes are the keep, the towers its builder shots raise and the
// shots it fires (the build menu's icons).
using UnityEngine;

/// <summary>
/// Builds the tech tree manager prefab with the human and lizard trees taken from the keeps' catalogues.
/// </summary>
public static class MatchTechTree
{
	/// <summary>Where the keep's towers stand around the root: right, up, left, down, then further right.</summary>
	static readonly Vector2[] s_Places = { new Vector2(100f, 0f), new Vector2(0f, 100f), new Vector2(-100f, 0f), new Vector2(0f, -100f), new Vector2(200f, 0f) };

	/// <summary>The tech tree manager prefab: fader, info panel, a tree for each race.</summary>
	public static TechTreeManager Prefab()
	{
		GameObject l_Prefab = EngineHost.CreatePrefab("TechTree");
		TechTreeManager l_Manager = l_Prefab.AddComponent<TechTreeManager>();
		l_Manager.m_FadeWidget = Scenes.Child(l_Prefab, "Fade").AddComponent<UIWidget>();
		l_Manager.m_HumanTreePrefab = Tree(Race.RaceType.Human, MatchPrefabs.m_HumanKeep);
		l_Manager.m_LizardTreePrefab = Tree(Race.RaceType.Lizardmen, MatchPrefabs.m_LizardKeep);
		TechTreeUIElement_InfoPanel l_Panel = Scenes.Child(l_Prefab, "InfoPanel").AddComponent<TechTreeUIElement_InfoPanel>();
		foreach (System.Reflection.FieldInfo l_Field in typeof(TechTreeUIElement_InfoPanel).GetFields())
		{
			if (typeof(UIWidget).IsAssignableFrom(l_Field.FieldType))
			{
				l_Field.SetValue(l_Panel, Scenes.Child(l_Panel.gameObject, l_Field.Name).AddComponent(l_Field.FieldType));
			}
		}
		l_Panel.m_SpriteArray_TowerSlots = new[] { Scenes.Child(l_Panel.gameObject, "Tower0").AddComponent<UISprite>() };
		l_Panel.m_SpriteArray_WeaponSlots = new[] { Scenes.Child(l_Panel.gameObject, "Weapon0").AddComponent<UISprite>() };
		l_Panel.m_TechTreeManager = l_Manager;
		l_Manager.m_InfoPanel = l_Panel;
		return l_Manager;
	}

	/// <summary>A race's tree: the keep at the root, a node for each tower its builder shots raise, a weapon node for each of its other shots.</summary>
	static TechTree Tree(Race.RaceType a_Race, GameObject a_Keep)
	{
		TechTree l_Tree = EngineHost.CreatePrefab(a_Race + "Tree").AddComponent<TechTree>();
		l_Tree.m_eRace = a_Race;
		l_Tree.m_goRoot = Scenes.Child(l_Tree.gameObject, "Root");
		l_Tree.m_refBackgroundWidget = l_Tree.gameObject.AddComponent<UIWidget>();
		l_Tree.m_refSettings = l_Tree.gameObject.AddComponent<TechTreeUIElement_Settings>();
		TechTreeNode_Root l_Root = Node<TechTreeNode_Root>(l_Tree, a_Keep.GetComponent<TowerNode_Building>().m_eTechType, Vector2.zero, null);
		l_Tree.m_refRootNode = l_Root;
		int l_Towers = 0;
		int l_Weapons = 0;
		foreach (Projectile l_Shot in a_Keep.GetComponent<TowerNode_Flinger>().m_ThingsToFling)
		{
			if (l_Shot.m_BuilderEffect != null)
			{
				Node<TechTreeNode_Unit>(l_Tree, l_Shot.m_BuilderEffect.m_TowerToBuildPrefab.m_eTechType, s_Places[l_Towers++ % s_Places.Length], l_Root);
			}
			else
			{
				Node<TechTreeNode_Weapon>(l_Tree, TowerType.eInvalid, new Vector2(-50f * ++l_Weapons, -50f), l_Root).m_Projectile_BasePrefab = l_Shot.GetComponent<Projectile_Base>();
			}
		}
		return l_Tree;
	}

	/// <summary>One tree node with its icon (widget, sprite, name, highlight) at a place under its parent node.</summary>
	static T Node<T>(TechTree a_Tree, TowerType a_Type, Vector2 a_Place, TechTreeNode a_Parent) where T : TechTreeNode
	{
		GameObject l_Object = Scenes.Child(a_Tree.m_goRoot, a_Type.ToString());
		l_Object.transform.localPosition = new Vector3(a_Place.x, a_Place.y, 0f);
		T l_Node = l_Object.AddComponent<T>();
		l_Node.m_eTechType = a_Type;
		l_Node.m_refTechTree = a_Tree;
		l_Node.m_listChildNodes = new System.Collections.Generic.List<TechTreeNode>();
		l_Node.m_refParentNode = a_Parent;
		if (a_Parent != null)
		{
			a_Parent.m_listChildNodes.Add(l_Node);
		}
		TechTreeUIElement_Icon l_Icon = l_Object.AddComponent<TechTreeUIElement_Icon>();
		l_Node.m_refUIElement = l_Icon;
		l_Icon.m_refSettingsComponent = a_Tree.m_refSettings;
		l_Icon.m_TechTreeNode = l_Node;
		l_Icon.m_refWidget = l_Object.AddComponent<UIWidget>();
		l_Icon.m_tScalingRoot = l_Object.transform;
		l_Icon.m_refIcon = Scenes.Child(l_Object, "Icon").AddComponent<UISprite>();
		l_Icon.m_refName = Scenes.Child(l_Object, "Name").AddComponent<UILabel>();
		l_Icon.m_refName.text = a_Type.ToString();
		l_Icon.m_refHighlght = Scenes.Child(l_Object, "Highlight").AddComponent<UISprite>();
		return l_Node;
	}
}
