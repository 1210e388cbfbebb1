using UnityEngine;
using System.IO;
using System.Xml;
using System;

/// <summary>
/// adv_Dialogue tree - must be attached to a GameObject to work
/// This class represents a dialogue tree in memory, using a dialogue file (XML containing
/// all the text and other information for one dialogue) it loads a tree of adv_DialogueNodes
/// which when run from the first node forward will allow for some characters to talk.
/// </summary>
[AddComponentMenu("Adventure Framework/Dialogue System/Dialogue Tree")]
public class adv_DialogueTree : MonoBehaviour
{
	//string identifier to represent the purpose of this dialogue tree
	public string m_Identifier;
	//the xml file containing the dialogue
	public TextAsset m_Dialogue;
	[HideInInspector] public bool m_LoadSuccessful;
	[HideInInspector] public int m_CurrentDepth;
	[HideInInspector] public adv_NonPlayerCharacter m_Owner;
	//array of nodes, there should be at least 1 and should contain a speech node as the first node.
	private adv_DialogueNode[] m_Nodes;
	//the current node being loaded, used in the loading function.
	private int m_CurrentLoadPosition;
	private bool m_HasLoaded;
	
	private void Start()
	{
		LoadTree();
	}
	#region Get/Set Functions
	/// <summary>
	/// Each getter loads the tree lazily, so nodes can be asked for before Start has run.
	/// </summary>
	public adv_DialogueNode GetNode(int a_Index)
	{
		LoadTree();
		return m_Nodes[a_Index];
	}
	
	public adv_DialogueNode GetRoot()
	{
		LoadTree();
		if(m_Nodes != null && m_Nodes.Length > 0)
		{
			return m_Nodes[0];
		}
		return null;
	}
	
	public int GetNodeCount()
	{
		LoadTree();
		return m_Nodes.Length;
	}
	#endregion
	public bool LoadTree()
	{
		// If loading left no array, the flag is cleared so that the next call tries the load
		// again.
		if(m_Nodes == null)
		{
			m_HasLoaded = false;
		}
		if(!m_HasLoaded)
		{
			// The flag is set before parsing, so a failed load is not retried while m_Nodes is
			// non-null.
			m_HasLoaded = true;
			m_Owner = gameObject.GetComponent<adv_NonPlayerCharacter>();
			m_CurrentLoadPosition = 0;//lets just be safe
			if(m_Dialogue == null)//no xml file, do not try and load
			{
				Debug.LogError("No XML file!");
				Debug.LogError(gameObject.name + "'s " + m_Identifier + " Dialogue Tree failed to Load!");
				m_LoadSuccessful = false;
				return false;
			}
			XmlReader reader = new XmlTextReader(new StringReader(m_Dialogue.text)); //read the file
			
			if(reader != null)
			{
				//while we should only get one node about the dialogue tree, this allows for
				//more than one dialogue tree in the file. (this means there could be multiple
				//speakers without any need to change dialogue trees, this could be utilised
				//to make asynchronous dialogue either in cutscenes or otherwise.
				while(reader.Read())
				{
					if(reader.Name == "dialoguetree")
					{
						// nodecount must match the number of node elements, or the writes below go
						// past the end of the array.
						Array.Resize(ref m_Nodes, m_CurrentLoadPosition + int.Parse(reader.GetAttribute("nodecount")));//get the node count so we know how much room this tree's nodes need after any earlier trees
						bool success = reader.ReadToDescendant("node");//get the first node
						// This is the depth of the node elements; StepOut uses it to return to
						// sibling level after each node is read.
						int depth = reader.Depth;
						if(success)
						{
							do
							{	//we use read to descendant because we are dealing with nested layers
								//each node is read based on type which requires different data loaded for each type of node
								switch(reader.GetAttribute("type"))
								{
									case "speech":
										
										m_Nodes[m_CurrentLoadPosition] = ReadSpeechNode(reader);
										break;
									case "action":
										m_Nodes[m_CurrentLoadPosition] = ReadActionNode(reader);
										break;
									case "datacheck":
										m_Nodes[m_CurrentLoadPosition] = ReadDataCheckNode(reader);
										break;
									case "localcall":
										m_Nodes[m_CurrentLoadPosition] = ReadLocalCallNode(reader);
										break;
									case "randomchoice":
										m_Nodes[m_CurrentLoadPosition] = ReadRandomChoiceNode(reader);
										break;
								}
								// The position advances even for an unknown type, which leaves
								// that slot null, so "next" indices keep matching file order.
								m_CurrentLoadPosition++;
								StepOut(reader, depth);
								
							}while(reader.ReadToNextSibling("node"));
						}
						else
						{
							Debug.LogError("No nodes in this Dialogue Tree");
							Debug.LogError(gameObject.name + "'s Dialogue Tree failed to Load!");
							m_LoadSuccessful = false;
							return false;
						}
					}
				}
			}
			else
			{
				Debug.LogError("Read XML File" + m_Dialogue.name + "Failed!");
				Debug.LogError(gameObject.name + "'s Dialogue Tree failed to Load!");
				m_LoadSuccessful = false;
				return false;
			}
			m_LoadSuccessful = true;
			return true;
		}
		return true;
    }

