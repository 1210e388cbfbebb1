/*
 * Shows or hides controller help, choosing the Wii U panel when running on Wii U and the PS4 panel
 * otherwise.
 */
using UnityEngine;

public class ControllerHelpDisplayer : MonoBehaviour
{
	public GameObject m_PS4Parent;
	public GameObject m_WiiUParent;

	public void ToggleControllerHelp (bool a_Active)
	{
		GameObject target = HelperFunctions.IsRunningOnWiiU ? m_WiiUParent : m_PS4Parent;
		target.SetActive(a_Active);
	}

	void Update ()
	{
	
	}
}
