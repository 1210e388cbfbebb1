// Stand-in for NGUI's TweenPosition: tweens the object's local position.
using UnityEngine;

/// <summary>Tweens the local position of its object.</summary>
public class TweenPosition : UITweener
{
	/// <summary>Start position.</summary>
	public Vector3 from;
	/// <summary>End position.</summary>
	public Vector3 to;

	/// <summary>The current local position.</summary>
	public Vector3 value
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	protected override void OnUpdate(float a_Factor, bool a_IsFinished)
	{
		value = from * (1f - a_Factor) + to * a_Factor;
	}

	/// <summary>Tweens a_GameObject from its local position to a_Pos over a_Duration seconds.</summary>
	public static TweenPosition Begin(GameObject a_GameObject, float a_Duration, Vector3 a_Pos)
	{
		TweenPosition _Tween = UITweener.Begin<TweenPosition>(a_GameObject, a_Duration);
		_Tween.from = _Tween.value;
		_Tween.to = a_Pos;
		_Tween.EndIfInstant(a_Duration);
		return _Tween;
	}
}
