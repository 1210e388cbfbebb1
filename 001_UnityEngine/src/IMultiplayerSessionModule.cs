using System;
using System.Collections.Generic;

/// <summary>
/// Platform multiplayer-session backend of the multiplayer session manager.
/// </summary>
public interface IMultiplayerSessionModule : IModularModuleBase
{
	/// <summary>
	/// Creates a session and calls back with the status and the session.
	/// </summary>
	void CreateNewMultiplayerSession(IConsoleUser a_ConsoleUser, MultiplayerSessionVisibility a_Visibility, string a_SessionID, int a_NumPlayers, List<KeyValuePair<string, string>> a_CustomProperties, Action<MultiplayerSessionErrorStatus, IMultiplayerSession> a_Callback);

	/// <summary>
	/// Joins a session and calls back with the status and the session.
	/// </summary>
	void JoinExistingMultiplayerSession(IConsoleUser a_ConsoleUser, IJoinMultiplayerSessionData a_JoinSessionData, Action<MultiplayerSessionErrorStatus, IMultiplayerSession> a_Callback);

	/// <summary>
	/// Opens the platform's invite for the session.
	/// </summary>
	void InviteFriendsToSession(IConsoleUser a_ConsoleUser, IMultiplayerSession a_MultiplayerSession, string a_InviteMessage);

	/// <summary>
	/// Reserves a slot for another user; the callback gets success, the reservation id and the user id.
	/// </summary>
	void ReserveSlotForUser(IConsoleUser a_ConsoleUser, IMultiplayerSession a_MultiplayerSession, string a_TargetUserUniqueID, Action<bool, string, string> a_SlotReservedCallback);

	/// <summary>
	/// Takes a reservation another player made for this user.
	/// </summary>
	void ReceivedSlotReservationData(string a_ReservationID, string a_UserUniqueID);

	/// <summary>
	/// Tells the platform a round has started.
	/// </summary>
	void MultiplayerRoundStarted(IConsoleUser a_ConsoleUser, int a_GameplayMode);

	/// <summary>
	/// Tells the platform the round has ended.
	/// </summary>
	void MultiplayerRoundEnded(IConsoleUser a_ConsoleUser);

	/// <summary>
	/// Makes this user the session host.
	/// </summary>
	void BecomeHost(IConsoleUser a_ConsoleUser, IMultiplayerSession a_MultiplayerSession);

	/// <summary>
	/// Leaves the session; the callback gets success.
	/// </summary>
	void LeaveSession(IConsoleUser a_ConsoleUser, IMultiplayerSession a_MultiplayerSession, Action<bool> a_Callback);

	/// <summary>
	/// Hides the session from friends.
	/// </summary>
	void MakeSessionHiddenFromFriends(IConsoleUser a_ConsoleUser, IMultiplayerSession a_MultiplayerSession);
}
