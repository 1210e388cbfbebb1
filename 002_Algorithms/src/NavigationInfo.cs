/*
 * Pairs two sets of UI objects for menu navigation. GoForward hides the previous set and shows the
 * next one, and GoBack does the reverse. MainMenuManager pushes instances on Navigate and pops
 * them in GoBack and ReturnToRoot.
 */
using UnityEngine;

public class NavigationInfo
{
	public GameObject[] m_PreviousParts;
	public GameObject[] m_NextParts;

	public NavigationInfo(GameObject[] a_PreviousParts, GameObject[] a_NextParts)
	{
		m_PreviousParts = a_PreviousParts;
		m_NextParts = a_NextParts;
	}

	public void GoForward()
	{
		// Null entries are skipped and empty arrays are fine, but the arrays themselves must not
		// be null, since foreach would throw.
		foreach(GameObject obj in m_PreviousParts)
		{
			if(obj != null)
			{
				obj.SetActive(false);
			}
		}

		// The next set is shown last, so an object listed in both arrays ends up active after
		// GoForward.
		foreach(GameObject obj in m_NextParts)
		{
			if(obj != null)
			{
				obj.SetActive(true);
			}
		}
	}

	public void GoBack()
	{
		foreach(GameObject obj in m_PreviousParts)
		{
			if(obj != null)
			{
				obj.SetActive(true);
			}
		}

		// The next set is hidden last, so an object listed in both arrays ends up inactive after
		// GoBack.
		foreach(GameObject obj in m_NextParts)
		{
			if(obj != null)
			{
				obj.SetActive(false);
			}
		}
	}
}
