using UnityEngine;

/// <summary>
/// Dialogue node that runs an interface action once for each of its parameters, then walks on.
/// </summary>
public class adv_DialogueAction : adv_DialogueNode
{
	private string m_Interface;
	private string m_Function;
	private string[] m_ActionParameters = new string[0];

	/// <summary>
	/// Sets the interface and action names and the parameters; the next node is set by SetNext.
	/// </summary>
	public void Initialise(string a_Interface, string a_Function, string[] a_Actions, adv_DialogueTree a_Tree)
	{
		m_Interface = a_Interface;
		m_Function = a_Function;
		m_ActionParameters = a_Actions ?? new string[0];
		m_Tree = a_Tree;
	}

	/// <summary>
	/// Runs the action with each parameter in order (once with an empty one when there are none).
	/// </summary>
	public override void Process()
	{
		adv_DialogueNodeInterface.RunAndContinue(RunActions);
	}

	private void RunActions()
	{
		adv_DialogueNodeInterface dlgInterface = adv_DialogueNodeInterface.GetInterface(m_Interface);
		System.Action<string> action;
		if (dlgInterface == null || !dlgInterface.m_Actions.TryGetValue(m_Function ?? string.Empty, out action))
		{
			Debug.LogError("Dialogue action [" + m_Interface + "." + m_Function + "] not found.");
			return;
		}
		if (m_ActionParameters.Length == 0)
		{
			action(string.Empty);
		}
		for (int i = 0; i < m_ActionParameters.Length; i++)
		{
			action(m_ActionParameters[i]);
		}
	}
}
