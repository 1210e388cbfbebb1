using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System;
using System.Text;
using JsonFx.Json;
using System.Threading;

public class I18nManager
{
	public const string RESOURCES_FOLDER = "/Resources/";
	public const string I18N_FOLDER_NAME = "I18n/";
	public const string JSON_EXTENSION = ".json";
	public const string TXT_EXTENSION = ".txt";
	public const string KEYS_FILE_NAME_PREFIX = "i18n_";
	public const string KEYS_FILE_NAME_SUFFIX = "_keys";
	public const string TAGS_FILE_NAME_PREFIX = "i18n_";
	public const string TAGS_FILE_NAME_SUFFIX = "_tags";
	public const string CACHED_FILE_NAME_SUFFIX = "_Cached";

	public const string NULL_TAG_STRING = "I18N_NULL_TAG";
	public const string NULL_KEY_STRING = "I18N_NULL_KEY";
	public const string NULL_LANGUAGE_STRING = "I18N_NULL_LANG";
	public const string NULL_INSTANCE_STRING = "I18N_NULL_INST";

	private const string PLAYER_PREFS_LANGUAGE_KEY = "PprefsI18nLanguage";
	private const string PLAYER_PREFS_LOCALE_KEY = "PprefsI18nLocale";

	private static I18nManager m_Instance = null;
	private static List<I18nKey> m_AllKeys = null;
	private static List<I18nTag> m_AllTags = null;
	private static Dictionary<string, I18nKey> m_AllKeysDict = null;		// Stores access to keys by name for faster operation
	private static Dictionary<string, I18nTag> m_AllTagsDict = null;		// Stores access to tags by name for faster operation
	private static I18nLanguage m_LoadedLanguage = null;
	
	public static event Action ReloadStrings;

	public static event Action<I18nLanguage> OnKeysCached;
	public static event Action<I18nLanguage> OnTagsCached;

	public static I18nManager Instance
	{
		get
		{
			if ( m_Instance == null )
			{
				m_Instance = new I18nManager();
			}

			return m_Instance;
		}
	}

	public static void ReloadStringsEvent()
	{
		if(ReloadStrings != null)
		{
			ReloadStrings();
		}
	}

	private static void OnKeysCachedEvent(I18nLanguage a_Language)
	{
		if(OnKeysCached != null)
		{
			OnKeysCached(a_Language);
		}
	}
	
	private static void OnTagsCachedEvent(I18nLanguage a_Language)
	{
		if(OnTagsCached != null)
		{
			OnTagsCached(a_Language);
		}
	}




	public static void LoadKeysAndTagsForLanguage( I18nLanguage a_Language, bool a_ForceReload = false, bool a_UseCache = false )
	{
		if ( a_ForceReload == true || a_Language != m_LoadedLanguage || a_Language == null || m_AllKeys == null || m_AllTags == null )
		{
#if UNITY_EDITOR || DEBUG_BUILD
			Debug.Log( "Loading keys and tags for language = [" + a_Language + "], forceReload = [" + a_ForceReload + "], useCache = [" + a_UseCache + "]." );
#endif

			m_AllKeys = LoadKeys( a_Language, a_UseCache );
			m_AllTags = LoadTags( a_Language, a_UseCache );

			UpdateKeysAndTagsDict();

			m_LoadedLanguage = a_Language;
		}
	}

	public static List<I18nKey> GetAllKeysForLanguage( I18nLanguage a_Language )
	{
		LoadKeysAndTagsForLanguage( a_Language, false, false );

		return m_AllKeys;
	}

	public static List<I18nTag> GetAllTagsForLanguage( I18nLanguage a_Language )
	{
		LoadKeysAndTagsForLanguage( a_Language, false, false );

		return m_AllTags;
	}

	private static void UpdateKeysAndTagsDict()
	{
		if ( m_AllKeys != null )
		{
			m_AllKeysDict = new Dictionary<string, I18nKey>();
			for ( int i = 0; i < m_AllKeys.Count; ++i )
			{
				m_AllKeysDict[ m_AllKeys[ i ].m_KeyName ] = m_AllKeys[ i ];
			}
		}
		else
		{
			m_AllKeysDict = null;
		}
		
		if ( m_AllTags != null )
		{
			m_AllTagsDict = new Dictionary<string, I18nTag>();
			for ( int i = 0; i < m_AllTags.Count; ++i )
			{
				m_AllTagsDict[ m_AllTags[ i ].m_TagName ] = m_AllTags[ i ];
			}
		}
		else
		{
			m_AllTagsDict = null;
		}
	}

	
	public static I18nKey GetI18nKey( string a_KeyName )
	{
		if ( Instance != null )
		{
			return Instance._GetI18nKey( a_KeyName );
		}

		return null;
	}
    
