namespace Types
{
	/// <summary>
	/// Logical input ids passed as ints to Controller.GetAxis and GetButtonUp.
	/// </summary>
	public enum ControllerInput
	{
		Horizontal,
		Vertical,
		SteerX,
		SteerY,
		MenuBack
	}
}
