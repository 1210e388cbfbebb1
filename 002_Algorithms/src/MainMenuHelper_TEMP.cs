/*
 * Menu button handlers: both play buttons start the same fixed level, and quitting closes the
 * application only after a YES in the confirmation window.
 */
using UnityEngine;


public class MainMenuHelper_TEMP : MonoBehaviour
{
	public void PlayMultiplayer()
	{
		PlayHotseat();
	}

	public void PlayHotseat()
	{
		GameManager.GetInstance().StartGame("SP_1-1", "E3 Demo", null);
	}

	public void QuitGame()
	{
		NotificationWindow.m_Instance.SetupMessage("Quit Game", "Are you sure you want to quit this game?", NotificationWindow.MessageOptions.Two_Choice, false,
			"CANCEL", null,
			"YES", new System.Action(ReallyQuitGame));
	}

	void ReallyQuitGame()
	{
		Application.Quit();
	}
}
