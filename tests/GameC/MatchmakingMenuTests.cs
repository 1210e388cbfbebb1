/*
 * Boots the online menu and drives NotificationWindow and quick matchmaking. The popup tests show
 * that a message is applied one frame after SetupMessage and that a second message arriving while
 * one is open waits longer. They also show how choice labels map to buttons. The matchmaking test
 * runs a LocalServer on the game's port, answers the client's login and matchmaking requests
 * through it, and resets the engine in finally so the booted network state does not carry over.
 */
using UnityEngine;
using Xunit;

/// <summary>The start's queued popup window (NotificationWindow) and quick online matchmaking from its multiplayer page (MultiplayerMenuManager).</summary>
public class MatchmakingMenuTests
{
	/// <summary>The start's kept popup window, once the menu shows.</summary>
	private static NotificationWindow BootWindow()
	{
		OnlineKit.Boot();
		return NotificationWindow.m_Instance;
	}

	[Fact]
	public void TwoChoicePopupShowsOnTheNextFrameAndYesCallsTheSecondChoice()
	{
		NotificationWindow l_Window = BootWindow();
		string l_Chosen = null;

		// The second choice goes on m_Yes and the first on m_No, while the third button, m_Other,
		// stays hidden.
		l_Window.SetupMessage("Quit", "Leave the match?", NotificationWindow.MessageOptions.Two_Choice, false, "Stay", () => l_Chosen = "Stay", "Leave", () => l_Chosen = "Leave");
		// Nothing shows until a frame runs.
		Assert.False(l_Window.IsVisible);
		EngineHost.RunFrame();

		Assert.True(l_Window.IsVisible);
		Assert.Equal("Leave the match?", l_Window.m_Content.text);
		Assert.Equal("Leave", l_Window.m_Yes.GetComponentInChildren<UILabel>().text);
		Assert.Equal("Stay", l_Window.m_No.GetComponentInChildren<UILabel>().text);
		Assert.False(l_Window.m_Other.gameObject.activeSelf);
		l_Window.On_Yes_Clicked();
		Assert.Equal("Leave", l_Chosen);
		Assert.False(l_Window.IsVisible);
	}

	[Fact]
	public void AMessageArrivingWhileOpenWaitsAFrameAndACloseHidesTheWindow()
	{
		NotificationWindow l_Window = BootWindow();
		l_Window.SetupMessage("Matchmaking", "Finding suitable games", NotificationWindow.MessageOptions.No_Input, true);
		EngineHost.RunFrame();
		Assert.True(l_Window.m_NoInputIcon.gameObject.activeSelf);

		// A single-choice message puts its one label on m_Other.
		l_Window.SetupMessage("Matchmaking", "Error finding game", NotificationWindow.MessageOptions.Single_Choice, false, "Dismiss");
		EngineHost.RunFrame();
		// One frame later the window still holds the earlier text, possibly with more after it;
		// two more frames bring the new message.
		Assert.StartsWith("Finding suitable games", l_Window.m_Content.text);
		EngineHost.RunFrames(2);
		Assert.Equal("Error finding game", l_Window.m_Content.text);
		Assert.Equal("Dismiss", l_Window.m_Other.GetComponentInChildren<UILabel>().text);

		l_Window.CloseWindow();
		// Closing takes effect on the next frame.
		EngineHost.RunFrame();
		Assert.False(l_Window.IsVisible);
	}

	[Fact]
	public void QuickJoinSearchesAgainOnReattemptAndReportsAFailedJoin()
	{
		using (NetworkMessagingTests.LocalServer l_Routing = new NetworkMessagingTests.LocalServer(NetworkInstance.SERVER_PORT_TO_USE))
		{
			try
			{
				NotificationWindow l_Window = BootWindow();
				NetworkManager l_Manager = NetworkManager.m_Instance;
				OnlineKit.Play("click MultiplayerButton");
				MultiplayerMenuManager l_Menu = MultiplayerMenuManager.Instance;
				// The client sends LOGIN first; a successful reply hides the no-internet panel and
				// makes the real-time quick play button fully opaque.
				NetworkMessagingTests.Body(l_Routing.WaitForMessage(), NetworkCodes.LOGIN);
				l_Routing.Send(NetworkCodes.LOGIN.GenerateNetworkString(LoginStates.SUCCESSFUL, "Tester", "Tester_u1_0"));
				Assert.True(NetworkMessagingTests.RunUntil(() => !l_Menu.m_NoInternetParent.activeSelf));
				Assert.Equal(1f, l_Menu.m_QuickPlayRTButton.alpha);

				OnlineKit.Play("click QuickPlayRealTimeButton");
				string l_Search = NetworkMessagingTests.Body(l_Routing.WaitForMessage(), RoutingCodes.MATCHMAKE_GAME);
				Assert.True(NetworkMessagingTests.RunUntil(() => l_Window.m_Content.text.StartsWith("Finding suitable games")));
				// Skips the first seven attributes of the matchmaking request so the eighth, a
				// bool, can be read; the test expects false.
				for (int i = 0; i < 7; i++)
				{
					TranslationBase.decodeAttrib<string>(ref l_Search);
				}
				Assert.False(TranslationBase.decodeAttrib<bool>(ref l_Search));

				// REATTEMPT_SEARCH makes the client send a fresh matchmaking request and keep
				// looking, whereas ROOM_FULL below ends the search and shows the error.
				l_Routing.Send(RoutingCodes.FAILED_JOIN_REQUEST.GenerateNetworkString(JoinRequestResponses.REATTEMPT_SEARCH));
				NetworkMessagingTests.Body(l_Routing.WaitForMessage(), RoutingCodes.MATCHMAKE_GAME);
				Assert.True(l_Manager.m_LookingForGames);

				l_Routing.Send(RoutingCodes.FAILED_JOIN_REQUEST.GenerateNetworkString(JoinRequestResponses.ROOM_FULL));
				Assert.True(NetworkMessagingTests.RunUntil(() => l_Window.m_Content.text == "Error finding game"));
				Assert.False(l_Manager.m_LookingForGames);
			}
			finally
			{
				EngineHost.Reset();
			}
		}
	}
}
