/*
 * Session module whose every operation finishes at once without doing any session work. Calls that
 * take a callback invoke it synchronously before returning, and the rest do nothing. Creating and
 * joining report success with a null session, slot reservation reports failure, and leaving
 * reports success, so callers must cope with a successful result that carries no session object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EditorMultiplayerSessionModule : IModularModuleBase, IMultiplayerSessionModule
{
	public EditorMultiplayerSessionModule()
	{
	}

	public void Initialise(UnityEngine.MonoBehaviour a_MultiplayerSessionManagerMB)
	{
	}

	public void Shutdown()
	{
	}

	public void CreateNewMultiplayerSession(IConsoleUser a_ConsoleUser, MultiplayerSessionVisibility a_Visibility, string a_SessionID, int a_NumPlayers, List<KeyValuePair<string, string>> a_CustomProperties, Action<MultiplayerSessionErrorStatus, IMultiplayerSession> a_Callback)
	{
		if (a_Callback != null)
		{
			// The session argument is null even on SUCCESS, so callers that read it after success
			// must check for null first.
			a_Callback(MultiplayerSessionErrorStatus.SUCCESS, null);
		}
	}

	public void JoinExistingMultiplayerSession(IConsoleUser a_ConsoleUser, IJoinMultiplayerSessionData a_JoinSessionData, Action<MultiplayerSessionErrorStatus, IMultiplayerSession> a_Callback)
	{
		if (a_Callback != null)
		{
			a_Callback(MultiplayerSessionErrorStatus.SUCCESS, null);
		}
	}

	public void InviteFriendsToSession(IConsoleUser a_ConsoleUser, IMultiplayerSession a_MultiplayerSession, string a_InviteMessage)
	{
	}

	public void ReserveSlotForUser(IConsoleUser a_ConsoleUser, IMultiplayerSession a_MultiplayerSession, string a_TargetUserUniqueID, Action<bool, string, string> a_SlotReservedCallback)
	{
		if (a_SlotReservedCallback != null)
		{
			// Reports the reservation as not made, with null as the second argument and the target
			// user's ID passed back as the third.
			a_SlotReservedCallback(false, null, a_TargetUserUniqueID);
		}
	}

	public void ReceivedSlotReservationData(string a_ReservationID, string a_UserUniqueID)
	{
	}

	public void MultiplayerRoundStarted(IConsoleUser a_ConsoleUser, int a_GameplayMode)
	{
	}

	public void MultiplayerRoundEnded(IConsoleUser a_ConsoleUser)
	{
	}

	public void BecomeHost(IConsoleUser a_ConsoleUser, IMultiplayerSession a_MultiplayerSession)
	{
	}

	public void LeaveSession(IConsoleUser a_ConsoleUser, IMultiplayerSession a_MultiplayerSession, Action<bool> a_Callback)
	{
		if (a_Callback != null)
		{
			a_Callback(true);
		}
	}

	public void MakeSessionHiddenFromFriends(IConsoleUser a_ConsoleUser, IMultiplayerSession a_MultiplayerSession)
	{
	}
}