	private I18nKey _GetI18nKey( string a_KeyName )
	{
		if ( m_AllKeysDict != null && m_AllKeysDict.ContainsKey( a_KeyName ) == true )
		{
			return m_AllKeysDict[ a_KeyName ];
		}
		else if ( m_AllKeys != null )
		{
			for ( int i = 0; i < m_AllKeys.Count; ++i )
			{
				if ( m_AllKeys[ i ].m_KeyName == a_KeyName )
				{
					return m_AllKeys[ i ];
				}
			}
		}

		return null;
	}
	
	public static I18nTag GetI18nTag( string a_TagName )
	{
		if ( Instance != null )
		{
			return Instance._GetI18nTag( a_TagName );
		}
		
		return null;
	}
	
	private I18nTag _GetI18nTag( string a_TagName )
	{
		if ( m_AllTagsDict != null && m_AllTagsDict.ContainsKey( a_TagName ) == true )
		{
			return m_AllTagsDict[ a_TagName ];
		}
		else if ( m_AllTags != null )
		{
			for ( int i = 0; i < m_AllTags.Count; ++i )
			{
				if ( m_AllTags[ i ].m_TagName == a_TagName )
				{
					return m_AllTags[ i ];
				}
			}
		}

		return null;
	}

	public static string GetTranslatedString( I18nKey a_Key )
	{
		if ( Instance != null )
		{
			return Instance._GetTranslatedString( a_Key );
		}
		
		return NULL_INSTANCE_STRING;
	}
	
	public static string GetTranslatedString( I18nTag a_Tag )
	{
		if ( Instance != null )
		{
			return Instance._GetTranslatedString( a_Tag );
		}
		
		return NULL_INSTANCE_STRING;
	}

	public static string GetTranslatedString( I18nTag a_Tag, TextCase a_TextCase )
	{
		if ( Instance != null )
		{
			return Instance._GetTranslatedString( a_Tag, a_TextCase );
		}
		
		return NULL_INSTANCE_STRING;
	}
	
	public static string GetTranslatedString( string a_TagName )
	{
		I18nTag tag = GetI18nTag( a_TagName );
		return GetTranslatedString( tag );
	}

	public static string GetTranslatedString( string a_TagName, TextCase a_TextCase )
	{
		I18nTag tag = GetI18nTag( a_TagName );
		return GetTranslatedString( tag, a_TextCase );
	}

	private string _GetTranslatedString( I18nKey a_Key )
	{
		string retVal = NULL_KEY_STRING;

		if ( a_Key != null )
		{
			// Get tag reference
			I18nTag tag = _GetI18nTag( a_Key.m_TagName );
			
			retVal = _GetTranslatedString( tag, a_Key.m_TextCase );
		}

		return retVal;
	}

	private string _GetTranslatedString( I18nTag a_Tag )
	{
		return _GetTranslatedString( a_Tag, TextCase.None );
	}

	private string _GetTranslatedString( I18nTag a_Tag, TextCase a_TextCase )
	{
		string retVal = NULL_TAG_STRING;
		
		if ( a_Tag != null )
		{
			retVal = StringForCase( a_Tag.m_Text, a_TextCase );
		}

		return retVal;
	}

	public static string StringForCase( string a_String, TextCase a_TextCase )
	{
		if ( a_String == null )
		{
			return a_String;
		}

		string retVal = a_String;
		
		switch ( a_TextCase )
		{
			case TextCase.UpperCase:
			{
				retVal = a_String.ToUpper();
				break;
			}

			case TextCase.LowerCase:
			{
				retVal = a_String.ToLower();
				break;
			}

			case TextCase.CamelCase:
			{
				TextInfo tInfo = Thread.CurrentThread.CurrentCulture.TextInfo;
				retVal = tInfo.ToTitleCase(a_String);	// Only 1 capital letter per word...

				break;
			}
			
			default:
			{
				break;
			}
		}

		return retVal;
	}

	private static string KeysResourcesFilePath( I18nLanguage a_Language )
	{
		string retVal = I18N_FOLDER_NAME + KEYS_FILE_NAME_PREFIX + a_Language.m_Locale + KEYS_FILE_NAME_SUFFIX;

		return retVal;
	}

	private static string TagsResourcesFilePath( I18nLanguage a_Language )
	{
		string retVal = I18N_FOLDER_NAME + TAGS_FILE_NAME_PREFIX + a_Language.m_Locale + TAGS_FILE_NAME_SUFFIX;
		
		return retVal;
	}

