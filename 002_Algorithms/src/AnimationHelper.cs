/*
 * Plays the configured clips one after another, each after a random wait, by cross-fading into it
 * and optionally queueing a fade into a second clip. AnimationData holds each step's clips and its
 * wait range.
 */
using System.Collections;
using UnityEngine;

public class AnimationHelper : MonoBehaviour
{
    public Animation m_Animation;
    public AnimationData[] m_AnimationData;
    private int m_CurrentIndex;
    public float m_CrossFadeTime = 0.5f;

    private void Reset()
    {
        // Uses the project helper GetComponentInChildrenIfNull to fill m_Animation when the
        // component is added or reset in the editor.
        this.GetComponentInChildrenIfNull( ref m_Animation );
    }

    private void Start()
    {
        if ( m_Animation != null )
        {
            this.StartCoroutine( this.PlayNextAnimationData() );
        }
    }

    private IEnumerator PlayNextAnimationData()
    {
        // Each call plays at most one entry and then starts a fresh coroutine for the next index,
        // so the chain ends after the last entry instead of looping; a null or empty array plays
        // nothing.
        if ( m_AnimationData != null && m_AnimationData.Length > m_CurrentIndex)
        {
            AnimationData _AD = m_AnimationData[ m_CurrentIndex ];
            m_CurrentIndex++;

            // With the defaults, the wait is a random value between 0.25 and 0.5 seconds.
            float _TimeToWait = Random.Range( _AD.m_MinimumStartOffset, _AD.m_MaximumStartOffset );

            yield return new WaitForSeconds( _TimeToWait );

            this.PlayAnimationClip( _AD );

            this.StartCoroutine( this.PlayNextAnimationData() );
        }
    }

    private void PlayAnimationClip( AnimationData a_AnimationData )
    {
        if (   m_Animation != null
            && a_AnimationData != null
            && a_AnimationData.m_AnimationClip != null )
        {
            m_Animation.AddClip( a_AnimationData.m_AnimationClip, a_AnimationData.m_AnimationClip.name );
            m_Animation.CrossFade( a_AnimationData.m_AnimationClip.name, m_CrossFadeTime );
            
            if ( a_AnimationData.m_BackFadeAnimationClip != null)
            {
                // The queued clip starts once the clips already playing finish, fading back after
                // the main clip.
                m_Animation.CrossFadeQueued( a_AnimationData.m_BackFadeAnimationClip.name, m_CrossFadeTime );
            }
        }
    }
}

[System.Serializable]
public class AnimationData
{
    public AnimationClip m_AnimationClip;
    public AnimationClip m_BackFadeAnimationClip;
    public float m_MinimumStartOffset = 0.25f;
    public float m_MaximumStartOffset = 0.5f;
}
