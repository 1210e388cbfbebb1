/// <summary>
/// Which server a network module talks to.
/// </summary>
public enum ServerRole
{
	Routing_Server,
	Game_Server,
	AccountServer
}
