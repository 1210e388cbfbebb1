using UnityEngine;
using System.Collections;

public class DownloadObbHelper : MonoBehaviour {
    /// <summary>
    /// This is simply returning an Android Build activity that does not use OBB's
    /// </summary>
    private static bool IsFullAndroidBuild { get { return false; } }

    /// <summary>
    /// Downloads the Android OBB and call's the |a_Callback| when we have the file downloaded
    /// </summary>
    public void StartDownloadingAndroidOBB(System.Action a_Callback) {
        // Off Android the callback runs immediately, before this method returns.
        if (Application.platform == RuntimePlatform.Android) {
            StartCoroutine(DownloadAndroidOBB(a_Callback));
        } else {
            a_Callback();
        }
    }

    /// <summary>
    /// Waits a set amount of time for the OBB's to be downloaded and call's a_Callback
    /// </summary>
    private IEnumerator DownloadAndroidOBB(System.Action a_Callback) {
        if (IsFullAndroidBuild) {
            a_Callback();
            yield break;
        }

        if (!GooglePlayDownloader.RunningOnAndroid()) {
            a_Callback();
            yield break;
        }

        // First pause so the tablet has a chance to download the OBB's off Google Play
        yield return null;

        var expPath = GooglePlayDownloader.GetExpansionFilePath();
        // Without external storage the caller still continues, just without the expansion files.
        if (string.IsNullOrEmpty(expPath)) {
            Debug.LogError("External storage is not available!");
            a_Callback();
            yield break;
        }

        var mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
        var patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);

        if (string.IsNullOrEmpty(mainPath) || (string.IsNullOrEmpty(patchPath) && m_RequiresPatchOBBFile)) {
            // Polls every half second with no time limit. It ends only when the paths appear or
            // this object is destroyed or disabled.
            while (string.IsNullOrEmpty(mainPath) || (string.IsNullOrEmpty(patchPath) && m_RequiresPatchOBBFile)) {
                Debug.Log ("Path still not ready yet, fetching OBB's and checking again shortly.");
                GooglePlayDownloader.FetchOBB();
                yield return new WaitForSeconds(0.5f);
                mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
                patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);
            }

            // Every path calls a_Callback exactly once.
            a_Callback();
        } else {
            a_Callback();
        }
    }

    /// <summary>
    /// When false, only the main OBB is waited for.
    /// </summary>
    [SerializeField]
    private bool m_RequiresPatchOBBFile = false;
}
