/// <summary>
/// Client-side message ids.
/// </summary>
public class ClientMessages
{
	/// <summary>
	/// Gamepad button numbers in the usual joystick order (A 0, B 1, X 2, Y 3, LB 4, RB 5), cast to int
	/// for ControllerManager.GetAnyButton.
	/// </summary>
	public enum XBOX360_BUTTON
	{
		Button_Y = 3,
		Button_L1 = 4,
		Button_R1 = 5
	}
}
