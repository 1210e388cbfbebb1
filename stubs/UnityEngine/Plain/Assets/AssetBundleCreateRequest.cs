// Stand-in for Unity's UnityEngine.AssetBundleCreateRequest (engine host): a bundle load, finished when made.
namespace UnityEngine
{
	/// <summary>The loading of an AssetBundle.</summary>
	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundleCreateRequest(AssetBundle a_Bundle)
		{
			assetBundle = a_Bundle;
			Finish();
		}

		/// <summary>The loaded bundle, or null when the file was not a bundle.</summary>
		public AssetBundle assetBundle { get; private set; }
	}
}
