/// <summary>
/// Join data with no session id that always claims to come from a game invite.
/// </summary>
public class EditorCheatInviteMultiplayerSessionData : IJoinMultiplayerSessionData
{
	public bool IsFromAGameInvite
	{
		get
		{
			return true;
		}
	}
}
