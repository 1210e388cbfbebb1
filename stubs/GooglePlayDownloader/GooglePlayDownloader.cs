// Stand-in for the Google Play OBB Downloader plugin. Desktop build: not Android, so there are no expansion files. Android
// device build: a device whose main expansion file is already in place, so there is nothing to fetch.
/// <summary>Fetches Android expansion (OBB) files.</summary>
public static class GooglePlayDownloader
{
#if UNITY_ANDROID
	/// <summary>True: the Android device build.</summary>
	public static bool RunningOnAndroid()
	{
		return true;
	}

	/// <summary>The expansion file folder on the device's storage.</summary>
	public static string GetExpansionFilePath()
	{
		return UnityEngine.Application.persistentDataPath + "/obb";
	}

	/// <summary>The main OBB path under a_ExpansionPath: in place.</summary>
	public static string GetMainOBBPath(string a_ExpansionPath)
	{
		return a_ExpansionPath + "/main.obb";
	}
#else
	/// <summary>False: not running on Android.</summary>
	public static bool RunningOnAndroid()
	{
		return false;
	}

	/// <summary>The expansion file folder: null, there is no external storage.</summary>
	public static string GetExpansionFilePath()
	{
		return null;
	}

	/// <summary>The main OBB path under a_ExpansionPath: null, there is none.</summary>
	public static string GetMainOBBPath(string a_ExpansionPath)
	{
		return null;
	}
#endif

	/// <summary>The patch OBB path under a_ExpansionPath: null, there is none (the game needs only the main one).</summary>
	public static string GetPatchOBBPath(string a_ExpansionPath)
	{
		return null;
	}

	/// <summary>Asks the store for the OBB files: nothing to fetch here.</summary>
	public static void FetchOBB()
	{
	}
}
