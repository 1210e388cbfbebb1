// MP_1's developer tools, as the map's scene holds them: the environment's collision overlay, the developer panel
// (hidden until a developer shows it) with its collision painting button, and the brush size panel.
using UnityEngine;

/// <summary>
/// Builds the developer panel and links the environment's map overlay.
/// </summary>
public static class MatchDevTools
{
	/// <summary>The map overlay (hidden) under the environment; the developer panel with its painting button and brush panel.</summary>
	public static void Build(EnvironmentManager a_Environment)
	{
		GameObject l_Overlay = Scenes.Child(a_Environment.gameObject, "MapOverlay");
		l_Overlay.AddComponent<MeshRenderer>().material = new Material((Shader)null);
		l_Overlay.SetActive(false);
		Scenes.Set(a_Environment, "mapOverlay", l_Overlay);
		GameObject l_Root = new GameObject("DevTools");
		l_Root.SetActive(false);
		DevTool_GUIManager l_Tools = l_Root.AddComponent<DevTool_GUIManager>();
		l_Tools.m_CollisionPaintingButton = Scenes.Button(l_Root, "CollisionPainting", l_Tools, "ToggleCollisionPainter").gameObject.AddComponent<UISprite>();
		Scenes.Button(l_Root, "SceneAssets", l_Tools, "ToggleSceneAssetsShown");
		Scenes.Button(l_Root, "BrushStyle", l_Tools, "ToggleBrushStyle");
		GameObject l_Painter = Scenes.Child(l_Root, "CollisionPainter");
		l_Painter.SetActive(false);
		l_Tools.m_CollisionGUI = l_Painter.AddComponent<CollisionPainter_GUI>();
		l_Tools.m_CollisionGUI.m_BrushLabel = Scenes.Child(l_Painter, "BrushSize").AddComponent<UILabel>();
		Scenes.Button(l_Painter, "Bigger", l_Tools.m_CollisionGUI, "IncreaseBrushSize");
		Scenes.Button(l_Painter, "Smaller", l_Tools.m_CollisionGUI, "DecreaseBrushSize");
		l_Root.SetActive(true);
	}
}
