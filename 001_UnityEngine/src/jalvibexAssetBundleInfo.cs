/// <summary>
/// The asset bundles of this build: "data", the data files the game reads through jalvibexResources (maps,
/// achievements, language files), needed for the main menu. It ships in the streaming assets beside the manifest of
/// the shipped bundles (Start/AssetBundles.targets builds both), and a newer one is fetched from the game's host.
/// </summary>
public static class jalvibexAssetBundleInfo
{
	public static readonly jalvibexAssetBundleData[] ASSET_BUNDLES = new jalvibexAssetBundleData[]
	{
		new jalvibexAssetBundleData( 0, "data", "http://" + NetworkInstance.IP_ADDRESS + "/files/", true, new string[] { "scMainMenu" } ),
	};
}
