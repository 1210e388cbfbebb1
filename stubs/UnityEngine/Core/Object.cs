// Stand-in for Unity's UnityEngine.Object (engine host): names, Unity's null rule, cloning, destroying, finding.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Base of every engine object.</summary>
	public class Object
	{
		private static int s_NextID = 1;
		private string m_Name = "";
		internal int m_InstanceID = s_NextID++;
		internal bool m_Destroyed;

		/// <summary>The object's name.</summary>
		public virtual string name { get { return m_Name; } set { m_Name = value ?? ""; } }

		/// <summary>Hide flags (kept only).</summary>
		public HideFlags hideFlags { get; set; }

		/// <inheritdoc/>
		public override int GetHashCode() { return m_InstanceID; }

		/// <inheritdoc/>
		public override bool Equals(object a_Other) { return a_Other is Object o ? this == o : a_Other == null && !IsAlive(this); }

		/// <inheritdoc/>
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal static bool IsAlive(Object a_Obj) { return (object)a_Obj != null && !a_Obj.m_Destroyed; }

		/// <summary>Unity's null rule: a destroyed object equals null.</summary>
		public static bool operator ==(Object a_A, Object a_B)
		{
			bool aa = IsAlive(a_A), ba = IsAlive(a_B);
			if (!aa || !ba) return !aa && !ba;
			return ReferenceEquals(a_A, a_B);
		}

		/// <summary>Unity's null rule.</summary>
		public static bool operator !=(Object a_A, Object a_B) { return !(a_A == a_B); }

		/// <summary>True when the object exists and is not destroyed.</summary>
		public static implicit operator bool(Object a_Obj) { return IsAlive(a_Obj); }

		internal Object CloneShallow()
		{
			Object o = (Object)MemberwiseClone();
			o.m_InstanceID = s_NextID++;
			return o;
		}

		#region Instantiate
		/// <summary>Clones the object (a GameObject with its children and components).</summary>
		public static Object Instantiate(Object a_Original) { return Cloner.Clone(a_Original, null, true, false, default(Vector3), default(Quaternion)); }

		/// <summary>Clones the object at a world position and rotation.</summary>
		public static Object Instantiate(Object a_Original, Vector3 a_Position, Quaternion a_Rotation) { return Cloner.Clone(a_Original, null, true, true, a_Position, a_Rotation); }

		/// <summary>Clones the object under a parent, at a world position and rotation.</summary>
		public static Object Instantiate(Object a_Original, Vector3 a_Position, Quaternion a_Rotation, Transform a_Parent) { return Cloner.Clone(a_Original, a_Parent, true, true, a_Position, a_Rotation); }

		/// <summary>Clones the object under a parent, keeping its local placement.</summary>
		public static Object Instantiate(Object a_Original, Transform a_Parent) { return Cloner.Clone(a_Original, a_Parent, false, false, default(Vector3), default(Quaternion)); }

		/// <summary>Clones the object under a parent, keeping its world or local placement.</summary>
		public static Object Instantiate(Object a_Original, Transform a_Parent, bool a_InstantiateInWorldSpace) { return Cloner.Clone(a_Original, a_Parent, a_InstantiateInWorldSpace, false, default(Vector3), default(Quaternion)); }

		/// <summary>Clones the object.</summary>
		public static T Instantiate<T>(T a_Original) where T : Object { return (T)Instantiate((Object)a_Original); }

		/// <summary>Clones the object at a world position and rotation.</summary>
		public static T Instantiate<T>(T a_Original, Vector3 a_Position, Quaternion a_Rotation) where T : Object { return (T)Instantiate((Object)a_Original, a_Position, a_Rotation); }

		/// <summary>Clones the object under a parent, at a world position and rotation.</summary>
		public static T Instantiate<T>(T a_Original, Vector3 a_Position, Quaternion a_Rotation, Transform a_Parent) where T : Object { return (T)Instantiate((Object)a_Original, a_Position, a_Rotation, a_Parent); }

		/// <summary>Clones the object under a parent.</summary>
		public static T Instantiate<T>(T a_Original, Transform a_Parent) where T : Object { return (T)Instantiate((Object)a_Original, a_Parent); }

		/// <summary>Clones the object under a parent, keeping its world or local placement.</summary>
		public static T Instantiate<T>(T a_Original, Transform a_Parent, bool a_WorldPositionStays) where T : Object { return (T)Instantiate((Object)a_Original, a_Parent, a_WorldPositionStays); }
		#endregion

		#region Destroy
		/// <summary>Destroys the object at the end of the frame.</summary>
		public static void Destroy(Object a_Obj) { EngineLoop.DestroyLater(a_Obj, 0f); }

		/// <summary>Destroys the object after a delay in game time.</summary>
		public static void Destroy(Object a_Obj, float a_Delay) { EngineLoop.DestroyLater(a_Obj, a_Delay); }

		/// <summary>Destroys the object now.</summary>
		public static void DestroyImmediate(Object a_Obj) { EngineLoop.DestroyNow(a_Obj); }

		/// <summary>Keeps the object's root through single-mode scene loads.</summary>
		public static void DontDestroyOnLoad(Object a_Target)
		{
			GameObject g = a_Target as GameObject ?? (a_Target as Component)?.m_GameObject;
			if (g != null) g.transform.root.m_GameObject.m_Scene = SceneManagement.SceneManager.c_DontDestroyHandle;
		}
		#endregion

		#region Find
		/// <summary>All live components (or GameObjects) of the type on active objects.</summary>
		public static Object[] FindObjectsOfType(Type a_Type)
		{
			List<Object> l = new List<Object>();
			foreach (GameObject g in EngineLoop.s_Objects.ToArray())
			{
				if (g.m_Destroyed || !g.activeInHierarchy) continue;
				if (a_Type.IsInstanceOfType(g)) { l.Add(g); continue; }
				foreach (Component c in g.m_Components)
				{
					if (!c.m_Destroyed && a_Type.IsInstanceOfType(c)) l.Add(c);
				}
			}
			return l.ToArray();
		}

		/// <summary>All live components of type T on active objects.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }

		/// <summary>One live component of the type on an active object, or null.</summary>
		public static Object FindObjectOfType(Type a_Type)
		{
			Object[] all = FindObjectsOfType(a_Type);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>One live component of type T on an active object, or null.</summary>
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		#endregion
	}
}
