/*
 * On Start, registers with the render-texture singleton, which fills in its camera fields.
 */
using UnityEngine;

public class VR_OverlayUIInputReceiver : VR_UIInputReceiver
{
    public Collider m_Collider;

    void Start()
    {
        MonoBehaviourSingleton<VR_CameraRenderToRenderTexture>.Instance.SetupOverlayRenderQuad(this);
    }
}
