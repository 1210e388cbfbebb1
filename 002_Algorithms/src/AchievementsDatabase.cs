using UnityEngine;

using System.Collections.Generic;

using ReadWriteCsv;

public class AchievementsDatabase : MonoBehaviourSingletonPersistent<AchievementsDatabase>
{
	#region Constants
	private const string CSV_URL_DEV = "https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/export?format=csv&id=SPREADSHEET_ID&gid=0";
	private const string CSV_FILE_NAME = "Achievements.csv";
	#endregion // Constants

	#region Properties
	public static string FileVersion = "0.0";

	public static event System.Action OnLoadedFromDatabase;

	private bool m_LoadedFromDB = false;

	public bool LoadedFromDB { get { return m_LoadedFromDB; } }

	#endregion // Properties

	#region Fields
	protected List<AchievementData> m_Data;
	#endregion // Fields

	#region Events


	private void OnLoadedFromDatabaseEvent()
	{
		if(OnLoadedFromDatabase != null)
			OnLoadedFromDatabase();
	}
	#endregion // Events

	#region Virtual Methods
	/// <summary>
	/// base.Awake runs before loading; the flag check keeps one instance from loading twice.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		if(!m_LoadedFromDB)
			LoadDatabase();
	}
	#endregion // Virtual Methods


	#region Utility Methods
	//	Load the achievements database
	private void LoadDatabase()
	{
		// Set loading as false
		m_LoadedFromDB = false;

		// m_Data is assigned before the flag is set and the event fires, so listeners see the
		// table. The flag becomes true even when parsing returned null.
		LoadDataFromFile();

		// Set loading as true
		m_LoadedFromDB = true;

		// Dispatch Event
		OnLoadedFromDatabaseEvent();
	}

	//	Load the database from file if it exists
	private void LoadDataFromFile()
	{
		m_Data = LoadListFromFile();
	}

	private static List<AchievementData> LoadListFromFile()
	{
		// Load in the achievements from the CSV
		return ImportCSV();
	}

	/// <summary>
	/// Outside play mode no asset is read and the reader stays null.
	/// </summary>
	public static List<AchievementData> ImportCSV()
	{
		CsvFileReader reader = null;

		// If in a playing state
		if(Application.isPlaying)
		{
			// Load the CSV in from the resources folder
			var textAsset = jalvibexResources.Load<TextAsset>("Achievements");
			// convert to a stream
			string text = textAsset.text;
			var stream = HelperFunctions.ToStream(text);
			// setup the csv reader
			reader = new CsvFileReader(stream);
		}

		return LoadFromCSVFileReader(reader);
	}

	///	Loads from a csv text file
	public static List<AchievementData> LoadFromCSVFileReader(CsvFileReader reader)
	{
		try
		{
			// The first row is the header; it is read and discarded, and only tells an empty file
			// apart.
			CsvRow row = new CsvRow();
			// read the first line and check if it is valid
			reader.ReadRow(row);
			if(row == null || row.Count == 0)
			{
				Debug.Log("Achievements db file appears to be empty!");
				reader.Close();
				// An empty file gives an empty list, not null.
				return new List<AchievementData>();
			}

			// Rows are read until end of input or a row with an empty first cell. Columns: id,
			// title, description, steamTitle, maxValue, optional steamIcon.
			List<AchievementData> list = new List<AchievementData>();

			// until read the last row
			while(reader.ReadRow(row) && !string.IsNullOrEmpty(row[0]))
			{
				// Add the achievement
				int id = int.Parse(row[0]);
				string title = row[1];
				string description = row[2];
				string steamTitle = row[3];
				int maxValue = int.Parse(row[4]);
				string steamIcon = string.Empty;
				// A five-column row gets an empty icon name.
				if(row.Count > 5)
				{
					steamIcon = row[5];
				}

				AchievementData data = new AchievementData(id, title, description, steamTitle, maxValue, steamIcon);
				
				list.Add(data);
			}

			// Close the reader
			reader.Close();

			return list;
		}
		catch(System.Exception e)
		{
			// Any failure, such as a non-numeric id or maxValue, returns null rather than the rows
			// read so far.
			if(reader != null)
			{
				reader.Close();
			}
			Debug.LogError("GUI had an error:" + e.ToString());
			return null;
		}
	}
	#endregion // Utility Methods

	/// <summary>
	/// Replaces m_Data without changing LoadedFromDB or raising the load event.
	/// </summary>
	void LoadFromText(string a_Text)
	{
		var stream = HelperFunctions.ToStream(a_Text);
		CsvFileReader reader = new CsvFileReader(stream);
		m_Data = LoadFromCSVFileReader(reader);
	}

	public List<AchievementData> GetAllAchievements()
	{
		return m_Data;
	}

	/// <summary>
	/// Linear search returning the first row with this id, or null. The loop throws when m_Data is
	/// null after a failed parse.
	/// </summary>
	public AchievementData GetData(int a_ID)
	{
		for(int i = 0; i < m_Data.Count; i++)
		{
			if(m_Data[i].id == a_ID)
				return m_Data[i];
		}
		return null;
	}
}
