/*
 * Plays m_FlyAnimations in order, moving to the next clip whenever the current one stops and
 * wrapping by modulo, so with three clips index 2 is followed by 0; the array needs at least one
 * clip.
 */
using UnityEngine;

public class VR_Dragon : MonoBehaviour
{
    public Animation m_Animation;
    public AnimationClip[] m_FlyAnimations;

    int m_CurrentIndex;

    void Start()
    {
        m_CurrentIndex = 0;
        m_Animation.clip = m_FlyAnimations[m_CurrentIndex];
        m_Animation.Play();
    }

    void Update()
    {
        if(!m_Animation.isPlaying)
        {
            m_CurrentIndex = (m_CurrentIndex + 1) % m_FlyAnimations.Length;
            m_Animation.clip = m_FlyAnimations[m_CurrentIndex];
            m_Animation.Play();
        }
    }
}
