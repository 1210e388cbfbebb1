/*
 * Zeroes the shared shadow distance just before this camera renders and restores the saved value
 * afterward.
 */
using UnityEngine;

public class NoShadowCamera : MonoBehaviour
{
	private float m_StoredShadowDistance;

	private void OnPreRender()
	{
		m_StoredShadowDistance = QualitySettings.shadowDistance;
		QualitySettings.shadowDistance = 0; 
	}

	private void OnPostRender()
	{
		QualitySettings.shadowDistance = m_StoredShadowDistance;
	}
}
