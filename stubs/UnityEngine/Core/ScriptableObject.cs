// Stand-in for Unity's UnityEngine.ScriptableObject (engine host): a data object outside scenes.
using System;

namespace UnityEngine
{
	/// <summary>A data object not attached to a GameObject.</summary>
	public class ScriptableObject : Object
	{
		/// <summary>Creates an instance of the type (null serialized fields filled, then Awake, then OnEnable).</summary>
		public static ScriptableObject CreateInstance(Type a_Type)
		{
			ScriptableObject o = (ScriptableObject)Activator.CreateInstance(a_Type, true);
			Cloner.FillNulls(o);
			Messages.Call(o, "Awake");
			Messages.Call(o, "OnEnable");
			return o;
		}

		/// <summary>Creates an instance of T (Awake, then OnEnable).</summary>
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}
}
