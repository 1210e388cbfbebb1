// Stand-in for the Xbox One player's XboxOneResourceAvailability (console platform add-on), global as the game's own XboxOne files use it: only the members they name.
/// <summary>The system resources the title may use.</summary>
public enum XboxOneResourceAvailability
{
	/// <summary>All of them.</summary>
	Full,
}
