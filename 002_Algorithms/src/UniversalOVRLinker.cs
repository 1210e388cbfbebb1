/*
 * Gathers the scene references for one camera-rig setup, so that other code can reach its cameras,
 * controllers, pointer lines and helpers through a single component. It also offers three
 * utilities: a fixed placement for the book, a distance test against the camera, and a toggle for
 * the two pointer lines.
 */
using UnityEngine;

public class UniversalOVRLinker : MonoBehaviour
{
    public Camera m_OculusVRCamera;
    public float m_SqrDistanceLookPlates = 10000.0f;

    public OVRCameraRig m_MainCameraRig;
    public OVRCameraRig m_NGUICameraRig;

    public Transform m_BodyTransform;

    public VR_LookLine m_LookLine;

    public Transform[] m_VRControllerParentTransforms;
    public Transform m_LeftControllerTransform;
    public Transform m_RightControllerTransform;

    public GameObject m_InGameSkyBox;

    public LineRenderer m_RightLineRenderer;
    public LineRenderer m_LeftLineRenderer;

    public VR_Circle m_VRCirclePointer;

    public VR_BoardMover m_VRBoardMover;

    public void SetBookValues( Transform a_Transform )
    {
        // Overwrites the local position, rotation and scale, so the values are relative to the
        // transform's current parent.
        a_Transform.localPosition = new Vector3( 0, -2.4f, 15 );
        a_Transform.localRotation = Quaternion.Euler( new Vector3( 13.35f, 0.55f, 359f ) );
        a_Transform.localScale = new Vector3( 0.0067666f, 0.0067666f, 0.0067666f );
    }

    public bool IsPlateVisible( Vector3 a_Position )
    {
        // Compares squared distances to avoid a square root; the default of 10000 means within 100
        // units.
        if( ( a_Position - m_OculusVRCamera.transform.position ).sqrMagnitude <= m_SqrDistanceLookPlates )
        {
            return true;
        }
        return false;
    }

    public void ShowPointers( bool a_ShowLeft, bool a_ShowRight )
    {
        // Both lines are set on every call, so passing false hides a line.
        m_LeftLineRenderer.gameObject.SetActive( a_ShowLeft );
        m_RightLineRenderer.gameObject.SetActive( a_ShowRight );
    }
}
