// Stand-in for the Xbox One player's XboxOneGlobalSpeechEventKind (console platform add-on), global as the game's own XboxOne files use it: only the members they name.
/// <summary>A system speech command (no member is named by the game).</summary>
public enum XboxOneGlobalSpeechEventKind
{
}
