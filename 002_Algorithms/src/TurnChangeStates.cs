/// <summary>
/// Kind of turn message from the game server, received as an int.
/// </summary>
public enum TurnChangeStates
{
	NewTurn,
	TurnEnded
}
