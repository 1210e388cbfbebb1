/// <summary>
/// Describes which platform multiplayer session to join.
/// </summary>
public interface IJoinMultiplayerSessionData
{
	/// <summary>
	/// True when the join comes from an accepted game invite.
	/// </summary>
	bool IsFromAGameInvite { get; }
}
