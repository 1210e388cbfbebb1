/// <summary>
/// Chat channel of a chat message; sent and received as an int.
/// </summary>
public enum ChatContext
{
	Room,
	Hidden,
	Global,
	Team,
	Private
}
