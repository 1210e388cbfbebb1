// Stand-in for Unity's UnityEngine.Shader (engine host): a named shader; global values are kept in dictionaries.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A shader, known by name; nothing is compiled or drawn.</summary>
	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		private static readonly List<string> s_PropertyNames = new List<string>();
		private static readonly Dictionary<string, object> s_Globals = new Dictionary<string, object>();
		private static readonly HashSet<string> s_Keywords = new HashSet<string>();

		/// <summary>The shader with this name (one object per name).</summary>
		public static Shader Find(string a_Name)
		{
			if (a_Name == null)
				return null;
			if (!s_Shaders.TryGetValue(a_Name, out Shader s) || s == null)
			{
				s = new Shader();
				s.name = a_Name;
				s_Shaders[a_Name] = s;
			}
			return s;
		}

		/// <summary>A number for a property name (the same name always gives the same number).</summary>
		public static int PropertyToID(string a_Name)
		{
			int i = s_PropertyNames.IndexOf(a_Name);
			if (i < 0)
			{
				i = s_PropertyNames.Count;
				s_PropertyNames.Add(a_Name);
			}
			return i;
		}

		/// <summary>Sets a global number.</summary>
		public static void SetGlobalFloat(string a_Name, float a_Value) { s_Globals[a_Name] = a_Value; }
		/// <summary>Sets a global texture.</summary>
		public static void SetGlobalTexture(string a_Name, Texture a_Value) { s_Globals[a_Name] = a_Value; }
		/// <summary>Sets a global colour.</summary>
		public static void SetGlobalColor(string a_Name, Color a_Value) { s_Globals[a_Name] = a_Value; }
		/// <summary>Sets a global vector.</summary>
		public static void SetGlobalVector(string a_Name, Vector4 a_Value) { s_Globals[a_Name] = a_Value; }
		/// <summary>Turns a global keyword on.</summary>
		public static void EnableKeyword(string a_Keyword) { s_Keywords.Add(a_Keyword); }
		/// <summary>Turns a global keyword off.</summary>
		public static void DisableKeyword(string a_Keyword) { s_Keywords.Remove(a_Keyword); }
	}
}
