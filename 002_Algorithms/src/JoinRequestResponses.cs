/// <summary>
/// Result of a routing join request, received as an int. Flag bits: REATTEMPT_SEARCH is tested with
/// HasFlag and may be set along with a failure reason.
/// </summary>
[System.Flags]
public enum JoinRequestResponses
{
	SUCCESSFUL = 0,
	ROOM_FULL = 1,
	ROOM_NOT_ACCEPTING_CONNECTIONS = 2,
	ROOM_NOT_FOUND = 4,
	REATTEMPT_SEARCH = 8
}
