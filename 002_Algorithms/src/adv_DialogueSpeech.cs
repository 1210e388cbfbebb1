/*
 * A dialogue node that holds one speaker and an ordered list of text-tag and audio pairs. Each
 * Process call shows the current entry through the dialogue manager's speech GUI and then moves
 * the counter on. FinishedProcessing reports true once every entry has been shown, and Reset
 * rewinds to the first entry. Initialise resolves the speaker through the character manager and
 * copies the entries. ToXML writes the node back in the layout that the tree's loader reads.
 */
using UnityEngine;
using System;

public class adv_DialogueSpeech : adv_DialogueNode
{
	
	/// <summary>
	/// Pairs an i18n tag, which is translated for display, with a string that is handed to the
	/// dialogue manager's audio playback.
	/// </summary>
	public class TextAndAudio
	{
		public string m_TextI18nTag;
		public string m_AudioText;
	}

	private adv_CharacterData m_Speaker;
	public TextAndAudio[] m_TextAndAudio;
	private string m_CharacterString;

	/// <summary>
	/// Index of the entry to show next, from 0 up to the array length, where reaching the length
	/// means finished.
	/// </summary>
	private int m_CurrentSpeech;

	public adv_DialogueSpeech()
	{
		m_TextAndAudio = new TextAndAudio[0];
	}
	
	/// <summary>
	/// Display runs before the increment so that the entry shown matches the counter. With 2
	/// entries, the first call shows entry 0 and the counter becomes 1. The second call shows entry
	/// 1 and the counter becomes 2, so FinishedProcessing then returns true.
	/// </summary>
	public override void Process()
	{
		Display();
		m_CurrentSpeech++;
	}

	private void Display()
	{
		// Only the final entry can be last. From it, the loop follows next indices past other node
		// types. Reaching a speech or random-choice node means more speech follows. Reaching a
		// node whose next is negative means the dialogue ends there. For example, if next is a
		// local-call node with next -1, isLast is true.
		bool isLast = false;
		//we need to see if this speech is the last node or other speech.
		if(m_CurrentSpeech == (GetTextArrayLength() - 1))
		{
			int next = GetNext();
			if(next < 0)
			{
				isLast = true;
			}
			else
			{
				while(true)
				{
					adv_DialogueNode node = m_Tree.GetNode(next);
					if(node is adv_DialogueSpeech || node is adv_DialogueRandomChoice)
					{
						isLast = false;
						break;
					}
					if(node.GetNext() < 0)
					{
						isLast = true;
						break;
					}
					else
					{
						next = node.GetNext();
					}
				}
			}
		}

		adv_DialogueManager.m_DialogueManager.DisplaySpeechGUI(m_Speaker, GetTranslatedText(m_CurrentSpeech), GetAudioText(m_CurrentSpeech), isLast);
	}

	public override bool FinishedProcessing()
	{
		return m_CurrentSpeech >= GetTextArrayLength();
	}

	public override void Reset()
	{
		m_CurrentSpeech = 0;
	}
	
	/// <summary>
	/// This function is used when creating the node from XML.
	/// </summary>
	/// <param name="a_Speaker"></param>
	/// <param name="a_TextAndAudio"></param>
	public void Initialise(string a_Speaker, TextAndAudio[] a_TextAndAudio, adv_DialogueTree a_Tree)
	{
		// Returning here leaves the empty array from the constructor and no tree, so
		// FinishedProcessing is true at once, since 0 >= 0.
		if(adv_CharacterManager.m_CharManager == null)
		{
			Debug.Log("Character manager is null! You probably need to run from premain menu to get dialogue working!");
			return;
		}
		
		// The raw actor string is kept so that ToXML writes "#Self" or "#Player" back, rather than
		// the resolved character.
		m_CharacterString = a_Speaker;

		// "#Self" looks up the owning character's ID, "#Player" takes the first character in the
		// manager's list, and any other string is treated as a character ID. A failed lookup
		// leaves m_Speaker unchanged.
		if(a_Speaker == "#Self")
		{
			adv_CharacterData data = adv_CharacterManager.m_CharManager.GetCharData(a_Tree.m_Owner.m_CharacterID);
			if(data != null)
			{
				m_Speaker = data;
			}
		}
		else if(a_Speaker == "#Player")
		{
			m_Speaker = adv_CharacterManager.m_CharManager.GetPlayerData();
		}
		else
		{
			adv_CharacterData data = adv_CharacterManager.m_CharManager.GetCharData(a_Speaker);
			if(data != null)
			{
				m_Speaker = data;
			}
		}

		m_Tree = a_Tree;

		// Each entry is copied into a new object, so later edits through the setters don't alter
		// the caller's objects.
		m_TextAndAudio = new TextAndAudio[a_TextAndAudio.Length];

		for(int i = 0; i < a_TextAndAudio.Length; i++)
		{
			TextAndAudio ta = new TextAndAudio();
			ta.m_TextI18nTag = a_TextAndAudio[i].m_TextI18nTag;
			ta.m_AudioText = a_TextAndAudio[i].m_AudioText;
			m_TextAndAudio[i] = ta;
		}
	}

