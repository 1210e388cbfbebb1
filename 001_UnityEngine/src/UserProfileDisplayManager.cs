using System;
using UnityEngine;

/// <summary>
/// Shows other players' platform profiles and pictures. This build has no platform profile
/// service: pictures are not available and a profile is only logged, like the Editor modules.
/// </summary>
public class UserProfileDisplayManager : MonoBehaviourSingletonPersistent<UserProfileDisplayManager>
{
	/// <summary>
	/// Fetches the picture of the user with a_UserUniqueID as seen by a_RequestingUser.
	/// </summary>
	public void GetUserIconAsync(IConsoleUser a_RequestingUser, string a_UserUniqueID, ConsoleUserManager.UserIconSize a_IconSize, Action<bool, Texture2D> a_Callback)
	{
		if (a_Callback != null)
		{
			a_Callback(false, null);
		}
	}

	/// <summary>
	/// Opens the platform profile of the user with a_UserUniqueID.
	/// </summary>
	public void ShowUserProfile(IConsoleUser a_RequestingUser, string a_UserUniqueID)
	{
		Debug.Log("Show user profile of [" + a_UserUniqueID + "].");
	}
}
