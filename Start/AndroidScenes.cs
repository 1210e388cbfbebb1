// The Android device build's first scene, as the Unity player would load it from its scene file (none exists).
#if UNITY_ANDROID && DEVICE_BUILD
using UnityEngine;

/// <summary>
/// The Android first scene: AndroidLoadOBBThenProceed with its DownloadObbHelper, which waits for the expansion files and
/// then loads the desktop build's first scene (scConsoleManagersInit).
/// </summary>
public static class AndroidScenes
{
	/// <summary>
	/// The first scene of an Android device build.
	/// </summary>
	public const string LOAD_OBB_SCENE = "scAndroidLoadOBB";

	/// <summary>
	/// Registers the Android first scene; called first, so it gets build index 0.
	/// </summary>
	public static void Register()
	{
		EngineHost.RegisterScene(LOAD_OBB_SCENE, BuildLoadOBB);
	}

	/// <summary>
	/// One object holding the OBB helper and the component that starts it and then loads the console managers' scene.
	/// </summary>
	static void BuildLoadOBB()
	{
		GameObject l_Loader = new GameObject("AndroidLoadOBB");
		l_Loader.AddComponent<AndroidLoadOBBThenProceed>().m_DownloadOBBHelper = l_Loader.AddComponent<DownloadObbHelper>();
	}
}
#endif
