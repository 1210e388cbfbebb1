/*
 * At start, makes the attached camera render a depth texture if the linked water script enables
 * depth and the camera currently renders none.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class JALVIBEXEnableCameraDepthInForward : MonoBehaviour 
{
    public ModularWater m_WaterScript;

	private void Start () 
	{
        Set();
	}

    private void Set()
    {
        if (m_WaterScript != null)
        {
            if (m_WaterScript.enableDepth && GetComponent<Camera>().depthTextureMode == DepthTextureMode.None)
            {
                GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
            }
        }
    }
}
