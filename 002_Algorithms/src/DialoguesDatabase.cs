/*
 * Holds every dialogue parsed from a CSV sheet and hands them to DialogueManager by ID. On Awake
 * it loads once, either synchronously from a TextAsset in Resources or by downloading the sheet in
 * a coroutine. The coroutine falls back to the local copy when the download or the parse fails.
 * LoadFromCSVFileReader turns the rows between each START and END marker into one Dialogue whose
 * node list keeps the sheet order. LoadedFromDB and the static OnLoadedFromDatabase event tell
 * callers when m_AllDialogues is ready, which for a download is only after the coroutine ends.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>Dialogues database</summary>
public class DialoguesDatabase : MonoBehaviourSingleton<DialoguesDatabase> {
    private const string CSV_URL_DEV = "https://docs.google.com/spreadsheets/u/0/d/SPREADSHEET_ID/export?format=csv&id=SPREADSHEET_ID&gid=SHEET_GID";
    private const string CSV_FILE_NAME = "Dialogues.csv";

    public List<Dialogue> m_AllDialogues = new List<Dialogue>();

    public static string FileVersion = "0.0";

    /// <summary>
    /// Static, so subscribers hear loads from any instance. It fires once per LoadDatabase, after
    /// the list is filled.
    /// </summary>
    public static event System.Action OnLoadedFromDatabase;
    private void OnLoadedFromDatabaseEvent() {
        if(OnLoadedFromDatabase != null) {
            OnLoadedFromDatabase();
        }
    }

    private bool m_LoadedFromDB = false;
    public bool LoadedFromDB {
        get { return m_LoadedFromDB; }
    }

    protected override void Awake() {
        base.Awake();
		
        // The object is kept across scene loads only in play mode.
        if(JALVIBEXApplication.isPlaying)
            DontDestroyOnLoad(gameObject);

        if(!LoadedFromDB) {
            LoadDatabase();
        }
    }

    public void LoadDatabase() {
        // Cleared first so LoadedFromDB reads false while a download is still in progress.
        m_LoadedFromDB = false;

        if(Constants.USE_LOCAL_DB) {
            LoadDataFromFile();
            m_LoadedFromDB = true;
            OnLoadedFromDatabaseEvent();
        } else {
            StartCoroutine(LoadFromCSVRoutine());
        }
    }

    /// <summary>
    /// Load data from the given file.
    /// </summary>
    public void LoadDataFromFile() {
        m_AllDialogues = LoadListFromFile();
    }

    public static List<Dialogue> LoadListFromFile() {
        return ImportCSV();
    }

    /// <summary>
    /// A linear scan: with duplicate IDs the first dialogue in sheet order wins, and an unknown ID
    /// returns null, which StartDialogue logs.
    /// </summary>
    public Dialogue GetDialogue(string a_ID) {
        foreach(Dialogue d in m_AllDialogues) {
            if(d.m_DialogueID == a_ID) {
                return d;
            }
        }

        return null;
    }

    public static List<Dialogue> ImportCSV() {
        ReadWriteCsv.CsvFileReader reader = null;

        if(Application.isPlaying)
        {
            // Resources.Load takes a path without its extension, so "Dialogues.csv" becomes
            // "Dialogues".
            string fileData = Resources.Load<TextAsset>(CSV_FILE_NAME.Replace(".csv", "")).text;
            Stream fileStream = HelperFunctions.ToStream(fileData);
            reader = new ReadWriteCsv.CsvFileReader(fileStream);
        }

        return LoadFromCSVFileReader(reader);
    }

    /// <summary>
    /// Returns an empty list for an empty sheet and null when any row throws, for example on a
    /// non-numeric index or target. LoadFromCSVRoutine treats null as a failed parse.
    /// </summary>
    public static List<Dialogue> LoadFromCSVFileReader(ReadWriteCsv.CsvFileReader reader)
    {
        // The 1-based sheet line of the current row, counting the skipped first line; it is used
        // only in the error message.
        int currentNo = 1;
        
        try {
            ReadWriteCsv.CsvRow row = new ReadWriteCsv.CsvRow();
            reader.ReadRow(row); // read the first line in but don't do anything with it since we don't know what this is
            if(row == null || row.Count == 0) {
                Debug.Log("Dialogues db file appears to be empty!");
                reader.Close();
                return new List<Dialogue>();
            }
            
            List<Dialogue> returnList = new List<Dialogue>();
        
            while (reader.ReadRow(row))
            {
                currentNo++;
                
                // Rows outside START…END blocks are ignored. A START row carries the dialogue ID
                // in column 1 and is itself passed through the type switch, where it adds no node
                // unless the ID equals one of the type names.
                if(row[0] == "START") {
                    Dialogue d = new Dialogue();
                    d.m_Nodes = new List<DialogueManager.Node>();
                    string dID = row[1];
                    d.m_DialogueID = dID;

                    // A missing END ends the block at the last row of the sheet.
                    while(row[0] != "END") {
                        string type = row[1];

                        DialogueManager.Node n = null;
                        // Unknown types add nothing, so list positions, which jump and choice
                        // targets use, can differ from the m_Index column.
                        switch(type) {
                            case "SPEECH":
                                DialogueManager.SpeechNode speechNode = new DialogueManager.SpeechNode();
                                speechNode.ReadInData(row);

                                n = speechNode;
                                break;
                            case "FN_CALL":
                                DialogueManager.FunctionNode functionNode = new DialogueManager.FunctionNode();
                                functionNode.ReadInData(row);

                                n = functionNode;
                                break;
                            case "JUMP":
                                DialogueManager.JumpNode jumpNode = new DialogueManager.JumpNode();
                                jumpNode.ReadInData(row);

                                n = jumpNode;
                                break;
                            case "OPTION":
                                DialogueManager.OptionNode optionNode = new DialogueManager.OptionNode();
                                optionNode.ReadInData(row);

                                n = optionNode;
                                break;
                            default:
                                break;
                        }

                        if(n != null){
                            d.m_Nodes.Add(n);
                        }

                        if(!reader.ReadRow(row)) break; // move to next line
                        currentNo++;
                    }

                    returnList.Add(d);
                }
            }
            reader.Close();
            
            return returnList;
        }
        catch(System.Exception e)
        {
            if(reader != null) reader.Close();
            Debug.LogError("GUI had an error on line [" + currentNo + "]: " + e.ToString());
            return null;
        }
    }

    private IEnumerator LoadFromCSVRoutine() {
        string url = CSV_URL_DEV;
        // A query parameter built from the current time is appended, using "&" when the URL
        // already has a query, so each request URL differs and a cached copy is not reused.
        url = url + (url.Contains("?") ? "&" : "?") + "p=" + System.DateTime.Now.ToBinary();
        using(WWW request = new WWW(url)) {
            yield return request;
            if(string.IsNullOrEmpty(request.error)) {
                string fileData = request.text;
                Stream fileStream = HelperFunctions.ToStream(fileData);
                ReadWriteCsv.CsvFileReader reader = new ReadWriteCsv.CsvFileReader(fileStream);
                // A parse failure returns null here, and the local file is loaded in its place.
                m_AllDialogues = LoadFromCSVFileReader(reader);
                if(m_AllDialogues == null) {
                    Debug.LogError("Unsuccessfully loaded in Dialogues data from google drive. Will instead load from the local one!");
                    LoadDataFromFile();
                } else {
                    Debug.Log("Successfully loaded in Dialogues data from the web!");
                }
            } else {
                Debug.LogError("Error downloading CSV file : [" + request.error + "]. Loading from local instead.");
                LoadDataFromFile();
            }
        }

        // Reached after every download outcome, fallbacks included, so listeners hear once loading
        // has ended.
        m_LoadedFromDB = true;
        OnLoadedFromDatabaseEvent();
    }
}
/// <summary>
/// One dialogue: its sheet ID and its nodes in sheet order, indexed by DialogueManager's
/// m_CurrentNodeIndex.
/// </summary>
public class Dialogue {
    public string m_DialogueID;
    public List<DialogueManager.Node> m_Nodes;
}
