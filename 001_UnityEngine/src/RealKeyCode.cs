/*
 * Reports one Unity KeyCode's held, pressed-this-frame and released-this-frame state directly from
 * Input, keeping no state of its own.
 */
using UnityEngine;

public class RealKeyCode : IKeyCodeInput
{
	public KeyCode m_KeyCode;

	public RealKeyCode(KeyCode a_KeyCode)
	{
		m_KeyCode = a_KeyCode;
	}

	public bool GetButton()
	{
		return Input.GetKey(m_KeyCode);
	}

	public bool GetButtonDown()
	{
		return Input.GetKeyDown(m_KeyCode);
	}

	public bool GetButtonUp()
	{
		return Input.GetKeyUp(m_KeyCode);
	}
}
