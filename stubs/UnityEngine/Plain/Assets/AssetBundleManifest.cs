// Stand-in for Unity's UnityEngine.AssetBundleManifest (engine host): bundle names and their hashes.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>The list of bundles of a build with their hashes.</summary>
	public class AssetBundleManifest : Object
	{
		internal readonly Dictionary<string, Hash128> m_Hashes = new Dictionary<string, Hash128>();


		/// <summary>The hash of a bundle, or an invalid hash for an unknown name.</summary>
		public Hash128 GetAssetBundleHash(string a_BundleName) { return a_BundleName != null && m_Hashes.TryGetValue(a_BundleName, out Hash128 h) ? h : default; }
	}
}