	/// <summary>
	/// String based parsing of a node block, used instead of the XmlReader parsing above.
	/// </summary>
	/// <returns>The node for windows phone.</returns>
	/// <param name="a_NodeBlockText">A node block text.</param>
	private adv_DialogueNode ParseNodeForWindowsPhone(string a_NodeBlockText)
	{
		// The first quoted text after "type" is taken as the type, so the type attribute must be
		// the first quoted value in the block.
		int typestartindex = a_NodeBlockText.IndexOf("type");

		//get the node type - this is an attribute of node
		string typestring = GetValueFromString(a_NodeBlockText, "\"", "\"", typestartindex);

		adv_DialogueNode returnNode = null;
		switch(typestring)
		{
		case "speech":
			returnNode = ReadSpeechNodeWindows(a_NodeBlockText);
			break;
		case "action":
			returnNode = ReadActionNodeWindows(a_NodeBlockText);
			break;
		case "datacheck":
			returnNode = ReadDataCheckNodeWindows(a_NodeBlockText);
			break;
		case "localcall":
			returnNode = ReadLocalCallNodeWindows(a_NodeBlockText);
			break;
		case "randomchoice":
			returnNode = ReadRandomChoiceNodeWindows(a_NodeBlockText);
			break;
		default:
			Debug.LogError("Unknown type of [" + typestring + "].");
			return null;
		}

		// Random choice nodes carry no <next> element, so their next value is not set here.
		if(returnNode != null && !(returnNode is adv_DialogueRandomChoice))//special case for random choice where the data comes from the child instead.
		{
			string value = GetValueFromString(a_NodeBlockText, "<next>", "</next>");

			//there is no next node i.e. it is the end of a branch.
			int next = -1;

			// A missing, empty or "-1" value leaves next at -1, which marks the end of a branch.
			// Text that cannot be parsed also ends up as 0 through TryParse, after the error is
			// logged.
			if(value != "-1" && !string.IsNullOrEmpty(value) && !int.TryParse(value, out next))
			{
				Debug.LogError("Couldnt parse value from string [" + value + "] for block [" + a_NodeBlockText + "].");
			}

			returnNode.SetNext(next);
		}
		return returnNode;
	}

	/// <summary>
	/// String based parsing of a speech node.
	/// </summary>
	/// <returns>The speech node windows.</returns>
	/// <param name="a_NodeBlockText">A node block text.</param>
	private adv_DialogueSpeech ReadSpeechNodeWindows(string a_NodeBlockText)
	{
		adv_DialogueSpeech result = new adv_DialogueSpeech();
		
		string actor = GetValueFromString(a_NodeBlockText, "<actor>", "</actor>");
		
		int speechesstartindex = a_NodeBlockText.IndexOf("<speeches");
		// The count is read from the first quoted value after "<speeches", for example count = "2"
		// gives 2.
		int textcount = int.Parse(GetValueFromString(a_NodeBlockText, "\"", "\"", speechesstartindex));
		adv_DialogueSpeech.TextAndAudio[] textandaudio = new adv_DialogueSpeech.TextAndAudio[textcount];

		int speechstartindex = a_NodeBlockText.IndexOf("<speech>");

		for(int i = 0; i < textcount; i++)
		{
			adv_DialogueSpeech.TextAndAudio ta = new adv_DialogueSpeech.TextAndAudio();
			//read texttag
			ta.m_TextI18nTag = GetValueFromString(a_NodeBlockText, "<texttag>", "</texttag>", speechstartindex);
			ta.m_AudioText = GetValueFromString(a_NodeBlockText, "<audio>", "</audio>", speechstartindex);

			textandaudio[i] = ta;

			// Searching from one past the current match finds the following <speech>, so each pass
			// reads that speech's texttag and audio.
			speechstartindex = a_NodeBlockText.IndexOf("<speech>", speechstartindex + 1);
		}

		result.Initialise(actor, textandaudio, this);
		
		return result;
	}

	/// <summary>
	/// String based parsing of an action node - not supported.
	/// </summary>
	/// <returns>The action node windows.</returns>
	/// <param name="a_NodeBlockText">A node block text.</param>
	private adv_DialogueAction ReadActionNodeWindows(string a_NodeBlockText)
	{
		return null;
	}

