/// <summary>
/// Button ids of a VR controller, passed as ints to Controller.GetButton, GetButtonDown and GetButtonUp.
/// </summary>
public static class CVRButtons
{
	/// <summary>
	/// The trigger under the index finger.
	/// </summary>
	public const int Trigger = 0;
}