	private static string KeysFilePath( I18nLanguage a_Language )
	{
		string retVal = Application.dataPath + "/Resources/" + I18nManager.I18N_FOLDER_NAME + KEYS_FILE_NAME_PREFIX + a_Language.m_Locale + KEYS_FILE_NAME_SUFFIX + I18nManager.TXT_EXTENSION;

		return retVal;
	}

	private static string TagsFilePath( I18nLanguage a_Language )
	{
		string retVal = Application.dataPath + "/Resources/" + I18nManager.I18N_FOLDER_NAME + TAGS_FILE_NAME_PREFIX + a_Language.m_Locale + TAGS_FILE_NAME_SUFFIX + I18nManager.TXT_EXTENSION;
		
		return retVal;
	}

	public static string KeysCacheFilePath( I18nLanguage a_Language )
	{
		string retVal = Application.persistentDataPath + "/I18n/" + KEYS_FILE_NAME_PREFIX + a_Language.m_Locale + KEYS_FILE_NAME_SUFFIX + CACHED_FILE_NAME_SUFFIX + I18nManager.TXT_EXTENSION;

		return retVal;
	}

	public static string TagsCacheFilePath( I18nLanguage a_Language )
	{
		string retVal = Application.persistentDataPath + "/I18n/" + TAGS_FILE_NAME_PREFIX + a_Language.m_Locale + TAGS_FILE_NAME_SUFFIX + CACHED_FILE_NAME_SUFFIX + I18nManager.TXT_EXTENSION;
		
		return retVal;
	}

	public static string KeysCacheBackupFilePath( I18nLanguage a_Language )
	{
		System.DateTime now = DateTime.Now;
		string timeString = now.Year + ":" + now.Month + ":" + now.Day + "_" + now.Hour + "-" + now.Minute + "-" + now.Second;
		
		string retVal = Application.persistentDataPath + "/I18n/Backup/" + KEYS_FILE_NAME_PREFIX + a_Language.m_Locale + KEYS_FILE_NAME_SUFFIX + CACHED_FILE_NAME_SUFFIX + timeString + I18nManager.TXT_EXTENSION;
		
		return retVal;
	}
	
	public static string TagsCacheBackupFilePath( I18nLanguage a_Language )
	{
		System.DateTime now = DateTime.Now;
		string timeString = now.Year + ":" + now.Month + ":" + now.Day + "_" + now.Hour + "-" + now.Minute + "-" + now.Second;
		
		string retVal = Application.persistentDataPath + "/I18n/Backup/" + TAGS_FILE_NAME_PREFIX + a_Language.m_Locale + TAGS_FILE_NAME_SUFFIX + CACHED_FILE_NAME_SUFFIX + timeString + I18nManager.TXT_EXTENSION;
		
		return retVal;
	}

	public static void SaveKeys( I18nLanguage a_Language, List<I18nKey> a_Keys, bool a_DoAssetRefresh = true )
	{
		if ( a_Language == null || a_Language.IsEmptyLanguage == true || a_Keys == null )
		{
			Debug.LogError( "Cannot save keys when language and / or keys is null! Language = [" + a_Language + "], keys = [" + a_Keys + "]." );
			return;
		}

		// Sort the keys alphabetically
		a_Keys.Sort( SortI18nKeys );

		// Serialize into json.
		Dictionary<string, object> keysDict = new Dictionary<string, object>();
		keysDict[ "language" ] = a_Language.ToJSON();
		Dictionary<string, object>[] keysDictArray = new Dictionary<string, object>[ a_Keys.Count ];
		for ( int i = 0; i < a_Keys.Count; ++i )
		{
			keysDictArray[ i ] = a_Keys[ i ].ToJSON();
		}
		keysDict[ "keys" ] = keysDictArray;
		
		string keysAsJSON = SerializeJSONString( keysDict, true );

		string filePath = KeysFilePath( a_Language );

		List<I18nLanguage> allLangs = GetAllAvailableLanguages();

		foreach ( I18nLanguage language in allLangs )
		{
			if ( language == a_Language )
			{
				continue;
			}

			List<I18nKey> langKeys = LoadKeys( language, false );

			SaveKeysTagReferenceOnly( language, langKeys, a_Keys, a_DoAssetRefresh );
		}
	}
	
