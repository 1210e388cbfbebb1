using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's wrapper over the application and its scene loading. A load "through blank" first
/// loads the blank level, whose PreGameplay then loads levelToLoadAfterBlank; the post-load
/// callback runs once that level has loaded.
/// </summary>
public static class JALVIBEXApplication
{
	/// <summary>
	/// Name of the empty level that holds PreGameplay.
	/// </summary>
	public const string BLANK_LEVEL_NAME = "scBlank";

	/// <summary>
	/// The level that the blank level's PreGameplay loads.
	/// </summary>
	public static string levelToLoadAfterBlank = string.Empty;

	private static Action m_PostLoadCallback;
	private static bool m_LoadingThroughBlank = false;
	private static bool m_BlockActivation = false;
	private static AsyncOperation m_LoadOperation;
	private static string m_LoadOperationLevel;

	/// <summary>
	/// Name of the active scene.
	/// </summary>
	public static string loadedLevelName
	{
		get { return SceneManager.GetActiveScene().name; }
	}

	/// <summary>
	/// True from the start of a load through blank until its level has loaded, and while an
	/// asynchronous load is under way.
	/// </summary>
	public static bool isLoadingLevel
	{
		get { return m_LoadingThroughBlank || (m_LoadOperation != null && !m_LoadOperation.isDone); }
	}

	/// <summary>
	/// While true, the level loaded after the blank one waits, loaded but not activated.
	/// </summary>
	public static bool BlockBlankSceneLoadActivation
	{
		get { return m_BlockActivation; }
		set
		{
			m_BlockActivation = value;
			if (m_LoadOperation != null && !m_LoadOperation.isDone)
			{
				m_LoadOperation.allowSceneActivation = !value;
			}
		}
	}

	/// <summary>
	/// True while the application runs.
	/// </summary>
	public static bool isPlaying
	{
		get { return Application.isPlaying; }
	}

	/// <summary>
	/// Folder for the player's files.
	/// </summary>
	public static string persistentDataPath
	{
		get { return Application.persistentDataPath; }
	}

	/// <summary>
	/// Folder of the data shipped beside the game.
	/// </summary>
	public static string streamingAssetsPath
	{
		get { return Application.streamingAssetsPath; }
	}

	/// <summary>
	/// The platform the game runs on.
	/// </summary>
	public static RuntimePlatform platform
	{
		get { return Application.platform; }
	}

	/// <summary>
	/// Frame rate the application aims at.
	/// </summary>
	public static int targetFrameRate
	{
		get { return Application.targetFrameRate; }
		set { Application.targetFrameRate = value; }
	}

	/// <summary>
	/// Loads a level in place of the current ones. The level awaited after the blank one loads
	/// asynchronously, so BlockBlankSceneLoadActivation can hold it back.
	/// </summary>
	public static void LoadLevel(string a_LevelName)
	{
		ListenForLoads();
		if (m_LoadingThroughBlank && a_LevelName == levelToLoadAfterBlank)
		{
			m_LoadOperationLevel = a_LevelName;
			m_LoadOperation = SceneManager.LoadSceneAsync(a_LevelName);
			m_LoadOperation.allowSceneActivation = !m_BlockActivation;
			return;
		}
		SceneManager.LoadScene(a_LevelName);
	}

	/// <summary>
	/// Loads the blank level, which then loads a_LevelName; a_PostLoadCallback runs once that level
	/// has loaded.
	/// </summary>
	public static void LoadLevelThroughBlank(string a_LevelName, Action a_PostLoadCallback = null)
	{
		levelToLoadAfterBlank = a_LevelName;
		m_PostLoadCallback = a_PostLoadCallback;
		m_LoadingThroughBlank = true;
		ListenForLoads();
		SceneManager.LoadScene(BLANK_LEVEL_NAME);
	}

	/// <summary>
	/// Load progress of a level from 0 to 1: 1 once it is the active scene, 0 when no load of it is known.
	/// </summary>
	public static float GetStreamProgressForLevel(string a_LevelName)
	{
		if (loadedLevelName == a_LevelName)
		{
			return 1f;
		}
		if (m_LoadOperation != null && m_LoadOperationLevel == a_LevelName)
		{
			return m_LoadOperation.isDone ? 1f : m_LoadOperation.progress;
		}
		return 0f;
	}

	private static void ListenForLoads()
	{
		SceneManager.sceneLoaded -= OnSceneLoaded;
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	private static void OnSceneLoaded(Scene a_Scene, LoadSceneMode a_Mode)
	{
		if (a_Scene.name == m_LoadOperationLevel)
		{
			m_LoadOperation = null;
			m_LoadOperationLevel = null;
		}
		if (!m_LoadingThroughBlank || a_Scene.name != levelToLoadAfterBlank)
		{
			return;
		}
		m_LoadingThroughBlank = false;
		Action _Callback = m_PostLoadCallback;
		m_PostLoadCallback = null;
		if (_Callback != null)
		{
			_Callback();
		}
	}
}
