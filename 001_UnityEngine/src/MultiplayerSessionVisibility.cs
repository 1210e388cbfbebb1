/// <summary>
/// Whether friends can see and join a platform multiplayer session.
/// </summary>
public enum MultiplayerSessionVisibility
{
	Visible,
	Hidden,
}
