using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Keeps control schemes as one JSON file each under the persistent data path, so they survive a
/// restart.
/// </summary>
public static class SchemeSaveLoadHelper
{
	private const string SCHEME_FOLDER = "ControlSchemes";
	private const string SCHEME_FILE_PREFIX = "Scheme_";
	private const string SCHEME_FILE_EXTENSION = ".json";

	private static readonly JsonSerializerOptions m_JsonOptions = new JsonSerializerOptions { IncludeFields = true };

	private static string SchemeFolder
	{
		get
		{
			return Path.Combine(Application.persistentDataPath, SCHEME_FOLDER);
		}
	}

	private static string GetSchemePath(int a_ID)
	{
		return Path.Combine(SchemeFolder, SCHEME_FILE_PREFIX + a_ID + SCHEME_FILE_EXTENSION);
	}

	/// <summary>
	/// Every saved scheme, in id order.
	/// </summary>
	public static List<ControlScheme> LoadAllSchemes()
	{
		List<ControlScheme> _Schemes = new List<ControlScheme>();
		if (Directory.Exists(SchemeFolder))
		{
			foreach (string _Path in Directory.GetFiles(SchemeFolder, SCHEME_FILE_PREFIX + "*" + SCHEME_FILE_EXTENSION))
			{
				string _IDText = Path.GetFileNameWithoutExtension(_Path).Substring(SCHEME_FILE_PREFIX.Length);
				int _ID;
				if (int.TryParse(_IDText, out _ID))
				{
					ControlScheme _Scheme = LoadOneScheme(_ID);
					if (_Scheme != null)
					{
						_Schemes.Add(_Scheme);
					}
				}
			}
		}
		_Schemes.Sort((a_A, a_B) => a_A.m_ID.CompareTo(a_B.m_ID));
		return _Schemes;
	}

	/// <summary>
	/// The saved scheme with this id, or null when there is none or it cannot be read.
	/// </summary>
	public static ControlScheme LoadOneScheme(int a_ID)
	{
		string _Path = GetSchemePath(a_ID);
		if (!File.Exists(_Path))
		{
			return null;
		}

		try
		{
			return JsonSerializer.Deserialize<ControlScheme>(File.ReadAllText(_Path), m_JsonOptions);
		}
		catch (System.Exception e)
		{
			Debug.LogWarning("Could not read control scheme [" + _Path + "]: " + e.Message);
			return null;
		}
	}

	/// <summary>
	/// Writes the scheme under its id, replacing an earlier save.
	/// </summary>
	public static void SaveOneScheme(ControlScheme a_Scheme)
	{
		if (a_Scheme == null)
		{
			return;
		}

		Directory.CreateDirectory(SchemeFolder);
		File.WriteAllText(GetSchemePath(a_Scheme.m_ID), JsonSerializer.Serialize(a_Scheme, m_JsonOptions));
	}

	/// <summary>
	/// Saves each scheme to its own file.
	/// </summary>
	public static void SaveAllSchemes(ControlScheme[] a_Schemes)
	{
		for (int i = 0; i < a_Schemes.Length; i++)
		{
			SaveOneScheme(a_Schemes[i]);
		}
	}

	/// <summary>
	/// Deletes the scheme's file, if there is one.
	/// </summary>
	public static void DeleteOneScheme(int a_ID)
	{
		string _Path = GetSchemePath(a_ID);
		if (File.Exists(_Path))
		{
			File.Delete(_Path);
		}
	}
}
