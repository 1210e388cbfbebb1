/*
 * Flips a camera's target between two render textures and can restore the camera's first target
 * and release both textures.
 */
using UnityEngine;

public class RenderCameraSwitcher : MonoBehaviour
{
	public RenderTexture m_RenderTextureA;
	public RenderTexture m_RenderTextureB;
	protected RenderTexture m_StartingTexture;
	private bool m_HasStartingTexture;
	
	public Camera m_Camera;
	
	public void SwitchRenderTexture()
	{
		if (!m_HasStartingTexture)
		{
			m_StartingTexture = m_Camera.targetTexture;
			m_HasStartingTexture = true;
		}

		// Only B switches to A; any other target, including the starting one, goes to B.
		if (m_Camera.targetTexture == m_RenderTextureB)
		{
			m_Camera.targetTexture = m_RenderTextureA;
		}
		else
		{
			m_Camera.targetTexture = m_RenderTextureB;
		}
	}
	
	public void Reset()
	{	
		if (m_HasStartingTexture)
		{
			m_Camera.targetTexture = m_StartingTexture;
		}
		
		m_RenderTextureA.Release();
		m_RenderTextureB.Release();
	}
}
