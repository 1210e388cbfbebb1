/*
 * Base component holding the Camera and UICamera used for UI input.
 */
using UnityEngine;

public class VR_UIInputReceiver : MonoBehaviour
{
    public Camera m_Camera;
    public UICamera m_UICamera;
}
