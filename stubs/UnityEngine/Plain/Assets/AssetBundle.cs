// Stand-in for Unity's UnityEngine.AssetBundle (engine host): Unity bundle files cannot be read here, so every load answers "not a bundle" (null).
namespace UnityEngine
{
	/// <summary>A bundle of assets; none can be opened by the stand-in.</summary>
	public class AssetBundle : Object
	{
		/// <summary>Starts loading a bundle file; the request ends at once with no bundle.</summary>
		public static AssetBundleCreateRequest LoadFromFileAsync(string a_Path) { return new AssetBundleCreateRequest(null); }

		/// <summary>Names of the assets inside.</summary>
		public string[] GetAllAssetNames() { return new string[0]; }
		/// <summary>Whether an asset is inside.</summary>
		public bool Contains(string a_Name) { return false; }
		/// <summary>An asset by name, or null.</summary>
		public Object LoadAsset(string a_Name) { return null; }
		/// <summary>An asset by name and type, or null.</summary>
		public Object LoadAsset(string a_Name, System.Type a_Type) { return null; }
		/// <summary>An asset by name and type, or null.</summary>
		public T LoadAsset<T>(string a_Name) where T : Object { return null; }
	}
}
