using UnityEngine;

/// <summary>
/// A signed-in platform account.
/// </summary>
public interface IConsoleUser
{
	/// <summary>
	/// The account's unique id on its platform.
	/// </summary>
	string UserUniqueID { get; }

	/// <summary>
	/// The name shown for the account.
	/// </summary>
	string UserDisplayName { get; }

	/// <summary>
	/// Fetches the account picture; the callback gets false and null when there is none.
	/// </summary>
	void GetUserIconAsync(ConsoleUserManager.UserIconSize a_IconSize, System.Action<bool, Texture2D> a_Callback);
}
