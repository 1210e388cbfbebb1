using UnityEngine;
using Xunit;

/// <summary>The queued popup window (NotificationWindow) and quick online matchmaking from the multiplayer menu (MultiplayerMenuManager).</summary>
public class MatchmakingMenuTests
{
	/// <summary>A popup window with its view, labels, the three buttons (each with a label) and the no-input icon.</summary>
	private static NotificationWindow CreateWindow()
	{
		GameObject l_Object = new GameObject("NotificationWindow");
		l_Object.SetActive(false);
		NotificationWindow l_Window = l_Object.AddComponent<NotificationWindow>();
		l_Window.m_ViewChild = new GameObject("View");
		l_Window.m_ViewChild.transform.parent = l_Object.transform;
		l_Window.m_ViewChild.SetActive(false);
		l_Window.m_Title = new GameObject("Title").AddComponent<UILabel>();
		l_Window.m_Content = new GameObject("Content").AddComponent<UILabel>();
		l_Window.m_Yes = CreateButton("Yes");
		l_Window.m_No = CreateButton("No");
		l_Window.m_Other = CreateButton("Other");
		l_Window.m_NoInputIcon = new GameObject("NoInput").AddComponent<UISprite>();
		l_Object.SetActive(true);
		return l_Window;
	}

	private static UIButton CreateButton(string a_Name)
	{
		UIButton l_Button = new GameObject(a_Name).AddComponent<UIButton>();
		new GameObject(a_Name + "Label").transform.parent = l_Button.transform;
		l_Button.transform.GetChild(0).gameObject.AddComponent<UILabel>();
		return l_Button;
	}

	/// <summary>The multiplayer menu with its two quick-play buttons and the no-internet notice.</summary>
	private static MultiplayerMenuManager CreateMenu()
	{
		new GameObject("PermissionsManager").AddComponent<PermissionsManager>();
		GameObject l_Object = new GameObject("MultiplayerMenu");
		l_Object.SetActive(false);
		MultiplayerMenuManager l_Menu = l_Object.AddComponent<MultiplayerMenuManager>();
		l_Menu.m_QuickPlayRTButton = new GameObject("QuickRT").AddComponent<UIWidget>();
		l_Menu.m_QuickPlayRTButton.gameObject.AddComponent<BoxCollider>();
		l_Menu.m_QuickPlayTBButton = new GameObject("QuickTB").AddComponent<UIWidget>();
		l_Menu.m_QuickPlayTBButton.gameObject.AddComponent<BoxCollider>();
		l_Menu.m_NoInternetParent = new GameObject("NoInternet");
		l_Object.SetActive(true);
		return l_Menu;
	}

	[Fact]
	public void TwoChoicePopupShowsOnTheNextFrameAndYesCallsTheSecondChoice()
	{
		EngineHost.Reset();
		NotificationWindow l_Window = CreateWindow();
		string l_Chosen = null;

		l_Window.SetupMessage("Quit", "Leave the match?", NotificationWindow.MessageOptions.Two_Choice, false, "Stay", () => l_Chosen = "Stay", "Leave", () => l_Chosen = "Leave");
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
		EngineHost.Reset();
		NotificationWindow l_Window = CreateWindow();
		l_Window.SetupMessage("Matchmaking", "Finding suitable games", NotificationWindow.MessageOptions.No_Input, true);
		EngineHost.RunFrame();
		Assert.True(l_Window.m_NoInputIcon.gameObject.activeSelf);

		l_Window.SetupMessage("Matchmaking", "Error finding game", NotificationWindow.MessageOptions.Single_Choice, false, "Dismiss");
		EngineHost.RunFrame();
		Assert.StartsWith("Finding suitable games", l_Window.m_Content.text);
		EngineHost.RunFrames(2);
		Assert.Equal("Error finding game", l_Window.m_Content.text);
		Assert.Equal("Dismiss", l_Window.m_Other.GetComponentInChildren<UILabel>().text);

		l_Window.CloseWindow();
		EngineHost.RunFrame();
		Assert.False(l_Window.IsVisible);
	}

	[Fact]
	public void QuickJoinSearchesAgainOnReattemptAndReportsAFailedJoin()
	{
		NetworkManager l_Manager = NetworkMessagingTests.CreateNetwork();
		NotificationWindow l_Window = CreateWindow();
		MultiplayerMenuManager l_Menu = CreateMenu();
		using (NetworkMessagingTests.LocalServer l_Routing = new NetworkMessagingTests.LocalServer(NetworkInstance.SERVER_PORT_TO_USE))
		{
			try
			{
				Assert.True(l_Menu.m_NoInternetParent.activeSelf);
				NetworkInstance.Instance.ConnectToRoutingServer(true);
				NetworkMessagingTests.Body(l_Routing.WaitForMessage(), NetworkCodes.LOGIN);
				l_Routing.Send(NetworkCodes.LOGIN.GenerateNetworkString(LoginStates.SUCCESSFUL, "Tester", "Tester_u1_0"));
				Assert.True(NetworkMessagingTests.RunUntil(() => !l_Menu.m_NoInternetParent.activeSelf));
				Assert.Equal(1f, l_Menu.m_QuickPlayRTButton.alpha);

				l_Menu.QuickJoinRealtimeGame();
				string l_Search = NetworkMessagingTests.Body(l_Routing.WaitForMessage(), RoutingCodes.MATCHMAKE_GAME);
				Assert.True(NetworkMessagingTests.RunUntil(() => l_Window.m_Content.text.StartsWith("Finding suitable games")));
				for (int i = 0; i < 7; i++)
				{
					TranslationBase.decodeAttrib<string>(ref l_Search);
				}
				Assert.False(TranslationBase.decodeAttrib<bool>(ref l_Search));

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

	[Fact]
	public void ASearchWithoutAnswerShowsTheTimeoutPopupAfterTenSeconds()
	{
		NetworkMessagingTests.CreateNetwork();
		NotificationWindow l_Window = CreateWindow();
		MultiplayerMenuManager l_Menu = CreateMenu();
		try
		{
			EngineHost.RunFrame();
			l_Menu.QuickJoinTurnBasedGame();
			EngineHost.RunFrames(60 * 9);
			Assert.NotEqual("Unable to connect to game server", l_Window.m_Content.text);

			EngineHost.RunFrames(60 * 2);

			Assert.Equal("Unable to connect to game server", l_Window.m_Content.text.TrimEnd('.'));
			Assert.True(l_Window.m_Other.gameObject.activeSelf);
			Assert.Single(NetworkManager.OutboundRoutingMessages);
		}
		finally
		{
			EngineHost.Reset();
		}
	}
}
