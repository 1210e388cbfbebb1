// Stand-in for Unity's UnityEngine.GameObject (engine host): components, activation, tags, finding, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>An object in a scene, holding a Transform and other components.</summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal int m_Scene;
		internal bool m_IsPrefab;
		private string m_Tag = "Untagged";

		/// <summary>Creates an empty, active GameObject named "New Game Object".</summary>
		public GameObject() : this("New Game Object") { }

		/// <summary>Creates an active GameObject with the given name and components.</summary>
		public GameObject(string a_Name, params Type[] a_Components)
		{
			name = a_Name;
			m_Scene = SceneManagement.SceneManager.SceneForNewObjects;
			m_Transform = new Transform();
			Attach(m_Transform);
			EngineLoop.s_Objects.Add(this);
			if (a_Components != null)
			{
				foreach (Type t in a_Components)
				{
					AddComponent(t);
				}
			}
		}

		internal void Attach(Component a_Component)
		{
			a_Component.m_GameObject = this;
			m_Components.Add(a_Component);
		}

		/// <summary>The Transform of this object.</summary>
		public Transform transform { get { return m_Transform; } }

		/// <summary>This object itself (as in Unity).</summary>
		public GameObject gameObject { get { return this; } }

		/// <summary>The tag.</summary>
		public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }

		/// <summary>The layer (0-31).</summary>
		public int layer { get; set; }

		/// <summary>Whether this object itself is switched on.</summary>
		public bool activeSelf { get { return m_ActiveSelf; } }

		/// <summary>Whether this object and all its parents are switched on (never for a prefab, which is not in a scene).</summary>
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; ; t = t.m_Parent)
				{
					if (!t.m_GameObject.m_ActiveSelf) return false;
					if (t.m_Parent == null) return !t.m_GameObject.m_IsPrefab;
				}
			}
		}

		/// <summary>Switches this object on or off, calling OnEnable/OnDisable down the hierarchy.</summary>
		public void SetActive(bool a_Value)
		{
			if (m_ActiveSelf == a_Value) return;
			m_ActiveSelf = a_Value;
			EngineLoop.RefreshHierarchy(this);
		}

		/// <summary>True when the tag equals the given one.</summary>
		public bool CompareTag(string a_Tag) { return m_Tag == a_Tag; }

		#region Components
		/// <summary>Adds a component of the given type (null serialized fields filled as Unity's serializer does, then Awake, then OnEnable when active).</summary>
		public Component AddComponent(Type a_Type)
		{
			if (a_Type == typeof(Transform)) return m_Transform;
			Component c = (Component)Activator.CreateInstance(a_Type, true);
			Cloner.FillNulls(c);
			Attach(c);
			EngineLoop.Register(c);
			EngineLoop.Refresh(c);
			return c;
		}

		/// <summary>Adds a component of type T.</summary>
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>The first component of the type, or null.</summary>
		public Component GetComponent(Type a_Type)
		{
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && a_Type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		/// <summary>The first component of type T, or null.</summary>
		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && c is T t) return t;
			}
			return default(T);
		}

		/// <summary>All components of type T on this object.</summary>
		public T[] GetComponents<T>() { List<T> l = new List<T>(); GetComponents(l); return l.ToArray(); }

		/// <summary>All components of type T on this object, into a list.</summary>
		public void GetComponents<T>(List<T> a_Results)
		{
			a_Results.Clear();
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && c is T t) a_Results.Add(t);
			}
		}

		private void Collect<T>(List<T> a_Results, bool a_IncludeInactive, bool a_FirstOnly)
		{
			if (!a_IncludeInactive && !activeInHierarchy) return;
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && c is T t)
				{
					a_Results.Add(t);
					if (a_FirstOnly) return;
				}
			}
			foreach (Transform ch in m_Transform.m_Children.ToArray())
			{
				if (a_FirstOnly && a_Results.Count > 0) return;
				ch.m_GameObject.Collect(a_Results, a_IncludeInactive, a_FirstOnly);
			}
		}

		/// <summary>The first component of type T on this object or a child (depth first).</summary>
		public T GetComponentInChildren<T>(bool a_IncludeInactive = false)
		{
			List<T> l = new List<T>();
			Collect(l, a_IncludeInactive, true);
			return l.Count > 0 ? l[0] : default(T);
		}

		/// <summary>All components of type T on this object and its children.</summary>
		public T[] GetComponentsInChildren<T>(bool a_IncludeInactive = false)
		{
			List<T> l = new List<T>();
			Collect(l, a_IncludeInactive, false);
			return l.ToArray();
		}
		#endregion

		#region Messages
		/// <summary>Calls the named method on every MonoBehaviour of this object.</summary>
		public void SendMessage(string a_Method, object a_Value = null, SendMessageOptions a_Options = SendMessageOptions.RequireReceiver)
		{
			if (!EngineLoop.Send(this, a_Method, a_Value) && a_Options == SendMessageOptions.RequireReceiver)
			{
				Console.Error.WriteLine("SendMessage " + a_Method + " has no receiver on " + name + "!");
			}
		}

		/// <summary>Calls the named method on every MonoBehaviour of this object.</summary>
		public void SendMessage(string a_Method, SendMessageOptions a_Options) { SendMessage(a_Method, null, a_Options); }
		#endregion

		#region Finding
		/// <summary>The active object with the given name, or a path "a/b" from a root.</summary>
		public static GameObject Find(string a_Name)
		{
			if (string.IsNullOrEmpty(a_Name)) return null;
			string path = a_Name.TrimStart('/');
			int slash = path.IndexOf('/');
			foreach (GameObject g in EngineLoop.s_Objects.ToArray())
			{
				if (g.m_Destroyed || !g.activeInHierarchy) continue;
				if (slash < 0 && g.name == path) return g;
				if (slash >= 0 && g.m_Transform.m_Parent == null && g.name == path.Substring(0, slash))
				{
					Transform t = g.m_Transform.Find(path.Substring(slash + 1));
					if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
				}
			}
			return null;
		}

		/// <summary>One active object with the tag, or null.</summary>
		public static GameObject FindGameObjectWithTag(string a_Tag)
		{
			return EngineLoop.s_Objects.Find(g => !g.m_Destroyed && g.m_Tag == a_Tag && g.activeInHierarchy);
		}
		#endregion
	}
}
