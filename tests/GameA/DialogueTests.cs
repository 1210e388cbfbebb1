/*
 * Appends dialogue and speaker rows to the Resources CSVs, plays a campaign level, then drives
 * DialogueManager and CommanderDialogueManager through StartDialogue, ContinueDialogue and
 * OptionSelected. Private progress fields are read by name through GameDKit. Each node's playback
 * is awaited by polling m_bExecutingNode until it clears, because a Continue sent while a node
 * plays is ignored. The D1 script walks a speech, a function call, a jump past node 3, and an
 * option whose second choice leads to the closing speech.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Dialogue playback in a campaign level of the start, from its "Dialogues" and "Characters" CSVs: speech, function, jump and option nodes.</summary>
public class DialogueTests
{
	/// <summary>The object that started the dialogue: function nodes call its methods by name.</summary>
	public class Sender : MonoBehaviour
	{
		/// <summary>
		/// Filled by CameraPan in call order, so D1's "CameraPan-3" row should leave exactly { 3 }
		/// here.
		/// </summary>
		public List<int> m_Pans = new List<int>();

		public void CameraPan(int a_Value)
		{
			m_Pans.Add(a_Value);
		}
	}

	/// <summary>
	/// Each row is an index, a node type, then its fields. Node 2 jumps to 4, so node 3 is never
	/// spoken. Node 4 pairs each choice label with a target index: Yes goes back to 0 and No goes
	/// on to 5. Six node rows lie between START and END, the count a later test checks.
	/// </summary>
	private const string DIALOGUE = "START,D1\n0,SPEECH,hero,Hello\n1,FN_CALL,CameraPan-3\n2,JUMP,4\n3,SPEECH,hero,Skipped\n4,OPTION,hero,Choose,Yes,0,No,5\n5,SPEECH,villain,Bye\nEND\n";

	/// <summary>The start's boot with one more dialogue (D1) and its two speakers in the shipped CSVs, and the level's dialogue manager once a level plays.</summary>
	private static DialogueManager PlayLevelWithDialogue()
	{
		CampaignKit.Boot(2, new List<string>());
		string l_Folder = Path.Combine(Application.dataPath, "Resources");
		// Appended between boot and PlayLevel, and the later GetDialogue("D1") calls find these
		// rows.
		File.AppendAllText(Path.Combine(l_Folder, "Dialogues.csv"), DIALOGUE);
		File.AppendAllText(Path.Combine(l_Folder, "Characters.csv"), "hero,Hero,heroSprite\nvillain,Villain,villainSprite\n");
		Assert.True(CampaignKit.PlayLevel("SP_Knight_1_2"));
		return Object.FindObjectOfType<DialogueManager>();
	}

	/// <summary>
	/// The tests wait for this private flag to clear before sending Continue or a choice.
	/// </summary>
	private static bool Executing(DialogueManager a_Manager)
	{
		return GameDKit.Get<bool>(a_Manager, "m_bExecutingNode");
	}

	[Fact]
	public void DialoguePlaysThroughFunctionJumpAndChosenOption()
	{
		DialogueManager l_Manager = PlayLevelWithDialogue();
		Sender l_Sender = new GameObject("Sender").AddComponent<Sender>();
		bool l_Finished = false;

		l_Manager.StartDialogue("D1", l_Sender.gameObject, () => l_Finished = true);
		Assert.True(DialogueManager.InDialogue);
		// Node 0 is speech, and its playback must finish before the ContinueButton click counts.
		Assert.True(EngineHost.RunUntil(() => !Executing(l_Manager), 200));
		// The click moves past node 0. Node 1 then calls CameraPan(3) on the sender and node 2
		// jumps to 4, which the next two asserts check.
		CampaignKit.Play("click ContinueButton");
		Assert.Equal(new[] { 3 }, l_Sender.m_Pans);
		Assert.Equal(4, GameDKit.Get<int>(l_Manager, "m_CurrentNodeIndex"));
		Assert.True(EngineHost.RunUntil(() => !Executing(l_Manager), 200));

		// m_Nodes follows the CSV row indices, so [4] is the option node and choice [1] is No,
		// with target 5.
		DialogueManager.OptionNode l_Options = (DialogueManager.OptionNode)DialoguesDatabase.Instance.GetDialogue("D1").m_Nodes[4];
		l_Manager.OptionSelected(l_Options.m_Choices[1]);
		Assert.True(EngineHost.RunUntil(() => !Executing(l_Manager), 200));
		CampaignKit.Play("click ContinueButton");

		// Node 5 is the last, so continuing from it ends the dialogue and runs the callback.
		Assert.True(l_Finished);
		Assert.False(DialogueManager.InDialogue);
	}

	[Fact]
	public void AnOptionRowWithAnUnpairedLastColumnKeepsTheDatabaseAndItsChoices()
	{
		CampaignKit.Boot(2, new List<string>());
		// The trailing ",," leaves a last column with no partner. Parsing must still give two
		// choices with targets 0 and 1.
		File.AppendAllText(Path.Combine(Application.dataPath, "Resources", "Dialogues.csv"), "START,D2\n0,OPTION,hero,Choose,Yes,0,No,1,,\n1,SPEECH,hero,Bye\nEND\n");
		Assert.True(CampaignKit.PlayLevel("SP_Knight_1_2"));

		DialogueManager.OptionNode l_Options = (DialogueManager.OptionNode)DialoguesDatabase.Instance.GetDialogue("D2").m_Nodes[0];
		Assert.Equal(new[] { 0, 1 }, System.Array.ConvertAll(l_Options.m_Choices, a_Choice => a_Choice.m_Target));
	}

	[Fact]
	public void ContinueIsIgnoredWhileANodeIsStillPlaying()
	{
		DialogueManager l_Manager = PlayLevelWithDialogue();

		l_Manager.StartDialogue("D1", null, null);
		// Sent while node 0 is still executing, so the index must stay at 0.
		l_Manager.ContinueDialogue();

		Assert.Equal(0, GameDKit.Get<int>(l_Manager, "m_CurrentNodeIndex"));
		Assert.Equal(6, DialoguesDatabase.Instance.GetDialogue("D1").m_Nodes.Count);
	}

	[Fact]
	public void TheCommanderDialogueKeepsThePortraitShownWhenTwoSpeakersShareIt()
	{
		CampaignKit.Boot(2, new List<string>());
		string l_Folder = Path.Combine(Application.dataPath, "Resources");
		File.AppendAllText(Path.Combine(l_Folder, "Dialogues.csv"), "START,D3\n0,SPEECH,HCommander,Hello\n1,SPEECH,hero,Bye\nEND\n");
		File.AppendAllText(Path.Combine(l_Folder, "Characters.csv"), "HCommander,Commander,commanderSprite\nhero,Hero,heroSprite\n");
		Assert.True(CampaignKit.PlayLevel("SP_Knight_1_2"));
		// The object is kept inactive while its references are filled, so the component's start-up
		// code only runs after SetActive(true), when they are set.
		GameObject l_Object = new GameObject("CommanderDialogue");
		l_Object.SetActive(false);
		CommanderDialogueManager l_Manager = l_Object.AddComponent<CommanderDialogueManager>();
		l_Manager.m_Temp3DPortrait = new GameObject("Portrait");
		l_Manager.m_SpeechField = GameDKit.Make<UILabel>("Speech");
		l_Manager.m_MainTweens = new TweenAlpha[0];
		l_Manager.m_TempDisableLight = GameDKit.Make<Light>("Light");
		// Index 0 is the commander slot that the final assert checks.
		l_Manager.m_Characters = new[] { new GameObject("Commander"), new GameObject("Knight"), new GameObject("Builder") };
		l_Manager.m_CharacterParent = new GameObject("Characters").transform;
		l_Manager.m_ContinueButton = GameDKit.Make<UIButton>("Continue");
		l_Object.SetActive(true);

		l_Manager.StartDialogue("D3", null, null);
		Assert.True(EngineHost.RunUntil(() => !Executing(l_Manager), 200));
		l_Manager.ContinueDialogue();
		Assert.True(EngineHost.RunUntil(() => !Executing(l_Manager), 200));

		Assert.Equal("Bye", l_Manager.m_SpeechField.text);
		// After the hero speaks the second line, the commander slot is still shown.
		Assert.True(l_Manager.m_Characters[0].activeSelf);
	}
}