	/// <summary>
	/// String based parsing of a data check node - not supported.
	/// </summary>
	/// <returns>The data check node windows.</returns>
	/// <param name="a_NodeBlockText">A node block text.</param>
	private adv_DialogueDataCheck ReadDataCheckNodeWindows(string a_NodeBlockText)
	{
		return null;
	}

	/// <summary>
	/// String based parsing of a local call node.
	/// </summary>
	/// <returns>The local call node windows.</returns>
	/// <param name="a_NodeBlockText">A node block text.</param>
	private adv_DialogueLocalCall ReadLocalCallNodeWindows(string a_NodeBlockText)
	{
		adv_DialogueLocalCall result = new adv_DialogueLocalCall();

		//get objectIn parameter first so we can construct the object.
		string objectIn = GetValueFromString(a_NodeBlockText, "<objectIn>", "</objectIn>");
		bool oI = false;
		// The comparison ignores case, and anything other than "true" gives false. If the objectIn
		// tag is missing, GetValueFromString returns null and ToLower throws.
		if(objectIn.ToLower() == "true")
		{
			oI = true;
		}

		string go = GetValueFromString(a_NodeBlockText, "<gameobject>", "</gameobject>");

		string function = GetValueFromString(a_NodeBlockText, "<function>", "</function>");

		string parameters = GetValueFromString(a_NodeBlockText, "<parameters>", "</parameters>");

		result.Initialise(go, oI, function, parameters, this);
		
		return result;
	}

	/// <summary>
	/// String based parsing of a random choice node.
	/// </summary>
	/// <returns>The random choice node windows.</returns>
	/// <param name="a_NodeBlockText">A node block text.</param>
	private adv_DialogueRandomChoice ReadRandomChoiceNodeWindows(string a_NodeBlockText)
	{
		adv_DialogueRandomChoice result = new adv_DialogueRandomChoice();
		
		int lowestIndex = int.Parse(GetValueFromString(a_NodeBlockText, "<lowestIndex>", "</lowestIndex>"));
		
		int highestIndex = int.Parse(GetValueFromString(a_NodeBlockText, "<highestIndex>", "</highestIndex>"));
		
		result.Initialise(lowestIndex, highestIndex, this);
		
		return result;
	}

	/// <summary>
	/// Returns the text between the beginning and ending strings.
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

		// If the beginning string is not found, beginningindex is -1 and the end is searched from
		// 0. The start index then works out to Length - 1, so for "<next>" with no match the start
		// is 5.
		int beginningindex = a_SourceString.IndexOf(a_BeginningString, a_StartIndex); //find the beginning

		int endingindex = a_SourceString.IndexOf(a_EndingString, beginningindex + 1);//then the end
		
		int actualstringstartindex = beginningindex + a_BeginningString.Length;//the index the text actually starts at.

