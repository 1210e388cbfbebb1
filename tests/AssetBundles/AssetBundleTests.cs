using System;
using System.IO;
using Xunit;

/// <summary>
/// The start's boot fetches the build's bundle from the servers' web host (LocalWebServer, in-process), caches it, and
/// boots on the shipped one without a server.
/// </summary>
public class AssetBundleTests
{
	private const string SERVER_MAP = "Server Valley";

	[Fact]
	public void FirstLaunchDownloadsANewerBundleAndCachesIt()
	{
		string l_Folder = AssetBundleKit.ServedFolder(SERVER_MAP);
		try
		{
			using (new LocalWebServer(AssetBundleKit.HTTP_PORT, l_Folder))
			{
				Assert.Equal(new[] { SERVER_MAP }, AssetBundleKit.LaunchToMenuMaps());
			}
			Assert.Equal(File.ReadAllBytes(Path.Combine(l_Folder, "files", "data")), File.ReadAllBytes(Path.Combine(AssetBundleKit.CacheFolder, "data")));
		}
		finally
		{
			Directory.Delete(AssetBundleKit.CacheFolder, true);
		}
	}

	[Fact]
	public void SecondLaunchLoadsTheSameHashFromTheCache()
	{
		string l_Folder = AssetBundleKit.ServedFolder(SERVER_MAP);
		try
		{
			using (new LocalWebServer(AssetBundleKit.HTTP_PORT, l_Folder))
			{
				AssetBundleKit.LaunchToMenuMaps();
				// The server keeps its manifest but no longer has the bundle: a download would fail.
				File.Delete(Path.Combine(l_Folder, "files", "data"));
				Assert.Equal(new[] { SERVER_MAP }, AssetBundleKit.LaunchToMenuMaps());
			}
		}
		finally
		{
			Directory.Delete(AssetBundleKit.CacheFolder, true);
		}
	}

	[Fact]
	public void AFailedBundleDownloadStillBootsToTheMenu()
	{
		string l_Folder = AssetBundleKit.ServedFolder(SERVER_MAP);
		// The server lists a newer bundle but no longer has it: the download fails.
		File.Delete(Path.Combine(l_Folder, "files", "data"));
		using (new LocalWebServer(AssetBundleKit.HTTP_PORT, l_Folder))
		{
			MainMenuManager l_Menu = MenuKit.Boot(new System.Collections.Generic.List<string>());
			Assert.NotNull(l_Menu);
			Assert.True(l_Menu.m_MainMenuParent.activeSelf);
		}
		Assert.False(File.Exists(Path.Combine(AssetBundleKit.CacheFolder, "data")));
	}

	[Fact]
	public void WithoutAServerTheManifestErrorPathBootsOnTheShippedBundle()
	{
		int l_Errors = 0;
		Action l_OnError = () => l_Errors++;
		jalvibexAssetBundleManager.OnAssetBundleManifestError += l_OnError;
		try
		{
			Assert.Equal(new[] { "Crater's Valley" }, AssetBundleKit.LaunchToMenuMaps());
			Assert.Equal(1, l_Errors);
			Assert.False(File.Exists(Path.Combine(AssetBundleKit.CacheFolder, "data")));
		}
		finally
		{
			jalvibexAssetBundleManager.OnAssetBundleManifestError -= l_OnError;
		}
	}
}
