// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager (engine host): scenes built by registered builders, loaded at frame end.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	/// <summary>Loads scenes by name or build index. A scene's content comes from the builder registered for its name.</summary>
	public static class SceneManager
	{
		internal const int c_DontDestroyHandle = 1;

		internal sealed class Data
		{
			public string m_Name;
		}

		private sealed class Load
		{
			public string m_Name;
			public LoadSceneMode m_Mode;
			public AsyncOperation m_Op;
			public int m_Frame;
		}

		private static readonly Dictionary<int, Data> s_Scenes = new Dictionary<int, Data>();
		private static readonly List<Load> s_Loads = new List<Load>();
		internal static readonly List<string> s_BuildOrder = new List<string>();
		internal static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
		private static int s_NextHandle = 2, s_Active, s_Building;

		/// <summary>Raised after a scene has loaded.</summary>
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		static SceneManager() { Reset(); }

		internal static Data Get(int a_Handle) { return s_Scenes.TryGetValue(a_Handle, out Data d) ? d : null; }

		/// <summary>The scene that new objects join: the one being built, else the active one.</summary>
		internal static int SceneForNewObjects { get { return s_Building != 0 ? s_Building : GetActiveScene().handle; } }

		/// <summary>The active scene (an empty untitled one before any load).</summary>
		public static Scene GetActiveScene()
		{
			if (s_Active == 0) s_Active = Create("");
			return new Scene(s_Active);
		}

		/// <summary>Loads the scene at the end of the frame.</summary>
		public static void LoadScene(string a_Name, LoadSceneMode a_Mode = LoadSceneMode.Single) { s_Loads.Add(new Load { m_Name = a_Name, m_Mode = a_Mode }); }

		/// <summary>Loads the scene of the build index at the end of the frame.</summary>
		public static void LoadScene(int a_Index, LoadSceneMode a_Mode = LoadSceneMode.Single)
		{
			string name = NameOf(a_Index);
			if (name != null) LoadScene(name, a_Mode);
		}

		/// <summary>Loads the scene on a later frame; held at progress 0.9 while allowSceneActivation is false.</summary>
		public static AsyncOperation LoadSceneAsync(string a_Name, LoadSceneMode a_Mode = LoadSceneMode.Single)
		{
			Load l = new Load { m_Name = a_Name, m_Mode = a_Mode, m_Op = new AsyncOperation(), m_Frame = Time.frameCount };
			s_Loads.Add(l);
			return l.m_Op;
		}

		private static string NameOf(int a_Index)
		{
			if (a_Index >= 0 && a_Index < s_BuildOrder.Count) return s_BuildOrder[a_Index];
			Console.Error.WriteLine("Scene with build index " + a_Index + " couldn't be loaded: it is not in the build order.");
			return null;
		}

		private static int Create(string a_Name)
		{
			int h = s_NextHandle++;
			s_Scenes[h] = new Data { m_Name = a_Name };
			return h;
		}

		/// <summary>Runs the queued loads that are due (end of frame).</summary>
		internal static void ProcessLoads()
		{
			bool blocked = false;
			foreach (Load l in s_Loads.ToArray())
			{
				if (l.m_Op != null)
				{
					if (blocked || Time.frameCount <= l.m_Frame) { blocked = true; continue; }
					l.m_Op.m_Progress = 0.9f;
					if (!l.m_Op.allowSceneActivation) { blocked = true; continue; }
				}
				s_Loads.Remove(l);
				Perform(l.m_Name, l.m_Mode);
				l.m_Op?.Finish();
			}
		}

		private static void Perform(string a_Name, LoadSceneMode a_Mode)
		{
			if (a_Mode == LoadSceneMode.Single)
			{
				foreach (GameObject g in EngineLoop.s_Objects.ToArray())
				{
					if (g.m_Transform.m_Parent == null && g.m_Scene != c_DontDestroyHandle && !g.m_IsPrefab) EngineLoop.DestroyNow(g);
				}
			}
			int index = s_BuildOrder.IndexOf(a_Name);
			int h = Create(a_Name);
			if (a_Mode == LoadSceneMode.Single)
			{
				s_Active = h;
			}
			if (s_Builders.TryGetValue(a_Name, out Action build) && build != null)
			{
				s_Building = h;
				EngineLoop.s_Deferring = true;
				try
				{
					build();
				}
				catch (Exception e)
				{
					Messages.Log(e, build.Target, "scene builder " + a_Name);
				}
				finally
				{
					s_Building = 0;
					EngineLoop.s_Deferring = false;
				}
				EngineLoop.RefreshAll();
			}
			Scene scene = new Scene(h);
			if (sceneLoaded != null)
			{
				foreach (Action<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
				{
					try
					{
						handler(scene, a_Mode);
					}
					catch (Exception e)
					{
						Messages.Log(e, handler.Target, "sceneLoaded");
					}
				}
			}
			foreach (MonoBehaviour mb in EngineLoop.AllScripts(true))
			{
				if (!mb.m_Destroyed) Messages.Call(mb, "OnLevelWasLoaded", index);
			}
		}

		/// <summary>Forgets every scene, queued load, builder and handler.</summary>
		internal static void Reset()
		{
			s_Scenes.Clear();
			s_Loads.Clear();
			s_BuildOrder.Clear();
			s_Builders.Clear();
			s_Scenes[c_DontDestroyHandle] = new Data { m_Name = "DontDestroyOnLoad" };
			s_Active = s_Building = 0;
			sceneLoaded = null;
		}
	}
}
