/*
 * Exposes the cutscene manager to the dialogue node system under display names. Variable names,
 * types, method names and action names are given to the base interface. At runtime each name is
 * bound to the matching cutscene manager delegate. If there is no manager, an error is logged and
 * the interface is marked unpopulated.
 */
using UnityEngine;
public class adv_CutsceneDialogueInterface : adv_DialogueNodeInterface
{
	public static adv_CutsceneDialogueInterface
		m_CutsceneInterface = null;

	/// <summary>
	/// Paired by index with _VariableTypes: "Is Playing" is BOOL and "Cutscene Count" is INT.
	/// </summary>
	string[] _AvailableVariables = 
	{
		"Is Playing", "Cutscene Count"
	};
	
	string[] _VariableTypes = 
	{
		"BOOL",	"INT"
	};
	
	string[] _AvailableMethods =
	{
		"CanPlayCutscene"
	};
	
	string [] _MethodReturnTypes =
	{
		"BOOL"
	};
	
	string[] _Actions =
	{
		"StartCutscene"
	};
	
	public adv_CutsceneDialogueInterface() : base()
	{
		m_AvailableVariables = _AvailableVariables;
		m_VariableTypes = _VariableTypes;
		
		m_AvailableMethods = _AvailableMethods;
		m_MethodReturnTypes = _MethodReturnTypes;
		
		m_ActionList = _Actions;

		// Set before PopulateFunctions.
		m_CutsceneInterface = this;
		
		// Delegates are bound only in play mode; in the editor only the name lists are set.
		if (Application.isPlaying)
		{
			m_InterfaceObject = adv_CutsceneManager.m_CutsceneManager;
			PopulateFunctions();
		}
	}
	
	protected override void 
	PopulateFunctions ()
	{
		base.PopulateFunctions ();
		
		if (m_InterfaceObject != null)
		{
			adv_CutsceneManager interfaceObject =
				((adv_CutsceneManager)m_InterfaceObject);
			
			m_Actions.Add(_Actions[0], interfaceObject.StartCutscene);

			m_BoolFunctions.Add(_AvailableVariables[0], interfaceObject.IsPlaying);
			m_IntFunctions.Add (_AvailableVariables[1], interfaceObject.GetCutsceneNumber);
			
			m_BoolFunctions.Add(_AvailableMethods[0], interfaceObject.CanPlayCutscene);
			
			m_Populated = true;
		}
		else
		{
			Debug.LogError("Population failed! InterfaceObject is null!");
			m_Populated = false;	
		}
	}
}
