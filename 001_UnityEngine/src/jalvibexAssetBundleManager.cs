/*
 * Serves requests for sets of bundle records. A request whose bundles all report downloaded fires
 * its callback at once. Otherwise it is queued, and each of its bundles not already in flight gets
 * its own coroutine. Every coroutine waits on one shared manifest load, then compares that
 * bundle's local and server manifest hashes. The result decides between a server download with
 * caching and a load from the disk cache or streaming assets. On success the bundle is stored on
 * its record, registered with jalvibexResources, and finished requests are completed. On failure
 * every queued request naming the bundle fails. The active WWW lists feed the progress queries.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The asset bundle manager is responsible for asset bundle initialization (checking for updates on the server) and to
/// load asset bundles asynchronously from the server or local caching if available.
/// </summary>
public class jalvibexAssetBundleManager : MonoBehaviourSingletonPersistent<jalvibexAssetBundleManager>
{
	/// <summary>
	/// One pending request: the bundles it needs and the callback to fire once, with true when all
	/// report downloaded or with false when any of them fails.
	/// </summary>
	public class AssetBundleLoadingCallback
	{
		public List<jalvibexAssetBundleData> m_AssetBundlesRequired;
		public System.Action<bool> m_Callback;

		public AssetBundleLoadingCallback( List<jalvibexAssetBundleData> a_AssetBundlesRequired, System.Action<bool> a_Callback )
		{
			m_AssetBundlesRequired = a_AssetBundlesRequired;
			m_Callback = a_Callback;
		}

		/// <summary>
		/// An empty list counts as complete; otherwise the loop stops at the first bundle not yet
		/// downloaded.
		/// </summary>
		public bool IsComplete
		{
			get
			{
				for( int i = 0; i < m_AssetBundlesRequired.Count; ++i )
				{
					jalvibexAssetBundleData l_ABD = m_AssetBundlesRequired[i];
					if( !l_ABD.IsDownloaded )
					{
						return false;
					}
				}

				return true;
			}
		}
	}

	/// <summary>
	/// Name of the saved copy of the server manifest, written beside the cached bundles so the next
	/// run compares hashes against the versions actually on disk.
	/// </summary>
	private const string ASSET_BUNDLE_SAVED_VERSION_FILENAME = "AssetBundleSavedVersion";
	private const string ASSET_BUNDLE_LOCAL_CACHING_FOLDER = "AssetBundles";

	private const string ASSET_BUNDLE_MANIFEST_FILENAME = "AssetBundleManifest";

	private const string ASSET_BUNDLE_STREAMING_ASSETS_DIRECTORY = "AssetBundles";
	/// <summary>
	/// Manifest bundle file shipped under streaming assets, used only when no saved copy exists in
	/// local storage.
	/// </summary>
	private const string ASSET_BUNDLE_STREAMING_ASSETS_MANIFEST_FILENAME = "XboxOne";

	/// <summary>
	/// When set in the editor, every bundle load goes straight down the error path instead of
	/// loading anything.
	/// </summary>
	public bool m_FakeAssetBundlesInEditor;

	/// <summary>
	/// Scene that filters the per-scene progress queries; null or empty means every active call
	/// counts.
	/// </summary>
	private string m_CurrentSceneToCheckForActiveWWWCalls;

	/// <summary>
	/// Set when the manifest load starts and never cleared here, so the manifest is fetched at most
	/// once per instance.
	/// </summary>
	private bool m_LoadingAssetBundleManifest = false;
	private bool m_FinishedLoadingAssetBundleManifest = false;
	/// <summary>
	/// Stays null until the manifest load ends, and bundle coroutines poll it every frame; on any
	/// manifest error it is set to the local manifest.
	/// </summary>
	private AssetBundleManifest m_ServerAssetBundleManifest = null;
	private AssetBundleManifest m_LocalAssetBundleManifest = null;
	/// <summary>
	/// Raw bytes of the downloaded manifest, written to the saved-version file after each
	/// successful bundle download.
	/// </summary>
	private byte[] m_ServerAssetBundleManifestBytes = null;

	List<AssetBundleLoadingCallback> m_AssetBundleLoadingCallbacks = new List<AssetBundleLoadingCallback>();

	/// <summary>
	/// Every in-flight request, the manifest download included; drives the overall progress
	/// figures.
	/// </summary>
	List<WWW> m_ActiveWWWCalls = new List<WWW>();
	/// <summary>
	/// Bundle downloads only, each paired with its record so progress can be filtered by scene.
	/// </summary>
	List<KeyValuePair<jalvibexAssetBundleData,WWW>> m_ActiveWWWCallsWithAssetBundle = new List<KeyValuePair<jalvibexAssetBundleData, WWW>>();


	/// <summary>
	/// Raised once per failed manifest load; the helper does nothing when no handler is subscribed.
	/// </summary>
	public static event System.Action OnAssetBundleManifestError;
	private static void OnAssetBundleManifestErrorEvent()
	{
		if( OnAssetBundleManifestError != null )
		{
			OnAssetBundleManifestError();
		}
	}

	/// <summary>
	/// Raised for each failed bundle load, except for the already-loaded cache error that is
	/// deliberately passed over.
	/// </summary>
	public static event System.Action<jalvibexAssetBundleData> OnAssetBundleDownloadError;
	private static void OnAssetBundleDownloadErrorEvent( jalvibexAssetBundleData a_AssetBundleData )
	{
		if( OnAssetBundleDownloadError != null )
		{
			OnAssetBundleDownloadError( a_AssetBundleData );
		}
	}


	public string CurrentSceneToCheckForActiveWWWCalls
	{
		get { return m_CurrentSceneToCheckForActiveWWWCalls; }
	}

	public bool IsLoadingAssetBundleManifest
	{
		get { return m_LoadingAssetBundleManifest; }
	}

	public bool HasFinishedLoadingAssetBundleManifest
	{
		get { return m_FinishedLoadingAssetBundleManifest; }
	}

	public AssetBundleManifest ServerAssetBundleManifest
	{
		get { return m_ServerAssetBundleManifest; }
	}

	public AssetBundleManifest LocalAssetBundleManifest
	{
		get { return m_LocalAssetBundleManifest; }
	}

	/// <summary>
	/// Requires the load to have both started and finished while no server manifest is stored.
	/// </summary>
	public bool GotErrorLoadingAssetBundleManifest
	{
		get { return IsLoadingAssetBundleManifest && HasFinishedLoadingAssetBundleManifest && ServerAssetBundleManifest == null; }
	}

	protected override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// Reads m_DownloadedAssetBundle directly; a scene that needs no bundles returns true.
	/// </summary>
	public bool AreAllAssetBundlesLoadedForScene( string a_SceneName )
	{
		List<jalvibexAssetBundleData> l_ListOfBundlesNeeded = AssetBundlesRequiredForScene( a_SceneName );
		for( int i = 0; i < l_ListOfBundlesNeeded.Count; ++i )
		{
			jalvibexAssetBundleData l_ABD = l_ListOfBundlesNeeded[i];
			if( l_ABD.m_DownloadedAssetBundle == null )
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Builds a new list on every call, in ASSET_BUNDLES order, so callers may keep or change it
	/// freely.
	/// </summary>
	public List<jalvibexAssetBundleData> AssetBundlesRequiredForScene( string a_SceneName )
	{
		List<jalvibexAssetBundleData> l_ListOfBundlesNeeded = new List<jalvibexAssetBundleData>();

		for( int i = 0; i < jalvibexAssetBundleInfo.ASSET_BUNDLES.Length; ++i )
		{
			jalvibexAssetBundleData l_ABD = jalvibexAssetBundleInfo.ASSET_BUNDLES[i];
			if( l_ABD.IsNeededForScene( a_SceneName ) )
			{
				l_ListOfBundlesNeeded.Add( l_ABD );
			}
		}

		return l_ListOfBundlesNeeded;
	}

	/// <summary>
	/// Walks backward so RemoveAt does not shift entries still to be visited; each completed
	/// request fires with true and is dropped, so it fires only once.
	/// </summary>
	private void CheckForAssetBundleCallbackCompletion()
	{
		for( int i = m_AssetBundleLoadingCallbacks.Count-1; i >= 0; --i )
		{
			AssetBundleLoadingCallback l_ABL = m_AssetBundleLoadingCallbacks[i];
			if( l_ABL.IsComplete )
			{
				// Success!
				Debug.Log( "!!! Just finished loading all the asset bundles required! Hitting the callback now..." );
				l_ABL.m_Callback( true );

				m_AssetBundleLoadingCallbacks.RemoveAt( i );
			}
		}
	}
	
	/// <summary>
	/// Copies the whole ASSET_BUNDLES table into a new list that the queued request then owns.
	/// </summary>
	public bool LoadAllAssetBundles( System.Action<bool> a_Callback )
	{
		List<jalvibexAssetBundleData> l_AssetBundlesToLoad = new List<jalvibexAssetBundleData>( jalvibexAssetBundleInfo.ASSET_BUNDLES );
		return LoadAssetBundles( l_AssetBundlesToLoad, a_Callback );
	}

	public bool LoadAssetBundlesForScene( string a_SceneName, System.Action<bool> a_Callback )
	{
		List<jalvibexAssetBundleData> l_AssetBundlesToLoad = AssetBundlesRequiredForScene( a_SceneName );
		return LoadAssetBundles( l_AssetBundlesToLoad, a_Callback );
	}
	
	public bool LoadAssetBundle( string a_BundleName, System.Action<bool> a_CompleteCallback )
	{
		string[] l_BundleList = { a_BundleName };
		return LoadAssetBundles( l_BundleList, a_CompleteCallback );
	}
	
	/// <summary>
	/// Maps names to records by exact match on m_BundleName and silently drops unknown names. If
	/// none match, the callback fires with false and the method returns true, meaning the callback
	/// has already run.
	/// </summary>
	public bool LoadAssetBundles( string[] a_BundleNames, System.Action<bool> a_CompleteCallback )
	{
		List<jalvibexAssetBundleData> l_AssetBundleList = new List<jalvibexAssetBundleData>();
		
		for( int i = 0; i < a_BundleNames.Length; ++i )
		{
			for( int j = 0; j < jalvibexAssetBundleInfo.ASSET_BUNDLES.Length; ++j )
			{
				if( jalvibexAssetBundleInfo.ASSET_BUNDLES[j].m_BundleName == a_BundleNames[i] )
				{
					l_AssetBundleList.Add( jalvibexAssetBundleInfo.ASSET_BUNDLES[j] );
					break;
				}
			}
		}
		
		if( l_AssetBundleList.Count == 0 )
		{
			string l_BundleList = string.Empty;
			for( int i = 0; i < a_BundleNames.Length; ++i )
			{
				l_BundleList += a_BundleNames[i];
				if( i < a_BundleNames.Length-1 )
				{
					l_BundleList += ", ";
				}
			}

			a_CompleteCallback( false );

			return true;
		}
		
		return LoadAssetBundles( l_AssetBundleList, a_CompleteCallback );
	}

	/// <summary>
	/// Returns true when the callback has already fired, which here happens only when every bundle
	/// reports downloaded (an empty list included); false means it will fire later from a bundle
	/// coroutine.
	/// </summary>
	public bool LoadAssetBundles( List<jalvibexAssetBundleData> a_AssetBundles, System.Action<bool> a_CompleteCallback )
	{
		bool l_AllFinishedDownloading = true;
		for( int i = 0; i < a_AssetBundles.Count; ++i )
		{
			jalvibexAssetBundleData l_ABD = a_AssetBundles[i];
			if( !l_ABD.IsDownloaded )
			{
				l_AllFinishedDownloading = false;
				break;
			}
		}

		if( l_AllFinishedDownloading )
		{
			Debug.Log( "All bundles are already downloaded - hitting callback!" );
			a_CompleteCallback( true );
			return true;
		}
		else
		{
			// Add the callback to the list
			m_AssetBundleLoadingCallbacks.Add( new AssetBundleLoadingCallback( a_AssetBundles, a_CompleteCallback ) );

			// The request is queued before any coroutine starts, so it is already in the list that
			// completion and failure scan. A bundle already flagged as downloading gets no second
			// coroutine; the request waits on the running one.
			for( int i = 0; i < a_AssetBundles.Count; ++i )
			{
				jalvibexAssetBundleData l_ABD = a_AssetBundles[i];
				if( !l_ABD.m_BundleIsBeingDownloaded )
				{
					// Only AssetBundleLoadFailed clears this flag, so a failed bundle can be
					// requested again, while after success it stays set.
					l_ABD.m_BundleIsBeingDownloaded = true;
					StartLoadingAssetBundle( l_ABD );
				}
				else
				{
					Debug.Log( "Request included asset bundle that is currently being downloaded - will wait for it to finish..." );
				}
			}
		}

		return false;
	}

	// Async-ing function to load asset bundle
	private void StartLoadingAssetBundle( jalvibexAssetBundleData a_AssetBundleDetails )
	{
		StartCoroutine( LoadAssetBundle( a_AssetBundleDetails ) );
	}

	/// <summary>
	/// Runs once, started by the first bundle coroutine. It loads the local manifest synchronously
	/// and then downloads the server manifest. On success both the manifest and its raw bytes are
	/// kept. On any error the event fires and the local manifest is used as the server one, which
	/// ends the bundle coroutines' wait.
	/// </summary>
	private System.Collections.IEnumerator LoadAssetBundleManifest()
	{
		m_LoadingAssetBundleManifest = true;
		m_FinishedLoadingAssetBundleManifest = false;

		// The local manifest: the saved copy of the server's for the cached bundles, else the shipped one.
		string l_LocalManifestPath = LocalStorage.GetFullPath( ASSET_BUNDLE_LOCAL_CACHING_FOLDER + "/" + ASSET_BUNDLE_SAVED_VERSION_FILENAME );
		if( !LocalStorage.HasFileAtPath( l_LocalManifestPath, false ) )
		{
			l_LocalManifestPath = JALVIBEXApplication.streamingAssetsPath + "/" + ASSET_BUNDLE_STREAMING_ASSETS_DIRECTORY + "/" + ASSET_BUNDLE_STREAMING_ASSETS_MANIFEST_FILENAME;
		}
		m_LocalAssetBundleManifest = AssetBundle.LoadFromFile( l_LocalManifestPath ).LoadAsset<AssetBundleManifest>( ASSET_BUNDLE_MANIFEST_FILENAME );

		string l_URL = jalvibexBuildHelper.ReplaceStringWithVersionAndPlatform( "http://" + NetworkInstance.IP_ADDRESS + "/files/" );
		Debug.Log( "Downloading Asset Bundle Manifest from [" + l_URL + "]..." );

		WWW l_ManifestWWW = new WWW( l_URL );
		// Only the overall list tracks this call, so it counts toward overall progress but never
		// toward per-scene progress.
		m_ActiveWWWCalls.Add( l_ManifestWWW );
		yield return l_ManifestWWW;
		m_ActiveWWWCalls.Remove( l_ManifestWWW );

		// Set before the result is checked, so it reads true after a failure as well.
		m_FinishedLoadingAssetBundleManifest = true;
		
		if( string.IsNullOrEmpty( l_ManifestWWW.error ) )
		{
			AssetBundle l_ManifestAB = l_ManifestWWW.assetBundle;
			if( l_ManifestAB != null )
			{
				m_ServerAssetBundleManifest = l_ManifestAB.LoadAsset<AssetBundleManifest>( ASSET_BUNDLE_MANIFEST_FILENAME );
				m_ServerAssetBundleManifestBytes = l_ManifestWWW.bytes;
				Debug.Log( "Got Asset Bundle Manifest!" );
			}
			else
			{
				Debug.LogError( "Manifest Asset Bundle is null for URL [" + l_URL + "].");

				OnAssetBundleManifestErrorEvent();
				m_ServerAssetBundleManifest = m_LocalAssetBundleManifest;
			}
		}
		else
		{
			Debug.LogError( "Got error downloading manifest from [" + l_URL + "]. Error was [" + l_ManifestWWW.error + "]." );

			OnAssetBundleManifestErrorEvent();
			m_ServerAssetBundleManifest = m_LocalAssetBundleManifest;
		}
	}

	/// <summary>
	/// Per-bundle coroutine; it starts the manifest load if no coroutine has yet, then yields one
	/// frame at a time until a server manifest exists.
	/// </summary>
	private System.Collections.IEnumerator LoadAssetBundle( jalvibexAssetBundleData a_AssetBundleDetails )
	{
		Debug.Log( "!!! Going to get asset bundle [" + a_AssetBundleDetails.m_BundleID + "] - [" + a_AssetBundleDetails.m_BundleName + "]..." );

		if( !m_LoadingAssetBundleManifest )
		{
			StartCoroutine( LoadAssetBundleManifest() );
		}

		while( m_ServerAssetBundleManifest == null )
		{
			yield return null;
		}

		// Equal hashes mean the local copy is current. When the server manifest fell back to the
		// local one, both lookups hit the same manifest and always match, so the download branch
		// only runs once downloaded manifest bytes are in hand.
		Hash128 l_LocalHash = m_LocalAssetBundleManifest.GetAssetBundleHash( a_AssetBundleDetails.m_BundleName );
		Hash128 l_ServerHash = m_ServerAssetBundleManifest.GetAssetBundleHash( a_AssetBundleDetails.m_BundleName );
		Debug.LogError( "For AB [" + a_AssetBundleDetails.m_BundleName + "], got hash match [" + (l_LocalHash == l_ServerHash) + "].\nLocal: " + l_LocalHash + ", Server: " + l_ServerHash );

		jalvibexAssetBundle l_JALVIBEXAssetBundle = null;

		// This is used so we can mimic downloading from the server, without having to download from the server, nice.
		if( Application.isEditor && m_FakeAssetBundlesInEditor )
		{
			Debug.LogError( "Error: Not yet implemented fake asset bundle loading in editor!" );
			// The editor flag takes the full failure path: the record is marked, the event fires
			// and every queued request naming this bundle fails.
			a_AssetBundleDetails.m_BundleDownloadedWithError = true;
			OnAssetBundleDownloadErrorEvent( a_AssetBundleDetails );
			AssetBundleLoadFailed( a_AssetBundleDetails );
			yield break;
		}

		// Load from server
		if( l_LocalHash != l_ServerHash )
		{
			string l_URL = a_AssetBundleDetails.RemoteServerFileURL;

			Debug.Log( "Server has is different from local hash, going to download the asset bundle from the server now..." );

			// The download is tracked in both lists until it ends, then removed from both whatever
			// the outcome.
			WWW l_WWW = new WWW( l_URL );
			m_ActiveWWWCalls.Add( l_WWW );

			KeyValuePair<jalvibexAssetBundleData, WWW> l_KVP = new KeyValuePair<jalvibexAssetBundleData, WWW>( a_AssetBundleDetails, l_WWW );
			m_ActiveWWWCallsWithAssetBundle.Add( l_KVP );

			yield return l_WWW;

			m_ActiveWWWCallsWithAssetBundle.Remove( l_KVP );
			m_ActiveWWWCalls.Remove( l_WWW );

			if( !string.IsNullOrEmpty( l_WWW.error ) )
			{
				Debug.LogError( "!!! Error downloading asset bundle [" + a_AssetBundleDetails.m_BundleID + "] - [" + a_AssetBundleDetails.m_BundleName + "] from url [" + l_URL + "]! Error was:\n" + l_WWW.error );
				a_AssetBundleDetails.m_BundleDownloadedWithError = true;

				// This one error still marks the record and fails its requests, but does not raise
				// the download error event.
				if( l_WWW.error.Contains("Cannot load cached AssetBundle. A file of the same name is already loaded from another AssetBundle.") )
				{
					// Workaround for TD-5906. We need the ability to ignore this error for now (it's non fatal).
				}
				else
				{
					OnAssetBundleDownloadErrorEvent( a_AssetBundleDetails );
				}
				AssetBundleLoadFailed( a_AssetBundleDetails );
				yield break;
			}
			else
			{
				AssetBundle l_DownloadedBundle = l_WWW.assetBundle;
				if( l_DownloadedBundle != null )
				{
					Debug.Log( "!!! SUCCESS! Finished download asset bundle [" + a_AssetBundleDetails.m_BundleID + "] - [" + a_AssetBundleDetails.m_BundleName + "] from url [" + l_URL + "]!" );

					l_JALVIBEXAssetBundle = new jalvibexAssetBundle( l_DownloadedBundle );
					// Caches the bundle bytes and rewrites the saved manifest, so on the next run
					// this bundle's local hash equals the server's and it loads from disk.
					LocalStorage.SaveBytes( LocalStorage.GetFullPath( ASSET_BUNDLE_LOCAL_CACHING_FOLDER + "/" + a_AssetBundleDetails.m_BundleName ), l_WWW.bytes, false );
					LocalStorage.SaveBytes( LocalStorage.GetFullPath( ASSET_BUNDLE_LOCAL_CACHING_FOLDER + "/" + ASSET_BUNDLE_SAVED_VERSION_FILENAME ), m_ServerAssetBundleManifestBytes, false );
				}
				else
				{
					Debug.LogError( "!!! Failure! Finished downloading asset bundle [" + a_AssetBundleDetails.m_BundleID + "] - [" + a_AssetBundleDetails.m_BundleName + "] from url [" + l_URL + "], but there was no asset bundle!" );
					a_AssetBundleDetails.m_BundleDownloadedWithError = true;
					OnAssetBundleDownloadErrorEvent( a_AssetBundleDetails );
					AssetBundleLoadFailed( a_AssetBundleDetails );
					yield break;
				}
			}
		}
		else
		{
			Debug.Log( "Server hash is the same as local hash, just loading bundle from local disk caching" );

			string l_FilePath = LocalStorage.GetFullPath( ASSET_BUNDLE_LOCAL_CACHING_FOLDER + "/" + a_AssetBundleDetails.m_BundleName );
			// Falls back to the shipped streaming-assets copy when no cached file exists; the
			// bundle itself is then loaded asynchronously.
			if( !LocalStorage.HasFileAtPath( l_FilePath, false ) )
			{
				l_FilePath = JALVIBEXApplication.streamingAssetsPath + "/AssetBundles/" + a_AssetBundleDetails.m_BundleName;
			}
			AssetBundleCreateRequest l_ABCR = AssetBundle.LoadFromFileAsync( l_FilePath );
			yield return l_ABCR;

			AssetBundle l_LocalAssetBundle = l_ABCR.assetBundle;
			if( l_LocalAssetBundle != null)
			{
				l_JALVIBEXAssetBundle = new jalvibexAssetBundle( l_LocalAssetBundle );
			}
			else
			{
				Debug.LogError( "!!! Failure! Grabbed file from [" + l_FilePath + "], but the asset bundle is null!" );
				a_AssetBundleDetails.m_BundleDownloadedWithError = true;
				OnAssetBundleDownloadErrorEvent( a_AssetBundleDetails );
				AssetBundleLoadFailed( a_AssetBundleDetails );
				yield break;
			}
		}

		AssetBundleLoaded( a_AssetBundleDetails, l_JALVIBEXAssetBundle );

		// Invoke garbage collection once the bundle has been downloaded, lets do it now.
		System.GC.Collect();
	}

	/// <summary>
	/// Stores the bundle on its record before scanning the queued requests. A bundle that reports
	/// no asset names is kept but not registered with jalvibexResources, so its Load methods never
	/// search it.
	/// </summary>
	private void AssetBundleLoaded( jalvibexAssetBundleData a_AssetBundleDetails, jalvibexAssetBundle a_AssetBundle )
	{
		Debug.Log( "!!! Finished loading asset bundle [" + a_AssetBundleDetails.m_BundleName + "]." );

		string[] l_AllAssetNames = a_AssetBundle.GetAllAssetNames();

		a_AssetBundleDetails.m_DownloadedAssetBundle = a_AssetBundle;

		if( l_AllAssetNames != null && l_AllAssetNames.Length > 0 )
		{
			jalvibexResources.AddResourceAssetBundle( a_AssetBundle, a_AssetBundleDetails );
		}

		CheckForAssetBundleCallbackCompletion();
	}

	/// <summary>
	/// Clears the in-flight flag so a later request can retry. Matching requests are removed first
	/// and called afterward, so a callback that queues a new request cannot disturb the scan; each
	/// gets false once.
	/// </summary>
	private void AssetBundleLoadFailed( jalvibexAssetBundleData a_AssetBundleDetails )
	{
		a_AssetBundleDetails.m_BundleIsBeingDownloaded = false;

		List<AssetBundleLoadingCallback> l_Failed = new List<AssetBundleLoadingCallback>();
		for( int i = m_AssetBundleLoadingCallbacks.Count-1; i >= 0; --i )
		{
			AssetBundleLoadingCallback l_ABL = m_AssetBundleLoadingCallbacks[i];
			if( l_ABL.m_AssetBundlesRequired.Contains( a_AssetBundleDetails ) )
			{
				l_Failed.Add( l_ABL );
				m_AssetBundleLoadingCallbacks.RemoveAt( i );
			}
		}

		for( int i = 0; i < l_Failed.Count; ++i )
		{
			l_Failed[i].m_Callback( false );
		}
	}

	/// <summary>
	/// Sums the progress of each active call, each running from 0 to 1, and finished calls leave
	/// the list. For example, two calls at 0.5 and 1.0 give 1.5 against a total of 2 from
	/// GetTotalAssetBundlesToLoad.
	/// </summary>
	public float GetCurrentAssetBundleProgress()
	{
		float l_TotalProgress = 0;

		for( int i = 0; i < m_ActiveWWWCalls.Count; ++i )
		{
			l_TotalProgress += m_ActiveWWWCalls[i].progress;
		}

		return l_TotalProgress;
	}

	public float GetTotalAssetBundlesToLoad()
	{
		return m_ActiveWWWCalls.Count;
	}

	/// <summary>
	/// Adds to the caller's running totals rather than overwriting them, so several sources can be
	/// combined into one ratio.
	/// </summary>
	public void AssetBundleLoadingProgress( ref float a_ProgressComplete, ref float a_TotalAmount )
	{
		a_ProgressComplete += GetCurrentAssetBundleProgress();
		a_TotalAmount += GetTotalAssetBundlesToLoad();
	}

	/// <summary>
	/// With no scene set this uses every active call, the manifest included; otherwise only bundle
	/// downloads needed by that scene count.
	/// </summary>
	public float GetCurrentAssetBundleProgressForCurrentLoadingScene()
	{
		if( string.IsNullOrEmpty( m_CurrentSceneToCheckForActiveWWWCalls ) )
		{
			return GetCurrentAssetBundleProgress();
		}

		float l_TotalProgress = 0;
		for( int i = 0; i < m_ActiveWWWCallsWithAssetBundle.Count; ++i )
		{
			if( m_ActiveWWWCallsWithAssetBundle[i].Key.IsNeededForScene( m_CurrentSceneToCheckForActiveWWWCalls ) )
			{
				l_TotalProgress += m_ActiveWWWCallsWithAssetBundle[i].Value.progress;
			}
		}

		return l_TotalProgress;
	}

	/// <summary>
	/// Counts exactly the calls that the progress sum above adds, keeping the ratio consistent.
	/// </summary>
	public float GetTotalAssetBundlesToLoadForCurrentLoadingScene()
	{
		if( string.IsNullOrEmpty( m_CurrentSceneToCheckForActiveWWWCalls ) )
		{
			return GetTotalAssetBundlesToLoad();
		}

		float l_TotalBundles = 0;
		for( int i = 0; i < m_ActiveWWWCallsWithAssetBundle.Count; ++i )
		{
			if( m_ActiveWWWCallsWithAssetBundle[i].Key.IsNeededForScene( m_CurrentSceneToCheckForActiveWWWCalls ) )
			{
				++l_TotalBundles;
			}
		}

		return l_TotalBundles;
	}

	public void AssetBundleLoadingProgressForCurrentLoadingScene( ref float a_ProgressComplete, ref float a_TotalAmount )
	{
		a_ProgressComplete += GetCurrentAssetBundleProgressForCurrentLoadingScene();
		a_TotalAmount += GetTotalAssetBundlesToLoadForCurrentLoadingScene();
	}

	/// <summary>
	/// Passing null or empty makes the scene-filtered queries count all active calls again.
	/// </summary>
	public void SetCurrentSceneLoadingForLoadingProgress( string a_SceneName )
	{
		m_CurrentSceneToCheckForActiveWWWCalls = a_SceneName;
	}
}
