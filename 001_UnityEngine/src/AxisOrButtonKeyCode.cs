/*
 * Adapts an AxisOrButton to IKeyCodeInput by forwarding each held, pressed and released query to
 * it unchanged.
 */
using UnityEngine;

public class AxisOrButtonKeyCode: IKeyCodeInput
{
	public AxisOrButton m_AxisOrButton;

	public AxisOrButtonKeyCode(AxisOrButton a_AxisOrButton)
	{
		m_AxisOrButton = a_AxisOrButton;
	}
	
	public bool GetButton()
	{
		return m_AxisOrButton.GetButton();
	}
	
	public bool GetButtonDown()
	{
		return m_AxisOrButton.GetButtonDown();
	}
	
	public bool GetButtonUp()
	{
		return m_AxisOrButton.GetButtonUp();
	}
}