	public static void SaveKeysTagReferenceOnly( I18nLanguage a_Language, List<I18nKey> a_Keys, List<I18nKey> a_TagReferenceKeys, bool a_DoAssetRefresh = true )
	{
		if ( a_Language == null || a_Language.IsEmptyLanguage == true || a_Keys == null || a_TagReferenceKeys == null )
		{
			Debug.LogError( "Cannot save keys when language and / or keys is null! Language = [" + a_Language + "], keys = [" + a_Keys + "], tag ref keys = [" + a_TagReferenceKeys + "]." );
			return;
		}

		// Sort the keys alphabetically
		a_Keys.Sort( SortI18nKeys );
		a_TagReferenceKeys.Sort( SortI18nKeys );

		// Serialize into json.
		Dictionary<string, object> keysDict = new Dictionary<string, object>();
		keysDict[ "language" ] = a_Language.ToJSON();
		Dictionary<string, object>[] keysDictArray = new Dictionary<string, object>[ a_Keys.Count ];
		for ( int i = 0; i < a_Keys.Count; ++i )
		{
			I18nKey thisKey = a_Keys[ i ];

			I18nKey refKey = null;

			foreach ( I18nKey tagRefKey in a_TagReferenceKeys )
			{
				if ( tagRefKey.m_KeyName == thisKey.m_KeyName )
				{
					refKey = tagRefKey;
					break;
				}
			}

			if ( refKey != null )
			{
				thisKey.m_TagName = refKey.m_TagName;
			}
			else
			{
				Debug.LogWarning( "Tag ref key is null! thisKey = [" + thisKey + "] for language [" + a_Language + "]." );
			}

			keysDictArray[ i ] = thisKey.ToJSON();
		}
		keysDict[ "keys" ] = keysDictArray;
		
		string keysAsJSON = SerializeJSONString( keysDict, true );
		
		string filePath = KeysFilePath( a_Language );
	}

	public static List<I18nKey> LoadKeys( I18nLanguage a_Language, bool a_UseCache = true )
	{
		if ( a_Language == null || a_Language.IsEmptyLanguage == true  )
		{
			Debug.LogError( "Cannot load keys when language is null!" );
			return null;
		}
		
		List<I18nKey> retVal = new List<I18nKey>();

		// Load the raw resources file
		string rawKeysString = null;
		TextAsset keysTextAsset = jalvibexResources.Load( KeysResourcesFilePath( a_Language ), typeof(TextAsset) ) as TextAsset;
		if ( keysTextAsset != null )
		{
			rawKeysString = keysTextAsset.text;
		}


		// Load the cached testing file - note that I figured this shouldn't crash, since this isn't necessary to save json mods.
		string cachedKeysFile = GetCachedKeysFile( a_Language );

		// Parse the keys from each
		List<I18nKey> resourcesKeys = ParseKeysFromJSONString( rawKeysString, a_Language );
		List<I18nKey> cachedKeys = new List<I18nKey>();
		if ( a_UseCache == true && string.IsNullOrEmpty( cachedKeysFile ) == false )
		{
			cachedKeys = ParseKeysFromJSONString( cachedKeysFile, a_Language );
		}

		for ( int i = 0; i < resourcesKeys.Count; ++i )
		{
			retVal.Add( resourcesKeys[ i ] );
		}

		// Merge the two files
		if ( a_UseCache == true )
		{
			for ( int i = 0; i < cachedKeys.Count; ++i )
			{
				bool found = false;
				I18nKey cachedKey = cachedKeys[ i ];
				for ( int j = 0; j < retVal.Count; ++j )
				{
					I18nKey checkKey = retVal[ j ];
					if ( cachedKey.m_KeyName == checkKey.m_KeyName )
					{
						found = true;
						checkKey.PopulateFromKey( cachedKey ); // Overwrites the existing key and any values contained in it
					}
				}
				
				if ( found == false )
				{
					retVal.Add( cachedKey ); // New key not found in bundle / resources, so add it to the retVal.
				}
			}
		}

		
		retVal.Sort( SortI18nKeys );

		return retVal;
	}

	public static List<I18nKey> ParseKeysFromJSONString( string a_JSONKeysString, I18nLanguage a_Language )
	{
		List<I18nKey> retVal = new List<I18nKey>();

		if ( string.IsNullOrEmpty( a_JSONKeysString ) == false )
		{
			Dictionary<string, object> keysDictJSON = JsonReader.Deserialize<Dictionary<string, object>>( a_JSONKeysString );

			Dictionary<string, object> langDict = GetValueFromDict<Dictionary<string, object>>( keysDictJSON, "language", null );

			if ( langDict != null )
			{
				I18nLanguage loadedLanguage = new I18nLanguage(langDict);
				if ( loadedLanguage != a_Language )
				{
					Debug.LogWarning( "Language loaded is different from language requested! Loaded = [" + loadedLanguage + "], requested = [" + a_Language + "]." );
				}
			}
			else
			{
				Debug.LogWarning( "Language dict is null from JSON dictionary! JsonString:\n" + a_JSONKeysString );
			}

			Dictionary<string, object>[] keysDictArray = null;
			keysDictArray = GetValueFromDict<Dictionary<string, object>[]>( keysDictJSON, "keys", null );

			if ( keysDictArray != null )
			{
				for ( int i = 0; i < keysDictArray.Length; ++i )
				{
					I18nKey key = new I18nKey(keysDictArray[ i ], a_Language);
					retVal.Add( key );
				}
			}
			else
			{
				Debug.LogWarning( "Keys dict array is null from JSON dictionary! JsonString:\n" + a_JSONKeysString );
			}
		}
		else
		{
			Debug.LogWarning( "KeysJSONString is null. Cannot parse any keys." );
		}
		
		return retVal;
	}



