// Stand-in for Unity's UnityEngine.Resources (engine host): reads data files shipped under a Resources folder.
using System;
using System.IO;

namespace UnityEngine
{
	/// <summary>Loads assets by Resources path, as Unity's Resources: data files become TextAssets; anything else is null.</summary>
	public static class Resources
	{
		static readonly string[] s_exts = { ".txt", ".json", ".csv", ".xml", ".bytes", ".html", ".htm", ".yaml" };

		/// <summary>Resources root: environment variable UNITY_RESOURCES_PATH, else "&lt;dataPath&gt;/Resources".</summary>
		static string Root
		{
			get
			{
				string l_env = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
				return string.IsNullOrEmpty(l_env) ? Path.Combine(Application.dataPath, "Resources") : l_env;
			}
		}

		static bool IsData(string a_file) { return Array.IndexOf(s_exts, Path.GetExtension(a_file).ToLowerInvariant()) >= 0; }

		/// <summary>The data file for a path without extension (exact case first, then ignoring case), or null.</summary>
		static string Find(string a_path)
		{
			if (string.IsNullOrEmpty(a_path)) { return null; }
			string l_full = Path.Combine(Root, a_path.Replace('\\', '/').TrimStart('/'));
			foreach (string l_e in s_exts) { if (File.Exists(l_full + l_e)) { return l_full + l_e; } }
			string l_dir = Path.GetDirectoryName(l_full), l_name = Path.GetFileName(l_full);
			if (!Directory.Exists(l_dir)) { return null; }
			foreach (string l_f in Directory.GetFiles(l_dir))
			{
				if (IsData(l_f) && string.Equals(Path.GetFileNameWithoutExtension(l_f), l_name, StringComparison.OrdinalIgnoreCase)) { return l_f; }
			}
			return null;
		}

		static Object Read(string a_file) { return a_file == null ? null : new TextAsset(File.ReadAllBytes(a_file), Path.GetFileNameWithoutExtension(a_file)); }

		static bool Fits(Type a_type) { return a_type == null || a_type.IsAssignableFrom(typeof(TextAsset)); }

		/// <summary>The asset at a path, or null.</summary>
		public static Object Load(string a_path) { return Read(Find(a_path)); }
		/// <summary>The asset at a path if it is of a type, or null.</summary>
		public static Object Load(string a_path, Type a_type) { return Fits(a_type) ? Load(a_path) : null; }
		/// <summary>The asset at a path if it is of a type, or null.</summary>
		public static T Load<T>(string a_path) where T : Object { return Load(a_path, typeof(T)) as T; }
		/// <summary>Loads an asset; the request completes at once.</summary>
		public static ResourceRequest LoadAsync<T>(string a_path) where T : Object { return new ResourceRequest(Load<T>(a_path)); }
		/// <summary>Nothing to free; a finished operation.</summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation l_op = new AsyncOperation();
			l_op.Finish();
			return l_op;
		}
	}
}
