/*
 * Runs one dialogue tree at a time and counts how often each character has been spoken to.
 * StartDialogue processes the tree's root node. Each later Continue advances to the next node once
 * the current node has finished, and ends the dialogue when the index becomes -1. EndDialogue
 * increments the speaker's count and raises the completion event, unless it is called with false
 * as SwitchDialogue does. Nodes call DisplaySpeechGUI, DisplayChoiceGUI and PlayAudio while they
 * process. The per-character counts can be set from dialogue actions and saved to or loaded from
 * JSON.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using JsonFx.Json;
[AddComponentMenu("Adventure Framework/Managers/Dialogue Manager (OLD)")]
public class adv_DialogueManager : adv_DialogueInterfaceType
{
	public static adv_DialogueManager m_DialogueManager = null;
	
	private adv_DialogueTree m_CurrentTree;
	/// <summary>
	/// Index of the active node in m_CurrentTree; a value of -1 from GetNext marks the end of the
	/// tree.
	/// </summary>
	private int m_CurrentNodeIndex;
	
	public adv_DlgSpeechGUI m_SpeechGUI;
	
	public bool m_InDialogue = false;
	public bool m_InChoice = false;
	public AudioSource m_AudioSource;
	
	private string m_CurrentNPC;
	
	/// <summary>
	/// Counts up only while a dialogue is active.
	/// </summary>
	private float m_CamSwitchTimer = 0f;
	public float m_CameraSwitchThreshold = 2f;
	
	public bool m_StopMovement = true;
	
	public bool m_HasLoadedGUIs = false;
	
	public float m_MasterVoiceVolume = 1f;
	
	#region Events
	public static event System.Action<adv_DialogueTree> DialogueStartedDelegate;
	public static event System.Action<adv_DialogueTree> DialogueCompleteDelegate;
	public static event System.Action DialogueGUIOpenedDelegate;
	private static void DialogueStartedEvent(adv_DialogueTree a_Dialogue)
	{
		if(DialogueStartedDelegate != null)
		{
			DialogueStartedDelegate(a_Dialogue);	
		}
	}
	
	private static void DialogueCompleteEvent(adv_DialogueTree a_Dialogue)
	{
		if(DialogueCompleteDelegate != null)
		{
			DialogueCompleteDelegate(a_Dialogue);
		}
	}
	
	private static void DialogueGUIOpenedEvent()
	{
		if(DialogueGUIOpenedDelegate != null)
		{
			DialogueGUIOpenedDelegate();
		}
	}
	#endregion
	
	/// <summary>
	/// Keyed by character ID; StartDialogue adds a zero entry for a new speaker, so the increment
	/// in EndDialogue always finds its key.
	/// </summary>
	public Dictionary<string,int> m_CharSpeakCount = new Dictionary<string, int>();
	
	void 
	OnEnable()
	{
		// A second manager destroys its own object, so the first instance stays the singleton.
		if(m_DialogueManager != null && m_DialogueManager != this)
		{
			Destroy(gameObject);
			return;
		}
		// This is set first, because the interface constructor below reads m_DialogueManager to
		// bind its delegates.
		m_DialogueManager = this;
		
		adv_DialogueDialogueInterface.m_DlgInterface = new adv_DialogueDialogueInterface();	
		m_SpeechGUI.Close();
	}
	
	void
	Update()
	{
		if(m_InDialogue)
		{
			m_CamSwitchTimer += Time.deltaTime;
		}
	}
	
	
	void
	OnDestroy ()
	{
		if(m_DialogueManager == this)
		{
			m_DialogueManager = null;
		}
	}
	
	void
	OnLevelWasLoaded(int a_Level)
	{
		m_SpeechGUI.Close();
	}
	
	#region Operate Dialogue Tree Functions
	public void
	StartDialogue(adv_DialogueTree a_Tree)
	{
		// A request made while a dialogue is already running is ignored.
		if(m_InDialogue == false)
		{
			m_HasLoadedGUIs = false;
			m_CurrentNPC = a_Tree.m_Owner.m_CharacterID;
			if(!m_CharSpeakCount.ContainsKey(m_CurrentNPC))
			{
				m_CharSpeakCount.Add (m_CurrentNPC, 0);
			}
			
			m_CurrentTree = a_Tree;
			m_CurrentNodeIndex = 0;
			m_InDialogue = true;
			
			m_CurrentTree.GetRoot().Process();
			
			DialogueStartedEvent(a_Tree);
		}
	}
	
	public void
	SwitchDialogue(string a_Identifier)
	{
		Debug.Log ("Switching to " + a_Identifier);
		// The sibling trees are gathered before EndDialogue clears m_CurrentTree.
		adv_DialogueTree[] l_DialogueTrees
			= m_CurrentTree.gameObject.GetComponents<adv_DialogueTree>();
		// Passing false ends the dialogue without counting it or raising the completion event. If
		// no tree matches the identifier, the dialogue stays ended.
		EndDialogue(false);
		
		DeactivateGUIs();
		
		foreach(adv_DialogueTree l_Tree in l_DialogueTrees)
		{
			if(l_Tree.m_Identifier == a_Identifier)
			{
				StartDialogue(l_Tree);
				break;
			}
		}
	}
	
	public void SetCurrentTree(adv_DialogueTree a_Tree)
	{
		m_CurrentTree = a_Tree;	
	}
	
	public void
	Continue()
	{
		// The index advances only once the current node reports it has finished; otherwise the
		// same node is processed again.
		if(m_CurrentTree != null			&& 
			m_CurrentTree.GetNode(m_CurrentNodeIndex) != null &&
			m_CurrentTree.GetNode(m_CurrentNodeIndex).FinishedProcessing())
		{
			NextNode();
		}
		
		if(m_CurrentNodeIndex == -1)
		{
			EndDialogue();
		}
		else if(m_CurrentTree != null &&
				m_CurrentTree.GetNode(m_CurrentNodeIndex) != null)
		{
			m_CurrentTree.GetNode(m_CurrentNodeIndex).Process();
		}
	}
	
	public void
	NextNode()
	{
		m_CurrentTree.GetNode(m_CurrentNodeIndex).Reset();
		// The node is reset before leaving it, so it starts clean if the tree reaches it again.
		m_CurrentNodeIndex = m_CurrentTree.GetNode(m_CurrentNodeIndex).GetNext();
	}
	
	public void 
	EndDialogue
	(
		bool a_AddToCount = true
	)
	{
		if(m_InDialogue)
		{
			if(a_AddToCount)
			{
				// For example, a count of 2 becomes 3 once a dialogue with this NPC ends normally.
				m_CharSpeakCount[m_CurrentNPC]++;	
			}
			
			// The tree is kept locally, so the completion event still receives it after the fields
			// are cleared.
			adv_DialogueTree lastTree = m_CurrentTree;
			
			m_CurrentNodeIndex = 0;
			m_CurrentTree = null;
			m_InDialogue = false;
			m_InChoice = false;
			
			DeactivateGUIs();
			
			if(m_AudioSource != null)
			{
				m_AudioSource.Stop();
				m_AudioSource.clip = null;
			}
			
			if(a_AddToCount)
			{
				DialogueCompleteEvent(lastTree);
			}
			
			lastTree = null;
			
			// Unused assets are unloaded only if a speech or choice GUI was shown during this
			// dialogue.
			if(m_HasLoadedGUIs)
			{
				Resources.UnloadUnusedAssets();
			}
		}
	}
	
	public void
	SendDialogueObjective(string a_Tag)
	{		
		Debug.Log("Sending Dialogue Objective: " + a_Tag);
		// Every watcher registered on this tag receives (1, false).
		adv_DialogueCallbackManager.m_DlgCallbackManager.Interacted(a_Tag);
	}
	
	#region Speak Count Functions
	/// <summary>
	///	(Dialogue Interface) Get the number of times this character has been spoken to
	/// </summary>
	/// <returns>The number of times this character has been spoken to</returns>
	/// <param name='a_CharTag'>the character tag or identifier</param>
	public int
	GetCharSpeakCount(string a_CharTag)
	{
		// "#Self" resolves to the owner of the current tree; a character with no entry yields 0.
		if(a_CharTag == "#Self")
		{
			a_CharTag = m_CurrentTree.m_Owner.m_CharacterID;
		}
		if(m_CharSpeakCount.ContainsKey(a_CharTag))
		{
			return m_CharSpeakCount[a_CharTag];	
		}
		
		return 0;
	}
	
	/// <summary>
	/// 	(Dialogue Interface) Set the number of times that this character has been spoken to,
	/// 	mostly needed for testing purposes
	/// </summary>
	/// <param name='a_NPC'>CharacterID</param>
	/// <param name='a_Value'>the count to set it to</param>
	public void
	SetSpeakCount(string a_NPC, string a_Value)
	{
		int l_ConvertedValue;
		// Input that is not a number leaves the count unchanged and only logs a warning.
		if(int.TryParse (a_Value, out l_ConvertedValue))
		{
			m_CharSpeakCount[a_NPC] = l_ConvertedValue;
		}
		else
		{
			Debug.LogWarning("Invalid Speak Count: " + a_Value + " for "+ a_NPC);
		}
	}
	
	public void
	SetSpeakCount(string a_Value)
	{
		int l_ConvertedValue;
		if(int.TryParse (a_Value, out l_ConvertedValue))
		{
			m_CharSpeakCount[m_CurrentNPC] = l_ConvertedValue;
		}
		else
		{
			Debug.LogWarning("Invalid Speak Count: " + a_Value);
		}
	}
	
	public void
	SetRandomSpeakCountInRange(string a_Range)
	{
		int l_Range;
		if(int.TryParse(a_Range, out l_Range))
		{
			// The integer Random.Range excludes its upper bound, so "5" gives a count from 0 to 4.
			m_CharSpeakCount[m_CurrentNPC] = UnityEngine.Random.Range(0, l_Range);
		}
		else
		{
			Debug.LogWarning("Invalid Speak Count Range: " + a_Range);
		}
	}
	#endregion
	#endregion

	#region GUI Functions
	public void
	DisplaySpeechGUI
	( 
		adv_CharacterData a_Speaker,
		string			  a_Text, 
		string a_AudioToPlay,
		bool a_IsLastSpeech
	)
	{
		DialogueGUIOpenedEvent();
		m_HasLoadedGUIs = true;
		if(m_AudioSource != null)
		{
			m_AudioSource.Stop();
		}
		m_SpeechGUI.Initialise(a_Speaker, a_Text, a_AudioToPlay, a_IsLastSpeech);
		m_InChoice = false;
	}
	
	public void
	DisplayChoiceGUI
	(
		adv_CharacterData a_Speaker,
		string			  a_Text,
		string[]		  a_ChoiceText,
		int a_Default,
		string a_AudioToPlay
	)
	{
		DialogueGUIOpenedEvent();
		m_HasLoadedGUIs = true;
		if(m_AudioSource != null)
		{
			m_AudioSource.Stop();
		}
		// Marks the manager as in a choice; DisplaySpeechGUI and EndDialogue clear this flag.
		m_InChoice = true;
	}
	
	public void DeactivateGUIs()
	{
		m_SpeechGUI.Close();
		if(m_AudioSource != null)
		{
			m_AudioSource.Stop();
		}
	}
	#endregion
	
	public 
	void PlayAudio(string a_Name)
	{
		adv_DialogueAudioDatabase database = 
			m_CurrentTree.gameObject.GetComponent<adv_DialogueAudioDatabase>();
		
		if(database != null)
		{
			AudioClip l_Clip = database.GetSound(a_Name);
			if(l_Clip != null)
			{
				// The saved voice volume is scaled by the master value, so 0.8 × 0.5 plays at 0.4.
				m_AudioSource.volume = LocalPlayerPrefs.GetFloat("volumeVoice", 1f) * m_MasterVoiceVolume;
				m_AudioSource.clip = l_Clip;
				m_AudioSource.Play();
			}
		}
	}
	
	/// <summary>
	/// Returns an empty string if serialization throws.
	/// </summary>
	public string CharSpeakDataToJSON()
	{
		string l_JSON = string.Empty;
		try
		{
			l_JSON = JsonWriter.Serialize(m_CharSpeakCount);
		}
		catch(Exception e)
		{
			Debug.Log ("JsonWriter exception caught! Exception:\n" + e.ToString());
			return string.Empty;
		}
		
		return l_JSON;
	}
	
	public void LoadCharSpeakDataFromJSON(string a_JSON)
	{
		// Replaces the whole count table with the loaded one instead of merging.
		m_CharSpeakCount = JsonReader.Deserialize<Dictionary<string, int>>(a_JSON);	
	}
}
