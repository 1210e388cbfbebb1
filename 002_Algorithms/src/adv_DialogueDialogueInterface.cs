/*
 * Exposes the dialogue manager to dialogue nodes by name. It covers actions for switching trees,
 * sending objectives, setting the speak count and randomising it, plus a speak-count query. The
 * constructor registers the instance and publishes the name lists. In play mode it binds each name
 * to the matching dialogue manager method.
 */
using UnityEngine;
using System;
public class adv_DialogueDialogueInterface : adv_DialogueNodeInterface
{
	public static adv_DialogueDialogueInterface
		m_DlgInterface = null;

	string[] _AvailableVariables = 
	{
		""
	};
	
	string[] _VariableTypes = 
	{
		"BOOL"
	};
	
	string[] _AvailableMethods =
	{
		"Get Speak Count"
	};
	
	string [] _MethodReturnTypes =
	{
		"INT"
	};
	
	/// <summary>
	/// Paired with the "Get Speak Count" method, so the editor shows a character picker for its
	/// argument.
	/// </summary>
	adv_DialogueNodeInterface.CustomWindows[] _OpenCustomWindowM =
	{
		adv_DialogueNodeInterface.CustomWindows.CHAR_PICKER
	};
	
	string[] _Actions =
	{
		"Switch Dialogue", "Send Objective", "Set Tree Speak Count", "Randomise Count in Range"
	};
	
	/// <summary>
	/// One entry per action, in the same order as _Actions; each is left at the enum's default
	/// value.
	/// </summary>
	adv_DialogueNodeInterface.CustomWindows[] _OpenCustomWindowA =
		new adv_DialogueNodeInterface.CustomWindows[4];
	
	public adv_DialogueDialogueInterface() : base()
	{
		m_AvailableVariables = _AvailableVariables;
		m_VariableTypes = _VariableTypes;
		
		m_AvailableMethods = _AvailableMethods;
		m_MethodReturnTypes = _MethodReturnTypes;
		
		m_ActionList = _Actions;
		m_OpenCustomWindowM = _OpenCustomWindowM;
		
		m_OpenCustomWindowA = _OpenCustomWindowA;
		
		m_DlgInterface = this;
		
		if (Application.isPlaying)
		{
			m_InterfaceObject = adv_DialogueManager.m_DialogueManager;
			PopulateFunctions();
		}
	}
	
	protected override void 
	PopulateFunctions ()
	{
		base.PopulateFunctions ();
		
		if (m_DlgInterface != null)
		{
			adv_DialogueManager interfaceObject =
				((adv_DialogueManager)m_InterfaceObject);
			
			// Dictionary keys come from _Actions by index, so the two arrays must stay in the same
			// order as these bindings.
			m_Actions.Add(_Actions[0], interfaceObject.SwitchDialogue);
			m_Actions.Add(_Actions[1], interfaceObject.SendDialogueObjective);
			m_Actions.Add (_Actions[2], interfaceObject.SetSpeakCount);
			
			m_Actions.Add (_Actions[3], interfaceObject.SetRandomSpeakCountInRange);
			
			m_IntFunctions.Add (_AvailableMethods[0], interfaceObject.GetCharSpeakCount);
			
			m_Populated = true;
		}
		else
		{
			Debug.LogError("Population failed! InterfaceObject is null!");
			m_Populated = false;	
		}
	}
}