	public static I18nLanguage ParseLanguageFromJSONString( string a_JSONKeysString )
	{
		if ( string.IsNullOrEmpty( a_JSONKeysString ) == false )
		{
			Dictionary<string, object> keysDictJSON = JsonReader.Deserialize<Dictionary<string, object>>( a_JSONKeysString );
			
			Dictionary<string, object> langDict = GetValueFromDict<Dictionary<string, object>>( keysDictJSON, "language", null );
			
			if ( langDict != null )
			{
				I18nLanguage loadedLanguage = new I18nLanguage(langDict);
				return loadedLanguage;
			}
			else
			{
				Debug.LogWarning( "Language dict is null from JSON dictionary! JsonString:\n" + a_JSONKeysString );
			}
		}
		else
		{
			Debug.LogWarning( "KeysJSONString is null. Cannot parse a language." );
		}

		return null;
	}

	public static void SaveTags( I18nLanguage a_Language, List<I18nTag> a_Tags, bool a_DoAssetRefresh = true )
	{
		if ( a_Language == null || a_Language.IsEmptyLanguage == true || a_Tags == null )
		{
			Debug.LogError( "Cannot save tags when language and / or keys is null! Language = [" + a_Language + "], tags = [" + a_Tags + "]." );
			return;
		}

		// Sort the tags alphabetically
		a_Tags.Sort( SortI18nTags );

		StringBuilder tagsAsText = new StringBuilder(); ;

		// Basic text file - split lines with "=". First tries to split. If succeeds, write a new I18nTag. If fails, append to active I18nTag.
		for ( int i = 0; i < a_Tags.Count; ++i )
		{
			I18nTag tag = a_Tags[ i ];
			string tagText = tag.m_Text;

			char c = '=';
			string eqStr = c + String.Empty;
			tagText = tagText.Replace( eqStr, "_EQ_" );

			tagsAsText.Append( tag.m_TagName ).Append( c ).Append( tagText );

			if ( i < a_Tags.Count - 1 )
			{
				tagsAsText.Append( '\n' );
			}
		}
		
		string filePath = TagsFilePath( a_Language );
	}

	public static List<I18nTag> LoadTags( I18nLanguage a_Language, bool a_UseCache = true )
	{
		if ( a_Language == null || a_Language.IsEmptyLanguage == true )
		{
			Debug.LogError( "Cannot load tags when language is null!" );
			return null;
		}
		
		List<I18nTag> retVal = new List<I18nTag>();
		
		// Load the raw resources file
		string rawTagsString = null;
		TextAsset tagsTextAsset = jalvibexResources.Load( TagsResourcesFilePath( a_Language ), typeof(TextAsset) ) as TextAsset;
		if ( tagsTextAsset != null )
		{
			rawTagsString = tagsTextAsset.text;
		}
		
		
		// Load the cached testing file - note that I figured this shouldn't crash, since this isn't necessary to save json mods.
		string cachedTagsString = GetCachedTagsFile( a_Language );
		
		// Parse the tags from each
		List<I18nTag> resourcesTags = ParseTagsFromTextString( rawTagsString, a_Language );
		List<I18nTag> cachedTags = new List<I18nTag>();
		if ( a_UseCache == true && string.IsNullOrEmpty( cachedTagsString ) == false )
		{
			cachedTags = ParseTagsFromTextString( cachedTagsString, a_Language );
		}
		
		for ( int i = 0; i < resourcesTags.Count; ++i )
		{
			retVal.Add( resourcesTags[ i ] );
		}
		
		// Merge the two files
		if ( a_UseCache == true )
		{
			for ( int i = 0; i < cachedTags.Count; ++i )
			{
				bool found = false;
				I18nTag cachedTag = cachedTags[ i ];
				for ( int j = 0; j < retVal.Count; ++j )
				{
					I18nTag checkTag = retVal[ j ];
					if ( cachedTag.m_TagName == checkTag.m_TagName )
					{
						found = true;
						checkTag.PopulateFromTag( cachedTag ); // Overwrites the existing tag and any values contained in it
					}
				}
				
				if ( found == false )
				{
					retVal.Add( cachedTag ); // New tag not found in bundle / resources, so add it to the retVal.
				}
			}
		}

		
		retVal.Sort( SortI18nTags );
		
		return retVal;
	}

