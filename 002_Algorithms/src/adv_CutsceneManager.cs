using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Cutscene manager. This object should persist through Levels and Scenes so it doesnt need
/// to be redifined between levels.
/// </summary>
[AddComponentMenu("Adventure Framework/Managers/Cutscene Manager")]
public class adv_CutsceneManager : adv_DialogueInterfaceType
{
	public static adv_CutsceneManager m_CutsceneManager;
	
	//dictionary of all cutscenes
	private Dictionary<string, GameObject> m_Cutscenes;
	
	public void StartCutscene(string a_CutsceneID)
	{
	}
	
	public bool IsPlaying(string a_Str)
	{
		return false;
	}
	
	public int GetCutsceneNumber(string a_Str)
	{
		return 0;
	}
	
	public bool CanPlayCutscene(string a_CutsceneID)
	{
		return true;
	}
}
