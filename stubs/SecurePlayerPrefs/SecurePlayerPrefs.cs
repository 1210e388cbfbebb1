// Stand-in for a SecurePlayerPrefs script (tamper-resistant player prefs): values are kept in PlayerPrefs under the same keys, unencrypted.
using UnityEngine;

/// <summary>Player preferences.</summary>
public static class SecurePlayerPrefs
{
	/// <summary>The int at a_Key, or a_Default.</summary>
	public static int GetInt(string a_Key, int a_Default)
	{
		return PlayerPrefs.GetInt(a_Key, a_Default);
	}

	/// <summary>Sets the int at a_Key.</summary>
	public static void SetInt(string a_Key, int a_Value)
	{
		PlayerPrefs.SetInt(a_Key, a_Value);
	}

	/// <summary>The float at a_Key, or a_Default.</summary>
	public static float GetFloat(string a_Key, float a_Default)
	{
		return PlayerPrefs.GetFloat(a_Key, a_Default);
	}

	/// <summary>Sets the float at a_Key.</summary>
	public static void SetFloat(string a_Key, float a_Value)
	{
		PlayerPrefs.SetFloat(a_Key, a_Value);
	}

	/// <summary>True when a value is stored at a_Key.</summary>
	public static bool HasKey(string a_Key)
	{
		return PlayerPrefs.HasKey(a_Key);
	}
}
