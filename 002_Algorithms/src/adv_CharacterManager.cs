using UnityEngine;
using System.IO;
using System.Xml;
using System.Collections.Generic;

/// <summary>
/// Character manager. Loads character data specified in the editor, makes possible looking up
/// of character data using a string ID
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("Adventure Framework/Managers/Character Manager")]
public class adv_CharacterManager : MonoBehaviour
{
	public static adv_CharacterManager m_CharManager;
	//the database of characters which is displayed in the editor
	//is in XML format
	public TextAsset m_Database;
	//the folder in resources containing the character portraits
	public string m_PortraitFolder;
	//the path to the database
	private string m_DatabasePath;
	//dictionary of m_CharacterList - hopfully more efficient look up of CharacterData
	private Dictionary<string, adv_CharacterData> m_CharacterDictionary;
	//list of all characters contained in the database
	[HideInInspector] public List<string> m_CharacterList;
	//bool representing Awake being called in the editor
	private bool m_AwakeInEdit;
	//bool representing whether or not the load was successsful
	private bool m_LoadedCorrectly;
	
	void Awake()
	{
		// Only the first manager registers itself; later instances keep their empty state and do
		// no loading.
		if(m_CharManager != null && m_CharManager != this)
		{
			return;
		}
		
		m_CharManager = this;
		m_CharacterDictionary = new Dictionary<string, adv_CharacterData>();
		m_CharacterList = new List<string>();
		m_LoadedCorrectly = Load();
		
		if(m_LoadedCorrectly)
		{
			Debug.Log("Character Manager loaded correctly!");
		}
		else
		{
			Debug.LogError("Character Manager loaded incorrectly.");
		}
	}

	void Update()
	{
		// Runs the edit mode setup once, because in edit mode Awake alone does not mark
		// m_AwakeInEdit.
		if(Application.isEditor && !Application.isPlaying && !m_AwakeInEdit)
		{
			ExecuteInEdit();
		}
	}
	#region Get/Set Functions
	public adv_CharacterData GetCharData(string a_ID)
	{
		adv_CharacterData result;
		// GetCharData throws if the manager never ran Awake or ExecuteInEdit, because the
		// dictionary would still be null. A null ID also throws.
		if(m_CharacterDictionary.TryGetValue(a_ID, out result))
		{
			return result;
		}
		else
		{
			// A lookup with an empty ID returns null without logging an error.
			if(a_ID != string.Empty)
			{
				Debug.LogError("Could not find Tag " + a_ID + " in Dictionary. Try Saving it again!");
			}
			
			return null;
		}
	}
	
	#endregion

	#region When Load to call now that there is just the one CharManager
	/// <summary>
	/// Load the database - call LoadXML
	/// </summary>
	/// <returns>bool representing success in finding and successfully loading the database</returns>
	private bool Load()
	{
		bool result = LoadXML();
		return result;
	}
	
	/// <summary>
	/// Gets the texture from portrait folder
	/// </summary>
	/// <returns>The texture on success, null otherwise</returns>
	/// <param name="a_MaterialName">Material name.</param>
	public Texture GetPortrait(string a_MaterialName)
	{
		return jalvibexResources.Load(m_PortraitFolder + a_MaterialName) as Texture;
	}
	/// <summary>
	/// Gets the player character from the dictionary
	/// </summary>
	/// <returns>CharacterData of the player character</returns>
	public adv_CharacterData GetPlayerData()
	{
		// The player is whichever character comes first in the database file. An empty database
		// throws here.
		return GetCharData(m_CharacterList[0]);
	}
	#endregion
	
	/// <summary>
	/// Loads the XML database
	/// </summary>
	/// <returns><c>true</c> on success, otherwise <c>false</c>.</returns>
	private bool LoadXML()
	{
		if(m_Database == null)
		{
			return false;
		}
		
		// An empty file counts as a successful load but leaves no characters, so player lookups
		// fail later.
		if(m_Database.text == string.Empty)
		{
			Debug.LogWarning("Character Database: No characters found in file - but loaded anyway!");
			return true; //dont need to do anything else since it is empty (but we return true because the data has been opened)
		}
		
		XmlReader reader = new XmlTextReader(new StringReader(m_Database.text));//open the database
		reader.Read();
		
		if(reader.ReadToDescendant("CharData"))
		{
			int depth = reader.Depth;
			
			do
			{
				//construct a CharacterData instance from file
				reader.ReadToDescendant("id");
				string id = reader.ReadElementString();
				
				reader.ReadToNextSibling("nametag");
				string nametag = reader.ReadElementString();

				reader.ReadToNextSibling("material");
				string mat = reader.ReadElementString();

				// Older files have no goodGuy element. Reading it then throws and is swallowed,
				// leaving the "true" default.
				reader.ReadToNextSibling("goodGuy");
				string goodGuyString = "true";
				//doing this for backwards compatibility.
				try
				{
					goodGuyString = reader.ReadElementString();
				}catch
				{
				}
				bool goodGuy = true;

				// Text that cannot be parsed makes TryParse set goodGuy to false, not true.
				bool.TryParse(goodGuyString, out goodGuy);

				adv_CharacterData newDat = new adv_CharacterData(id, nametag, mat, goodGuy);
				
				//add the instance to the dictionary and character list
				if(!m_CharacterDictionary.ContainsKey(id))
				{
					m_CharacterDictionary.Add(id, newDat);
					m_CharacterList.Add(id);
				}
				else
				{
					Debug.LogWarning("ID: " + id + " found in Character Database twice! Only first version was loaded.");
				}

				// Skips to the end of the current CharData so that ReadToNextSibling starts from
				// that element's level.
				do
				{//step out and move onto the next CharData
					reader.Skip();
				}while(reader.Depth < depth);
				
			}while(reader.ReadToNextSibling("CharData"));//look to see if there are more CharacterData
		}
		return true;
	}

