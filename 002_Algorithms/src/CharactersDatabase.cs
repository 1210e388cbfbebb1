/*
 * Fills m_AllCharacters with SingleCharacter records parsed from CSV. The CSV comes either from
 * the bundled Characters text asset or, when Constants.USE_LOCAL_DB is off, is downloaded from
 * CSV_URL_DEV with the bundled file as fallback. Awake starts a load, and both paths end by
 * setting m_LoadedFromDB and raising the static OnLoadedFromDatabase event, so callers should wait
 * for that before using GetCharacter. Both sources are parsed by LoadFromCSVFileReader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using JsonFx.Json;
using ReadWriteCsv;
using UnityEngine;

public class CharactersDatabase : MonoBehaviourSingleton<CharactersDatabase>
{
	private const string CSV_URL_DEV = "https://docs.google.com/spreadsheets/u/0/d/YOUR_SHEET_ID/export?format=csv&id=YOUR_SHEET_ID&gid=0";

	private const string CSV_FILE_NAME = "Characters.csv";

	private bool m_LoadedFromDB;

	public List<SingleCharacter> m_AllCharacters = new List<SingleCharacter>();

	public static string FileVersion = "0.0";

	public static event Action OnLoadedFromDatabase;

	private void OnLoadedFromDatabaseEvent()
	{
		if (CharactersDatabase.OnLoadedFromDatabase != null)
		{
			CharactersDatabase.OnLoadedFromDatabase();
		}
	}

	public bool LoadedFromDB
	{
		get
		{
			return m_LoadedFromDB;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		if (JALVIBEXApplication.isPlaying)
		{
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		}
		if (!m_LoadedFromDB)
		{
			LoadDatabase();
		}
	}

	public void LoadDatabase()
	{
		// Reset first so anyone polling LoadedFromDB sees the remote path as pending until its
		// coroutine finishes.
		m_LoadedFromDB = false;
		if (Constants.USE_LOCAL_DB)
		{
			LoadDataFromFile();
			m_LoadedFromDB = true;
			OnLoadedFromDatabaseEvent();
		}
		else
		{
			StartCoroutine(LoadFromCSVRoutine());
		}
	}

	public void LoadDataFromFile()
	{
		m_AllCharacters = LoadListFromFile();
	}

	public static List<SingleCharacter> LoadListFromFile()
	{
		return ImportCSV();
	}

	/// <summary>
	/// Linear search by exact ID; returns null when no character matches.
	/// </summary>
	public SingleCharacter GetCharacter(string a_ID)
	{
		for (int i = 0; i < m_AllCharacters.Count; i++)
		{
			if (m_AllCharacters[i].m_CharacterID == a_ID)
			{
				return m_AllCharacters[i];
			}
		}
		return null;
	}

	public static List<SingleCharacter> ImportCSV()
	{
		CsvFileReader csvFileReader = null;
		if (Application.isPlaying)
		{
			string text = Resources.Load<TextAsset>("Characters").text;
			Stream stream = HelperFunctions.ToStream(text);
			csvFileReader = new CsvFileReader(stream);
		}
		return LoadFromCSVFileReader(csvFileReader);
	}

	public static List<SingleCharacter> LoadFromCSVFileReader(CsvFileReader reader)
	{
		try
		{
			CsvRow csvRow = new CsvRow();
			// The first row is read as a header and discarded; if it has no cells the file counts
			// as empty and an empty list is returned.
			reader.ReadRow(csvRow);
			if (csvRow == null || csvRow.Count == 0)
			{
				Debug.Log("characters db file appears to be empty!");
				reader.Close();
				return new List<SingleCharacter>();
			}
			List<SingleCharacter> list = new List<SingleCharacter>();
			while (reader.ReadRow(csvRow))
			{
				// Blank rows are skipped, but any other row needs at least three cells, because
				// fewer makes the indexing throw and the catch then returns null for the whole
				// load.
				if (csvRow.Count <= 0)
				{
					continue;
				}
				SingleCharacter singleCharacter = new SingleCharacter();
				string characterID = csvRow[0];
				string name = csvRow[1];
				string spriteName = csvRow[2];
				singleCharacter.m_CharacterID = characterID;
				singleCharacter.m_Name = name;
				singleCharacter.m_SpriteName = spriteName;
				list.Add(singleCharacter);
			}
			reader.Close();
			return list;
		}
		catch (Exception ex)
		{
			if (reader != null)
			{
				reader.Close();
			}
			Debug.LogError("GUI had an error:" + ex.ToString());
			// Null rather than an empty list marks a failed parse; LoadFromCSVRoutine checks for
			// it to fall back to the bundled file.
			return null;
		}
	}

	private IEnumerator LoadFromCSVRoutine()
	{
		string url = CSV_URL_DEV;
		string text = url;
		// Adds a p parameter holding the current time, joined with & if the URL already has a
		// query and with ? otherwise, so every request URL differs and a cached copy is not
		// returned.
		url = text + (url.Contains("?") ? "&" : "?") + "p=" + DateTime.Now.ToBinary();
		using (WWW request = new WWW(url))
		{
			yield return request;
			if (string.IsNullOrEmpty(request.error))
			{
				string fileData = request.text;
				Stream fileStream = HelperFunctions.ToStream(fileData);
				CsvFileReader reader = new CsvFileReader(fileStream);
				m_AllCharacters = LoadFromCSVFileReader(reader);
				if (m_AllCharacters == null)
				{
					Debug.LogError("Unsuccessfully loaded in Characters data from google drive. Will instead load from the local one!");
					LoadDataFromFile();
				}
				else
				{
					Debug.Log("Successfully loaded in Characters data from the web!");
				}
			}
			else
			{
				Debug.LogError("Error downloading CSV file : [" + request.error + "]. Loading from local instead.");
				LoadDataFromFile();
			}
		}
		m_LoadedFromDB = true;
		OnLoadedFromDatabaseEvent();
	}
}
