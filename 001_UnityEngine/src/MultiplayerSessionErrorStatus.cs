/// <summary>
/// Result of creating or joining a platform multiplayer session.
/// </summary>
public enum MultiplayerSessionErrorStatus
{
	SUCCESS,
	NO_MODULE,
	SESSION_FULL,
}
