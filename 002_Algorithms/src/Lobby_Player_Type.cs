/// <summary>
/// Who occupies a lobby slot; received as an int in lobby messages (LocalPlayer marks this client's own
/// player online).
/// </summary>
public enum Lobby_Player_Type
{
	Empty,
	Closed,
	LocalPlayer,
	OnlinePlayer,
	AIPlayer
}
