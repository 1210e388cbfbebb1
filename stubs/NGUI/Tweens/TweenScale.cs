// Stand-in for NGUI's TweenScale: tweens the object's local scale.
using UnityEngine;

/// <summary>Tweens the local scale of its object.</summary>
public class TweenScale : UITweener
{
	/// <summary>Start scale.</summary>
	public Vector3 from = Vector3.one;
	/// <summary>End scale.</summary>
	public Vector3 to = Vector3.one;

	/// <summary>The current local scale.</summary>
	public Vector3 value
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float a_Factor, bool a_IsFinished)
	{
		value = from * (1f - a_Factor) + to * a_Factor;
	}

	/// <summary>Tweens a_GameObject from its local scale to a_Scale over a_Duration seconds.</summary>
	public static TweenScale Begin(GameObject a_GameObject, float a_Duration, Vector3 a_Scale)
	{
		TweenScale _Tween = UITweener.Begin<TweenScale>(a_GameObject, a_Duration);
		_Tween.from = _Tween.value;
		_Tween.to = a_Scale;
		_Tween.EndIfInstant(a_Duration);
		return _Tween;
	}
}
