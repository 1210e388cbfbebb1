/*
 * Shows or hides the matchmaking panel by toggling m_ParentObject.
 */
using UnityEngine;

public class MatchmakingManager : MonoBehaviour
{
	public GameObject m_ParentObject;
	public UILabel m_PlayerCount;

	public void ShowMatchmaking()
	{
		m_ParentObject.SetActive(true);
	}

	public void HideMatchmaking(System.Action a_HiddenCallback)
	{
		
		m_ParentObject.SetActive(false);

		// The callback runs synchronously right after the panel is hidden; passing null is
		// allowed.
		if(a_HiddenCallback != null)
		{
			a_HiddenCallback();
		}
	}
}
