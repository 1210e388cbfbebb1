/*
 * Gathers references for a third rig setup's camera, controllers, status object, pointer lines and
 * helpers. Its only behaviour, ShowPointers, turns each pointer line's object on or off on its
 * own.
 */
using UnityEngine;

public class UniversalSteamVRLinker : MonoBehaviour
{
    public Camera m_SteamVRCamera;
    public Transform[] m_VRControllerParentTransforms;

    public GameObject m_StatusObject;

    public VR_LookLine m_LookLine;
    public VR_Circle m_VRCirclePointer;

    public Transform m_RightControllerTransform;
    public Transform m_LeftControllerTransform;

    public LineRenderer m_RightLineRenderer;
    public LineRenderer m_LeftLineRenderer;

    public VR_BoardMover m_VRBoardMover;

    public GameObject m_InGameSkyBox;

    public void ShowPointers(bool a_ShowLeft, bool a_ShowRight)
    {
        m_LeftLineRenderer.gameObject.SetActive(a_ShowLeft);
        m_RightLineRenderer.gameObject.SetActive(a_ShowRight);
    }
}
