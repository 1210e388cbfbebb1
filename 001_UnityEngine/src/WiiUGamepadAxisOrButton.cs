/*
 * AxisOrButton for the Wii U GamePad. Its constructor ignores the button it is given, and its
 * overrides report a true button that is never held, pressed or released, with axis value 0.
 */
using UnityEngine;

public class WiiUGamepadAxisOrButton : AxisOrButton
{
	public WiiUGamepadAxisOrButton(JoystickButton a_JoystickButton)
	{
	}
	
	protected override bool IsTrueButton()
	{
        return true;
	}

	protected override bool GetTrueButton()
	{
        return false;
	}

	protected override bool GetTrueButtonDown()
	{
        return false;
	}

	protected override bool GetTrueButtonUp()
	{
        return false;
	}

	protected override float GetAxisValue()
	{
        return 0.0f;
	}
}
