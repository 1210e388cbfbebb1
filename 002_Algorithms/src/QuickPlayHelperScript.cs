/*
 * Runs the manual navigation effect, then asks the lobby manager to find a game.
 */
using UnityEngine;

public class QuickPlayHelperScript : MonoBehaviour
{
	public ManualNavigateTo m_ManualNavigateTo;
	public LobbyManager m_LobbyManager;

	public void QuickPlayClicked()
	{
		m_ManualNavigateTo.OnTriggeredEffect();
		m_LobbyManager.FindGame();
	}
}
