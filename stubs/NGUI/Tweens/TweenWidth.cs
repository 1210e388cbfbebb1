// Stand-in for NGUI's TweenWidth: tweens the width of the object's widget.
using UnityEngine;

/// <summary>Tweens the width of the UIWidget on its object.</summary>
public class TweenWidth : UITweener
{
	/// <summary>Start width.</summary>
	public int from = 100;
	/// <summary>End width.</summary>
	public int to = 100;

	/// <summary>The current width of the widget.</summary>
	public int value
	{
		get { return GetComponent<UIWidget>().width; }
		set { GetComponent<UIWidget>().width = value; }
	}

	protected override void OnUpdate(float a_Factor, bool a_IsFinished)
	{
		value = Mathf.RoundToInt(from * (1f - a_Factor) + to * a_Factor);
	}

	/// <summary>Tweens a_Widget from its width to a_Width over a_Duration seconds.</summary>
	public static TweenWidth Begin(UIWidget a_Widget, float a_Duration, int a_Width)
	{
		TweenWidth _Tween = UITweener.Begin<TweenWidth>(a_Widget.gameObject, a_Duration);
		_Tween.from = a_Widget.width;
		_Tween.to = a_Width;
		_Tween.EndIfInstant(a_Duration);
		return _Tween;
	}
}
