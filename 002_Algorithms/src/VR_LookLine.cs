/*
 * Draws a two-point world-space line from just below the camera to where the camera's forward ray
 * meets the Ground layer, and exposes that hit point. Start sets up the LineRenderer hidden.
 * CreatePoints updates and shows the line, and TurnOff hides it.
 */
using UnityEngine;

public class VR_LookLine : MonoBehaviour
{
    public Transform m_CameraTransform;
    private LineRenderer line;
    private Vector3 m_TargetPoint;

    public Vector3 TargetPoint
    {
        get { return m_TargetPoint; }
    }

    void Start()
    {
        line = gameObject.GetComponent<LineRenderer>();
        if (line != null)
        {
            line.SetVertexCount(2);
            line.useWorldSpace = true;
            line.enabled = false;
        }
        else
            Debug.LogError("Please attach a Line Renderer!");
    }

    public void CreatePoints()
    {
        if (m_CameraTransform != null)
        {
            // The start point is set before the raycast, so it moves even when nothing is hit.
            line.SetPosition(0, m_CameraTransform.position + new Vector3(0.0f, -1.0f, 0.0f));
            Ray _Ray = new Ray(m_CameraTransform.position, m_CameraTransform.forward);
            RaycastHit _Hit;

            // The ray reaches at most 900 units and the mask holds only the Ground layer bit. On a
            // miss, TargetPoint, the line's end point and its visibility all stay as they were.
            if (Physics.Raycast(_Ray, out _Hit, 900, 1 << LayerMask.NameToLayer("Ground")))
            {
                m_TargetPoint = _Hit.point;
                line.SetPosition(1, _Hit.point);
                line.enabled = true;
            }
        }
        else
            Debug.LogError("Please hook up Camera Transform!");
    }

    public void TurnOff()
    {
        line.enabled = false;
    }
}
