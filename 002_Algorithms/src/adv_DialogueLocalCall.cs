using UnityEngine;

/// <summary>
/// Dialogue node that sends a message to a scene object, then walks on.
/// </summary>
public class adv_DialogueLocalCall : adv_DialogueNode
{
	private string m_GameObject;
	private bool m_ObjectIn;
	private string m_Function;
	private string m_Parameters;

	/// <summary>
	/// Sets the target and the method. a_GameObject "#Self" (or empty) is the tree's own object; with
	/// a_ObjectIn the name is looked up among the tree object's children, else in the whole scene.
	/// </summary>
	public void Initialise(string a_GameObject, bool a_ObjectIn, string a_Function, string a_Parameters, adv_DialogueTree a_Tree)
	{
		m_GameObject = a_GameObject;
		m_ObjectIn = a_ObjectIn;
		m_Function = a_Function;
		m_Parameters = a_Parameters;
		m_Tree = a_Tree;
	}

	/// <summary>
	/// Calls the method by name on the target (with the parameter string when there is one).
	/// </summary>
	public override void Process()
	{
		adv_DialogueNodeInterface.RunAndContinue(Call);
	}

	private void Call()
	{
		GameObject target = null;
		if (string.IsNullOrEmpty(m_GameObject) || m_GameObject == "#Self")
		{
			target = m_Tree.gameObject;
		}
		else if (m_ObjectIn)
		{
			Transform child = m_Tree.transform.Find(m_GameObject);
			target = child != null ? child.gameObject : null;
		}
		else
		{
			target = GameObject.Find(m_GameObject);
		}

		if (target == null)
		{
			Debug.LogError("Dialogue local call target [" + m_GameObject + "] not found.");
		}
		else if (string.IsNullOrEmpty(m_Parameters))
		{
			target.SendMessage(m_Function);
		}
		else
		{
			target.SendMessage(m_Function, m_Parameters);
		}
	}
}
