/*
 * On Start, when m_ClearTargetTextureIfNotVR is set, removes the render texture from the Camera on
 * the same GameObject so it draws to the screen. Nothing changes if there is no Camera.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class VR_AlternateCameraSettings : MonoBehaviour
{
    [SerializeField]
    private CameraClearFlags m_ClearFlags = CameraClearFlags.Depth;
    [SerializeField]
    private Color m_BackgroundColour = Color.white;
    public bool m_ClearTargetTextureIfNotVR = true;

	void Start ()
    {
        if (m_ClearTargetTextureIfNotVR)
        {
            Camera _Camera = GetComponent<Camera>();
            if (_Camera != null)
            {
                _Camera.targetTexture = null;
            }
        }
	}
}
