// Stand-in for the Xbox One player's XboxOneActivationKind (console platform add-on), global as the game's own XboxOne files use it: only the members they name.
/// <summary>How the title was started.</summary>
public enum XboxOneActivationKind
{
	/// <summary>Started from the shell.</summary>
	Launch,
}
