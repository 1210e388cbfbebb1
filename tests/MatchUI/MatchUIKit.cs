using UnityEngine;

/// <summary>What a match scene holds for the in-match interface tests: child objects, pads, the screen manager.</summary>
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

	/// <summary>Holds a key for one frame, then releases it.</summary>
	internal static void Tap(KeyCode a_Key)
	{
		InputDevice.SetKey(a_Key, true);
		EngineHost.RunFrame();
		InputDevice.SetKey(a_Key, false);
		EngineHost.RunFrame();
	}

	/// <summary>
	/// A screen manager (inactive) with one player screen: the screen's camera rig (inactive, so only what a test
	/// calls runs) holds a child camera.
	/// </summary>
	internal static PlayerUIManager Screens()
	{
		GameObject l_Root = new GameObject("Screens");
		l_Root.SetActive(false);
		ScreenManager.m_Instance = l_Root.AddComponent<ScreenManager>();
		GameObject l_ScreenObject = Child(l_Root, "Screen0");
		PlayerUIManager l_Screen = l_ScreenObject.AddComponent<PlayerUIManager>();
		GameObject l_Rig = Child(l_ScreenObject, "CameraRig");
		l_Rig.SetActive(false);
		l_Screen.m_LocalCamera = l_Rig.AddComponent<CameraControl>();
		Child<Camera>(l_Rig, "Camera").transform.localPosition = new Vector3(0f, 0f, -20f);
		ScreenManager.m_Instance.m_Screens.Add(l_Screen);
		return l_Screen;
	}
}
