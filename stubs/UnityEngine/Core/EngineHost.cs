// Stand-in for the Unity player's own loop (engine host): what the start program and tests drive.
using System;

namespace UnityEngine
{
	/// <summary>Drives the engine stand-in: scene builders, frames, quitting and a clean reset. Everything runs on the caller's thread.</summary>
	public static class EngineHost
	{
		/// <summary>
		/// Registers the builder that creates a scene's content, and appends the name to the build order (index = position).
		/// The builder runs when the scene loads; Awake and OnEnable of what it creates run once it returns, as Unity wakes a scene after loading all of it.
		/// </summary>
		public static void RegisterScene(string a_Name, Action a_Build)
		{
			if (!SceneManagement.SceneManager.s_BuildOrder.Contains(a_Name)) SceneManagement.SceneManager.s_BuildOrder.Add(a_Name);
			SceneManagement.SceneManager.s_Builders[a_Name] = a_Build;
		}

		/// <summary>
		/// Creates an empty prefab: a GameObject outside every scene, as a prefab asset is. It never wakes or updates,
		/// is not found, outlives scene loads, and Instantiate clones it into the active scene. Parent its children to it
		/// before adding their components.
		/// </summary>
		public static GameObject CreatePrefab(string a_Name)
		{
			GameObject g = new GameObject(a_Name);
			g.m_IsPrefab = true;
			return g;
		}

		/// <summary>Runs one frame.</summary>
		public static void RunFrame() { EngineLoop.RunFrame(); }

		/// <summary>Runs the given number of frames.</summary>
		public static void RunFrames(int a_Count)
		{
			for (int i = 0; i < a_Count; i++) EngineLoop.RunFrame();
		}

		/// <summary>Runs frames until the condition holds (checked before each frame and after the last); false if a_MaxFrames ran first.</summary>
		public static bool RunUntil(Func<bool> a_Condition, int a_MaxFrames)
		{
			for (int i = 0; i < a_MaxFrames; i++)
			{
				if (a_Condition()) return true;
				EngineLoop.RunFrame();
			}
			return a_Condition();
		}

		/// <summary>True once Application.Quit was called.</summary>
		public static bool IsQuitRequested { get { return EngineLoop.s_QuitRequested; } }

		/// <summary>Destroys every object at once (DontDestroyOnLoad ones too) and clears scenes, builders, time, Invokes, coroutines and loaded asset bundles.</summary>
		public static void Reset() { EngineLoop.Reset(); }
	}
}
