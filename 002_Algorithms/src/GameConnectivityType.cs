/// <summary>
/// How a custom match is played; the menu cycles Local and OnlineMatchmaking.
/// </summary>
public enum GameConnectivityType
{
	Local,
	OnlineMatchmaking,
	OnlinePrivateGame
}
