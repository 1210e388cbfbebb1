/*
 * Switches which character model is visible: ShowCharacter activates every entry whose name
 * matches and deactivates the rest, while HideAllCharacters deactivates all of them.
 */
using System;
using UnityEngine;

public class CharacterModelManager : MonoBehaviour
{
	[Serializable]
	public class CharacterModelData
	{
		public string m_CharacterName;

		public GameObject m_Model;
	}

	public CharacterModelData[] m_CharacterModels;

	public void ShowCharacter(string a_CharacterName)
	{
		foreach (CharacterModelData characterModelData in m_CharacterModels)
		{
			// Exact, case-sensitive match; if no name matches, every model ends up hidden.
			if (characterModelData.m_CharacterName == a_CharacterName)
			{
				characterModelData.m_Model.SetActive(true);
			}
			else
			{
				characterModelData.m_Model.SetActive(false);
			}
		}
	}

	public void HideAllCharacters()
	{
		foreach (CharacterModelData characterModelData in m_CharacterModels)
		{
			characterModelData.m_Model.SetActive(false);
		}
	}
}
