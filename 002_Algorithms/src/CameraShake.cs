using UnityEngine;

/// <summary>
/// Shakes the camera's local position while shakeDuration is above zero, then puts it back.
/// </summary>
public class CameraShake : MonoBehaviourSingleton<CameraShake>
{
	/// <summary>
	/// Seconds of shaking left.
	/// </summary>
	public float shakeDuration = 0f;

	/// <summary>
	/// Largest offset of a shake.
	/// </summary>
	public float shakeAmount = 0.7f;

	/// <summary>
	/// The shake amount set in the scene, which callers scale from.
	/// </summary>
	public float originalShakeAmount;

	/// <summary>
	/// How fast the remaining duration runs down.
	/// </summary>
	public float m_DecreaseFactor = 1f;

	private Vector3 m_OriginalPosition;
	private bool m_Shaking = false;

	protected override void Awake()
	{
		base.Awake();
		originalShakeAmount = shakeAmount;
	}

	void Update()
	{
		if (shakeDuration > 0f)
		{
			if (!m_Shaking)
			{
				m_OriginalPosition = transform.localPosition;
				m_Shaking = true;
			}
			transform.localPosition = m_OriginalPosition + Random.insideUnitSphere * shakeAmount;
			shakeDuration -= Time.deltaTime * m_DecreaseFactor;
		}
		else if (m_Shaking)
		{
			shakeDuration = 0f;
			transform.localPosition = m_OriginalPosition;
			m_Shaking = false;
		}
	}
}
