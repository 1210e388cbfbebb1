/*
 * Swaps this object's renderer between its starting material and an alternative one, for example
 * when LeaveTiltMode restores the original.
 */
using UnityEngine;

public class VR_BoardTiltReceiver : MonoBehaviour 
{
	[SerializeField] private Material m_AlternativeMaterial;

	private Renderer m_Renderer;

	private Material m_OriginalMaterial;
	
	// Use this for initialization
	private void Start() 
	{
		m_Renderer = GetComponent<Renderer>();

		if (m_Renderer != null)
		{
			// Renderer.material returns this renderer's own instance, so restoring it later puts
			// back the exact starting material.
			m_OriginalMaterial = m_Renderer.material;
		}
	}

	public void ChangeMaterial(bool a_Alternative)
	{
		// Does nothing unless both materials exist, which also covers an object with no renderer.
		if (m_AlternativeMaterial != null && m_OriginalMaterial != null)
		{
			if (a_Alternative)
			{
				m_Renderer.material = m_AlternativeMaterial;
			}
			else
			{
				m_Renderer.material = m_OriginalMaterial;
			}
		}
	}
}
