// The match HUD parts beside the screens that MatchScenes builds: the build menu's selector, ring and labels, the
// power bar's labels, the book's GUI camera.
using UnityEngine;

/// <summary>
/// Completes what MP_1's player screens and HUD hold (each screen and the split-screen prefab).
/// </summary>
public static class MatchHud
{
	/// <summary>
	/// Completes each player screen of the map's screen manager and its screen prefab; the book hides the first
	/// screen's GUI camera.
	/// </summary>
	public static void Build()
	{
		ScreenManager l_Screens = Object.FindObjectOfType<ScreenManager>();
		foreach (PlayerUIManager l_Screen in l_Screens.m_Screens)
		{
			Screen(l_Screen);
		}
		Screen(l_Screens.m_PlayerScreen_Prefab.GetComponent<PlayerUIManager>());
		BookManager.Instance.m_GUIToHide = l_Screens.m_Screens[0].m_GUIScreen.m_GUICamera;
	}

	/// <summary>One screen's build menu: selector (hidden until the menu opens), ring, arrows, root, description and self-destruct button; the power bar's labels.</summary>
	static void Screen(PlayerUIManager a_Screen)
	{
		BuildMenu l_Menu = a_Screen.m_GUIScreen.m_BuildMenu;
		GameObject l_Root = l_Menu.gameObject;
		l_Menu.m_UIRoot = Scenes.Child(l_Root, "Root").AddComponent<UIRoot>();
		l_Menu.m_ProjectileDescription = Scenes.Child(l_Root, "Description").AddComponent<UILabel>();
		l_Menu.m_Selector = Scenes.Child(l_Root, "Selector").AddComponent<UIWidget>();
		l_Menu.m_Selector.gameObject.AddComponent<BoxCollider>();
		l_Menu.m_Selector.gameObject.SetActive(false);
		l_Menu.m_SelectorRing = Scenes.Child(l_Root, "Ring").AddComponent<UISprite>();
		l_Menu.m_Arrows = new GameObject[0];
		Scenes.Set(l_Menu, "m_SelfDestructButton", Scenes.Child(l_Root, "SelfDestruct"));
		PowerBar l_Bar = l_Menu.m_PowerBar;
		l_Bar.m_PercentageLabel = Scenes.Child(l_Bar.gameObject, "Percent").AddComponent<UILabel>();
		l_Bar.m_CurrentPowerLabel = Scenes.Child(l_Bar.gameObject, "Power").AddComponent<UILabel>();
		l_Bar.m_MinPowerLabel = Scenes.Child(l_Bar.gameObject, "Min").AddComponent<UILabel>();
		l_Bar.m_MaxPowerLabel = Scenes.Child(l_Bar.gameObject, "Max").AddComponent<UILabel>();
	}
}
