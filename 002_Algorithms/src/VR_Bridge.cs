/*
 * Plays the bridge clip forward when the VR eye looks at the bridge and rewinds it fast when the
 * eye turns away. m_PlayedAnimation alternates the two so each fires once per look.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class VR_Bridge : MonoBehaviour
{
    public Animation m_Animation;
    public AnimationClip m_Clip;
    public Transform m_VREye;

    bool m_PlayedAnimation;

	void LateUpdate ()
    {
        Vector3 eyeToBridgeVector = (transform.position - m_VREye.position).normalized;

        float dot = Vector3.Dot(m_VREye.forward, eyeToBridgeVector);

        AnimationState state = m_Animation[m_Clip.name];

        // A dot product above 0.95 means the bridge is within about 18 degrees of the view
        // direction.
        if (!m_PlayedAnimation && dot > 0.95f && state.normalizedTime <= 0)
        {
            state.normalizedTime = -1;
            state.speed = 1f;
            m_Animation.Play();
            m_PlayedAnimation = true;
        }

        else if(m_PlayedAnimation && dot < -0.1f && state.normalizedTime >= 1)
        {
            state.normalizedTime = 1;
            state.speed = -5f;
            m_Animation.Play();
            m_PlayedAnimation = false;
        }
	}
}
