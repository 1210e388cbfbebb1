using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The console-platform modular managers started by RootConsoleManager, each answering through its Editor/Default module.</summary>
public class ConsoleManagerTests
{
	/// <summary>Records every presence push.</summary>
	class PresenceRecorder : IGamePresenceModule
	{
		public List<string> m_Pushes = new List<string>();

		public void Initialise(MonoBehaviour a_ModularManagerMB)
		{
		}

		public void Shutdown()
		{
		}

		public void UpdatePresence(IConsoleUser a_ConsoleUser, GamePresenceManager.PresenceOption a_PresenceOption)
		{
			// Each push is recorded as "user ID:presence string ID", so the test can check both
			// who got it and which option was sent.
			m_Pushes.Add(a_ConsoleUser.UserUniqueID + ":" + a_PresenceOption.m_PresenceStringID);
		}
	}

	/// <summary>The start's first scene loaded in a fresh world: its manager of type T, started by the root manager.</summary>
	static T CreateManager<T>() where T : MonoBehaviour
	{
		MenuKit.Relaunch();
		Scenes.RegisterAll();
		Scenes.LoadFirstScene();
		// Two frames run before the instance is read, and the tests below rely on the managers
		// having been started by then.
		EngineHost.RunFrames(2);
		return MonoBehaviourSingletonPersistent<T>.Instance;
	}

	/// <summary>Signs in the primary user from a pad and waits for the module's answer.</summary>
	static IConsoleUser SignIn(ConsoleUserManager a_Users, int a_Joystick)
	{
		IConsoleUser l_User = null;
		// Only a successful sign-in sets the user. After a failure RunUntil gives up after 5
		// frames and this returns null.
		a_Users.SignInPrimaryUser((a_Success, a_ConsoleUser) => l_User = a_Success ? a_ConsoleUser : null, a_Joystick);
		EngineHost.RunUntil(() => l_User != null, 5);
		return l_User;
	}

	[Fact]
	public void RootManagerStartsManagersRegisteredBeforeAndAfterIt()
	{
		EngineHost.Reset();
		StorageManager l_Storage = new GameObject("Storage").AddComponent<StorageManager>();
		List<bool> l_Saves = new List<bool>();
		// No frame has run yet, so this first save answers false. The same call after one frame
		// answers true.
		l_Storage.SaveStorageForUser(null, new byte[1], l_Saves.Add);

		EngineHost.RunFrame();
		l_Storage.SaveStorageForUser(null, new byte[1], l_Saves.Add);
		MultiplayerSessionManager l_Sessions = new GameObject("Sessions").AddComponent<MultiplayerSessionManager>();
		List<MultiplayerSessionErrorStatus> l_Creates = new List<MultiplayerSessionErrorStatus>();
		// This manager is added after the root manager's first frame, yet it answers SUCCESS at
		// once, with no further frame run.
		l_Sessions.CreateNewMultiplayerSession(null, MultiplayerSessionVisibility.Visible, "s1", 2, null, (a_Status, a_Session) => l_Creates.Add(a_Status));

		Assert.Equal(new[] { false, true }, l_Saves);
		Assert.Equal(new[] { MultiplayerSessionErrorStatus.SUCCESS }, l_Creates);
		Assert.NotNull(MonoBehaviourSingletonPersistent<RootConsoleManager>.Instance);
	}

	[Fact]
	public void PrimaryUserSignsInAndOut()
	{
		ConsoleUserManager l_Users = CreateManager<ConsoleUserManager>();
		List<string> l_Events = new List<string>();
		l_Users.OnConsoleUserSignedIn += a_User => l_Events.Add("in:" + a_User.UserUniqueID);
		l_Users.OnConsoleUserSignedOut += a_User => l_Events.Add("out:" + a_User.UserUniqueID);

		IConsoleUser l_User = SignIn(l_Users, 2);
		Assert.Same(l_User, l_Users.PrimaryUser);
		Assert.Equal(new[] { l_User }, l_Users.AllUsers);
		Assert.True(l_Users.CanChangePrimaryUser());

		// Holding Ctrl+Shift+Z for one frame signs the primary user out. That user stays as
		// LastValidPrimaryUser and is still known to the console.
		InputDevice.SetKey(KeyCode.LeftControl, true);
		InputDevice.SetKey(KeyCode.LeftShift, true);
		InputDevice.SetKey(KeyCode.Z, true);
		EngineHost.RunFrame();

		// The user ID is built from the pad number passed to SignIn: pad 2 gives Dummy_2.
		Assert.Equal(new[] { "in:Dummy_2", "out:Dummy_2" }, l_Events);
		Assert.Null(l_Users.PrimaryUser);
		Assert.Same(l_User, l_Users.LastValidPrimaryUser);
		Assert.Empty(l_Users.AllUsers);
		Assert.Single(l_Users.GetAllUsersKnownToConsole());
	}

