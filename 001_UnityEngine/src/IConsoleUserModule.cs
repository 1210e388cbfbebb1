using System.Collections.Generic;

/// <summary>
/// Platform sign-in backend of the console user manager.
/// </summary>
public interface IConsoleUserModule : IModularModuleBase
{
	/// <summary>
	/// Whether the platform lets the primary user be changed.
	/// </summary>
	bool CanChangePrimaryUser();

	/// <summary>
	/// Starts a change of primary user; may throw NotSupportedException.
	/// </summary>
	void DoChangePrimaryUser();

	/// <summary>
	/// Signs in the user of the given joystick and calls back with the result.
	/// </summary>
	void SignInPrimaryUser(System.Action<bool, IConsoleUser> a_Callback, int a_RequestingJoystickID);

	/// <summary>
	/// Signs in the user with the given id and calls back with the result.
	/// </summary>
	void SignInPrimaryUser(System.Action<bool, IConsoleUser> a_Callback, string a_UserUniqueID);

	/// <summary>
	/// Every account the platform knows.
	/// </summary>
	List<IConsoleUser> GetAllUsersKnownToConsole();
}
