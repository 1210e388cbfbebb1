/*
 * Each frame, turns this object about the vertical axis to face the followed transform. The height
 * difference is ignored, so the object stays upright. Reset fills in the two rig fields from scene
 * objects found by name.
 */
using UnityEngine;

public class RotateUIToFaceCamera : MonoBehaviour
{
    public Transform m_CardboardRootToMove;
    public Transform m_GearVRRootToMove;
    Transform m_TransformToFollow;

    void Reset()
    {
        if(m_CardboardRootToMove == null)
        {
            GameObject _CardboardMain = GameObject.Find("CardboardMain");
            if(_CardboardMain != null)
            {
                m_CardboardRootToMove = _CardboardMain.transform;
            }
        }
        if(m_GearVRRootToMove == null)
        {
            GameObject _GearVR = GameObject.Find("GearVRCamera");
            if(_GearVR != null)
            {
                m_GearVRRootToMove = _GearVR.transform;
            }
        }
    }

    void Awake()
    {
    }

    void Update()
    {
        if(m_TransformToFollow != null)
        {
            Vector3 _LookDirection = m_TransformToFollow.position - transform.position;
            // If the target is straight above or below, the flattened direction is zero and cannot
            // act as a forward vector, so that frame is skipped.
            _LookDirection.y = 0.0f;

            if(_LookDirection.x == 0.0f && _LookDirection.z == 0.0f)
            {
                return;
            }

            transform.forward = _LookDirection;
        }
    }
}