	public override string ToXML()
	{
		string result = string.Empty;
		result += "\t<node type = \"speech\">\n";
		// Only the actor is escaped, while the text tags and audio strings are written as they
		// are.
		result += "\t\t<actor>" + System.Security.SecurityElement.Escape(m_CharacterString) + "</actor>\n";
		result += "\t\t<speeches count = \"" + m_TextAndAudio.Length.ToString()  + "\">\n";
		for(int i = 0; i < m_TextAndAudio.Length; i++)
		{
			result += "\t\t\t<speech>\n";
			result += "\t\t\t\t<texttag>" + m_TextAndAudio[i].m_TextI18nTag + "</texttag>\n";
			result += "\t\t\t\t<audio>" + m_TextAndAudio[i].m_AudioText + "</audio>\n";
			result += "\t\t\t</speech>\n";
		}
		result += "\t\t</speeches>\n";
		result += "\t\t<next>" + m_Sibling.ToString() + "</next>\n";
		result += "\t</node>\n";
		return result;
	}
	
	#region Get/SetFunctions
	public string GetActor()
	{
		return m_CharacterString;
	}

	public void SetActor(string a_Actor)
	{
		m_CharacterString = a_Actor;
	}

	public int GetTextArrayLength()
	{
		return m_TextAndAudio.Length;
	}

	public void SetTextArrayLength(int a_NewLength)
	{
		// A length of zero or less is ignored. Growing the array fills the new slots with empty
		// entries, and shrinking it drops the tail entries.
		if(a_NewLength > 0)
		{
			TextAndAudio[] oldArray = m_TextAndAudio;
			m_TextAndAudio = new TextAndAudio[a_NewLength];
			for(int i = 0; i < a_NewLength; i++)
			{
				m_TextAndAudio[i] = i < oldArray.Length ? oldArray[i] : new TextAndAudio();
			}
		}
	}

	public TextAndAudio GetTextAndAudio(int a_Index)
	{
		// An out-of-range index logs a warning and returns null. The getters built on this return
		// null, and the setters do nothing.
		if(m_TextAndAudio == null || a_Index < 0 || a_Index >= m_TextAndAudio.Length)
		{
			Debug.LogWarning("Index [" + a_Index + "] out of range for m_TextAndAudio [" + m_TextAndAudio + "].");
			return null;
		}
		else
		{
			return m_TextAndAudio[a_Index];
		}
	}

	public void SetTextAndAudio(int a_Index, TextAndAudio a_TA)
	{
		if(m_TextAndAudio == null || a_Index < 0 || a_Index >= m_TextAndAudio.Length)
		{
			Debug.LogWarning("Index [" + a_Index + "] out of range for m_TextAndAudio [" + m_TextAndAudio + "].");
		}
		else
		{
			m_TextAndAudio[a_Index] = a_TA;
		}
	}

	public string GetTextI18nTag(int a_Index)
	{
		TextAndAudio ta = GetTextAndAudio(a_Index);
		if(ta != null)
		{
			return ta.m_TextI18nTag;
		}
		else
		{
			return null;
		}
	}

	public void SetTextI18nTag(int a_Index, string a_Tag)
	{
		TextAndAudio ta = GetTextAndAudio(a_Index);
		if(ta != null)
		{
			ta.m_TextI18nTag = a_Tag;
		}
	}

	public string GetTranslatedText(int a_Index)
	{
		string tag = GetTextI18nTag(a_Index);
		I18nTag i18n = I18nManager.GetI18nTag(tag);
		return I18nManager.GetTranslatedString(i18n);
	}

	//Returns the string that will take the speech and turn it into an audio reference
	public string GetAudioText(int a_Index)
	{
		TextAndAudio ta = GetTextAndAudio(a_Index);
		if(ta != null)
		{
			return ta.m_AudioText;			
		}
		else
		{
			return null;
		}
	}

	public void SetAudioText(int a_Index, string a_AudioText)
	{
		TextAndAudio ta = GetTextAndAudio(a_Index);
		if(ta != null)
		{
			ta.m_AudioText = a_AudioText;
		}
	}
	
	#endregion
	/// <summary>
	/// Template for a newly added speech node: one empty entry spoken by "#Self", with next set to
	/// 0, in the same layout that ToXML writes.
	/// </summary>
	public static string GetDefaultNode()
	{
		string result = string.Empty;
		result += "\t<node type = \"speech\">\n";
		result += "\t\t<actor>#Self</actor>\n";
		result += "\t\t<speeches count = \"1\">\n";
		for(int i = 0; i < 1; i++)
		{
			result += "\t\t\t<speech>\n";
			result += "\t\t\t\t<texttag></texttag>\n";
			result += "\t\t\t\t<audio></audio>\n";
			result += "\t\t\t</speech>\n";
		}
		result += "\t\t</speeches>\n";
		result += "\t\t<next>0</next>\n";
		result += "\t</node>\n";
		return result;
	}
}
