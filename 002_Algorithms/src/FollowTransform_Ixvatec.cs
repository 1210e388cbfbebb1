/*
 * Each frame copies the target's world position onto this object, and also its forward direction
 * when m_FaceForward is set. It does nothing while there is no target.
 */
using UnityEngine;

public class FollowTransform_Ixvatec : MonoBehaviour
{
    //Transform to follow
    public Transform m_TargetTransform = null;
    public bool m_FaceForward = false;

	void Update ()
    {
	    if (m_TargetTransform != null)
        {
            transform.position = m_TargetTransform.position;
            if (m_FaceForward)
            {
                transform.forward = m_TargetTransform.forward;
            }
        }

	}
}
