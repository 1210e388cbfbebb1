/// <summary>
/// Transport of the game server, received as an int from the routing server (SSL_TCP goes through the
/// websocket module, TCP through the plain TCP module).
/// </summary>
public enum ServerProtocolType
{
	SSL_TCP,
	TCP
}
