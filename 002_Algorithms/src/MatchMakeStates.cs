/// <summary>
/// Matchmaking reply code from the routing server, received as an int.
/// </summary>
public enum MatchMakeStates
{
	FOUND_ROOM,
	NO_ROOMS,
	REGION_UNAVAILABLE
}
