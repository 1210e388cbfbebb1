// Stand-in for Unity's Instantiate and serializer defaults (engine host): clones objects and their serialized fields, re-pointing inner references; fills null serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>Clones GameObject hierarchies (and other objects) the way Unity's Instantiate does.</summary>
	internal static class Cloner
	{
		private const BindingFlags c_Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private static readonly Assembly s_Engine = typeof(Object).Assembly;
		private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		/// <summary>Clones the object; a GameObject or component brings its whole GameObject hierarchy.</summary>
		internal static Object Clone(Object a_Original, Transform a_Parent, bool a_WorldStays, bool a_Place, Vector3 a_Position, Quaternion a_Rotation)
		{
			if (!Object.IsAlive(a_Original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject src = a_Original as GameObject ?? (a_Original as Component)?.m_GameObject;
			if (src == null) return CloneOther(a_Original);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = Shell(src, map);
			root.name = src.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component c && !(c is Transform))
				{
					CopyFields(pair.Key, pair.Value, map);
					FillNulls(pair.Value);
				}
			}
			Transform t = root.m_Transform;
			if (a_Parent == null || a_WorldStays)
			{
				t.position = src.m_Transform.position;
				t.rotation = src.m_Transform.rotation;
			}
			if (a_Parent != null) t.SetParent(a_Parent, a_WorldStays);
			if (a_Place)
			{
				t.position = a_Position;
				t.rotation = a_Rotation;
			}
			root.m_ActiveSelf = src.m_ActiveSelf;
			EngineLoop.RefreshHierarchy(root);
			return map[a_Original];
		}

		/// <summary>Builds the inactive copy of the hierarchy (objects and empty components) and maps originals to copies.</summary>
		private static GameObject Shell(GameObject a_Source, Dictionary<Object, Object> a_Map)
		{
			GameObject g = new GameObject(a_Source.name);
			g.m_ActiveSelf = false;
			g.tag = a_Source.tag;
			g.layer = a_Source.layer;
			g.hideFlags = a_Source.hideFlags;
			Transform st = a_Source.m_Transform, dt = g.m_Transform;
			dt.m_LocalPosition = st.m_LocalPosition;
			dt.m_LocalRotation = st.m_LocalRotation;
			dt.m_LocalScale = st.m_LocalScale;
			a_Map[a_Source] = g;
			a_Map[st] = dt;
			foreach (Component c in a_Source.m_Components)
			{
				if (c.m_Destroyed || c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(n);
				if (c is Behaviour b) ((Behaviour)n).m_Enabled = b.m_Enabled;
				n.hideFlags = c.hideFlags;
				EngineLoop.Register(n);
				a_Map[c] = n;
			}
			foreach (Transform ch in st.m_Children)
			{
				if (ch.m_Destroyed) continue;
				GameObject cg = Shell(ch.m_GameObject, a_Map);
				cg.m_ActiveSelf = ch.m_GameObject.m_ActiveSelf;
				cg.m_Transform.m_Parent = dt;
				dt.m_Children.Add(cg.m_Transform);
			}
			return g;
		}

		/// <summary>Clones an object that is not part of a GameObject (material, ...).</summary>
		private static Object CloneOther(Object a_Original)
		{
			Object o = a_Original.CloneShallow();
			o.name = a_Original.name + "(Clone)";
			return o;
		}

		/// <summary>The fields copied for the type: serialized ones of game types, all of engine types (not the core's own).</summary>
		private static FieldInfo[] Fields(Type a_Type)
		{
			if (s_Fields.TryGetValue(a_Type, out FieldInfo[] found)) return found;
			List<FieldInfo> l = new List<FieldInfo>();
			for (Type t = a_Type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == s_Engine;
				foreach (FieldInfo f in t.GetFields(c_Flags))
				{
					if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || HasDelegate(f.FieldType)) continue;
					if (!engine && !f.IsPublic && !Attribute.IsDefined(f, typeof(SerializeField))) continue;
					if (engine || Serializable(f.FieldType)) l.Add(f);
				}
			}
			found = l.ToArray();
			s_Fields[a_Type] = found;
			return found;
		}

		private static bool Marked(Type a_Type) { return (a_Type.Attributes & TypeAttributes.Serializable) != 0; }

		private static bool HasDelegate(Type a_Type)
		{
			if (typeof(Delegate).IsAssignableFrom(a_Type)) return true;
			if (a_Type.IsArray) return HasDelegate(a_Type.GetElementType());
			return a_Type.IsGenericType && Array.Exists(a_Type.GetGenericArguments(), HasDelegate);
		}

		private static bool Serializable(Type a_Type)
		{
			if (a_Type.IsPrimitive || a_Type.IsEnum || a_Type == typeof(string) || typeof(Object).IsAssignableFrom(a_Type)) return true;
			if (a_Type.IsArray) return a_Type.GetArrayRank() == 1 && Serializable(a_Type.GetElementType());
			if (a_Type.IsGenericType && a_Type.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(a_Type.GetGenericArguments()[0]);
			if (a_Type.Assembly == s_Engine) return !typeof(Delegate).IsAssignableFrom(a_Type);
			if (a_Type.IsAbstract || a_Type.IsInterface || a_Type.IsGenericType || typeof(Delegate).IsAssignableFrom(a_Type)) return false;
			return Marked(a_Type) && !(a_Type.Namespace ?? "").StartsWith("System");
		}

		private static void CopyFields(object a_Source, object a_Target, Dictionary<Object, Object> a_Map, int a_Depth = 0)
		{
			foreach (FieldInfo f in Fields(a_Source.GetType()))
			{
				f.SetValue(a_Target, CopyValue(f.GetValue(a_Source), a_Map, a_Depth));
			}
		}

		/// <summary>The value for the clone: inner references re-pointed, arrays, lists and serializable classes copied.</summary>
		private static object CopyValue(object a_Value, Dictionary<Object, Object> a_Map, int a_Depth)
		{
			switch (a_Value)
			{
				case null:
				case string _:
					return a_Value;
				case Object o:
					return a_Map.TryGetValue(o, out Object m) ? m : o;
				case Array a:
					Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), a_Map, a_Depth), i);
					return na;
			}
			Type t = a_Value.GetType();
			if (t.IsValueType) return a_Value;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)a_Value) nl.Add(CopyValue(x, a_Map, a_Depth));
				return nl;
			}
			if (!(t.Assembly == s_Engine ? Marked(t) : Serializable(t))) return a_Value;
			if (a_Depth >= 10) return null;
			object n = New(t);
			CopyFields(a_Value, n, a_Map, a_Depth + 1);
			return n;
		}

		private static object New(Type a_Type)
		{
			return a_Type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(a_Type, true) : RuntimeHelpers.GetUninitializedObject(a_Type);
		}

		/// <summary>
		/// Gives the null serialized fields of the game's object what Unity's serializer gives them: an empty array or list,
		/// "", a new instance of a serializable class (or UnityEvent) whose own fields are filled alike, down to a depth of 7.
		/// Object references stay null; set values are kept (nested serializable values get their nulls filled too).
		/// </summary>
		internal static void FillNulls(object a_Target, int a_Depth = 0)
		{
			foreach (FieldInfo f in Fields(a_Target.GetType()))
			{
				Type t = f.FieldType;
				if (f.DeclaringType.Assembly == s_Engine || typeof(Object).IsAssignableFrom(t)) continue;
				object v = f.GetValue(a_Target);
				bool nested = t.Assembly == s_Engine ? typeof(Events.UnityEvent).IsAssignableFrom(t)
					: !t.IsPrimitive && !t.IsEnum && !t.IsArray && t != typeof(string) && !t.IsGenericType;
				if (v == null)
				{
					if (t == typeof(string)) v = "";
					else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
					else if (t.IsGenericType) v = Activator.CreateInstance(t);
					else if (nested && a_Depth < 7) v = New(t);
					else continue;
					f.SetValue(a_Target, v);
				}
				if (nested && a_Depth < 7 && v != null)
				{
					FillNulls(v, a_Depth + 1);
					if (t.IsValueType) f.SetValue(a_Target, v);
				}
			}
		}
	}
}