	[Fact]
	public void StorageSavesAndLoadsThroughTheEditorModule()
	{
		StorageManager l_Storage = CreateManager<StorageManager>();
		List<string> l_Events = new List<string>();
		l_Storage.OnStorageSavedForUser += (a_User, a_Success, a_Bytes) => l_Events.Add("saved:" + a_Success + ":" + a_Bytes.Length);
		l_Storage.OnStorageLoadedForUser += (a_User, a_Success, a_Bytes) => l_Events.Add("loaded:" + a_Success + ":" + (a_Bytes == null));

		l_Storage.SaveStorageForUser(null, new byte[] { 1, 2, 3 }, a_Success => l_Events.Add("save:" + a_Success));
		l_Storage.LoadStorageForUser(null, (a_Success, a_Bytes) => l_Events.Add("load:" + a_Success));

		// Each callback fires before its matching event. The loaded bytes are null even though the
		// load reports success.
		Assert.Equal(new[] { "save:True", "saved:True:3", "load:True", "loaded:True:True" }, l_Events);
	}

	[Fact]
	public void PermissionIsGrantedOnALaterFrame()
	{
		PermissionsManager l_Permissions = CreateManager<PermissionsManager>();
		List<bool> l_Answers = new List<bool>();

		l_Permissions.CheckForPermission(PermissionsManager.PermissionType.JOIN_ONLINE_SESSION, "Join an Online Game", l_Answers.Add);
		// The answer is never given inside the call; it only comes on the next frame.
		Assert.Empty(l_Answers);
		EngineHost.RunFrame();

		Assert.Equal(new[] { true }, l_Answers);
	}

	[Fact]
	public void ProfanityFilterReturnsTheTextAndRunsQueuedCalls()
	{
		ProfanityFilterManager l_Filter = CreateManager<ProfanityFilterManager>();
		List<string> l_Results = new List<string>();
		int l_Calls = 0;

		l_Filter.DetectProfanityAsync("good game", (a_WasFiltered, a_FullyFiltered, a_Text, a_Context) => l_Results.Add(a_WasFiltered + ":" + a_Text + ":" + a_Context), "chat");
		l_Filter.RegisterFunctionCallOnNextUpdate(() => l_Calls++);
		// Two frames let both the filter's answer and the queued call run. The queued call runs
		// once, not once per frame.
		EngineHost.RunFrames(2);

		Assert.Equal(new[] { "False:good game:chat" }, l_Results);
		Assert.Equal(1, l_Calls);
	}

	[Fact]
	public void PresenceGoesOnceToEveryUserAndToUsersSigningInLater()
	{
		GamePresenceManager l_Presence = CreateManager<GamePresenceManager>();
		ConsoleUserManager l_Users = MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance;
		// An extra frame runs before the recorder is registered.
		EngineHost.RunFrame();
		PresenceRecorder l_Recorder = new PresenceRecorder();
		l_Presence.RegisterNewModule(l_Recorder);
		l_Presence.SetPresenceOptions(new[] { new GamePresenceManager.PresenceOption(1, "menu", "At the Main Menu"), new GamePresenceManager.PresenceOption(2, "lobby", "In a game lobby") });
		SignIn(l_Users, 1);

		l_Presence.UpdatePresence(1);
		l_Presence.UpdatePresence(1);
		l_Presence.UpdatePresence(99);
		l_Presence.UpdatePresence(2);
		l_Presence.ForceRefreshPresence();
		SignIn(l_Users, 3);

		// Repeating option 1 pushes nothing new, and the unknown ID 99 pushes nothing at all.
		// ForceRefreshPresence sends the current option again, and a user who signs in later gets
		// it once.
		Assert.Equal(new[] { "Dummy_1:menu", "Dummy_1:lobby", "Dummy_1:lobby", "Dummy_3:lobby" }, l_Recorder.m_Pushes);
	}

	[Fact]
	public void SessionJoinReserveAndLeaveAnswerThroughTheFirstScenesModule()
	{
		MultiplayerSessionManager l_Sessions = CreateManager<MultiplayerSessionManager>();
		List<string> l_Results = new List<string>();
		GenericJoinMultiplayerSessionData l_Join = new GenericJoinMultiplayerSessionData("s2");

		l_Sessions.JoinExistingMultiplayerSession(null, l_Join, (a_Status, a_Session) => l_Results.Add("join:" + a_Status));
		// The slot is not reserved, and the callback still echoes the requested user name.
		l_Sessions.ReserveSlotForUser(null, null, "friend", (a_Reserved, a_ID, a_User) => l_Results.Add("slot:" + a_Reserved + ":" + a_User));
		l_Sessions.LeaveSession(null, null, a_Left => l_Results.Add("left:" + a_Left));

		// The manager keeps the very join data object it was given, not a copy.
		Assert.Same(l_Join, l_Sessions.LastJoinedMultiplayerSessionData);
		Assert.Equal(new[] { "join:SUCCESS", "slot:False:friend", "left:True" }, l_Results);
	}
}
