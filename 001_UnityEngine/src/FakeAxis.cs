/*
 * Turns two key inputs into an axis: +1 while only the positive input is held, -1 while only the
 * negative one is, and 0 when neither or both are.
 */
using UnityEngine;

public class FakeAxis : IAxis
{
	public IKeyCodeInput m_PositiveKeyCodeInput;
	public IKeyCodeInput m_NegativeKeyCodeInput;

	public FakeAxis(KeyCode a_PositiveKeyCode, KeyCode a_NegativeKeyCode):this(
		(IKeyCodeInput) new RealKeyCode(a_PositiveKeyCode)
		,(IKeyCodeInput) new RealKeyCode(a_NegativeKeyCode))
	{
	}

	public FakeAxis(IKeyCodeInput a_PositiveKeyCodeInput, IKeyCodeInput a_NegativeKeyCodeInput)
	{
		m_PositiveKeyCodeInput = a_PositiveKeyCodeInput;
		m_NegativeKeyCodeInput = a_NegativeKeyCodeInput;
	}

	public float GetAxis()
	{
		return GetAxisRaw ();
	}

	/// <summary>
	/// GetAxis returns this same stepped value, so there is no smoothing; a null input never counts
	/// as held.
	/// </summary>
	public float GetAxisRaw()
	{
		float returnValue = 0.0f;
		if(m_PositiveKeyCodeInput != null && m_PositiveKeyCodeInput.GetButton())
		{
			++returnValue;
		}
		if(m_NegativeKeyCodeInput != null && m_NegativeKeyCodeInput.GetButton())
		{
			--returnValue;
		}

		return returnValue;
	}
}
