/*
 * Fades a full-screen UISprite to dark and back for screen changes, reached through the static
 * m_Instance set in Awake. StartFade runs a full cycle: fade in, midpoint callback, fade out.
 * TriggeredFade fades in and holds the screen dark until ActivateTrigger fades it back out.
 * m_Shifting marks a fade wait in progress and m_TriggerActive marks a held dark screen; StartFade
 * waits for both to clear, and ActivateTrigger waits for m_Shifting. The waits count unscaled
 * delta time, so they progress when Time.timeScale is 0.
 */
using UnityEngine;
using System.Collections;

public class FadeShift : MonoBehaviour {

	public UISprite m_FadeSprite;
	public static FadeShift m_Instance;
	private bool m_Shifting = false;
    private bool m_TriggerActive = false;

	// Use this for initialization
	void Awake () {
		// The last FadeShift to wake becomes the shared instance.
		m_Instance = this;
	}
	
	public void StartFade(float a_MidpointTime, System.Action a_MidpointCallback)
    {
        StartCoroutine(FadeRoutine(a_MidpointTime, a_MidpointCallback));
    }

	private IEnumerator FadeRoutine(float a_MidpointTime, System.Action a_MidpointCallback)
	{
        // Queued fades wait here frame by frame until any running fade and any held trigger have
        // ended.
        while (m_Shifting || m_TriggerActive)
        {
            yield return null;
        }
		if(m_Shifting == false && m_TriggerActive == false)
		{
			m_Shifting = true;
			m_FadeSprite.alpha = 0f;
			TweenAlpha.Begin(m_FadeSprite.gameObject, a_MidpointTime, 1, UITweener.Style.Once);
			
			float _Timer = 0f;
			while(_Timer < a_MidpointTime)
			{
				yield return null;
				// The timer advances after each yielded frame, so the wait lasts at least
				// a_MidpointTime real seconds.
				_Timer += Time.unscaledDeltaTime;
			}
			
			if(a_MidpointCallback != null)
			{
                // Callback exceptions are logged, so the fade-out still starts and m_Shifting is
                // still cleared.
                try
                {
                    a_MidpointCallback();
                }
                catch (System.Exception ex)
                {
                    System.Exception e = ex;

                    Debug.LogError("Exception caught in midpoint callback for FadeShift. Exception:\n" + e);
                }
			}
			
			TweenAlpha.Begin(m_FadeSprite.gameObject, a_MidpointTime, 0, UITweener.Style.Once);
			// Cleared as soon as the fade-out tween begins, so a waiting fade may start while this
			// one is still fading out.
			m_Shifting = false;
		}
	}

    public void TriggeredFade(float a_FadeInTime, System.Action a_FadeCallBack)
    {
        StartCoroutine(TriggeredFadeRoutine(a_FadeInTime, a_FadeCallBack));
    }

    private IEnumerator TriggeredFadeRoutine(float a_FadeInTime, System.Action a_FadeCallBack)
    {
        // Unlike StartFade, this does not wait: a call during another fade does nothing, and its
        // callback is never invoked.
        if(!m_Shifting)
        {
            m_Shifting = true;
            m_FadeSprite.alpha = 0f;
            TweenAlpha.Begin(m_FadeSprite.gameObject, a_FadeInTime, 1, UITweener.Style.Once);

            // Stays set after this routine ends, holding off StartFade until ActivateTrigger
            // clears it.
            m_TriggerActive = true;
            float _Timer = 0f;
            while (_Timer < a_FadeInTime)
            {
                yield return null;
                _Timer += Time.unscaledDeltaTime;
            }

            if (a_FadeCallBack != null)
            {
                a_FadeCallBack();
            }
            m_Shifting = false;
        }
    }

    public void ActivateTrigger(float a_FadeOutTime, System.Action a_FadeCallBack)
    {
        StartCoroutine(ActivateTriggerRoutine(a_FadeOutTime, a_FadeCallBack));
    }

    private IEnumerator ActivateTriggerRoutine(float a_FadeOutTime, System.Action a_FadeCallBack)
    {
        while (m_Shifting)
        {
            yield return null;
        }
        // Without a held trigger this call does nothing, and its callback is not invoked.
        if (m_TriggerActive)
        {
            m_Shifting = true;
            // Alpha is forced to 1 so the fade-out starts from full dark.
            m_FadeSprite.alpha = 1f;
            TweenAlpha.Begin(m_FadeSprite.gameObject, a_FadeOutTime, 0, UITweener.Style.Once);
            m_TriggerActive = false;
            float _Timer = 0f;
            while (_Timer < a_FadeOutTime)
            {
                yield return null;
                _Timer += Time.unscaledDeltaTime;
            }

            if (a_FadeCallBack != null)
            {
                a_FadeCallBack();
            }

            m_Shifting = false;
        }
    }
}
