using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The player's preferences: ints, floats and strings by key. They are kept in a file under the
/// persistent data path, and each Save also raises OnLocalPlayerPrefsSaved so the platform storage
/// (StorageManager) can store SerializePlayerPrefsToBytes for the signed-in user.
/// </summary>
public static class LocalPlayerPrefs
{
	private const string FILE_NAME = "LocalPlayerPrefs.dat";
	private const byte TYPE_INT = 0;
	private const byte TYPE_FLOAT = 1;
	private const byte TYPE_STRING = 2;

	private static Dictionary<string, object> m_Prefs;

	/// <summary>
	/// Raised after every Save.
	/// </summary>
	public static event Action OnLocalPlayerPrefsSaved;

	private static Dictionary<string, object> Prefs
	{
		get
		{
			if (m_Prefs == null)
			{
				m_Prefs = new Dictionary<string, object>();
				ReadFrom(LocalStorage.ReadBytes(FILE_NAME, true));
			}
			return m_Prefs;
		}
	}

	/// <summary>
	/// True when the key holds a value.
	/// </summary>
	public static bool HasKey(string a_Key)
	{
		return Prefs.ContainsKey(a_Key);
	}

	/// <summary>
	/// Removes the key and its value.
	/// </summary>
	public static void DeleteKey(string a_Key)
	{
		Prefs.Remove(a_Key);
	}

	/// <summary>
	/// The int under the key, or a_Default when it holds no int.
	/// </summary>
	public static int GetInt(string a_Key, int a_Default = 0)
	{
		object _Value;
		return Prefs.TryGetValue(a_Key, out _Value) && _Value is int ? (int)_Value : a_Default;
	}

	/// <summary>
	/// Sets the key to an int.
	/// </summary>
	public static void SetInt(string a_Key, int a_Value)
	{
		Prefs[a_Key] = a_Value;
	}

	/// <summary>
	/// The float under the key, or a_Default when it holds no float.
	/// </summary>
	public static float GetFloat(string a_Key, float a_Default = 0f)
	{
		object _Value;
		return Prefs.TryGetValue(a_Key, out _Value) && _Value is float ? (float)_Value : a_Default;
	}

	/// <summary>
	/// Sets the key to a float.
	/// </summary>
	public static void SetFloat(string a_Key, float a_Value)
	{
		Prefs[a_Key] = a_Value;
	}

	/// <summary>
	/// The string under the key, or a_Default when it holds no string.
	/// </summary>
	public static string GetString(string a_Key, string a_Default = "")
	{
		object _Value;
		return Prefs.TryGetValue(a_Key, out _Value) && _Value is string ? (string)_Value : a_Default;
	}

	/// <summary>
	/// Sets the key to a string.
	/// </summary>
	public static void SetString(string a_Key, string a_Value)
	{
		Prefs[a_Key] = a_Value ?? string.Empty;
	}

	/// <summary>
	/// Writes the preferences to their file and raises OnLocalPlayerPrefsSaved.
	/// </summary>
	public static void Save()
	{
		LocalStorage.SaveBytes(FILE_NAME, SerializePlayerPrefsToBytes(), true);
		if (OnLocalPlayerPrefsSaved != null)
		{
			OnLocalPlayerPrefsSaved();
		}
	}

	/// <summary>
	/// All preferences as bytes: a count, then key, type and value of each.
	/// </summary>
	public static byte[] SerializePlayerPrefsToBytes()
	{
		using (MemoryStream _Stream = new MemoryStream())
		using (BinaryWriter _Writer = new BinaryWriter(_Stream))
		{
			_Writer.Write(Prefs.Count);
			foreach (KeyValuePair<string, object> _Pair in Prefs)
			{
				_Writer.Write(_Pair.Key);
				if (_Pair.Value is int)
				{
					_Writer.Write(TYPE_INT);
					_Writer.Write((int)_Pair.Value);
				}
				else if (_Pair.Value is float)
				{
					_Writer.Write(TYPE_FLOAT);
					_Writer.Write((float)_Pair.Value);
				}
				else
				{
					_Writer.Write(TYPE_STRING);
					_Writer.Write((string)_Pair.Value);
				}
			}
			_Writer.Flush();
			return _Stream.ToArray();
		}
	}

	/// <summary>
	/// Replaces the preferences with those in bytes made by SerializePlayerPrefsToBytes, and keeps
	/// them in the file. Null or empty bytes (no saved data) leave the preferences as they are.
	/// </summary>
	public static void DeserializePlayerPrefs(byte[] a_Data)
	{
		if (a_Data == null || a_Data.Length == 0)
		{
			return;
		}
		m_Prefs = new Dictionary<string, object>();
		ReadFrom(a_Data);
		LocalStorage.SaveBytes(FILE_NAME, SerializePlayerPrefsToBytes(), true);
	}

	private static void ReadFrom(byte[] a_Data)
	{
		if (a_Data == null || a_Data.Length == 0)
		{
			return;
		}
		try
		{
			using (BinaryReader _Reader = new BinaryReader(new MemoryStream(a_Data)))
			{
				int _Count = _Reader.ReadInt32();
				for (int i = 0; i < _Count; ++i)
				{
					string _Key = _Reader.ReadString();
					byte _Type = _Reader.ReadByte();
					if (_Type == TYPE_INT)
					{
						m_Prefs[_Key] = _Reader.ReadInt32();
					}
					else if (_Type == TYPE_FLOAT)
					{
						m_Prefs[_Key] = _Reader.ReadSingle();
					}
					else
					{
						m_Prefs[_Key] = _Reader.ReadString();
					}
				}
			}
		}
		catch (Exception _Exception)
		{
			UnityEngine.Debug.LogError("LocalPlayerPrefs could not read its data: " + _Exception.Message);
		}
	}
}
