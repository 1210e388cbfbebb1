using UnityEngine;

/// <summary>
/// Dialogue node that walks on to a node index picked at random between two bounds, both included.
/// </summary>
public class adv_DialogueRandomChoice : adv_DialogueNode
{
	private int m_LowestIndex;
	private int m_HighestIndex;

	/// <summary>
	/// Sets the bounds of the pick.
	/// </summary>
	public void Initialise(int a_LowestIndex, int a_HighestIndex, adv_DialogueTree a_Tree)
	{
		m_LowestIndex = a_LowestIndex;
		m_HighestIndex = a_HighestIndex;
		m_Sibling = a_LowestIndex;
		m_Tree = a_Tree;
	}

	/// <summary>
	/// Picks the next node, then walks on to it.
	/// </summary>
	public override void Process()
	{
		m_Sibling = Random.Range(m_LowestIndex, m_HighestIndex + 1);
		adv_DialogueNodeInterface.RunAndContinue(() => { });
	}
}
