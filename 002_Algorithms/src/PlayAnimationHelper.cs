using UnityEngine;

/// <summary>
/// This script accommodates for the NGUI Animation.Play not being called when the
/// animation is disabled.  For situations where we need to activate an animation that is part
/// of an object that is disabled, we can activate this script (which is normally disabled) and
/// call the correct play method to play the specific animation.
/// </summary>
public class PlayAnimationHelper : MonoBehaviour
{
    /// <summary>
    /// The animation to play.
    /// </summary>
    [SerializeField] private Animation m_Animation;

    /// <summary>
    /// The name of the animation clip to play.
    /// </summary>
    [SerializeField] private string m_AnimationNameOne;

    /// <summary>
    /// The name of the animation clip to play.
    /// </summary>
    [SerializeField] private string m_AnimationNameTwo;

    /// <summary>
    /// When set, clips blend over m_CrossFadeLength instead of starting at once.
    /// </summary>
    [SerializeField] private bool m_CrossFade;

    [SerializeField] private float m_CrossFadeLength;

    /// <summary>
    /// Starts with renderer-based culling and switches to always animating one unit later through
    /// HelperFunctions.
    /// </summary>
    private void OnEnable()
    {
        // Cull based on renderers, then switch to always animate after a delay.
        m_Animation.cullingType = AnimationCullingType.BasedOnRenderers;

        HelperFunctions.CallFunctionDelayed(delegate
        {
            m_Animation.cullingType = AnimationCullingType.AlwaysAnimate;
        }, 1);
    }

    /// <summary>
    /// On disable the second clip is jumped to its end, so the object shows its final pose when
    /// shown again; m_AnimationNameTwo must name a clip on m_Animation or the indexer returns null.
    /// </summary>
    private void OnDisable()
    {
        m_Animation.Play(m_AnimationNameTwo);
        m_Animation[m_AnimationNameTwo].normalizedTime = 1f;
    }

    /// <summary>
    /// Plays the animation stored in m_AnimationNameOne with the usage of the animation function Play
    /// on the animation stored in m_Animation.
    /// </summary>
    public void PlayAnimationOne()
    {
        PlayAnimation(m_AnimationNameOne);
    }

    /// <summary>
    /// Plays the animation stored in m_AnimationNameTwo with the usage of the animation function Play
    /// on the animation stored in m_Animation.
    /// </summary>
    public void PlayAnimationTwo()
    {
        PlayAnimation(m_AnimationNameTwo);
    }

    private void PlayAnimation(string a_AnimationName)
    {
        if (m_CrossFade)
        {
            m_Animation.CrossFade(a_AnimationName, m_CrossFadeLength);
        }
        else
        {
            m_Animation.Play(a_AnimationName);
        }
    }
}
