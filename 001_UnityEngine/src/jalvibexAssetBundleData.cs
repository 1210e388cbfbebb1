/*
 * Describes one asset bundle: its ID, name, remote path, whether it ships in the package, and the
 * scenes that need it. It also holds download-state fields that this class reads but never sets.
 * LocalDiskFileLocation builds a path under StreamingAssets/AssetBundles from the name.
 * RemoteServerFileURL fills version and platform into m_BundlePath and then appends the name.
 */
using UnityEngine;

public class jalvibexAssetBundleData
{
    public int m_BundleID = -1;
    public string m_BundleName = string.Empty;
    public string m_BundlePath = string.Empty;

    public bool m_BundleIsIncludedInPackage = false;

    public bool m_BundleIsBeingDownloaded = false;
    public jalvibexAssetBundle m_DownloadedAssetBundle = null;
    public bool m_BundleDownloadedWithError = false;

    public string[] m_RequiredForScenes = new string[0];

    public jalvibexAssetBundleData(int a_BundleID, string a_BundleName, string a_BundlePath, bool a_BundleIsIncludedInPackage, string[] a_RequiredForScenes)
    {
        m_BundleID = a_BundleID;
        m_BundleName = a_BundleName;
        m_BundlePath = a_BundlePath;
        m_BundleIsIncludedInPackage = a_BundleIsIncludedInPackage;
        m_RequiredForScenes = a_RequiredForScenes;
    }

    public string LocalDiskFileLocation
    {
        get
        {
            return Application.streamingAssetsPath + "/AssetBundles/" + m_BundleName;
        }
    }

    public string RemoteServerFileURL
    {
        get
        {
            string bundlePath = jalvibexBuildHelper.ReplaceStringWithVersionAndPlatform(m_BundlePath);
            // The name is appended with no separator, so m_BundlePath must end in one. For
            // example, "bundles/" plus "level1" gives "bundles/level1".
            return bundlePath + m_BundleName;
        }
    }

    public bool IsDownloaded
    {
        get
        {
            // A download that failed also counts, so this is true once a download has ended either
            // way. m_BundleDownloadedWithError tells a failure from a success.
            return (m_BundleDownloadedWithError || m_DownloadedAssetBundle != null);
        }
    }

    public bool IsNeededForScene(string a_SceneName)
    {
        // The comparison is exact and case-sensitive. An empty m_RequiredForScenes means the loop
        // never runs and the result is false.
        for (int rfsIndex = 0; rfsIndex < m_RequiredForScenes.Length; rfsIndex++)
        {
            if (a_SceneName == m_RequiredForScenes[rfsIndex])
            {
                return true;
            }
        }

        return false;
    }
}
