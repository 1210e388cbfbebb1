using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>The program's boot to the signed-in main menu, with the persistent game parts and the shipped map's level.</summary>
internal static class MenuKit
{
	/// <summary>The map the shipped maps file and the custom match list name.</summary>
	internal const string MAP = "MP_1";

	/// <summary>
	/// A fresh world with the match tests' persistent game manager, loading overlay and notification window (hidden, with its labels), the
	/// shipped map's level registered; then the start's boot as a new launch, run until the signed-in user sees the menu.
	/// a_Loaded gets each level's name as it loads.
	/// </summary>
	internal static MainMenuManager Boot(List<string> a_Loaded)
	{
		MatchScene.Boot(false, GameConditions.GameModeType.Local_Splitscreen);
		GameObject l_Window = NotificationWindow.m_Instance.gameObject;
		NotificationWindow.m_Instance.m_Title = MatchScene.Child(l_Window, "Title").AddComponent<UILabel>();
		NotificationWindow.m_Instance.m_Content = MatchScene.Child(l_Window, "Content").AddComponent<UILabel>();
		NotificationWindow.m_Instance.m_NoInputIcon = MatchScene.Child(l_Window, "NoInput").AddComponent<UISprite>();
		foreach (UIButton l_Button in new[] { NotificationWindow.m_Instance.m_Yes, NotificationWindow.m_Instance.m_No, NotificationWindow.m_Instance.m_Other })
		{
			MatchScene.Child(l_Button.gameObject, "Label").AddComponent<UILabel>();
		}
		NotificationWindow.m_Instance.m_ViewChild.SetActive(false);
		EngineHost.RegisterScene(MAP, () => new GameObject("Statistics").AddComponent<GameStatisticsManager>());
		SceneManager.sceneLoaded += (a_Scene, a_Mode) => a_Loaded.Add(a_Scene.name);
		AssetBundleKit.Relaunch();
		Scenes.LoadFirstScene();
		EngineHost.RunUntil(() => MainMenuManager.Instance != null && MainMenuManager.Instance.m_MainMenuParent.activeSelf, 1200);
		return MainMenuManager.Instance;
	}

	/// <summary>The menu's object with that name, shown or hidden.</summary>
	internal static GameObject Find(string a_Name)
	{
		foreach (Transform l_Transform in MainMenuManager.Instance.GetComponentsInChildren<Transform>(true))
		{
			if (l_Transform.name == a_Name)
			{
				return l_Transform.gameObject;
			}
		}
		return null;
	}
}
