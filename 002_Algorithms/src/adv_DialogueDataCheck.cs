using System;
using UnityEngine;

/// <summary>
/// Dialogue branch node: compares an interface variable or query result with a value and walks on
/// to the true child or the false child.
/// </summary>
public class adv_DialogueDataCheck : adv_DialogueNode
{
	private string m_Interface;
	private string m_Function;
	private string m_Parameter;
	private string m_Operator;
	private string m_ValueType;
	private string m_Value;
	private int m_TrueChild;
	private int m_FalseChild;

	/// <summary>
	/// Sets the check (variables and query methods are looked up alike): a_ValueType is "BOOL" or
	/// "INT", a_Operator one of ==, !=, &lt;, &gt;, &lt;=, &gt;=.
	/// </summary>
	public void Initialise(string a_Interface, bool a_IsVariable, string a_Function, string a_Parameter, string a_Operator, string a_ValueType, string a_Value, int a_TrueChild, int a_FalseChild, adv_DialogueTree a_Tree)
	{
		m_Interface = a_Interface;
		m_Function = a_Function;
		m_Parameter = a_Parameter;
		m_Operator = a_Operator;
		m_ValueType = a_ValueType;
		m_Value = a_Value;
		m_TrueChild = a_TrueChild;
		m_FalseChild = a_FalseChild;
		m_Tree = a_Tree;
	}

	/// <summary>
	/// Shows nothing; the walk goes on at once to the child that the check picks.
	/// </summary>
	public override void Process()
	{
		adv_DialogueNodeInterface.RunAndContinue(() => { });
	}

	/// <summary>
	/// The true child if the check holds now, else the false child.
	/// </summary>
	public override int GetNext()
	{
		return Check() ? m_TrueChild : m_FalseChild;
	}

	private bool Check()
	{
		adv_DialogueNodeInterface dlgInterface = adv_DialogueNodeInterface.GetInterface(m_Interface);
		string name = m_Function ?? string.Empty;
		string parameter = m_Parameter ?? string.Empty;
		int comparison;
		if (dlgInterface == null)
		{
			return false;
		}
		if (string.Equals(m_ValueType, "BOOL", StringComparison.OrdinalIgnoreCase) && dlgInterface.m_BoolFunctions.ContainsKey(name))
		{
			bool value;
			bool.TryParse((m_Value ?? string.Empty).Trim(), out value);
			comparison = dlgInterface.m_BoolFunctions[name](parameter).CompareTo(value);
		}
		else if (string.Equals(m_ValueType, "INT", StringComparison.OrdinalIgnoreCase) && dlgInterface.m_IntFunctions.ContainsKey(name))
		{
			int value;
			int.TryParse((m_Value ?? string.Empty).Trim(), out value);
			comparison = dlgInterface.m_IntFunctions[name](parameter).CompareTo(value);
		}
		else
		{
			Debug.LogError("Dialogue check [" + m_Interface + "." + m_Function + "] of type [" + m_ValueType + "] not found.");
			return false;
		}

		switch ((m_Operator ?? string.Empty).Trim())
		{
			case "==":
			case "=":
				return comparison == 0;
			case "!=":
				return comparison != 0;
			case "<":
				return comparison < 0;
			case ">":
				return comparison > 0;
			case "<=":
				return comparison <= 0;
			case ">=":
				return comparison >= 0;
		}
		Debug.LogError("Unknown dialogue check operator [" + m_Operator + "].");
		return false;
	}
}
