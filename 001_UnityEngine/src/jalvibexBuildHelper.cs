/*
 * Expands build placeholders in strings and checks names against the build info tables; the public
 * skip flags are shared static state that changes every later expansion until reset.
 */
using UnityEngine;

public static class jalvibexBuildHelper
{
	public static bool SkipVersionReplaceString = false;
	public static bool SkipPlatformReplaceString = false;
	public static bool SkipAndroidBundleVersionCodeReplaceString = false;

	public const string BUILD_LOCATION_VERSION_REPLACE = "$v";
	public const string BUILD_LOCATION_FULL_VERSION_REPLACE = "$fv";
	public const string BUILD_LOCATION_PLATFORM_REPLACE = "$p";
	public const string BUILD_LOCATION_ANDROID_BUNDLE_VERSION_CODE_REPLACE = "$abvc";


	/// <summary>
	/// Uses fixed values, so "$p/$v" becomes "Android/v1.2.4270".
	/// </summary>
	public static string ReplaceStringWithVersionAndPlatform( string a_SourceString )
	{
		return ReplaceStringWithVersionAndPlatform( a_SourceString, "v1.2.4270", "1.2.4270.0", "Android", "10242700" );
	}

	/// <summary>
	/// Each skip flag swaps its value for a literal word, for example $p becoming "platform". The
	/// chained Replace calls do not interfere, because no placeholder contains another.
	/// </summary>
	public static string ReplaceStringWithVersionAndPlatform( string a_SourceString, string a_VersionString, string a_FullVersionString, string a_PlatformString, string a_AndroidBundleVersionCodeString )
	{
		if( SkipVersionReplaceString )
		{
			a_VersionString = "version";
			a_FullVersionString = "fullversion";
		}

		if( SkipPlatformReplaceString )
		{
			a_PlatformString = "platform";
		}

		if( SkipAndroidBundleVersionCodeReplaceString )
		{
			a_AndroidBundleVersionCodeString = "AndroidBundleVersionCode";
		}

		return a_SourceString.Replace( BUILD_LOCATION_VERSION_REPLACE, a_VersionString ).Replace( BUILD_LOCATION_FULL_VERSION_REPLACE, a_FullVersionString ).Replace( BUILD_LOCATION_PLATFORM_REPLACE, a_PlatformString ).Replace( BUILD_LOCATION_ANDROID_BUNDLE_VERSION_CODE_REPLACE, a_AndroidBundleVersionCodeString );
	}

	/// <summary>
	/// Exact, case-sensitive match against OTHER_DEFINES; null or empty returns false.
	/// </summary>
	public static bool HasDefine( string a_Define )
	{
		if( string.IsNullOrEmpty( a_Define ) )
		{
			return false;
		}

		for( int i = 0; i < jalvibexBuildInfo.OTHER_DEFINES.Length; ++i )
		{
			if( a_Define == jalvibexBuildInfo.OTHER_DEFINES[i] )
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Same rule against SCENES_IN_BUILD, comparing the given name exactly as passed.
	/// </summary>
	public static bool HasSceneInBuild( string a_SceneName )
	{
		if( string.IsNullOrEmpty( a_SceneName ) )
		{
			return false;
		}

		for( int i = 0; i < jalvibexBuildInfo.SCENES_IN_BUILD.Length; ++i )
		{
			if ( a_SceneName == jalvibexBuildInfo.SCENES_IN_BUILD[i] )
			{
				return true;
			}
		}

		return false;
	}
}
