using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Loads from registered bundles in the order they were added, then falls back to Resources with
/// the full path.
/// </summary>
public class jalvibexResources
{
	public class AssetBundleWrapper
	{
		public jalvibexAssetBundle m_AssetBundle;
		public jalvibexAssetBundleData m_JALVIBEXAssetBundleDetails;
	}

	#region Static functions
	// Static variables
	static List<AssetBundleWrapper> m_ResourceAssetBundles = new List<AssetBundleWrapper>();

	/// <summary>
	/// A plain public delegate field, not an event, so assigning it replaces any earlier handlers.
	/// </summary>
	public static System.Action<AssetBundleWrapper> OnResourcesAssetBundleAdded;
	private static void OnResourcesAssetBundleAddedEvent( AssetBundleWrapper a_AssetBundleWrapper )
	{
		if( OnResourcesAssetBundleAdded != null )
		{
			OnResourcesAssetBundleAdded( a_AssetBundleWrapper );
		}
	}

	public static void AddResourceAssetBundle( jalvibexAssetBundle a_JALVIBEXAssetBundle, jalvibexAssetBundleData a_AssetBundleDetails )
	{
		AssetBundleWrapper l_AssetBundleWrapper = new AssetBundleWrapper() { m_AssetBundle = a_JALVIBEXAssetBundle, m_JALVIBEXAssetBundleDetails = a_AssetBundleDetails };
		AddResourceAssetBundle( l_AssetBundleWrapper );
	}

	public static void AddResourceAssetBundle( AssetBundleWrapper a_AssetBundleWrapper )
	{
		// No duplicate check is made. A bundle added twice is searched twice, and
		// GetAssetBundleWrapper returns the first match.
		m_ResourceAssetBundles.Add( a_AssetBundleWrapper );

		OnResourcesAssetBundleAddedEvent( a_AssetBundleWrapper );
	}

	public static AssetBundleWrapper GetAssetBundleWrapper( string a_AssetBundleName )
	{
		for( int i = 0; i < m_ResourceAssetBundles.Count; ++i )
		{
			if( m_ResourceAssetBundles[i].m_JALVIBEXAssetBundleDetails.m_BundleName == a_AssetBundleName )
			{
				return m_ResourceAssetBundles[i];
			}
		}

		return null;
	}

	public static T Load<T>( string a_Path ) where T : UnityEngine.Object
	{
		if( string.IsNullOrEmpty( a_Path ) )
		{
			return null;
		}

		// Until a bundle is registered, loading goes straight to Resources.
		if( m_ResourceAssetBundles == null || m_ResourceAssetBundles.Count == 0 )
		{
			return Resources.Load<T>( a_Path );
		}

		// So sometimes the asset will be in folders, ie a_Path = "PathToAssetBundles/Prefabs/MyChildFolder/MyPrefab"
		// but in the asset bundle it will be at "PathToAssetBundles/Prefabs/MyPrefab", so we need to strip any path
		// info out and just get the asset name at the end of the path.
		string[] l_PathSplit = a_Path.Split( '/' );
		// Both separators are stripped, e.g. "Prefabs/Sub\\MyPrefab" gives "MyPrefab". A trailing
		// separator leaves an empty name.
		string l_PrefabPath = l_PathSplit[l_PathSplit.Length-1];
		l_PathSplit = l_PrefabPath.Split( '\\' );
		l_PrefabPath = l_PathSplit[l_PathSplit.Length-1];

		for( int i = 0; i < m_ResourceAssetBundles.Count; ++i )
		{
			AssetBundleWrapper l_RAB = m_ResourceAssetBundles[i];
			// Only the bare name is matched, so assets with the same name in different folders
			// collide. The first bundle returning a non-null T wins.
			if( l_RAB.m_AssetBundle != null && l_RAB.m_AssetBundle.Contains( l_PrefabPath ) )
			{
				T l_Asset = l_RAB.m_AssetBundle.LoadAsset<T>( l_PrefabPath );
				if( l_Asset != null )
				{
					return l_Asset;
				}
			}
		}

		// The fallback uses the full original path, not the stripped name.
		T l_FallBackAsset = Resources.Load<T>( a_Path );
		if( l_FallBackAsset == null )
		{
			Debug.LogWarning( "!!! Couldnt find the asset [" + a_Path + "] aka (" + l_PrefabPath + ") in any of the [" + m_ResourceAssetBundles.Count + "] asset bundles, or in resources." );
		}

		return l_FallBackAsset;
	}