	/// <summary>
	/// Gets the value from string.
	/// </summary>
	/// <returns>The value from string.</returns>
	/// <param name="a_SourceString">A source string.</param>
	/// <param name="a_BeginningString">A beginning string.</param>
	/// <param name="a_EndingString">A ending string.</param>
	/// <param name="a_StartIndex">A start index.</param>
	private string GetValueFromString(string a_SourceString, string a_BeginningString, string a_EndingString, int a_StartIndex = 0)
	{
		if(a_SourceString == null || a_BeginningString == null || a_EndingString == null)
		{
			return null;
		}
		
		//make sure index is not horribly wrong.
		if(a_StartIndex < 0)
		{
			a_StartIndex = 0;
		}
		
		int beginningindex = a_SourceString.IndexOf(a_BeginningString, a_StartIndex); //find the beginning
		
		int endingindex = a_SourceString.IndexOf(a_EndingString, beginningindex + 1);//then the end
		
		int actualstringstartindex = beginningindex + a_BeginningString.Length;//the index the text actually starts at.
		
		if(actualstringstartindex >= 0 && endingindex >= 0)
		{
			if(actualstringstartindex >= endingindex)
			{
				return string.Empty;
			}
			else
			{
				return a_SourceString.Substring(actualstringstartindex, endingindex - actualstringstartindex);
			}
		}
		else
		{
			return null;
		}
	}

	
	/// <summary>
	/// Convers the database to XML - this is used for saving only
	/// </summary>
	/// <returns>string containing the XML</returns>
	public string ToXML()
	{
		// The entries are written in dictionary order, which is not promised to match
		// m_CharacterList, so the first entry (the player) may change after saving.
		string result = "<root>\n";
		
		//for each character
		foreach(KeyValuePair<string, adv_CharacterData> pair in m_CharacterDictionary)
		{//add its relevant XML
			result += pair.Value.ToXML();
		}
		result += "</root>";
		return result;
	}

	
	/// <summary>
	/// Saves an instance of CharacterData into the dictionary. This is used at Editor Runtime / in edit only
	/// </summary>
	/// <param name="a_ID">The ID of CharacterData instance</param>
	/// <param name="a_Data">The instance of Chracter Data to save</param>
	public void SaveCharacter(string a_ID, adv_CharacterData a_Data)
	{
		if(m_AwakeInEdit)
		{
			// The old entry is replaced rather than added twice, because Dictionary.Add throws on
			// a duplicate key. m_CharacterList is not updated here.
			if(m_CharacterDictionary.ContainsKey(a_ID))
			{
				Debug.Log("Saving over previous data!");
				m_CharacterDictionary.Remove(a_ID);
			}
			m_CharacterDictionary.Add(a_ID, a_Data);
		}
		else
		{
			Debug.LogError("This function only works in Edit Mode!");
		}
	}
	
	/// <summary>
	/// Executes the in edit. This runs editor setup stuff
	/// </summary>
	public void ExecuteInEdit()
	{
		// Unlike Awake, this takes over the static instance without checking for another manager.
		m_CharManager = this;
		m_CharacterDictionary = new Dictionary<string, adv_CharacterData>();
		m_CharacterList = new List<string>();
		m_LoadedCorrectly = LoadXML();
		m_AwakeInEdit = true;
	}

	public static adv_CharacterManager GetSingle()
	{
		// Falls back to a scene search when Awake has not run yet, for example in the editor.
		if(m_CharManager == null)
		{
			m_CharManager = (adv_CharacterManager)FindObjectOfType(typeof(adv_CharacterManager));
		}
		return m_CharManager;
	}
}
