/*
 * Plays a dialogue as a list of nodes, one at a time. StartDialogue looks the dialogue up in
 * DialoguesDatabase, starts the entry transition and runs node 0; ContinueDialogue then advances
 * the index until it passes the end, where the exit transition, the finished callback and
 * DialogueEnded follow. ExecuteNode dispatches on node type: speech and option nodes run as
 * coroutines that wait out the seconds returned by the virtual transition hooks, while jump and
 * function nodes finish at once and move on by themselves. m_bExecutingNode blocks
 * ContinueDialogue while a node runs, and m_Locked blocks it between HaltDialogue and the next
 * EnableDialogue. The nested node classes fill themselves from CSV rows for the database.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DialogueManager : MonoBehaviourSingleton<DialogueManager> {
    protected GameObject m_Sender;
    /// <summary>
    /// Static, so the flag and the InDialogue property are shared by every manager instance,
    /// subclasses included.
    /// </summary>
    protected static bool m_InDialogue = false;

    public static bool InDialogue {
        get { return m_InDialogue; }
    }

    protected Dialogue m_CurrentDialogue;
    protected Node m_CurrentNode;
    /// <summary>
    /// Character of the last speech or option node shown. StartDialogue does not reset it, so a new
    /// dialogue whose first speaker matches it only cycles the speech box.
    /// </summary>
    protected string m_CurrentCharacterID;
    protected int m_CurrentNodeIndex;
    protected event System.Action m_FinishedCallback;

    public UIButton m_ContinueButton;

    protected virtual IEnumerator Start() {
        yield break;
    }

    private bool m_Locked;
    private bool m_bExecutingNode;
    protected bool m_TransitionedIntoOptions;

    #region functions inherited by other dialogue managers

    /// <summary>
    /// Coroutines from an earlier dialogue are stopped and the old callback is cleared before the
    /// new one is set up. TransitionIn and ExecuteNode each start coroutines that run side by side,
    /// so the first node's own transitions overlap the entry sequence.
    /// </summary>
    public virtual void StartDialogue(string a_DialogueID, GameObject a_Sender, System.Action a_FinishedCallback) {
        m_Locked = false;
        m_FinishedCallback = null;
        StopAllCoroutines();

        m_CurrentDialogue = MonoBehaviourSingleton<DialoguesDatabase>.Instance.GetDialogue(a_DialogueID);

        ScreenManager.m_Instance.getGUIManager(0).EnableHealthBars(false);
        m_Sender = a_Sender;
        m_FinishedCallback = a_FinishedCallback;
        m_InDialogue = true;
        if(m_CurrentDialogue != null) {
            TransitionIn();
            m_CurrentNodeIndex = 0;
            ExecuteNode();

        }
        else
            Debug.LogError("Couldn't find any Dialogue with the ID: " + a_DialogueID);

    }

    /// <summary>
    /// Looks up the dialogue and stores it as the current one, then returns the text of its first
    /// node if that node is a speech node, otherwise an empty string.
    /// </summary>
    public string GetDialogueText(string a_DialogueID)
    {
        m_CurrentDialogue = MonoBehaviourSingleton<DialoguesDatabase>.Instance.GetDialogue(a_DialogueID);
        if(m_CurrentDialogue.m_Nodes[0] is SpeechNode)
        {
            return (m_CurrentDialogue.m_Nodes[0] as SpeechNode).m_Text;
        }

        return string.Empty;
    }

    public void TransitionIn() {
        StartCoroutine(TransitionInSequence());
    }

    /// <summary>
    /// Blocks ContinueDialogue until EnableDialogue runs. Each finished speech node calls
    /// EnableDialogue, which also lifts a halt.
    /// </summary>
    public void HaltDialogue() {
        m_ContinueButton.isEnabled = false;
        m_Locked = true;
    }

    public void EnableDialogue() {
        m_ContinueButton.isEnabled = true;
        m_Locked = false;
    }

    /// <summary>
    /// Each step waits the seconds returned by its hook before the next hook runs. With the base
    /// defaults, the speech box appears 0.4 s after the dialogue starts.
    /// </summary>
    private IEnumerator TransitionInSequence() {
        yield return new WaitForSeconds(TransitionInDialogue());
        yield return new WaitForSeconds(TransitionInCharacter());
        yield return new WaitForSeconds(TransitionInSpeechBox());
    }

    public void ContinueDialogue() {
        if(m_Locked || !m_InDialogue) {
            return;
        }

        // Presses during a running node are dropped, not queued.
        if(m_bExecutingNode) {
            return;
        }

        // The button stays disabled until a speech node finishes and calls EnableDialogue.
        m_ContinueButton.isEnabled = false;

        m_CurrentNodeIndex++;
        // Example: with 3 nodes at index 2, the press raises the index to 3, which ends the
        // dialogue. The finished callback runs right after the exit sequence is started, before
        // its transitions play out, and before DialogueEnded.
        if(m_CurrentNodeIndex >= m_CurrentDialogue.m_Nodes.Count) {
            TransitionOut();

            if(m_FinishedCallback != null)
            {
                m_FinishedCallback();
            }

            DialogueEnded();
        } else {
            ExecuteNode();
        }
    }

    protected virtual void DialogueEnded()
    {
        m_InDialogue = false;
        m_ContinueButton.isEnabled = false;
        ScreenManager.m_Instance.getGUIManager(0).EnableHealthBars(true);
    }

    /// <summary>
    /// Runs the node at the choice's target position in m_Nodes. Like a jump target, this is a list
    /// position, not a node's m_Index.
    /// </summary>
    public void OptionSelected(OptionNode.Choice a_Selection) {
        m_CurrentNodeIndex = a_Selection.m_Target;
        ExecuteNode();
    }

    public void TransitionOut() {
        StartCoroutine(TransitionOutSequence());
    }

    /// <summary>
    /// Reverses the entry order; options go first, and only if they were shown.
    /// </summary>
    private IEnumerator TransitionOutSequence() {
        if(m_TransitionedIntoOptions) {
            yield return new WaitForSeconds(TransitionOutOptions());
        }

        yield return new WaitForSeconds(TransitionOutSpeechBox());
        yield return new WaitForSeconds(TransitionOutCharacter());
        yield return new WaitForSeconds(TransitionOutDialogue());
    }

    /// <summary>
    /// Each hook returns how many seconds the caller waits before its next step, 0.2 s by default.
    /// The options pair also keeps m_TransitionedIntoOptions in step, so overrides of that pair
    /// must set the flag themselves, as CommanderDialogueManager does.
    /// </summary>
    protected virtual float TransitionInDialogue()
    {
        return 0.2f;
    }
    protected virtual float TransitionOutDialogue()
    {
        return 0.2f;
    }
    protected virtual float TransitionInSpeechBox()
    {
        return 0.2f;
    }
    protected virtual float TransitionOutSpeechBox()
    {
        return 0.2f;
    }
    protected virtual float TransitionInCharacter()
    {
        return 0.2f;
    }
    protected virtual float TransitionOutCharacter()
    {
        return 0.2f;
    }
    protected virtual float TransitionInOptions()
    {
        m_TransitionedIntoOptions = true;
        return 0.2f;
    }
    protected virtual float TransitionOutOptions()
    {
        m_TransitionedIntoOptions = false;
        return 0.2f;
    }

    protected void ExecuteNode() {
        // Set before dispatch so ContinueDialogue ignores input until the node clears it. Speech
        // and option coroutines clear it when their transitions end; jump and function nodes clear
        // it before moving on.
        m_bExecutingNode = true;

        m_CurrentNode = m_CurrentDialogue.m_Nodes[m_CurrentNodeIndex];

        if(m_CurrentNode != null) {
            if(m_CurrentNode is SpeechNode) {
                StartCoroutine(ExecuteSpeechNode(m_CurrentNode as SpeechNode));
            } else if (m_CurrentNode is JumpNode) {
                ExecuteJumpNode(m_CurrentNode as JumpNode);
            } else if (m_CurrentNode is FunctionNode) {
                ExecuteFunctionNode(m_CurrentNode as FunctionNode);
            } else if (m_CurrentNode is OptionNode) {
                StartCoroutine(ExecuteOptionNode(m_CurrentNode as OptionNode));
            }
        } else {
            Debug.LogError("Next node is null!");
            // Clearing the flag after a null node lets the next press advance past it.
            m_bExecutingNode = false;
        }
    }
    
    protected virtual void SetSpeechText(string a_Text, string a_i18nTag = null)
    {
    }
    
    protected virtual void SetCharacterPortrait(SingleCharacter a_Character)
    {

        Debug.LogError(a_Character.m_Name);
        
    }
    
    protected virtual void SetOptions(OptionNode.Choice[] a_Choices)
    {
    }

    protected IEnumerator ExecuteSpeechNode(SpeechNode a_SpeechNode) {
        // A new speaker gets the full swap: hide options, speech box and portrait; change the text
        // and portrait while hidden; then show the portrait and speech box. The same speaker only
        // cycles the speech box around the text change.
        if(a_SpeechNode.m_CharacterID != m_CurrentCharacterID) {
            if(m_TransitionedIntoOptions) {
                yield return new WaitForSeconds(TransitionOutOptions());
            }
            yield return new WaitForSeconds(TransitionOutSpeechBox());
            yield return new WaitForSeconds(TransitionOutCharacter());

            SetSpeechText(a_SpeechNode.m_Text, a_SpeechNode.m_I18nTag);
            SingleCharacter character = MonoBehaviourSingleton<CharactersDatabase>.Instance.GetCharacter(a_SpeechNode.m_CharacterID);
            SetCharacterPortrait(character);

            yield return new WaitForSeconds(TransitionInCharacter());
            yield return new WaitForSeconds(TransitionInSpeechBox());
        } else {
            yield return new WaitForSeconds(TransitionOutSpeechBox());
            SetSpeechText(a_SpeechNode.m_Text, a_SpeechNode.m_I18nTag);
            yield return new WaitForSeconds(TransitionInSpeechBox());
        }
        
        // Recorded after the transitions, so the next node compares against the speaker now on
        // screen.
        m_CurrentCharacterID = a_SpeechNode.m_CharacterID;
        m_bExecutingNode = false;
        EnableDialogue();
    }

    protected void ExecuteJumpNode(JumpNode a_JumpNode) {
        // An out-of-range target is skipped. The flag is cleared first, so ContinueDialogue goes
        // on to the node after the jump.
        if(a_JumpNode.m_Target < 0 || a_JumpNode.m_Target >= m_CurrentDialogue.m_Nodes.Count) {
            Debug.LogError("Jumped out of bounds! Target = " + a_JumpNode.m_Target + ", nodes in Dialogue = " + m_CurrentDialogue.m_Nodes.Count);
            m_bExecutingNode = false;
            ContinueDialogue();
        } else {
            // An in-range target, such as 0, reruns the dialogue from that node at once, without
            // waiting for input.
            m_CurrentNodeIndex = a_JumpNode.m_Target;
            ExecuteNode();
        }
    }

    protected void ExecuteFunctionNode(FunctionNode a_FunctionNode) {
        if(m_Sender != null) {
            // Calls the method named m_FunctionName on the sender's components with m_Value as the
            // argument. With no sender, the node only continues.
            m_Sender.SendMessage(a_FunctionNode.m_FunctionName, a_FunctionNode.m_Value);
        }

        // Cleared before ContinueDialogue, which would otherwise return at once and leave the
        // dialogue stuck on this node.
        m_bExecutingNode = false;
        ContinueDialogue();
    }

    /// <summary>
    /// Same swap as for speech nodes, with the options shown last. It does not call EnableDialogue,
    /// so the continue button stays disabled and the dialogue moves on through OptionSelected or a
    /// ContinueDialogue call.
    /// </summary>
    protected IEnumerator ExecuteOptionNode(OptionNode a_OptionNode) {
        if(a_OptionNode.m_CharacterID != m_CurrentCharacterID) {
            if(m_TransitionedIntoOptions) {
                yield return new WaitForSeconds(TransitionOutOptions());
            }
            yield return new WaitForSeconds(TransitionOutSpeechBox());
            yield return new WaitForSeconds(TransitionOutCharacter());
            SetSpeechText(a_OptionNode.m_Text);
            SetOptions(a_OptionNode.m_Choices);
            yield return new WaitForSeconds(TransitionInCharacter());
            yield return new WaitForSeconds(TransitionInSpeechBox());
            yield return new WaitForSeconds(TransitionInOptions());
        } else {
            yield return new WaitForSeconds(TransitionOutSpeechBox());

            if(m_TransitionedIntoOptions) {
                yield return new WaitForSeconds(TransitionOutOptions());
            }
            SetSpeechText(a_OptionNode.m_Text);
            SetOptions(a_OptionNode.m_Choices);
            yield return new WaitForSeconds(TransitionInSpeechBox());
            yield return new WaitForSeconds(TransitionInOptions());
        }
        m_CurrentCharacterID = a_OptionNode.m_CharacterID;
        m_bExecutingNode = false;
    }
    #endregion
    #region Dialogue Nodes

    /// <summary>
    /// Base for dialogue steps. Column 0 of its CSV row is parsed into m_Index, and column 1 holds
    /// the type name the database reads to choose the subclass.
    /// </summary>
    public class Node
    {
        public int m_Index;

        public virtual void ReadInData(ReadWriteCsv.CsvRow a_Row)
        {
            // int.Parse throws on a non-numeric cell, and the database loader catches that and
            // fails the whole load.
            if(a_Row.Count > 0) { m_Index = int.Parse(a_Row[0]); }
        }
    }

    public class SpeechNode : Node
    {
        public string m_CharacterID;
        public string m_Text;
        public string m_I18nTag;

        /// <summary>
        /// Columns 2 to 4 hold the character ID, text and translation tag; missing trailing columns
        /// leave those fields null.
        /// </summary>
        public override void ReadInData(ReadWriteCsv.CsvRow a_Row)
        {
            base.ReadInData(a_Row);
            if(a_Row.Count > 2) { m_CharacterID = a_Row[2]; }
            if(a_Row.Count > 3) { m_Text = a_Row[3]; }
            if(a_Row.Count > 4) { m_I18nTag = a_Row[4]; }
        }
    }

    public class JumpNode : Node
    {
        public int m_Target;

        public override void ReadInData(ReadWriteCsv.CsvRow a_Row)
        {
            base.ReadInData(a_Row);
            // The target is a position in the dialogue's node list, checked against the list's
            // bounds only when the jump runs.
            if(a_Row.Count > 2) { m_Target = int.Parse(a_Row[2]); }
        }
    }

    public class FunctionNode : Node
    {
        public string m_FunctionName;
        public int m_Value;

        public override void ReadInData(ReadWriteCsv.CsvRow a_Row)
        {
            base.ReadInData(a_Row);
            if(a_Row.Count > 2) { m_FunctionName = a_Row[2]; }

            // The name is split on '-' and the part after the first dash becomes m_Value. For
            // example, "CameraPan-2" gives value 2 and, through the prefix rules below, the name
            // "CameraPan". A name without a dash keeps m_Value at 0, and a dashed name with no
            // matching prefix keeps its dash, as with "Foo-5".
            string[] splitdown = m_FunctionName.Split("-"[0]);

            if (splitdown.Length > 1)
                m_Value = int.Parse(splitdown[1]);

            if (m_FunctionName.StartsWith("CameraPan"))
                m_FunctionName = "CameraPan";
            if(m_FunctionName.StartsWith("Waypoint"))
                m_FunctionName = "WaypointPan";
            if (m_FunctionName.StartsWith("LastTowerPan"))
                m_FunctionName = "LastTowerPan";
        }
    }

    public class OptionNode : Node
    {
        public string m_CharacterID;
        public string m_Text;
        public Choice[] m_Choices;

        public override void ReadInData(ReadWriteCsv.CsvRow a_Row)
        {
            base.ReadInData(a_Row);
            if(a_Row.Count > 2) { m_CharacterID = a_Row[2]; }
            if(a_Row.Count > 3) { m_Text = a_Row[3]; }

            List<Choice> choices = new List<Choice>();
            // Choices are name/target pairs from column 4 on; an unpaired last column or an empty
            // target cell is skipped.
            for(int i = 4; i + 1 < a_Row.Count; i+=2) 
            {
                if(string.IsNullOrEmpty(a_Row[i + 1])) { continue; }
                // Example: with eight cells, i takes 4 and then 6, giving two choices from columns
                // 4/5 and 6/7.
                Choice c = new Choice();
                c.m_ChoiceName = a_Row[i];
                c.m_Target = int.Parse(a_Row[i + 1]);
                choices.Add(c);
            }
            m_Choices = choices.ToArray();
        }

        public class Choice
        {
            public string m_ChoiceName;
            public int m_Target;
        }
    }
    #endregion
}
