/// <summary>
/// Join data holding a session ID; it always reports that it did not come from a game invite.
/// </summary>
public class GenericJoinMultiplayerSessionData : IJoinMultiplayerSessionData
{
	public readonly string SessionID;

	public GenericJoinMultiplayerSessionData(string a_SessionID)
	{
		this.SessionID = a_SessionID;
	}

	public bool IsFromAGameInvite
	{
		get
		{
			return false;
		}
	}
}
