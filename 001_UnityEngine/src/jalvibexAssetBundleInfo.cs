/// <summary>
/// The asset bundles of this build: none, so everything loads from Resources.
/// </summary>
public static class jalvibexAssetBundleInfo
{
	public static readonly jalvibexAssetBundleData[] ASSET_BUNDLES = new jalvibexAssetBundleData[0];
}
