/*
 * AxisOrButton whose constructor stores nothing. Its overrides report a true button that is never
 * held, pressed or released, and an axis value of 0. DoUpdate runs the base update first and then
 * the empty RefreshWiiURemote.
 */
using UnityEngine;

public class WiiUControllerAxisOrButton : AxisOrButton
{
	public WiiUControllerAxisOrButton(int a_ControllerIndex, JoystickButton a_JoystickButton)
	{
	}
	
	private void RefreshWiiURemote()
	{
		
	}
	
	public override void DoUpdate()
	{
		base.DoUpdate();
		
		RefreshWiiURemote();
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
