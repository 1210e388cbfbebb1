using System.IO;
using UnityEngine;

/// <summary>
/// Reads and writes the player's files under the persistent data path.
/// A path is full unless a_IsRelativePath says it is relative to the persistent data path.
/// </summary>
public static class LocalStorage
{
	/// <summary>
	/// Full path of a path relative to the persistent data path.
	/// </summary>
	public static string GetFullPath(string a_RelativePath)
	{
		return Path.Combine(Application.persistentDataPath, a_RelativePath);
	}

	/// <summary>
	/// True when a file exists at the path.
	/// </summary>
	public static bool HasFileAtPath(string a_Path, bool a_IsRelativePath = false)
	{
		return File.Exists(ResolvePath(a_Path, a_IsRelativePath));
	}

	/// <summary>
	/// Writes the bytes to the file, creating its folder; false when the write failed.
	/// </summary>
	public static bool SaveBytes(string a_Path, byte[] a_Data, bool a_IsRelativePath = false)
	{
		try
		{
			string _Path = ResolvePath(a_Path, a_IsRelativePath);
			CreateFolderFor(_Path);
			File.WriteAllBytes(_Path, a_Data ?? new byte[0]);
			return true;
		}
		catch (System.Exception _Exception)
		{
			Debug.LogError("LocalStorage could not save [" + a_Path + "]: " + _Exception.Message);
			return false;
		}
	}

	/// <summary>
	/// The file's bytes, or null when there is no such file.
	/// </summary>
	public static byte[] ReadBytes(string a_Path, bool a_IsRelativePath = false)
	{
		string _Path = ResolvePath(a_Path, a_IsRelativePath);
		return File.Exists(_Path) ? File.ReadAllBytes(_Path) : null;
	}

	/// <summary>
	/// Writes the text (UTF-8) to the file, creating its folder; false when the write failed.
	/// </summary>
	public static bool SaveString(string a_Path, string a_Text, bool a_IsRelativePath = false)
	{
		try
		{
			string _Path = ResolvePath(a_Path, a_IsRelativePath);
			CreateFolderFor(_Path);
			File.WriteAllText(_Path, a_Text ?? string.Empty);
			return true;
		}
		catch (System.Exception _Exception)
		{
			Debug.LogError("LocalStorage could not save [" + a_Path + "]: " + _Exception.Message);
			return false;
		}
	}

	/// <summary>
	/// The file's text, or null when there is no such file.
	/// </summary>
	public static string ReadString(string a_Path, bool a_IsRelativePath = false)
	{
		string _Path = ResolvePath(a_Path, a_IsRelativePath);
		return File.Exists(_Path) ? File.ReadAllText(_Path) : null;
	}

	private static string ResolvePath(string a_Path, bool a_IsRelativePath)
	{
		return a_IsRelativePath ? GetFullPath(a_Path) : a_Path;
	}

	private static void CreateFolderFor(string a_Path)
	{
		string _Folder = Path.GetDirectoryName(a_Path);
		if (!string.IsNullOrEmpty(_Folder))
		{
			Directory.CreateDirectory(_Folder);
		}
	}
}
