/// <summary>
/// The common gamepad layout every pad mapping is read through; sticks count as eight half-axes.
/// </summary>
public enum JoystickButton
{
	A,
	B,
	X,
	Y,
	Back,
	Start,
	LB,
	RB,
	LT,
	RT,
	LJ,
	RJ,
	LeftStickUp,
	LeftStickDown,
	LeftStickLeft,
	LeftStickRight,
	RightStickUp,
	RightStickDown,
	RightStickLeft,
	RightStickRight,
	DpadUp,
	DpadDown,
	DpadLeft,
	DpadRight,
	None,
}
