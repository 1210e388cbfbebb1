/*
 * Boots the menu with MenuKit and plays clicks, keys, axes and pad buttons in its step syntax. The
 * checks cover which pages are active, which object UICamera selects, the page stack, the quit
 * prompt, the signed-in user and the reconnect prompt. Each fact boots afresh. The quit fact runs
 * the program to its end and relaunches in finally, and the pad fact sets the joystick names back
 * to null at its end.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The booted main menu driven by the player's input: its pages, navigation, commanders, user name and pad prompt.</summary>
public class MainMenuTests
{
	[Fact]
	public void RootButtonsOpenPagesAndBackOrEscapeReturns()
	{
		MainMenuManager l_Menu = MenuKit.Boot(new List<string>());
		GameObject l_Root = MenuKit.Find("Root");

		// A page click hides Root, and both the back button and Escape return to it.
		MenuKit.Play("click OptionsButton");
		Assert.False(l_Root.activeSelf);
		Assert.True(MenuKit.Find("Options").activeInHierarchy);
		MenuKit.Play("click PageBackButton");
		Assert.True(l_Root.activeSelf);
		Assert.False(MenuKit.Find("Options").activeSelf);
		MenuKit.Play("click CreateGameButton\npress Escape");
		Assert.True(l_Root.activeSelf);
		Assert.False(MenuKit.Find("CreateGame").activeSelf);
		// Escape on Root must open nothing and leave the stack empty.
		MenuKit.Play("press Escape");

		Assert.True(l_Root.activeSelf);
		Assert.True(l_Menu.StackIsEmpty());
		Assert.True(l_Menu.m_MainMenuParent.activeSelf);
	}

	[Fact]
	public void ArrowKeysAndAPadMoveTheSelectionAndReturnOrPadAClicks()
	{
		MenuKit.Boot(new List<string>());
		MenuKit.Play("frames 2");
		// Two frames let the first root button take the selection.
		Assert.Equal("CustomMatchButton", UICamera.selectedObject.name);

		MenuKit.Play("press DownArrow");
		Assert.Equal("MultiplayerButton", UICamera.selectedObject.name);
		// The axis goes back to 0, so the push counts as one step down.
		MenuKit.Play("axis Vertical -1\nframes 1\naxis Vertical 0\nframes 1");
		Assert.Equal("CreateGameButton", UICamera.selectedObject.name);
		MenuKit.Play("press Return");
		Assert.True(MenuKit.Find("CreateGame").activeSelf);
		// After Escape back to Root, pad A must open the custom match page without claiming slot 0
		// with that same press.
		MenuKit.Play("press Escape\nframes 2\npress Joystick1Button0");

		Assert.True(MenuKit.Find("CustomMatch").activeSelf);
		Assert.Null(MenuKit.Find("Slot0").GetComponent<LocalPlayerMenuUI>().CurrentController);
	}

	[Fact]
	public void EscapeOrPadBOpensNothingOnTheRootAndLeavesEachPageEnteredByKeys()
	{
		MenuKit.Boot(new List<string>());
		GameObject l_Root = MenuKit.Find("Root");
		MenuKit.Play("press Escape\npress Joystick1Button1");
		Assert.True(l_Root.activeSelf);
		Assert.False(MenuKit.Find("CustomMatch").activeSelf);

		// l_Down gains one DownArrow for each page, so Return opens the root buttons in order.
		// After Escape, the page's button is clicked again and pad B must leave the page.
		string l_Down = "";
		foreach (string l_Page in new[] { "CustomMatch", "Multiplayer", "CreateGame", "Options", "Campaign" })
		{
			MenuKit.Play("frames 2\n" + l_Down + "press Return\nframes 2");
			Assert.False(l_Root.activeInHierarchy, l_Page);
			MenuKit.Play("press Escape\nframes 2\nclick " + l_Page + "Button\nframes 2\npress Joystick1Button1");
			Assert.True(l_Root.activeInHierarchy, l_Page);
			l_Down += "press DownArrow\n";
		}
		MenuKit.Play("click CustomMatchButton\nclick BackButton\nclick CampaignButton\nclick PageBackButton");
		Assert.True(l_Root.activeSelf);
	}

	[Fact]
	public void QuitAsksReturnAnswersNoAndYesByPadEndsTheProgram()
	{
		MenuKit.Boot(new List<string>());
		MenuKit.Play("click QuitButton\nframes 2");
		Assert.True(NotificationWindow.m_Instance.IsVisible);
		// Return answers the prompt with No and closes it.
		MenuKit.Play("press Return");
		Assert.False(NotificationWindow.m_Instance.IsVisible);
		System.IO.StringWriter l_Out = new System.IO.StringWriter();
		try
		{
			// RightArrow then pad A answers Yes, so the run's output must record Application.Quit;
			// the world is relaunched afterwards.
			Program.Play(new System.IO.StringReader("click QuitButton\nframes 2\npress RightArrow\npress Joystick1Button0\nframes 5"), 5000, 0, l_Out);

			Assert.Contains("(Application.Quit)", l_Out.ToString());
		}
		finally
		{
			MenuKit.Relaunch();
		}
	}

	[Fact]
	public void TheInviteManagerOfTheFirstSceneIsAliveInTheMenuAndReadyForInvites()
	{
		MenuKit.Boot(new List<string>());

		Assert.NotNull(Object.FindObjectOfType<SCCConsoleGameInviteManager>());
		Assert.True(GameDKit.Get<bool>(MultiplayerSessionManager.Instance, "m_ReadyToFireJoinMultiplayerFromInviteEvent"));
	}

	[Fact]
	public void TheUserNameShowsAfterSignInAndAfterChangingUser()
	{
		MainMenuManager l_Menu = MenuKit.Boot(new List<string>());
		UILabel l_Name = MenuKit.Find("UserName").GetComponent<UILabel>();
		Assert.True(l_Name.gameObject.activeSelf);
		Assert.Equal(ConsoleUserManager.Instance.PrimaryUser.UserDisplayName, l_Name.text);

		MenuKit.Play("click ChangeUserButton");
		Assert.False(l_Name.gameObject.activeSelf);
		// Pad 3 signing in must make Dummy_3 the primary user and show the name again after 30
		// frames.
		MenuKit.Play("press Joystick3Button0\nframes 30");

		Assert.Equal("Dummy_3", ConsoleUserManager.Instance.PrimaryUser.UserUniqueID);
		Assert.True(l_Menu.m_MainMenuParent.activeSelf);
		Assert.True(l_Name.gameObject.activeSelf);
		Assert.Equal(ConsoleUserManager.Instance.PrimaryUser.UserDisplayName, l_Name.text);
	}

	[Fact]
	public void UnpluggingThePadShowsThePromptAndPluggingItBackHidesIt()
	{
		// One pad named Pad is set before boot; an empty list unplugs it and must show the prompt,
		// and naming it again must hide the prompt.
		MenuKit.Play("pads Pad");
		MenuKit.Boot(new List<string>());
		GameObject l_Prompt = MenuKit.Find("ReconnectPad");
		MenuKit.Play("frames 2\npress Joystick1Button0\npress Joystick1Button1");

		MenuKit.Play("pads \nframes 1");
		Assert.True(l_Prompt.activeSelf);
		MenuKit.Play("pads Pad\nframes 1");

		Assert.False(l_Prompt.activeSelf);
		InputDevice.SetJoystickNames(null);
	}

	[Fact]
	public void SignOutOnAPageUnwindsTheMenuAndThePadZeroUserSignsBackIn()
	{
		MainMenuManager l_Menu = MenuKit.Boot(new List<string>());
		// OnClick is called directly and one frame is run, so the page is open when the user signs
		// out.
		MenuKit.Find("CustomMatchButton").GetComponent<NavigateTo>().OnClick();
		EngineHost.RunFrame();
		IConsoleUser l_User = ConsoleUserManager.Instance.PrimaryUser;

		ConsoleUserManager.Instance.ConsoleUserSignedOut(l_User);

		Assert.Null(ConsoleUserManager.Instance.PrimaryUser);
		Assert.True(l_Menu.m_ConsoleSignInParent.activeSelf);
		Assert.True(l_Menu.StackIsEmpty());
		Assert.False(MenuKit.Find("CustomMatch").activeSelf);
		Assert.True(MenuKit.Find("Root").activeSelf);
		// After 30 frames, pad 0's user signs in as a new user object.
		EngineHost.RunFrames(30);

		Assert.Equal("Dummy_0", ConsoleUserManager.Instance.PrimaryUser.UserUniqueID);
		Assert.NotSame(l_User, ConsoleUserManager.Instance.PrimaryUser);
		Assert.True(l_Menu.m_MainMenuParent.activeSelf);
	}
}
