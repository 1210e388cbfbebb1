/// <summary>
/// State of an online room, received as an int from the game server.
/// </summary>
public enum GameStates
{
	PRE_LOBBY,
	OPEN_LOBBY,
	CHANGING_MAPS,
	IN_GAME
}
