/// <summary>
/// Login reply code from the routing or account server, received as an int.
/// </summary>
public enum LoginStates
{
	SUCCESSFUL,
	VERSION_MISMATCH,
	INCORRECT_LOGIN,
	ACCOUNT_BANNED,
	ACCOUNT_IN_SESSION
}
