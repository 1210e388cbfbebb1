// Stand-in for Unity's UnityEngine.PlayerPrefs (engine host): kept in "PlayerPrefs.txt" under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>Saved player preferences, as Unity's PlayerPrefs: loaded on first use, written on Save.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_prefs;
		static readonly object s_lock = new object();

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (s_prefs == null)
				{
					s_prefs = new Dictionary<string, object>();
					if (File.Exists(FilePath))
					{
						// One line per key: type letter, tab, key, tab, value (tabs, newlines and backslashes escaped).
						foreach (string l_line in File.ReadAllLines(FilePath, Encoding.UTF8))
						{
							string[] l_p = l_line.Split('\t');
							if (l_p.Length != 3) { continue; }
							string l_key = Unescape(l_p[1]), l_val = Unescape(l_p[2]);
							if (l_p[0] == "i") { int l_i; if (int.TryParse(l_val, NumberStyles.Integer, CultureInfo.InvariantCulture, out l_i)) { s_prefs[l_key] = l_i; } }
							else if (l_p[0] == "f") { float l_f; if (float.TryParse(l_val, NumberStyles.Float, CultureInfo.InvariantCulture, out l_f)) { s_prefs[l_key] = l_f; } }
							else if (l_p[0] == "s") { s_prefs[l_key] = l_val; }
						}
					}
				}
				return s_prefs;
			}
		}

		static string Escape(string a_s) { return a_s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string a_s)
		{
			StringBuilder l_b = new StringBuilder(a_s.Length);
			for (int i = 0; i < a_s.Length; i++)
			{
				char c = a_s[i];
				if (c == '\\' && i + 1 < a_s.Length)
				{
					char n = a_s[++i];
					l_b.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else { l_b.Append(c); }
			}
			return l_b.ToString();
		}

		static T Get<T>(string a_key, T a_default)
		{
			lock (s_lock)
			{
				object l_v;
				return Prefs.TryGetValue(a_key ?? "", out l_v) && l_v is T ? (T)l_v : a_default;
			}
		}

		static void Set(string a_key, object a_value) { lock (s_lock) { Prefs[a_key ?? ""] = a_value; } }

		/// <summary>An int, or the default when missing or of another type.</summary>
		public static int GetInt(string a_key, int a_default) { return Get(a_key, a_default); }
		/// <summary>An int, or 0.</summary>
		public static int GetInt(string a_key) { return Get(a_key, 0); }
		/// <summary>A float, or the default.</summary>
		public static float GetFloat(string a_key, float a_default) { return Get(a_key, a_default); }
		/// <summary>A float, or 0.</summary>
		public static float GetFloat(string a_key) { return Get(a_key, 0f); }
		/// <summary>A string, or the default.</summary>
		public static string GetString(string a_key, string a_default) { return Get(a_key, a_default); }
		/// <summary>A string, or "".</summary>
		public static string GetString(string a_key) { return Get(a_key, ""); }
		/// <summary>Sets an int.</summary>
		public static void SetInt(string a_key, int a_value) { Set(a_key, a_value); }
		/// <summary>Sets a float.</summary>
		public static void SetFloat(string a_key, float a_value) { Set(a_key, a_value); }
		/// <summary>Sets a string.</summary>
		public static void SetString(string a_key, string a_value) { Set(a_key, a_value ?? ""); }
		/// <summary>Whether a key is set.</summary>
		public static bool HasKey(string a_key) { lock (s_lock) { return Prefs.ContainsKey(a_key ?? ""); } }
		/// <summary>Removes a key.</summary>
		public static void DeleteKey(string a_key) { lock (s_lock) { Prefs.Remove(a_key ?? ""); } }

		/// <summary>Writes the preferences to the file.</summary>
		public static void Save()
		{
			lock (s_lock)
			{
				StringBuilder l_b = new StringBuilder();
				foreach (KeyValuePair<string, object> l_kv in Prefs)
				{
					string l_t = l_kv.Value is int ? "i" : l_kv.Value is float ? "f" : "s";
					string l_v = l_kv.Value is float ? ((float)l_kv.Value).ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(l_kv.Value, CultureInfo.InvariantCulture);
					l_b.Append(l_t).Append('\t').Append(Escape(l_kv.Key)).Append('\t').Append(Escape(l_v)).Append('\n');
				}
				File.WriteAllText(FilePath, l_b.ToString(), new UTF8Encoding(false));
			}
		}
	}
}
