using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Dialogue playback from the bundled "Dialogues" and "Characters" CSVs: speech, function, jump and option nodes.</summary>
public class DialogueTests
{
	/// <summary>The object that started the dialogue: function nodes call its methods by name.</summary>
	public class Sender : MonoBehaviour
	{
		public List<int> m_Pans = new List<int>();

		public void CameraPan(int a_Value)
		{
			m_Pans.Add(a_Value);
		}
	}

	private const string DIALOGUES = "index,type,a,b,c,d\nSTART,D1\n0,SPEECH,hero,Hello\n1,FN_CALL,CameraPan-3\n2,JUMP,4\n3,SPEECH,hero,Skipped\n4,OPTION,hero,Choose,Yes,0,No,5\n5,SPEECH,villain,Bye\nEND\n";

	private static DialogueManager MakeDialogueScene()
	{
		EngineHost.Reset();
		GameAScene.WriteResource("Dialogues.csv", DIALOGUES);
		GameAScene.WriteResource("Characters.csv", "id,name,sprite\nhero,Hero,heroSprite\nvillain,Villain,villainSprite\n");
		new GameObject("Characters").AddComponent<CharactersDatabase>();
		new GameObject("Dialogues").AddComponent<DialoguesDatabase>();
		GameAScene.DeleteResource("Dialogues.csv");
		GameAScene.DeleteResource("Characters.csv");
		GameAScene.MakeScreen();
		GameObject l_Go = new GameObject("DialogueManager");
		DialogueManager l_Manager = l_Go.AddComponent<DialogueManager>();
		l_Go.AddComponent<BoxCollider>();
		l_Manager.m_ContinueButton = l_Go.AddComponent<UIButton>();
		return l_Manager;
	}

	[Fact]
	public void DialoguePlaysThroughFunctionJumpAndChosenOption()
	{
		DialogueManager l_Manager = MakeDialogueScene();
		Sender l_Sender = new GameObject("Sender").AddComponent<Sender>();
		bool l_Finished = false;

		l_Manager.StartDialogue("D1", l_Sender.gameObject, () => l_Finished = true);
		Assert.True(DialogueManager.InDialogue);
		Assert.True(EngineHost.RunUntil(() => !GameAScene.Get<bool>(l_Manager, "m_bExecutingNode"), 200));
		l_Manager.ContinueDialogue();
		Assert.Equal(new[] { 3 }, l_Sender.m_Pans);
		Assert.Equal(4, GameAScene.Get<int>(l_Manager, "m_CurrentNodeIndex"));
		Assert.True(EngineHost.RunUntil(() => !GameAScene.Get<bool>(l_Manager, "m_bExecutingNode"), 200));

		DialogueManager.OptionNode l_Options = (DialogueManager.OptionNode)DialoguesDatabase.Instance.GetDialogue("D1").m_Nodes[4];
		l_Manager.OptionSelected(l_Options.m_Choices[1]);
		Assert.True(EngineHost.RunUntil(() => !GameAScene.Get<bool>(l_Manager, "m_bExecutingNode"), 200));
		l_Manager.ContinueDialogue();

		Assert.True(l_Finished);
		Assert.False(DialogueManager.InDialogue);
	}

	[Fact]
	public void ContinueIsIgnoredWhileANodeIsStillPlaying()
	{
		DialogueManager l_Manager = MakeDialogueScene();

		l_Manager.StartDialogue("D1", null, null);
		l_Manager.ContinueDialogue();

		Assert.Equal(0, GameAScene.Get<int>(l_Manager, "m_CurrentNodeIndex"));
		Assert.Equal(6, DialoguesDatabase.Instance.GetDialogue("D1").m_Nodes.Count);
	}
}
