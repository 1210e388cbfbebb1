// Stand-in for Unity's player loop (engine host): object lifetime, activation callbacks, destroying and the frame order.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Holds the live objects and runs the frame: Start, FixedUpdate, Update, coroutines, Invokes, LateUpdate, end of frame, destroys, scene loads.</summary>
	internal static class EngineLoop
	{
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		private static readonly List<MonoBehaviour> s_Scripts = new List<MonoBehaviour>();
		private static readonly List<Object> s_Pending = new List<Object>();
		private static readonly List<(Object, double)> s_Delayed = new List<(Object, double)>();
		internal static bool s_QuitRequested, s_QuitSent;

		/// <summary>True while a scene builder runs: Awake/OnEnable wait until the whole scene exists, as in Unity.</summary>
		internal static bool s_Deferring;

		/// <summary>Notes a new component so that it gets Start and the update calls.</summary>
		internal static void Register(Component a_Component)
		{
			if (a_Component is MonoBehaviour mb) s_Scripts.Add(mb);
		}

		#region Activation
		/// <summary>Brings the component's callbacks in line with its object's state: Awake once when first active, then OnEnable/OnDisable.</summary>
		internal static void Refresh(Component a_Component)
		{
			GameObject g = a_Component.m_GameObject;
			if (s_Deferring || a_Component.m_Destroyed || g == null || g.m_Destroyed) return;
			MonoBehaviour mb = a_Component as MonoBehaviour;
			if (!a_Component.m_Awoken)
			{
				if (!g.activeInHierarchy) return;
				a_Component.m_Awoken = true;
				if (mb != null) Messages.Call(mb, "Awake");
				if (a_Component.m_Destroyed) return;
			}
			bool active = g.activeInHierarchy;
			bool want = active && (!(a_Component is Behaviour b) || b.m_Enabled);
			if (want == a_Component.m_Live) return;
			a_Component.m_Live = want;
			if (mb == null) return;
			if (want)
			{
				Messages.Call(mb, "OnEnable");
			}
			else
			{
				Messages.Call(mb, "OnDisable");
				if (!active) Coroutines.Stop(mb, c => true);
			}
		}

		/// <summary>Refreshes every component of the object and its descendants.</summary>
		internal static void RefreshHierarchy(GameObject a_Object)
		{
			foreach (GameObject g in Subtree(a_Object))
			{
				foreach (Component c in g.m_Components.ToArray()) Refresh(c);
			}
		}

		/// <summary>Called when a Behaviour's enabled flag changes.</summary>
		internal static void OnEnabledChanged(Behaviour a_Behaviour)
		{
			if (a_Behaviour.m_GameObject != null) Refresh(a_Behaviour);
		}

		/// <summary>Refreshes every object (after a scene build).</summary>
		internal static void RefreshAll()
		{
			foreach (GameObject g in s_Objects.ToArray())
			{
				if (!g.m_Destroyed && g.m_Transform.m_Parent == null) RefreshHierarchy(g);
			}
		}

		/// <summary>The object and all its descendants, parents first.</summary>
		internal static List<GameObject> Subtree(GameObject a_Root)
		{
			List<GameObject> l = new List<GameObject> { a_Root };
			for (int i = 0; i < l.Count; i++)
			{
				foreach (Transform t in l[i].m_Transform.m_Children) l.Add(t.m_GameObject);
			}
			return l;
		}
		#endregion

		#region Destroy
		/// <summary>Queues the object for destruction at the end of the frame (or after the delay).</summary>
		internal static void DestroyLater(Object a_Obj, float a_Delay)
		{
			if (!Object.IsAlive(a_Obj)) return;
			if (a_Delay > 0f) s_Delayed.Add((a_Obj, Time.s_Time + a_Delay));
			else if (!s_Pending.Contains(a_Obj)) s_Pending.Add(a_Obj);
		}

		/// <summary>Destroys the object now: OnDisable then OnDestroy (children too), then it equals null.</summary>
		internal static void DestroyNow(Object a_Obj)
		{
			if (!Object.IsAlive(a_Obj)) return;
			if (a_Obj is GameObject go)
			{
				List<GameObject> all = Subtree(go);
				foreach (GameObject g in all)
				{
					foreach (Component c in g.m_Components.ToArray()) Disable(c);
				}
				foreach (GameObject g in all)
				{
					foreach (Component c in g.m_Components.ToArray()) CallOnDestroy(c);
				}
				Transform p = go.m_Transform.m_Parent;
				if (p != null) p.m_Children.Remove(go.m_Transform);
				foreach (GameObject g in all)
				{
					g.m_Destroyed = true;
					foreach (Component c in g.m_Components) c.m_Destroyed = true;
				}
				s_Objects.RemoveAll(x => x.m_Destroyed);
			}
			else if (a_Obj is Transform)
			{
				Console.Error.WriteLine("Can't destroy Transform component of " + a_Obj.name + ".");
			}
			else if (a_Obj is Component c)
			{
				Disable(c);
				CallOnDestroy(c);
				c.m_GameObject?.m_Components.Remove(c);
				c.m_Destroyed = true;
			}
			else
			{
				a_Obj.m_Destroyed = true;
			}
		}

		private static void Disable(Component a_Component)
		{
			if (!a_Component.m_Live || a_Component.m_Destroyed) return;
			a_Component.m_Live = false;
			if (a_Component is MonoBehaviour) Messages.Call(a_Component, "OnDisable");
		}

		private static void CallOnDestroy(Component a_Component)
		{
			if (a_Component.m_Awoken && !a_Component.m_Destroyed && a_Component is MonoBehaviour) Messages.Call(a_Component, "OnDestroy");
		}

		private static void ProcessDestroys()
		{
			for (int i = 0; i < s_Delayed.Count; i++)
			{
				if (s_Delayed[i].Item2 <= Time.s_Time)
				{
					DestroyLater(s_Delayed[i].Item1, 0f);
					s_Delayed.RemoveAt(i--);
				}
			}
			while (s_Pending.Count > 0)
			{
				Object[] batch = s_Pending.ToArray();
				s_Pending.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
			s_Scripts.RemoveAll(x => x.m_Destroyed);
		}
		#endregion

		#region Messages
		/// <summary>Calls the named method (no argument or one) on every MonoBehaviour of the active object; true when one had it.</summary>
		internal static bool Send(GameObject a_Object, string a_Method, object a_Value)
		{
			// As in Unity, an inactive object gets no messages (and that is no missing receiver).
			if (!a_Object.activeInHierarchy) return true;
			bool any = false;
			foreach (Component c in a_Object.m_Components.ToArray())
			{
				if (c.m_Destroyed || !(c is MonoBehaviour)) continue;
				System.Reflection.MethodInfo m = Messages.Find(c.GetType(), a_Method, -1);
				if (m == null) continue;
				any = true;
				Messages.Invoke(m, c, m.GetParameters().Length == 1 ? new[] { a_Value } : null);
			}
			return any;
		}

		/// <summary>Every awake, not destroyed MonoBehaviour (for engine-wide messages).</summary>
		internal static List<MonoBehaviour> AllScripts(bool a_LiveOnly)
		{
			List<MonoBehaviour> l = new List<MonoBehaviour>();
			foreach (GameObject g in s_Objects.ToArray())
			{
				foreach (Component c in g.m_Components)
				{
					if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_Awoken && (!a_LiveOnly || mb.m_Live)) l.Add(mb);
				}
			}
			return l;
		}
		#endregion

		#region Frame
		private static void StartPending()
		{
			foreach (MonoBehaviour mb in s_Scripts.ToArray())
			{
				if (mb.m_Started || !mb.m_Live || mb.m_Destroyed) continue;
				mb.m_Started = true;
				if (Messages.Call(mb, "Start") is IEnumerator e) Coroutines.Start(mb, e, "Start", true);
			}
		}

		private static void CallAll(string a_Method)
		{
			foreach (MonoBehaviour mb in s_Scripts.ToArray())
			{
				if (mb.m_Started && mb.m_Live && !mb.m_Destroyed) Messages.Call(mb, a_Method);
			}
		}

		/// <summary>Runs one frame in Unity's order.</summary>
		internal static void RunFrame()
		{
			Time.BeginFrame();
			InputDevice.BeginFrame();
			StartPending();
			while (Time.fixedDeltaTime > 0f && Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time)
			{
				Time.s_FixedTime += Time.fixedDeltaTime;
				Time.s_InFixed = true;
				CallAll("FixedUpdate");
				Time.s_InFixed = false;
			}
			StartPending();
			CallAll("Update");
			Coroutines.Run(Coroutines.Phase.Update);
			Invokes.Run();
			StartPending();
			CallAll("LateUpdate");
			Coroutines.Run(Coroutines.Phase.EndOfFrame);
			ProcessDestroys();
			SceneManagement.SceneManager.ProcessLoads();
			if (s_QuitRequested && !s_QuitSent)
			{
				s_QuitSent = true;
				foreach (MonoBehaviour mb in AllScripts(false)) Messages.Call(mb, "OnApplicationQuit");
			}
		}

		/// <summary>Destroys everything at once and clears all engine state.</summary>
		internal static void Reset()
		{
			foreach (GameObject g in s_Objects.ToArray())
			{
				if (g.m_Transform.m_Parent == null) DestroyNow(g);
			}
			foreach (GameObject g in s_Objects.ToArray()) DestroyNow(g);
			s_Objects.Clear();
			s_Scripts.Clear();
			s_Pending.Clear();
			s_Delayed.Clear();
			s_QuitRequested = s_QuitSent = false;
			Coroutines.Reset();
			Invokes.Reset();
			Time.Reset();
			SceneManagement.SceneManager.Reset();
			AssetBundle.UnloadAll();
		}
		#endregion
	}
}
