using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Exposes a manager's actions and queries to dialogue nodes by display name. Each interface made
/// registers itself under its class name, where action and data check nodes look it up.
/// </summary>
public abstract class adv_DialogueNodeInterface
{
	/// <summary>
	/// Editor window opened to pick an argument for a method or an action.
	/// </summary>
	public enum CustomWindows
	{
		NONE,
		CHAR_PICKER
	}

	private static Dictionary<string, adv_DialogueNodeInterface> m_Interfaces = new Dictionary<string, adv_DialogueNodeInterface>();

	/// <summary>
	/// Display names of the variables, and their value types ("BOOL" or "INT"), index by index.
	/// </summary>
	public string[] m_AvailableVariables;
	public string[] m_VariableTypes;

	/// <summary>
	/// Display names of the query methods, and their return types, index by index.
	/// </summary>
	public string[] m_AvailableMethods;
	public string[] m_MethodReturnTypes;

	/// <summary>
	/// Display names of the actions.
	/// </summary>
	public string[] m_ActionList;

	/// <summary>
	/// Argument picker per method and per action.
	/// </summary>
	public CustomWindows[] m_OpenCustomWindowM;
	public CustomWindows[] m_OpenCustomWindowA;

	/// <summary>
	/// The manager whose members are exposed.
	/// </summary>
	public object m_InterfaceObject;

	/// <summary>
	/// Actions, bool queries and int queries by display name; each takes the node's parameter string.
	/// </summary>
	public Dictionary<string, Action<string>> m_Actions = new Dictionary<string, Action<string>>();
	public Dictionary<string, Func<string, bool>> m_BoolFunctions = new Dictionary<string, Func<string, bool>>();
	public Dictionary<string, Func<string, int>> m_IntFunctions = new Dictionary<string, Func<string, int>>();

	/// <summary>
	/// True once PopulateFunctions has bound the manager's members.
	/// </summary>
	public bool m_Populated;

	protected adv_DialogueNodeInterface()
	{
		m_Interfaces[GetType().Name] = this;
	}

	/// <summary>
	/// Clears the lookups; subclasses then add their manager's members.
	/// </summary>
	protected virtual void PopulateFunctions()
	{
		m_Actions = new Dictionary<string, Action<string>>();
		m_BoolFunctions = new Dictionary<string, Func<string, bool>>();
		m_IntFunctions = new Dictionary<string, Func<string, int>>();
		m_Populated = false;
	}

	/// <summary>
	/// The latest interface registered under a_Name, given as the class name or its short form
	/// ("Dialogue" for adv_DialogueDialogueInterface); null if there is none.
	/// </summary>
	public static adv_DialogueNodeInterface GetInterface(string a_Name)
	{
		adv_DialogueNodeInterface result;
		if (a_Name != null && (m_Interfaces.TryGetValue(a_Name, out result) || m_Interfaces.TryGetValue("adv_" + a_Name + "DialogueInterface", out result)))
		{
			return result;
		}
		Debug.LogError("No dialogue interface named [" + a_Name + "].");
		return null;
	}

	/// <summary>
	/// Runs a node's work, then lets the dialogue manager walk on to the next node, since a node that
	/// shows nothing waits for no input. The walk is left alone when the work ended the dialogue or
	/// started another tree.
	/// </summary>
	public static void RunAndContinue(Action a_Work)
	{
		bool restarted = false;
		Action<adv_DialogueTree> onStarted = a_Tree => restarted = true;
		adv_DialogueManager.DialogueStartedDelegate += onStarted;
		try
		{
			a_Work();
		}
		finally
		{
			adv_DialogueManager.DialogueStartedDelegate -= onStarted;
		}
		adv_DialogueManager manager = adv_DialogueManager.m_DialogueManager;
		if (!restarted && manager != null && manager.m_InDialogue)
		{
			manager.Continue();
		}
	}
}
