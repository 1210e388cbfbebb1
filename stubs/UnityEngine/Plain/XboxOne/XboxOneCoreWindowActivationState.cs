// Stand-in for the Xbox One player's XboxOneCoreWindowActivationState (console platform add-on), global as the game's own XboxOne files use it: only the members they name.
/// <summary>Whether the title's window has focus (no member is named by the game).</summary>
public enum XboxOneCoreWindowActivationState
{
}