	/// <summary>
	/// Same lookup order as Load&lt;T&gt;, without a type filter.
	/// </summary>
	public static Object Load( string a_Path )
	{
		if( string.IsNullOrEmpty( a_Path ) )
		{
			return null;
		}
		
		if( m_ResourceAssetBundles == null || m_ResourceAssetBundles.Count == 0 )
		{
			return Resources.Load( a_Path );
		}
		
		// So sometimes the asset will be in folders, ie a_Path = "PathToAssetBundles/Prefabs/MyChildFolder/MyPrefab"
		// but in the asset bundle it will be at "PathToAssetBundles/Prefabs/MyPrefab", so we need to strip any path
		// info out and just get the asset name at the end of the path.
		string[] l_PathSplit = a_Path.Split( '/' );
		string l_PrefabPath = l_PathSplit[l_PathSplit.Length-1];
		l_PathSplit = l_PrefabPath.Split( '\\' );
		l_PrefabPath = l_PathSplit[l_PathSplit.Length-1];
		
		for( int i = 0; i < m_ResourceAssetBundles.Count; ++i )
		{
			AssetBundleWrapper l_RAB = m_ResourceAssetBundles[i];
			if( l_RAB.m_AssetBundle != null && l_RAB.m_AssetBundle.Contains( l_PrefabPath ) )
			{
				Object l_Asset = l_RAB.m_AssetBundle.LoadAsset( l_PrefabPath );
				if( l_Asset != null )
				{
					return l_Asset;
				}
			}
		}
		
		Object l_FallBackAsset = Resources.Load( a_Path );
		if( l_FallBackAsset == null )
		{
			Debug.LogWarning( "!!! Couldnt find the asset [" + a_Path + "] aka (" + l_PrefabPath + ") in any of the [" + m_ResourceAssetBundles.Count + "] asset bundles, or in resources." );
		}
		
		return l_FallBackAsset;
	}

	/// <summary>
	/// Same lookup order as Load&lt;T&gt;, filtered by a_Type in both the bundles and Resources.
	/// </summary>
	public static Object Load( string a_Path, System.Type a_Type )
	{
		if( string.IsNullOrEmpty( a_Path ) )
		{
			return null;
		}
		
		if( m_ResourceAssetBundles == null || m_ResourceAssetBundles.Count == 0 )
		{
			return Resources.Load( a_Path, a_Type );
		}
		
		// So sometimes the asset will be in folders, ie a_Path = "PathToAssetBundles/Prefabs/MyChildFolder/MyPrefab"
		// but in the asset bundle it will be at "PathToAssetBundles/Prefabs/MyPrefab", so we need to strip any path
		// info out and just get the asset name at the end of the path.
		string[] l_PathSplit = a_Path.Split( '/' );
		string l_PrefabPath = l_PathSplit[l_PathSplit.Length-1];
		l_PathSplit = l_PrefabPath.Split( '\\' );
		l_PrefabPath = l_PathSplit[l_PathSplit.Length-1];
		
		for( int i = 0; i < m_ResourceAssetBundles.Count; ++i )
		{
			AssetBundleWrapper l_RAB = m_ResourceAssetBundles[i];
			if( l_RAB.m_AssetBundle != null && l_RAB.m_AssetBundle.Contains( l_PrefabPath ) )
			{
				Object l_Asset = l_RAB.m_AssetBundle.LoadAsset( l_PrefabPath, a_Type );
				if( l_Asset != null )
				{
					return l_Asset;
				}
			}
		}
		
		Object l_FallBackAsset = Resources.Load( a_Path, a_Type );
		if( l_FallBackAsset == null )
		{
			Debug.LogWarning( "!!! Couldnt find the asset [" + a_Path + "] aka (" + l_PrefabPath + ") of type [" + a_Type + "] in any of the [" + m_ResourceAssetBundles.Count + "] asset bundles, or in resources." );
		}
		
		return l_FallBackAsset;
	}
	#endregion
}