		if(actualstringstartindex >= 0 && endingindex >= 0)
		{
			// Adjacent tags, as in "<audio></audio>", give an empty string rather than null.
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
	/// Other Read Functions - take an XmlReader and read the data specific to the type of node class
	/// and return that node.
	/// </summary>
	/// <returns>The speech node.</returns>
	/// <param name="a_Reader">A reader.</param>
	private adv_DialogueSpeech ReadSpeechNode(XmlReader a_Reader)
	{
		adv_DialogueSpeech result = new adv_DialogueSpeech();
		
		// A subtree reader is made over the node, so its reads stay inside this node. The outer
		// reader is then moved on by StepOut.
		XmlReader reader = a_Reader.ReadSubtree();

		reader.ReadToDescendant("actor");
		
		string actor = reader.ReadElementString();

		// This is the sibling level of actor, speeches and next, used to get back out of the
		// speeches block.
		int depth = reader.Depth;
		
		reader.ReadToNextSibling("speeches");
		int textcount;
		if(!int.TryParse(reader.GetAttribute("count"), out textcount))
		{
			Debug.LogError("Failed to parse count attribute of Speeches!");
		}
		reader.ReadToDescendant("speech");
		int speechDepth = reader.Depth;
		// If count failed to parse, textcount stays 0 and the node ends up with no lines.
		adv_DialogueSpeech.TextAndAudio[] textandaudio = new adv_DialogueSpeech.TextAndAudio[textcount];
		for(int i = 0; i < textcount; i++)
		{
			adv_DialogueSpeech.TextAndAudio ta = new adv_DialogueSpeech.TextAndAudio();
			
			reader.ReadToDescendant("texttag");
			
			ta.m_TextI18nTag = reader.ReadElementString();
			
			reader.ReadToNextSibling("audio");
			
			ta.m_AudioText = reader.ReadElementString();

			textandaudio[i] = ta;

			StepOut(reader, speechDepth);

			reader.ReadToNextSibling("speech");
		}

		StepOut(reader, depth);
		
		reader.ReadToNextSibling("next");
		
		int next = int.Parse(reader.ReadElementString());
		
		result.Initialise(actor, textandaudio, this);
		
		result.SetNext(next);
		
		return result;
	}

	private adv_DialogueAction ReadActionNode(XmlReader a_Reader)
	{
		adv_DialogueAction result = new adv_DialogueAction();
		
		XmlReader reader = a_Reader.ReadSubtree();
		
		reader.ReadToDescendant("interface");
		
		string interfacestring = reader.ReadElementString();
		
		reader.ReadToNextSibling("function");
		
		string functionstring = reader.ReadElementString();

		int next;

		int depth = reader.Depth;
		
		reader.ReadToNextSibling("actions");
		
		string[] actions = new string[int.Parse(reader.GetAttribute("count"))];
		
		reader.ReadToDescendant("action");

		for(int i = 0; i < actions.Length; i++)
		{
			actions[i] = reader.ReadElementString();
			
			reader.ReadToNextSibling("action");
		}

		StepOut(reader, depth);
		
		reader.ReadToNextSibling("next");
		
		next = int.Parse(reader.ReadElementString());
		
		result.Initialise(interfacestring, functionstring, actions, this);
		
		result.SetNext(next);
		
		return result;
	}

	
	private adv_DialogueDataCheck ReadDataCheckNode(XmlReader a_Reader)
	{
		adv_DialogueDataCheck result = new adv_DialogueDataCheck();
		
		XmlReader reader = a_Reader.ReadSubtree();
		
		reader.ReadToDescendant("interface");
		
		string interfacestring = reader.ReadElementString();
		
		reader.ReadToNextSibling("isVariableCheck");
		
		bool isvariable = reader.ReadElementContentAsBoolean();
		
		reader.ReadToNextSibling("function");
		
		string function = reader.ReadElementString();
		
		reader.ReadToNextSibling("parameters");
		
		string parameter = reader.ReadElementString();
		
		reader.ReadToNextSibling("operator");
		
		string op = reader.ReadElementString();
		
		reader.ReadToNextSibling("valuetype");
		
		string valuetype = reader.ReadElementString();
		
		reader.ReadToNextSibling("value");

		string value = reader.ReadElementString();

		reader.ReadToNextSibling("truechild");

		int truechild = reader.ReadElementContentAsInt();

		reader.ReadToNextSibling("falsechild");
		
		int falsechild = reader.ReadElementContentAsInt();

		result.Initialise(interfacestring, isvariable, function, parameter, op, valuetype, value, truechild, falsechild, this);
		return result;
	}
	
	
	private adv_DialogueLocalCall ReadLocalCallNode(XmlReader a_Reader)
	{
		adv_DialogueLocalCall result = new adv_DialogueLocalCall();
		
		XmlReader reader = a_Reader.ReadSubtree();

		reader.ReadToDescendant("objectIn");
		
		bool oI = reader.ReadElementContentAsBoolean();
		
		reader.ReadToNextSibling("gameobject");
		
		string go = reader.ReadElementString();
		
		reader.ReadToNextSibling("function");
		
		string function = reader.ReadElementString();
		
		reader.ReadToNextSibling("parameters");
		
		string parameters = reader.ReadElementString();

		reader.ReadToNextSibling("next");
		
		int next = int.Parse(reader.ReadElementString());
		
		result.Initialise(go, oI, function, parameters, this);
		
		result.SetNext(next);
		
		return result;
	}
	
	
	private adv_DialogueRandomChoice ReadRandomChoiceNode(XmlReader a_Reader)
	{
		adv_DialogueRandomChoice result = new adv_DialogueRandomChoice();
		
		XmlReader reader = a_Reader.ReadSubtree();

		reader.ReadToDescendant("lowestIndex");
		
		int lowestIndex = int.Parse(reader.ReadElementString());

		// ReadToNextSibling is used here, so highestIndex has to come
		// after lowestIndex within the node.
		reader.ReadToNextSibling("highestIndex");
		
		int highestIndex = int.Parse(reader.ReadElementString());

		result.Initialise(lowestIndex, highestIndex, this);
		
		return result;
	}

	/// <summary>
	/// Skip is always done at least once, so the reader moves off the current element even when it
	/// is already at the target depth.
	/// </summary>
	private void StepOut(XmlReader a_Reader, int a_Depth)
	{
		do
		{
			a_Reader.Skip();
		}while(a_Reader.Depth > a_Depth);
	}

	public string ConvertToXML()
	{
		// nodecount is written from the array length, which is what LoadTree reads back to size
		// its array.
		string result = "<dialoguetree nodecount = \"" + m_Nodes.Length.ToString() + "\">\n";
		for(int i = 0; i < m_Nodes.Length; i++)
		{
			result += m_Nodes[i].ToXML();
		}
		result += "</dialoguetree>";
		return result;
	}
	
}
