/*
 * Fades a material's alpha over real time and then runs a stored callback. The two public methods
 * set the starting colour to black, transparent for fading in and opaque for fading out, and start
 * the same coroutine.
 */
using UnityEngine;
using System.Collections;

public class VR_FadingSphere : MonoBehaviourSingleton<VR_FadingSphere>
{
    public Material m_FadeMaterial;

    protected System.Action m_OnFaded;

    protected override void Awake()
    {
        base.Awake();
    }

    public void FadeInSphere(System.Action a_Callback, float a_Duration = 1)
    {
        m_FadeMaterial.color = new Color(0, 0, 0, 0);

        m_OnFaded = a_Callback;

        StartCoroutine(FadeSequence(true, a_Duration));
    }

    public void FadeOutSphere(System.Action a_Callback, float a_Duration = 1)
    {
        m_FadeMaterial.color = new Color(0, 0, 0, 1);

        m_OnFaded = a_Callback;

        StartCoroutine(FadeSequence(false, a_Duration));
    }

    /// <summary>
    /// Uses realtimeSinceStartup, so the fade runs even when time scale is zero. For example,
    /// fading in over 2 seconds, at 0.5 seconds the percentage is 0.25 and alpha is 0.125.
    /// </summary>
    private IEnumerator FadeSequence(bool a_FadeIn, float a_Duration)
    {
        float _StartTime = Time.realtimeSinceStartup;

        float _Percentage = 0;

        while (Time.realtimeSinceStartup - _StartTime < a_Duration)
        {
            _Percentage = (Time.realtimeSinceStartup - _StartTime) / a_Duration;

            // The animated alpha only spans 0 to 0.5.
            float _Alpha = Mathf.Lerp(0f, 0.5f, (a_FadeIn ? _Percentage : 1f - _Percentage));

            Color _Clr = m_FadeMaterial.color;
            _Clr.a = _Alpha;
            m_FadeMaterial.color = _Clr;

            yield return null;
        }

        // After the loop, alpha jumps to its final value: 1 after a fade in, 0 after a fade out.
        Color clr = m_FadeMaterial.color;
        clr.a = a_FadeIn ? 1 : 0;
        m_FadeMaterial.color = clr;

        // m_OnFaded is a single field, so a later call replaces the callback run at the end.
        if (m_OnFaded != null)
            m_OnFaded();

        yield break;
    }
}
