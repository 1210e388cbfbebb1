/*
 * Front for multiplayer session operations: each public action forwards to one primary module, the
 * first in the module list. When no module exists, an action does nothing or reports failure
 * through its callback. It also holds the current session, raising OnMultiplayerSessionChanged on
 * every assignment, and records the data of the latest join request. Invites accepted before
 * ReadyForGameInviteEvents are held back and replayed once it is called, so listeners set up after
 * startup still get the join-from-invite event. GetModuleForPlatform gives every platform an
 * EditorMultiplayerSessionModule.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerSessionManager : ModularManagerBase<MultiplayerSessionManager, IMultiplayerSessionModule>
{
	public const int MULTIPLAYER_SESSION_RESERVATION_HIDDEN_CHAT_MESSAGE_ID = 99;

	private IMultiplayerSessionModule m_PrimaryMultiplayerSessionModule;

	/// <summary>
	/// Stays false until ReadyForGameInviteEvents is called; while it is false, accepted invites
	/// are cached instead of raised.
	/// </summary>
	private bool m_ReadyToFireJoinMultiplayerFromInviteEvent;

	/// <summary>
	/// Only the most recent invite is kept: a second invite accepted before readiness replaces the
	/// first.
	/// </summary>
	private IJoinMultiplayerSessionData m_CachedJoinMultiplayerSessionDataFromInvite;

	private IMultiplayerSession m_CurrentMultiplayerSession;

	private IJoinMultiplayerSessionData m_LastJoinedMultiplayerSessionData;

	public event Action<IMultiplayerSession> OnMultiplayerSessionChanged;

	public event Action<IJoinMultiplayerSessionData> OnJoinMultiplayerFromInvite;

	private IMultiplayerSessionModule PrimaryMultiplayerSessionModule
	{
		get
		{
			// Chosen lazily and then kept: once set, it stays the same module even if the module
			// list later changes. It stays null while the list is empty.
			if (this.m_PrimaryMultiplayerSessionModule == null && this.m_ModulesList.Count > 0)
			{
				this.m_PrimaryMultiplayerSessionModule = this.m_ModulesList[0];
			}
			return this.m_PrimaryMultiplayerSessionModule;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		MonoBehaviourSingletonPersistent<RootConsoleManager>.Instance.RegisterModularManagerForAutoInitialisation(this);
	}

	protected override IMultiplayerSessionModule GetModuleForPlatform(SupportedModulePlatforms a_Platform)
	{
		// The platform argument is ignored, so every platform gets the module that completes calls
		// immediately.
		return new EditorMultiplayerSessionModule();
	}

	public IMultiplayerSession CurrentMultiplayerSession
	{
		get
		{
			return this.m_CurrentMultiplayerSession;
		}
		set
		{
			// The event fires on every assignment, including re-assigning the same session or
			// null.
			this.m_CurrentMultiplayerSession = value;
			Debug.LogError("Setting current multiplayer session: " + ((value == null) ? "NULL" : value.ToString()));
			if (this.OnMultiplayerSessionChanged != null)
			{
				this.OnMultiplayerSessionChanged(this.m_CurrentMultiplayerSession);
			}
		}
	}

	public IJoinMultiplayerSessionData LastJoinedMultiplayerSessionData
	{
		get
		{
			return this.m_LastJoinedMultiplayerSessionData;
		}
		private set
		{
			this.m_LastJoinedMultiplayerSessionData = value;
		}
	}

	public void ReadyForGameInviteEvents()
	{
		if (!this.m_ReadyToFireJoinMultiplayerFromInviteEvent)
		{
			this.m_ReadyToFireJoinMultiplayerFromInviteEvent = true;
			// A cached invite is replayed through OnAcceptedJoinMultiplayerSessionInvite, which
			// now raises the event because the flag was set just above; the cache is cleared
			// afterwards. Calling this method again does nothing.
			if (this.m_CachedJoinMultiplayerSessionDataFromInvite != null)
			{
				this.OnAcceptedJoinMultiplayerSessionInvite(this.m_CachedJoinMultiplayerSessionDataFromInvite);
				this.m_CachedJoinMultiplayerSessionDataFromInvite = null;
			}
		}
	}

	public void OnAcceptedJoinMultiplayerSessionInvite(IJoinMultiplayerSessionData a_JoinSessionData)
	{
		Debug.Log("Accepted join multiplayer session. Firing event. IJoinMultiplayerSessionData = " + ((a_JoinSessionData == null) ? "NULL" : a_JoinSessionData.GetType().ToString()));
		if (this.m_ReadyToFireJoinMultiplayerFromInviteEvent)
		{
			// With no subscribers the invite is dropped rather than cached, because readiness has
			// already been declared.
			if (this.OnJoinMultiplayerFromInvite != null)
			{
				this.OnJoinMultiplayerFromInvite(a_JoinSessionData);
			}
		}
		else
		{
			// A null invite stored here looks the same as having no invite, so it is not replayed.
			this.m_CachedJoinMultiplayerSessionDataFromInvite = a_JoinSessionData;
		}
	}

	public void LeaveSession(IConsoleUser a_ConsoleUser, IMultiplayerSession a_MultiplayerSession, Action<bool> a_Callback = null)
	{
		if (this.PrimaryMultiplayerSessionModule != null)
		{
			this.PrimaryMultiplayerSessionModule.LeaveSession(a_ConsoleUser, a_MultiplayerSession, a_Callback);
		}
		else if (a_Callback != null)
		{
			// Without a module, the leave is reported as failed.
			a_Callback(false);
		}
	}

	public void MultiplayerRoundStarted(IConsoleUser a_ConsoleUser, int a_GameplayMode)
	{
		if (this.PrimaryMultiplayerSessionModule != null)
		{
			this.PrimaryMultiplayerSessionModule.MultiplayerRoundStarted(a_ConsoleUser, a_GameplayMode);
		}
	}

	public void MultiplayerRoundEnded(IConsoleUser a_ConsoleUser)
	{
		if (this.PrimaryMultiplayerSessionModule != null)
		{
			this.PrimaryMultiplayerSessionModule.MultiplayerRoundEnded(a_ConsoleUser);
		}
	}

	public void CreateNewMultiplayerSession(IConsoleUser a_ConsoleUser, MultiplayerSessionVisibility a_Visibility, string a_SessionID, int a_NumPlayers, List<KeyValuePair<string, string>> a_CustomProperties, Action<MultiplayerSessionErrorStatus, IMultiplayerSession> a_Callback)
	{
		if (this.PrimaryMultiplayerSessionModule != null)
		{
			this.PrimaryMultiplayerSessionModule.CreateNewMultiplayerSession(a_ConsoleUser, a_Visibility, a_SessionID, a_NumPlayers, a_CustomProperties, a_Callback);
		}
		else if (a_Callback != null)
		{
			// NO_MODULE lets callers tell a missing module apart from a status returned by the
			// module itself.
			a_Callback(MultiplayerSessionErrorStatus.NO_MODULE, null);
		}
	}

	public void BecomeHost(IConsoleUser a_ConsoleUser, IMultiplayerSession a_MultiplayerSession)
	{
		if (this.PrimaryMultiplayerSessionModule != null)
		{
			this.PrimaryMultiplayerSessionModule.BecomeHost(a_ConsoleUser, a_MultiplayerSession);
		}
	}

	public void JoinExistingMultiplayerSession(IConsoleUser a_ConsoleUser, IJoinMultiplayerSessionData a_JoinSessionData, Action<MultiplayerSessionErrorStatus, IMultiplayerSession> a_Callback)
	{
		// Recorded before the module check, so it is kept even when the join fails for lack of a
		// module.
		this.LastJoinedMultiplayerSessionData = a_JoinSessionData;
		if (this.PrimaryMultiplayerSessionModule != null)
		{
			this.PrimaryMultiplayerSessionModule.JoinExistingMultiplayerSession(a_ConsoleUser, a_JoinSessionData, a_Callback);
		}
		else if (a_Callback != null)
		{
			a_Callback(MultiplayerSessionErrorStatus.NO_MODULE, null);
		}
	}

	public void InviteFriendsToSession(IConsoleUser a_ConsoleUser, IMultiplayerSession a_MultiplayerSession, string a_InviteMessage)
	{
		if (this.PrimaryMultiplayerSessionModule != null)
		{
			this.PrimaryMultiplayerSessionModule.InviteFriendsToSession(a_ConsoleUser, a_MultiplayerSession, a_InviteMessage);
		}
	}

	public void ReserveSlotForUser(IConsoleUser a_ConsoleUser, IMultiplayerSession a_MultiplayerSession, string a_TargetUserUniqueID, Action<bool, string, string> a_SlotReservedCallback)
	{
		// Without a module the callback is never invoked, unlike the create, join and leave paths.
		if (this.PrimaryMultiplayerSessionModule != null)
		{
			this.PrimaryMultiplayerSessionModule.ReserveSlotForUser(a_ConsoleUser, a_MultiplayerSession, a_TargetUserUniqueID, a_SlotReservedCallback);
		}
	}

	public void ReceivedSlotReservationData(string a_ReservationId, string a_TargetUserUniqueID)
	{
		// Reservation data is passed on only when it targets the last valid primary user. Data for
		// any other user, or when there is no such user, is dropped.
		if (this.PrimaryMultiplayerSessionModule != null && MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance != null && MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.LastValidPrimaryUser != null && MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.LastValidPrimaryUser.UserUniqueID == a_TargetUserUniqueID)
		{
			this.PrimaryMultiplayerSessionModule.ReceivedSlotReservationData(a_ReservationId, a_TargetUserUniqueID);
		}
	}

	public void MakeSessionHiddenFromFriends(IConsoleUser a_ConsoleUser, IMultiplayerSession a_MultiplayerSession)
	{
		if (this.PrimaryMultiplayerSessionModule != null)
		{
			this.PrimaryMultiplayerSessionModule.MakeSessionHiddenFromFriends(a_ConsoleUser, a_MultiplayerSession);
		}
	}
}