	public static List<I18nTag> ParseTagsFromTextString( string a_TagsTextString, I18nLanguage a_Language )
	{
		List<I18nTag> retVal = new List<I18nTag>();

		if ( string.IsNullOrEmpty( a_TagsTextString ) == false )
		{
			string[] lines = a_TagsTextString.Split( '\n' );

			I18nTag activeTag = null;
			for ( int i = 0; i < lines.Length; ++i )
			{
				string[] tagLines = lines[ i ].Split( '=' );

				string eqStr = '=' + String.Empty;
				if ( tagLines.Length > 1 )
				{
					// New tag - edit the active tag.
					if ( activeTag != null )
					{
						retVal.Add( activeTag );
					}

					activeTag = new I18nTag();
					activeTag.m_Language = new I18nLanguage( a_Language.m_Language, a_Language.m_Locale );
					activeTag.m_TagName = tagLines[ 0 ];
					activeTag.m_Text = string.Empty;
					for ( int j = 1; j < tagLines.Length; ++j )
					{
						string curLine = tagLines[ j ];
						curLine = curLine.Replace( "_EQ_", eqStr );
						activeTag.m_Text += curLine;
					}
				}
				else
				{
					if ( activeTag != null )
					{
						string curLine = tagLines[ 0 ];
						curLine = curLine.Replace( "_EQ_", eqStr );
						activeTag.m_Text += '\n' + curLine;
					}
					else
					{
						Debug.LogWarning( "Current tag is null and this line has no separator char! Line = [" + tagLines[ 0 ] + "]." );
					}
				}
			}

			if ( activeTag != null )
			{
				retVal.Add( activeTag );
			}
		}
		else
		{
			Debug.LogWarning( "TagsTextString is null. Cannot parse and tags." );
		}

		return retVal;
	}
	
	
	
	private static int SortI18nKeys( I18nKey a, I18nKey b)
	{
		if ( a == null )
		{
			if ( b == null )
			{
				return 0;
			}
			else
			{
				return -1;
			}
		}
		else if ( b == null )
		{
			return 1;
		}
		
		return String.Compare( a.m_KeyName, b.m_KeyName );
	}

	
	private static int SortI18nTags( I18nTag a, I18nTag b)
	{
		if ( a == null )
		{
			if ( b == null )
			{
				return 0;
			}
			else
			{
				return -1;
			}
		}
		else if ( b == null )
		{
			return 1;
		}
		
		return String.Compare( a.m_TagName, b.m_TagName );
	}
	
	public static void AddNewKey( I18nKey a_NewKey )
	{
		List<I18nLanguage> allLangs = GetAllAvailableLanguages();
		foreach ( I18nLanguage language in allLangs )
		{
			AddNewKey( a_NewKey, language, false );
		}
	}

	private static void AddNewKey( I18nKey a_NewKey, I18nLanguage a_Language, bool a_DoAssetRefresh = true )
	{
		List<I18nKey> curKeys = LoadKeys( a_Language, false );
		curKeys.Add( a_NewKey );
		
		SaveKeys( a_Language, curKeys, a_DoAssetRefresh );
	}

	public static void AddNewTag( I18nTag a_NewTag, I18nLanguage a_Language, bool a_DoRefresh = true )
	{
		List<I18nLanguage> allLangs = GetAllAvailableLanguages();
		foreach( I18nLanguage language in allLangs )
		{
			List<I18nTag> curTags = LoadTags( language, false );
			curTags.Add( a_NewTag );
			SaveTags( language, curTags, false );
		
			// Get the ref keys
			List<I18nKey> keysToEdit = LoadKeys( language, false );
			List<I18nKey> refKeys = LoadKeys( a_Language, false );
			SaveKeysTagReferenceOnly( language, keysToEdit, refKeys, false );
		}
	}

	public static void DeleteKey( I18nKey a_KeyToDelete, bool a_DoAssetRefresh = true )
	{
		if(m_AllKeys.Contains(a_KeyToDelete))
		{
			List<I18nLanguage> allLangs = GetAllAvailableLanguages();
			foreach( I18nLanguage language in allLangs )
			{
				DeleteKey( a_KeyToDelete, language );
			}
		}
		else
		{
			Debug.LogError("Can't delete a key that doesn't exist.");
		}
	}

