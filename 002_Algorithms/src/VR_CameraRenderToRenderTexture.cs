/*
 * Singleton that owns a camera and render texture. SetupOverlayRenderQuad hands this camera and
 * its UICamera component to an overlay and remembers that overlay. After that,
 * TurnOnOverlayCollider toggles the overlay's collider; before it, toggling does nothing.
 */
using UnityEngine;

public class VR_CameraRenderToRenderTexture : MonoBehaviourSingleton<VR_CameraRenderToRenderTexture>
{
    public Camera m_Camera;
    public RenderTexture m_RenderTexture;

    VR_OverlayUIInputReceiver m_Overlay;

    public void SetupOverlayRenderQuad(VR_OverlayUIInputReceiver a_Overlay)
    {
        m_Overlay = a_Overlay;
        a_Overlay.m_Camera = m_Camera;
        a_Overlay.m_UICamera = m_Camera.GetComponent<UICamera>();
        transform.localRotation = Quaternion.identity;
    }

    public void TurnOnOverlayCollider(bool a_Active)
    {
        if (m_Overlay != null)
        {
            m_Overlay.m_Collider.enabled = a_Active;
        }
    }
}
