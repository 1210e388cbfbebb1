using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>The program's boot to the signed-in main menu, and the menu's objects by name.</summary>
internal static class MenuKit
{
	/// <summary>The map the shipped maps file and the custom match list name.</summary>
	internal const string MAP = MatchScenes.MAP;

	/// <summary>
	/// The start's boot in a fresh world, run until the signed-in user sees the menu. a_Loaded gets each level's name as it loads.
	/// </summary>
	internal static MainMenuManager Boot(List<string> a_Loaded)
	{
		Relaunch();
		Scenes.RegisterAll();
		SceneManager.sceneLoaded += (a_Scene, a_Mode) => a_Loaded.Add(a_Scene.name);
		AssetBundleKit.Relaunch();
		Scenes.LoadFirstScene();
		EngineHost.RunUntil(() => MainMenuManager.Instance != null && MainMenuManager.Instance.m_MainMenuParent.activeSelf, 1200);
		return MainMenuManager.Instance;
	}

	/// <summary>Plays the player's steps (Start/Steps.cs syntax, one a line).</summary>
	internal static void Play(string a_Steps)
	{
		Steps.Run(new System.IO.StringReader(a_Steps), System.IO.TextWriter.Null, 5000);
	}

	/// <summary>
	/// A fresh world, and the game's static state that earlier tests' matches leave behind set as a new process starts
	/// with it (no load, fling or delayed destruction under way, no dialogue, not paused, no device touched, no destroyed object's handlers on the static events, empty network queues and pending gameplay requests, no kept manager quitting).
	/// </summary>
	internal static void Relaunch()
	{
		EngineHost.Reset();
		SaveLoadManager.m_LoadingGame = false;
		TowerNode_Flinger.m_isFlingReady = true;
		CameraControl.m_DelayedDestructionsInProgress = 0;
		TowerInfoPlate2D.m_PlateDisplayType = TowerInfoPlate2D.PlateDisplayType.NORMAL;
		TowerInfoPlate2D.OnPlateDisplayTypeChanged = null;
		typeof(DialogueManager).GetField("m_InDialogue", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
		GameManager.UnpauseGame();
		typeof(ControllerManager).GetField("p_LastControllerUsed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		typeof(ControllerManager).GetField("m_LastControllerType", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public).SetValue(null, null);
		ControllerManager.m_LastControllerButtonPress = null;
		InputDevice.Clear();
		InputDevice.SetMousePosition(Vector3.zero);
		NetworkManager.OutboundRoutingMessages.Clear();
		NetworkManager.OutboundGameMessages.Clear();
		NetworkManager.OutboundAccountMessages.Clear();
		NetworkManager.InboundRoutingMessages.Clear();
		NetworkManager.InboundGameMessages.Clear();
		NetworkManager.InboundAccountMessages.Clear();
		TranslationGameplay.m_ShotActionList.Clear();
		TranslationGameplay.m_PendingFireAtTarget.Clear();
		TranslationGameplay.m_PendingFireShot.Clear();
		TranslationGameplay.m_PendingDamage.Clear();
		TranslationGameplay.m_DestroyPendingRequest.Clear();
		TranslationGameplay.m_PendingAntiAirRequest.Clear();
		TranslationGameplay.m_PenidngSpawnRequest.Clear();
		foreach (System.Type l_Type in typeof(GameManager).Assembly.GetTypes())
		{
			for (System.Type l_Base = l_Type; !l_Type.ContainsGenericParameters && l_Base != null; l_Base = l_Base.BaseType)
			{
				if (l_Base.IsGenericType && l_Base.GetGenericTypeDefinition() == typeof(MonoBehaviourSingletonPersistent<>))
				{
					l_Base.GetField("m_IsQuitting", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, false);
				}
			}
			foreach (System.Reflection.EventInfo l_Event in l_Type.GetEvents(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
			{
				System.Reflection.FieldInfo l_Field = l_Type.GetField(l_Event.Name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
				if (l_Field != null && !l_Type.ContainsGenericParameters && l_Field.GetValue(null) is System.Delegate l_Handlers)
				{
					foreach (System.Delegate l_Handler in l_Handlers.GetInvocationList())
					{
						if (l_Handler.Target is Object l_Owner && l_Owner == null)
						{
							l_Handlers = System.Delegate.Remove(l_Handlers, l_Handler);
						}
					}
					l_Field.SetValue(null, l_Handlers);
				}
			}
		}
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
