// Stand-in for the Xbox One player's XboxOneKeyCode (console platform add-on), global as the game's own XboxOne files use it: only the members they name.
/// <summary>An Xbox One pad button (no member is named by the game).</summary>
public enum XboxOneKeyCode
{
}
