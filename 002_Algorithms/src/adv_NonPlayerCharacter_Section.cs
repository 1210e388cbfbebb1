/*
 * An NPC whose Talk uses the first entry of m_DialogueTrees, and falls back to the base NPC's
 * single tree when that entry is missing.
 */
using UnityEngine;

[AddComponentMenu("Adventure Framework/World Objects/NPC")]
public class adv_NonPlayerCharacter_Section : adv_NonPlayerCharacter 
{

	public adv_DialogueTree[] m_DialogueTrees;

	#region Overrides
	protected override void
	Start()
	{
		base.Start();
		
	}
					
	public override void Talk()
	{
		// The section is fixed at 0, so only the first tree is ever used.
		int l_SectionID = 0;
		if(l_SectionID < m_DialogueTrees.Length && m_DialogueTrees[l_SectionID] != null)
		{
			if(!adv_DialogueManager.m_DialogueManager.m_InDialogue)
			{
				adv_DialogueManager.m_DialogueManager.StartDialogue(m_DialogueTrees[l_SectionID]);	
			}
			else
			{
				adv_DialogueManager.m_DialogueManager.Continue();
			}
		}
		else
		{
			base.Talk();	
		}
	}
	#endregion
}
