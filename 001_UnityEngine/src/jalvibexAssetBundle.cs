/*
 * Wraps a Unity AssetBundle so callers can query and load from it without a null check of their
 * own. When the wrapped bundle is null, no Unity call is made: GetAllAssetNames and every
 * LoadAsset overload return null, and Contains returns false. Otherwise each method passes its
 * arguments straight to the matching AssetBundle method.
 */
using System;
using UnityEngine;

public class jalvibexAssetBundle
{
    private AssetBundle m_AssetBundle;

    public jalvibexAssetBundle(AssetBundle a_AssetBundle)
    {
        m_AssetBundle = a_AssetBundle;
    }

    public string[] GetAllAssetNames()
    {
        if (m_AssetBundle != null)
        {
            return m_AssetBundle.GetAllAssetNames();
        }

        return null;
    }

    public bool Contains(string a_Name)
    {
        if (m_AssetBundle != null)
        {
            return m_AssetBundle.Contains(a_Name);
        }

        return false;
    }

    /// <summary>
    /// The generic overload returns the asset already typed as T, so callers need no cast. It still
    /// gives null when there is no bundle.
    /// </summary>
    public T LoadAsset<T>(string a_Name) where T : UnityEngine.Object
    {
        if (m_AssetBundle != null)
        {
            return m_AssetBundle.LoadAsset<T>(a_Name);
        }

        return null;
    }

    public UnityEngine.Object LoadAsset(string a_Name)
    {
        if (m_AssetBundle != null)
        {
            return m_AssetBundle.LoadAsset(a_Name);
        }

        return null;
    }

    public UnityEngine.Object LoadAsset(string a_Name, Type a_Type)
    {
        if (m_AssetBundle != null)
        {
            return m_AssetBundle.LoadAsset(a_Name, a_Type);
        }

        return null;
    }
}
