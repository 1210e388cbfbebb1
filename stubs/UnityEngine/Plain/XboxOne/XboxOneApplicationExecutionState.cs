// Stand-in for the Xbox One player's XboxOneApplicationExecutionState (console platform add-on), global as the game's own XboxOne files use it: only the members they name.
/// <summary>The title's state before activation.</summary>
public enum XboxOneApplicationExecutionState
{
	/// <summary>It was running.</summary>
	Running,
}
