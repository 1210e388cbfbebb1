using UnityEngine;

/// <summary>
/// Turns this object only around Y to match the followed transform's local yaw, ignoring pitch and
/// roll.
/// </summary>
public class FollowEyeRotation : MonoBehaviour {

    public Transform m_ToFollow;
    protected Transform m_MyTransform;

	// Use this for initialization
	void Start ()
    {
        m_MyTransform = transform;
    }

    // Update is called once per frame
    void Update ()
    {
        if(m_ToFollow != null)
        {
            m_MyTransform.localRotation = Quaternion.Euler(new Vector3(0.0f, m_ToFollow.localRotation.eulerAngles.y, 0.0f));
        }
    }
}
