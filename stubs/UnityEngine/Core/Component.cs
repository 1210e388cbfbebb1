// Stand-in for Unity's UnityEngine.Component (engine host): a part of a GameObject.
using System;

namespace UnityEngine
{
	/// <summary>A part attached to a GameObject.</summary>
	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Awoken, m_Live, m_Started;

		/// <summary>The GameObject this is attached to.</summary>
		public GameObject gameObject { get { return m_GameObject; } }

		/// <summary>The GameObject's Transform.</summary>
		public Transform transform { get { return m_GameObject != null ? m_GameObject.transform : null; } }

		/// <summary>The name is the GameObject's name.</summary>
		public override string name { get { return m_GameObject != null ? m_GameObject.name : base.name; } set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }

		/// <summary>The GameObject's tag.</summary>
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		/// <summary>Compares the GameObject's tag.</summary>
		public bool CompareTag(string a_Tag) { return m_GameObject.CompareTag(a_Tag); }

		/// <summary>Forwards to the GameObject.</summary>
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		/// <summary>Forwards to the GameObject.</summary>
		public Component GetComponent(Type a_Type) { return m_GameObject.GetComponent(a_Type); }
		/// <summary>Forwards to the GameObject.</summary>
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		/// <summary>Forwards to the GameObject.</summary>
		public T GetComponentInChildren<T>(bool a_IncludeInactive = false) { return m_GameObject.GetComponentInChildren<T>(a_IncludeInactive); }
		/// <summary>Forwards to the GameObject.</summary>
		public T[] GetComponentsInChildren<T>(bool a_IncludeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(a_IncludeInactive); }

		/// <summary>Forwards to the GameObject.</summary>
		public void SendMessage(string a_Method, object a_Value = null, SendMessageOptions a_Options = SendMessageOptions.RequireReceiver) { m_GameObject.SendMessage(a_Method, a_Value, a_Options); }
		/// <summary>Forwards to the GameObject.</summary>
		public void SendMessage(string a_Method, SendMessageOptions a_Options) { m_GameObject.SendMessage(a_Method, null, a_Options); }
	}
}
