/*
 * Derives button-style held, pressed and released states from one direction of a named input axis.
 * Update must run once per frame before the getters, which only return the flags it stored.
 */
using UnityEngine;

public class FakeKeyCode : IKeyCodeInput
{
	public string m_AxisName;
	public bool m_AxisIsPositive;

	private float m_DownValue;
	private bool m_JustDown;
	private bool m_JustUp;
	private bool m_IsDown;
	private float m_CurrentAxisValue;
	private float m_PrevAxisValue;

	public FakeKeyCode(string a_AxisName, bool a_AxisIsPositive)
	{
		m_AxisName = a_AxisName;
		m_AxisIsPositive = a_AxisIsPositive;
	}

	/// <summary>
	/// m_DownValue is never assigned, so the threshold is 0. For a negative-direction axis, a raw
	/// -0.5 becomes 0.5, and after a previous 0 this sets both held and just-down; if the next
	/// frame reads 0, just-up is set.
	/// </summary>
	public void Update()
	{
		// Handle this here because we need information from the axis to determine if the button is down or not
		m_CurrentAxisValue = Input.GetAxis (m_AxisName);
		if(!m_AxisIsPositive)
		{
			m_CurrentAxisValue *= -1;
		}
		
		if(m_CurrentAxisValue > m_DownValue)
		{
			m_IsDown = true;
			m_JustUp = false;
			if(m_PrevAxisValue <= m_DownValue)
			{
				m_JustDown = true;
			}
			else
			{
				m_JustDown = false;
			}
		}
		else
		{
			m_IsDown = false;
			m_JustDown = false;
			if(m_PrevAxisValue > m_DownValue)
			{
				m_JustUp = true;
			}
			else
			{
				m_JustUp = false;
			}
		}

		m_PrevAxisValue = m_CurrentAxisValue;
	}

	public bool GetButton()
	{
		return m_IsDown;
	}
	
	public bool GetButtonDown()
	{
		return m_JustDown;
	}
	
	public bool GetButtonUp()
	{
		return m_JustUp;
	}

	public override string ToString()
	{
		return m_AxisName;
	}
}
