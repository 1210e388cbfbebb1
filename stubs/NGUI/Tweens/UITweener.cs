// Stand-in for NGUI's UITweener: a tween that advances each Update with the engine's Time.
using UnityEngine;

/// <summary>
/// Base of NGUI's tweens: moves a factor from 0 to 1 (or back) over duration seconds after delay,
/// and samples the tweened value at each step. A Once tween ends at its target and disables itself;
/// Loop restarts; PingPong goes back and forth.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	/// <summary>How the tween repeats.</summary>
	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	/// <summary>How the tween repeats.</summary>
	public Style style = Style.Once;
	/// <summary>Seconds from start to end.</summary>
	public float duration = 1f;
	/// <summary>Seconds to wait before starting.</summary>
	public float delay = 0f;
	/// <summary>Run on unscaled time.</summary>
	public bool ignoreTimeScale = true;

	bool m_Started;
	float m_StartTime;
	float m_Duration;
	float m_AmountPerDelta = 1000f;
	float m_Factor;

	/// <summary>Factor change per second; negative when playing in reverse.</summary>
	public float amountPerDelta
	{
		get
		{
			if (m_Duration != duration)
			{
				m_Duration = duration;
				m_AmountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(m_AmountPerDelta);
			}
			return m_AmountPerDelta;
		}
	}

	/// <summary>Advances the factor by the frame's time and samples the value.</summary>
	protected virtual void Update()
	{
		float _Delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float _Time = ignoreTimeScale ? Time.unscaledTime : Time.time;
		if (!m_Started)
		{
			_Delta = 0f;
			m_Started = true;
			m_StartTime = _Time + delay;
		}
		if (_Time < m_StartTime)
		{
			return;
		}
		m_Factor += duration == 0f ? 1f : amountPerDelta * _Delta;
		if (style == Style.Loop)
		{
			if (m_Factor > 1f)
			{
				m_Factor -= Mathf.Floor(m_Factor);
			}
		}
		else if (style == Style.PingPong)
		{
			if (m_Factor > 1f)
			{
				m_Factor = 1f - (m_Factor - Mathf.Floor(m_Factor));
				m_AmountPerDelta = -m_AmountPerDelta;
			}
			else if (m_Factor < 0f)
			{
				m_Factor = -m_Factor;
				m_Factor -= Mathf.Floor(m_Factor);
				m_AmountPerDelta = -m_AmountPerDelta;
			}
		}
		if (style == Style.Once && (duration == 0f || m_Factor > 1f || m_Factor < 0f))
		{
			m_Factor = Mathf.Clamp01(m_Factor);
			Sample(m_Factor, true);
			enabled = false;
		}
		else
		{
			Sample(m_Factor, false);
		}
	}

	/// <summary>Sets the tweened value for the factor.</summary>
	public void Sample(float a_Factor, bool a_IsFinished)
	{
		OnUpdate(Mathf.Clamp01(a_Factor), a_IsFinished);
	}

	/// <summary>Plays from the current factor towards the end.</summary>
	public void PlayForward()
	{
		Play(true);
	}

	/// <summary>Plays from the current factor back towards the start.</summary>
	public void PlayReverse()
	{
		Play(false);
	}

	/// <summary>Plays in the given direction, enabling the tween, and takes a first step.</summary>
	public void Play(bool a_Forward)
	{
		m_AmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!a_Forward)
		{
			m_AmountPerDelta = -m_AmountPerDelta;
		}
		if (!enabled)
		{
			enabled = true;
			m_Started = false;
		}
		Update();
	}

	/// <summary>Puts the tween back at the start of its current direction and samples it there.</summary>
	public void ResetToBeginning()
	{
		m_Started = false;
		m_Factor = amountPerDelta < 0f ? 1f : 0f;
		Sample(m_Factor, false);
	}

	/// <summary>Sets the tweened value for a factor from 0 to 1.</summary>
	protected abstract void OnUpdate(float a_Factor, bool a_IsFinished);

	/// <summary>
	/// Gets or adds a tween of type T on a_GameObject and restarts it as a Once tween of a_Duration
	/// seconds.
	/// </summary>
	public static T Begin<T>(GameObject a_GameObject, float a_Duration) where T : UITweener
	{
		T _Tween = a_GameObject.GetComponent<T>();
		if (_Tween == null)
		{
			_Tween = a_GameObject.AddComponent<T>();
		}
		_Tween.m_Started = false;
		_Tween.duration = a_Duration;
		_Tween.m_Factor = 0f;
		_Tween.m_AmountPerDelta = Mathf.Abs(_Tween.amountPerDelta);
		_Tween.style = Style.Once;
		_Tween.enabled = true;
		return _Tween;
	}

	/// <summary>Finishes a tween begun with no duration at once.</summary>
	protected void EndIfInstant(float a_Duration)
	{
		if (a_Duration <= 0f)
		{
			Sample(1f, true);
			enabled = false;
		}
	}
}