	private static void DeleteKey( I18nKey a_KeyToDelete, I18nLanguage a_Language )
	{
		List<I18nKey> curKeys = LoadKeys( a_Language, false );
		int keyIndexToRemove = -1;
		for(int i= 0; i<curKeys.Count; i++)
		{
			if(curKeys[i].m_KeyName == a_KeyToDelete.m_KeyName)
			{
                keyIndexToRemove = i;
                break;
			}
		}
		
		if(keyIndexToRemove != -1)
		{
			curKeys.RemoveAt(keyIndexToRemove);
			SaveKeys( a_Language, curKeys, true );
		}
		else
		{
			Debug.LogError("Key not found for language: " + a_Language.m_Language);
		}
	}
	
	public static void DeleteTag( I18nTag a_TagToDelete, I18nLanguage a_Language, bool a_DoAssetRefresh = true )
	{
		List<I18nLanguage> allLangs = GetAllAvailableLanguages();
		foreach( I18nLanguage language in allLangs )
		{
			List<I18nTag> curTags = LoadTags( language, false );
			List<I18nKey> curKeys = LoadKeys( language, false );

			int tagIndexToRemove = -1;
			for(int i= 0; i<curTags.Count; i++)
			{
				if(curTags[i].m_TagName == a_TagToDelete.m_TagName)
				{
					tagIndexToRemove = i;
					break;
				}
			}

			if(tagIndexToRemove != -1)
			{
				curTags.RemoveAt(tagIndexToRemove);
				SaveTags( language, curTags, false );

				// Replace any keys that reference the removed tag to the "HEADER" tag.
				for(int i = 0; i<curKeys.Count; i++)
				{
					if(curKeys[i].m_TagName == a_TagToDelete.m_TagName)
					{
						curKeys[i].m_TagName = m_AllTags[0].m_TagName;
					}
				}
				SaveKeys( language, curKeys, false );
			}
			else
			{
				Debug.LogError("Tag not found for language: " + language.m_Language);
			}
			
			// Get the ref keys
			List<I18nKey> keysToEdit = LoadKeys( language, false );
			List<I18nKey> refKeys = LoadKeys( a_Language, false );
			SaveKeysTagReferenceOnly( language, keysToEdit, refKeys, false );
		}
	}




	public static bool HasLanguageSavedToPlayerPrefs
	{
		get
		{
			return ( LocalPlayerPrefs.HasKey( PLAYER_PREFS_LANGUAGE_KEY ) && LocalPlayerPrefs.HasKey(PLAYER_PREFS_LOCALE_KEY) );
		}
	}
	
	public static I18nLanguage StaticLanguage
	{
		get
		{
			if ( I18nMonoBehaviour.m_Instance != null )
			{
				return I18nMonoBehaviour.m_Instance.m_Language;
			}
			else
			{
				if ( HasLanguageSavedToPlayerPrefs == true )
				{
					string loadedLanguage = LocalPlayerPrefs.GetString( PLAYER_PREFS_LANGUAGE_KEY );
					string loadedLocale = LocalPlayerPrefs.GetString( PLAYER_PREFS_LOCALE_KEY );

					return new I18nLanguage( loadedLanguage, loadedLocale );
				}
				else
				{
					return new I18nLanguage("English", "en_US");
				}
			}
		}

		set
		{
			if ( value == null )
			{
				LocalPlayerPrefs.DeleteKey( PLAYER_PREFS_LANGUAGE_KEY );
				LocalPlayerPrefs.DeleteKey( PLAYER_PREFS_LOCALE_KEY );
			}
			else
			{
				LocalPlayerPrefs.SetString( PLAYER_PREFS_LANGUAGE_KEY, value.m_Language );
				LocalPlayerPrefs.SetString( PLAYER_PREFS_LOCALE_KEY, value.m_Locale );
			}

			if ( I18nMonoBehaviour.m_Instance != null )
			{
				I18nMonoBehaviour.m_Instance.m_Language = value;
			}
		}
	}

	public static List<I18nLanguage> GetAllAvailableLanguages()
	{
		List<I18nLanguage> retVal = new List<I18nLanguage>();

		if ( Application.isPlaying == true )
		{
			if ( I18nMonoBehaviour.m_Instance != null )
			{
				retVal.AddRange( I18nMonoBehaviour.m_Instance.m_LanguagesNonEditor );
			}
		}

		return retVal;

	}
	
	public static void AddNewLanguage( I18nLanguage a_LanguageToAdd, I18nLanguage a_LanguageToCopy )
	{
		List<I18nKey> curKeys = LoadKeys( a_LanguageToCopy, false );
		List<I18nTag> curTags = LoadTags( a_LanguageToCopy, false );

		SaveKeys( a_LanguageToAdd, curKeys );
		SaveTags( a_LanguageToAdd, curTags );
	}

