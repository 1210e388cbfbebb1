/*
 * Holds two cameras, two camera objects, toggle flags and a static UI-enabled flag, with no
 * behaviour.
 */
using UnityEngine;

public class SpecialBelvanorDisableGUI : MonoBehaviour
{
	public Camera m_PlayerCamera;
	public Camera m_GlobalCamera;
	bool m_CamsEnabled = true;
	public GameObject m_MainCamera;
	public GameObject m_FreeFollowCam;
	bool m_FollowCamEnabled;
	public static bool m_UIEnabled = true;
	bool m_BothBumpersPressed;
}
