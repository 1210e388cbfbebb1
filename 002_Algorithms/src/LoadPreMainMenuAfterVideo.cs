/*
 * Loads scPreMainMenu through JALVIBEXApplication once the assigned MovieClipPlayer reports its
 * movie finished, unsubscribing when destroyed.
 */
using UnityEngine;

public class LoadPreMainMenuAfterVideo : MonoBehaviour
{
	public MovieClipPlayer m_MovieClipPlayer;

	void Awake()
	{
		m_MovieClipPlayer.OnMovieFinished += HandleOnMovieFinished;
	}

	void OnDestroy()
	{
		m_MovieClipPlayer.OnMovieFinished -= HandleOnMovieFinished;
	}

	void HandleOnMovieFinished()
	{
		JALVIBEXApplication.LoadLevel("scPreMainMenu");
	}
}
