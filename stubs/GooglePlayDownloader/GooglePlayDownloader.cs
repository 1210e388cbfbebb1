// Stand-in for the Google Play OBB Downloader plugin: this is not Android, so there are no expansion files.
/// <summary>Fetches Android expansion (OBB) files.</summary>
public static class GooglePlayDownloader
{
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

	/// <summary>The patch OBB path under a_ExpansionPath: null, there is none.</summary>
	public static string GetPatchOBBPath(string a_ExpansionPath)
	{
		return null;
	}

	/// <summary>Asks the store for the OBB files: nothing to fetch here.</summary>
	public static void FetchOBB()
	{
	}
}
