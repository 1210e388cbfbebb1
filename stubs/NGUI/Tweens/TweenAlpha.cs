// Stand-in for NGUI's TweenAlpha: tweens the alpha of the object's widget or panel.
using UnityEngine;

/// <summary>Tweens the alpha of the UIRect (widget or panel) on its object.</summary>
public class TweenAlpha : UITweener
{
	/// <summary>Start alpha.</summary>
	public float from = 1f;
	/// <summary>End alpha.</summary>
	public float to = 1f;

	float m_Value = 1f;

	/// <summary>The current alpha (of the UIRect when there is one).</summary>
	public float value
	{
		get
		{
			UIRect _Rect = GetComponent<UIRect>();
			return _Rect != null ? _Rect.alpha : m_Value;
		}
		set
		{
			m_Value = value;
			UIRect _Rect = GetComponent<UIRect>();
			if (_Rect != null)
			{
				_Rect.alpha = value;
			}
		}
	}

	protected override void OnUpdate(float a_Factor, bool a_IsFinished)
	{
		value = Mathf.Lerp(from, to, a_Factor);
	}

	/// <summary>Tweens a_GameObject's alpha from its current value to a_Alpha over a_Duration seconds.</summary>
	public static TweenAlpha Begin(GameObject a_GameObject, float a_Duration, float a_Alpha)
	{
		TweenAlpha _Tween = UITweener.Begin<TweenAlpha>(a_GameObject, a_Duration);
		_Tween.from = _Tween.value;
		_Tween.to = a_Alpha;
		_Tween.EndIfInstant(a_Duration);
		return _Tween;
	}

	/// <summary>This game's NGUI addition: Begin with a repeat style (Once, Loop, PingPong).</summary>
	public static TweenAlpha Begin(GameObject a_GameObject, float a_Duration, float a_Alpha, Style a_Style)
	{
		TweenAlpha _Tween = Begin(a_GameObject, a_Duration, a_Alpha);
		_Tween.style = a_Style;
		return _Tween;
	}
}