	public void SetLanguage( I18nLanguage a_NewLanguage )
	{
		StaticLanguage = a_NewLanguage;
	}
	
	
	public static string GetCachedKeysFile( I18nLanguage a_Language )
	{
		if ( a_Language == null || a_Language.IsEmptyLanguage == true )
		{
			Debug.LogError( "Cannot load cached keys when language is null!" );
			return null;
		}

		string cachedKeysFilePath = KeysCacheFilePath( a_Language );

		string retVal = LocalStorage.ReadString( cachedKeysFilePath );
		
		return retVal;
	}
	
	public static string GetCachedTagsFile( I18nLanguage a_Language )
	{
		if ( a_Language == null || a_Language.IsEmptyLanguage == true )
		{
			Debug.LogError( "Cannot load cached tags when language is null!" );
			return null;
		}
		
		string cachedTagsFilePath = TagsCacheFilePath( a_Language );
		
		string retVal = LocalStorage.ReadString( cachedTagsFilePath );
		
		return retVal;
	}
	
	
	public static void CacheKeysFile(I18nLanguage a_Language, string a_JSONKeysFileContents)
	{
		if ( a_Language == null || a_Language.IsEmptyLanguage == true || String.IsNullOrEmpty( a_JSONKeysFileContents ) == true )
		{
			Debug.LogWarning( "Cannot cache keys file when language / file contents are null / empty! Language = [" + a_Language + "], fileContents = [" + a_JSONKeysFileContents + "]." );
			return;
		}
		
		string cachedKeysFile = KeysCacheFilePath( a_Language );
	
		LocalStorage.SaveString( cachedKeysFile, a_JSONKeysFileContents );
		
		
		OnKeysCachedEvent(a_Language);
	}
	
	public static void CacheTagsFile( I18nLanguage a_Language, string a_TagsFileContents )
	{
		if ( a_Language == null || a_Language.IsEmptyLanguage == true || String.IsNullOrEmpty( a_TagsFileContents ) == true )
		{
			Debug.LogWarning( "Cannot cache tags file when language / file contents are null / empty! Language = [" + a_Language + "], fileContents = [" + a_TagsFileContents + "]." );
			return;
		}
		
		string cachedKeysFile = TagsCacheFilePath( a_Language );

		LocalStorage.SaveString( cachedKeysFile, a_TagsFileContents );

		OnTagsCachedEvent(a_Language);
	}
	
	
	public static string SerializeJSONString( object obj, bool a_Pretty = false )
	{
		JsonWriterSettings jSettings = new JsonWriterSettings();
		jSettings.PrettyPrint = a_Pretty;
		
		StringBuilder sb = new StringBuilder();
		
		JsonWriter jw = new JsonWriter(sb, jSettings);
		
		jw.Write( obj );
		
		return sb.ToString();
	}

	public static float GetFloatValueFromDict( Dictionary<string, object> a_Dict, string a_Key, float a_DefaultValue )
	{
		// Edge case: the JSON library does not parse floats back into floats.
		double doubleVal = GetValueFromDict<double>( a_Dict, a_Key, Double.NaN, false );
		if ( Double.IsNaN( doubleVal ) == true )
		{
			float floatVal = GetValueFromDict<float>( a_Dict, a_Key, float.NaN, false );
			if ( Single.IsNaN( floatVal ) == true )
			{
				int intVal = GetValueFromDict<int>( a_Dict, a_Key, int.MinValue, false );
				if ( intVal == int.MinValue )
				{
					Debug.LogWarning( "Dictionary does not have key [" + a_Key + "], returning default float value of [" + a_DefaultValue + "]..." );
					return a_DefaultValue;
				}
				else
				{
					return intVal;
				}
			}
			else
			{
				return floatVal;
			}
		}
		else
		{
			return (float)doubleVal;
		}
	}

	public static T GetValueFromDict<T>( Dictionary<string, object> a_Dict, string a_Key, T a_DefaultValue, bool a_DoDebug = true )
	{
		if ( a_Dict.ContainsKey( a_Key ) == true )
		{
			object val = a_Dict[ a_Key ];
			if ( val is T == true )
			{
				return (T)val;
			}
			else
			{
				Debug.LogWarning( "Dictionary has key [" + a_Key + "] but it is of type [" + val.GetType() + "], not [" + typeof(T) + "]." );
			}
		}

		if ( a_DoDebug == true )
		{
			Debug.LogWarning( "Dictionary does not have key [" + a_Key + "], returning default value of [" + a_DefaultValue + "]..." );
		}
		return a_DefaultValue;
	}
}
