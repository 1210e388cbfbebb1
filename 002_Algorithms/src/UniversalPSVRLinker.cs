/*
 * Gathers references for another rig setup's cameras, controllers, pointer lines and helpers. It
 * places the book the same way as UniversalOVRLinker except for a nearer forward offset, and it
 * toggles the pointers the same way.
 */
using UnityEngine;

public class UniversalPSVRLinker : MonoBehaviour {

    public Camera m_VRCamera;
    public Camera m_NGUICamera;

    public Transform m_BodyTransform;

    public VR_LookLine m_LookLine;

    public Transform[] m_VRControllerParentTransforms;
    public Transform m_LeftControllerTransform;
    public Transform m_RightControllerTransform;

    public LineRenderer m_RightLineRenderer;
    public LineRenderer m_LeftLineRenderer;

    public VR_Circle m_VRCirclePointer;

    public VR_BoardMover m_VRBoardMover;

    void Start () {
	
	}

    public void SetBookValues( Transform a_Transform )
    {
        // The local values replace the current pose, relative to whatever the transform is
        // parented to.
        a_Transform.localPosition = new Vector3( 0, -2.4f, 11.9f );
        a_Transform.localRotation = Quaternion.Euler(new Vector3( 13.35f, 0.55f, 359f ) );
        a_Transform.localScale = new Vector3( 0.0067666f, 0.0067666f, 0.0067666f );
    }

    public void ShowPointers( bool a_ShowLeft, bool a_ShowRight )
    {
        // Each line's GameObject is activated or deactivated on every call.
        m_LeftLineRenderer.gameObject.SetActive( a_ShowLeft );
        m_RightLineRenderer.gameObject.SetActive( a_ShowRight );
    }
}
