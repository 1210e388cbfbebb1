// Stand-in for Unity's UnityEngine.AssetBundleManifest (engine host): bundle names and their hashes.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	/// <summary>The list of bundles of a build with their hashes.</summary>
	public class AssetBundleManifest : Object
	{
		internal readonly Dictionary<string, Hash128> m_Hashes = new Dictionary<string, Hash128>();

		/// <summary>Reads the manifest asset: a line "&lt;bundle name&gt; &lt;hash&gt;" per bundle.</summary>
		internal AssetBundleManifest(byte[] a_Text)
		{
			foreach (string l_Line in Encoding.UTF8.GetString(a_Text).Split('\n'))
			{
				string[] l_Parts = l_Line.Trim().Split(' ');
				if (l_Parts.Length == 2) m_Hashes[l_Parts[0]] = Hash128.Parse(l_Parts[1]);
			}
		}

		/// <summary>The hash of a bundle, or an invalid hash for an unknown name.</summary>
		public Hash128 GetAssetBundleHash(string a_BundleName) { return a_BundleName != null && m_Hashes.TryGetValue(a_BundleName, out Hash128 h) ? h : default; }
	}
}
