/*
 * Holds a target camera plus two private fields and declares no methods.
 */
using UnityEngine;

public class WiiUControllerCameraSwitcher : MonoBehaviour
{
    private WiiUCameraDisplayTarget m_CameraDisplayTarget;
    private Camera m_ClonedCamera;

    public Camera m_TargetCamera;
}
