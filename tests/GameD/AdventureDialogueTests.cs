/*
 * Tests the dialogue framework with XML built in code. adv_CharacterManager loads and re-saves a
 * character database, and adv_DialogueManager and adv_DlgSpeechGUI run one NPC conversation driven
 * by Space. The conversation test records the speech panel's state after each press and asserts
 * only at the end, after removing its handler from the static DialogueCompleteDelegate. It then
 * checks the per-character speak count and its JSON save and load.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The in-house dialogue framework: character database, talking to a character, Space to continue, speak counts.</summary>
public class AdventureDialogueTests
{
	// Laid out as the editor writes it (ToXML): the readers step from element to element over the line breaks.
	private const string CHARACTERS = "<root>\n\t<CharData>\n\t\t<id>hero</id>\n\t\t<nametag>HeroName</nametag>\n\t\t<material>hero_mat</material>\n\t\t<goodGuy>True</goodGuy>\n\t</CharData>\n"
		+ "\t<CharData>\n\t\t<id>smith</id>\n\t\t<nametag>SmithName</nametag>\n\t\t<material>smith_mat</material>\n\t\t<goodGuy>False</goodGuy>\n\t</CharData>\n"
		+ "\t<CharData>\n\t\t<id>smith</id>\n\t\t<nametag>Twice</nametag>\n\t\t<material>x</material>\n\t</CharData>\n</root>";

	/// <summary>
	/// Node 0, spoken by the NPC (#Self), has two speeches and leads to node 1, the player's single
	/// line, whose next of -1 ends the tree; three Space presses therefore reach the end.
	/// </summary>
	private const string TREE = "<dialoguetree nodecount = \"2\">\n"
		+ "\t<node type = \"speech\">\n\t\t<actor>#Self</actor>\n\t\t<speeches count = \"2\">\n"
		+ "\t\t\t<speech>\n\t\t\t\t<texttag>Hello</texttag>\n\t\t\t\t<audio>hello_vo</audio>\n\t\t\t</speech>\n"
		+ "\t\t\t<speech>\n\t\t\t\t<texttag>Again</texttag>\n\t\t\t\t<audio></audio>\n\t\t\t</speech>\n\t\t</speeches>\n\t\t<next>1</next>\n\t</node>\n"
		+ "\t<node type = \"speech\">\n\t\t<actor>#Player</actor>\n\t\t<speeches count = \"1\">\n"
		+ "\t\t\t<speech>\n\t\t\t\t<texttag>Bye</texttag>\n\t\t\t\t<audio></audio>\n\t\t\t</speech>\n\t\t</speeches>\n\t\t<next>-1</next>\n\t</node>\n"
		+ "</dialoguetree>";

	private static adv_CharacterManager MakeCharacters(string a_Xml)
	{
		GameObject l_Object = new GameObject("Characters");
		// The object starts inactive so that m_Database is set before the component starts up on
		// activation.
		l_Object.SetActive(false);
		adv_CharacterManager l_Characters = l_Object.AddComponent<adv_CharacterManager>();
		l_Characters.m_Database = new TextAsset(a_Xml);
		l_Object.SetActive(true);
		return l_Characters;
	}

	private static void PressSpace()
	{
		// Held down for one frame and released for one, so each press is seen once.
		InputDevice.SetKey(KeyCode.Space, true);
		EngineHost.RunFrame();
		InputDevice.SetKey(KeyCode.Space, false);
		EngineHost.RunFrame();
	}

	[Fact]
	public void CharacterDatabaseLoadsAndSavesBack()
	{
		EngineHost.Reset();
		adv_CharacterManager l_First = MakeCharacters(CHARACTERS);
		string l_Saved = l_First.ToXML();
		Object.DestroyImmediate(l_First.gameObject);
		adv_CharacterManager l_Again = MakeCharacters(l_Saved);

		// The duplicate smith entry is dropped and the first one kept, so its tag stays SmithName
		// rather than Twice.
		Assert.Equal(new List<string> { "hero", "smith" }, l_Again.m_CharacterList);
		Assert.Equal("hero", l_Again.GetPlayerData().m_CharacterID);
		Assert.Equal("SmithName", l_Again.GetCharData("smith").m_CharacterNameTag);
		Assert.False(l_Again.GetCharData("smith").m_IsGoodGuy);
		Assert.True(l_Again.GetCharData("hero").m_IsGoodGuy);
		// An unknown ID gives null.
		Assert.Null(l_Again.GetCharData("nobody"));
	}

	[Fact]
	public void TalkingRunsTheTreeAndSpaceContinuesToTheEnd()
	{
		EngineHost.Reset();
		MakeCharacters(CHARACTERS);
		GameObject l_Gui = new GameObject("SpeechGUI");
		adv_DlgSpeechGUI l_Speech = l_Gui.AddComponent<adv_DlgSpeechGUI>();
		l_Speech.m_Text = GameDKit.Make<UILabel>("Text");
		l_Speech.m_NameText = GameDKit.Make<UILabel>("Name");
		l_Speech.m_CharPortrait = GameDKit.Make<UITexture>("Portrait");
		l_Speech.m_GoodParent = new GameObject("Good");
		l_Speech.m_BadParent = new GameObject("Bad");
		GameObject l_Holder = new GameObject("Dialogue");
		l_Holder.SetActive(false);
		adv_DialogueManager l_Manager = l_Holder.AddComponent<adv_DialogueManager>();
		l_Manager.m_SpeechGUI = l_Speech;
		l_Holder.SetActive(true);
		GameObject l_Smith = new GameObject("Smith");
		adv_NonPlayerCharacter l_Npc = l_Smith.AddComponent<adv_NonPlayerCharacter>();
		l_Npc.m_CharacterID = "smith";
		l_Npc.m_DialogueTree = l_Smith.AddComponent<adv_DialogueTree>();
		l_Npc.m_DialogueTree.m_Dialogue = new TextAsset(TREE);
		List<string> l_Done = new List<string>();
		System.Action<adv_DialogueTree> l_OnDone = a_Tree => l_Done.Add(a_Tree.m_Owner.m_CharacterID);
		// The delegate is static, so the handler is removed again once the dialogue has run.
		adv_DialogueManager.DialogueCompleteDelegate += l_OnDone;
		EngineHost.RunFrame();

		l_Npc.Talk();
		// Smith is not a good guy, so the bad-character panel shows.
		bool l_OpenOnSmith = l_Gui.activeSelf && l_Speech.m_BadParent.activeSelf && !l_Speech.m_GoodParent.activeSelf;
		PressSpace();
		bool l_StillOnSmith = l_Speech.m_BadParent.activeSelf;
		PressSpace();
		// The third speech belongs to the player, and hero is a good guy.
		bool l_OnHero = l_Speech.m_GoodParent.activeSelf && !l_Speech.m_BadParent.activeSelf;
		PressSpace();
		adv_DialogueManager.DialogueCompleteDelegate -= l_OnDone;

		Assert.Equal(2, l_Npc.m_DialogueTree.GetNodeCount());
		Assert.True(l_OpenOnSmith && l_StillOnSmith && l_OnHero);
		Assert.False(l_Manager.m_InDialogue);
		Assert.False(l_Gui.activeSelf);
		Assert.Equal(new[] { "smith" }, l_Done);
		// One finished conversation counts as one speak.
		Assert.Equal(1, l_Manager.GetCharSpeakCount("smith"));

		string l_Json = l_Manager.CharSpeakDataToJSON();
		// Loading the saved JSON replaces the count of 7 set just before with the saved 1.
		l_Manager.SetSpeakCount("smith", "7");
		l_Manager.LoadCharSpeakDataFromJSON(l_Json);
		Assert.Equal(1, l_Manager.GetCharSpeakCount("smith"));
	}
}
