using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using UnityEngine;

/// <summary>Launches of the start on one data folder, and a folder of bundles for the servers' web host.</summary>
internal static class AssetBundleKit
{
	/// <summary>The port of the game's http://GAME_SERVER_HOST/ URLs.</summary>
	internal const int HTTP_PORT = 80;

	/// <summary>The bundle cache under the data folder (jalvibexAssetBundleManager's).</summary>
	internal static string CacheFolder { get { return LocalStorage.GetFullPath("AssetBundles"); } }

	/// <summary>A new launch: the catalogue's bundles not loaded yet, as a new process starts.</summary>
	internal static void Relaunch()
	{
		foreach (jalvibexAssetBundleData l_Bundle in jalvibexAssetBundleInfo.ASSET_BUNDLES)
		{
			l_Bundle.m_DownloadedAssetBundle = null;
			l_Bundle.m_BundleIsBeingDownloaded = false;
			l_Bundle.m_BundleDownloadedWithError = false;
		}
	}

	/// <summary>The start's boot to the signed-in menu, then its create-game page opened; gives the page's map names.</summary>
	internal static string[] LaunchToMenuMaps()
	{
		MenuKit.Boot(new List<string>());
		MenuKit.Find("CreateGameButton").GetComponent<NavigateTo>().OnClick();
		EngineHost.RunFrame();
		return CreateGameMenuManager.m_Instance.m_Map_GUI.m_Choices;
	}

	/// <summary>
	/// A folder for LocalWebServer: files/ with the shipped bundle, its maps file naming a_Map, under a hash of its own in
	/// the manifest beside it.
	/// </summary>
	internal static string ServedFolder(string a_Map)
	{
		string l_Folder = Path.Combine(Path.GetTempPath(), "bundles-" + Environment.ProcessId);
		string l_Files = Path.Combine(l_Folder, "files");
		if (Directory.Exists(l_Folder))
		{
			Directory.Delete(l_Folder, true);
		}
		Directory.CreateDirectory(l_Files);
		File.Copy(Path.Combine(Application.streamingAssetsPath, "AssetBundles", "data"), Path.Combine(l_Files, "data"));
		using (ZipArchive l_Bundle = ZipFile.Open(Path.Combine(l_Files, "data"), ZipArchiveMode.Update))
		{
			string l_Maps;
			using (StreamReader l_Reader = new StreamReader(l_Bundle.GetEntry("maps.xml").Open()))
			{
				l_Maps = l_Reader.ReadToEnd();
			}
			l_Bundle.GetEntry("maps.xml").Delete();
			Write(l_Bundle, "maps.xml", l_Maps.Replace("Crater's Valley", a_Map));
		}
		using (ZipArchive l_Manifest = ZipFile.Open(Path.Combine(l_Files, LocalWebServer.MANIFEST_FILENAME), ZipArchiveMode.Create))
		{
			Write(l_Manifest, "AssetBundleManifest", "data 0123456789abcdef0123456789abcdef");
		}
		return l_Folder;
	}

	private static void Write(ZipArchive a_Zip, string a_Name, string a_Text)
	{
		using (StreamWriter l_Writer = new StreamWriter(a_Zip.CreateEntry(a_Name).Open()))
		{
			l_Writer.Write(a_Text);
		}
	}
}
