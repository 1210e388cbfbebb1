/// <summary>
/// Named action ids for the game's controller queries.
/// </summary>
public static class InputManager
{
	/// <summary>
	/// Action ids passed to Controller.GetButton*.
	/// </summary>
	public static class INPUT_BUTTONS
	{
		public const int DOWNARROW = (int)GameplayAction.Down;
		public const int BACKTRIGGER = (int)GameplayAction.ContextualInteract;
	}
}
