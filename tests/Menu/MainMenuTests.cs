using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The booted main menu: sign-in, page navigation and its way back, and a pad press signing a user in.</summary>
public class MainMenuTests
{
	[Fact]
	public void SignedInMenuNavigatesToPagesAndBackToRoot()
	{
		List<string> l_Loaded = new List<string>();
		MainMenuManager l_Menu = MenuKit.Boot(l_Loaded);
		GameObject l_Root = MenuKit.Find("Root");
		Assert.Equal("Dummy_0", ConsoleUserManager.Instance.PrimaryUser.UserUniqueID);
		Assert.False(l_Menu.m_ConsoleSignInParent.activeSelf);
		Assert.True(l_Root.activeInHierarchy);

		MenuKit.Find("OptionsButton").GetComponent<NavigateTo>().OnClick();
		EngineHost.RunFrame();

		Assert.False(l_Root.activeSelf);
		Assert.True(MenuKit.Find("Options").activeInHierarchy);
		Assert.False(l_Menu.StackIsEmpty());
		l_Menu.ReturnToRoot();
		Assert.True(l_Root.activeSelf);
		Assert.False(MenuKit.Find("Options").activeSelf);
		Assert.True(l_Menu.StackIsEmpty());
	}

	[Fact]
	public void ChangingUserShowsTheSignInScreenWhereAPadPressSignsItsUserIn()
	{
		MainMenuManager l_Menu = MenuKit.Boot(new List<string>());
		GameObject l_PressAnyKey = MenuKit.Find("PressAnyKey");

		l_Menu.OnClick_ChangeUser();

		Assert.True(l_Menu.m_ConsoleSignInParent.activeSelf);
		Assert.False(l_Menu.m_MainMenuParent.activeSelf);
		Assert.True(l_PressAnyKey.activeSelf);
		InputDevice.SetKey(KeyCode.Joystick3Button0, true);
		EngineHost.RunFrame();
		InputDevice.SetKey(KeyCode.Joystick3Button0, false);
		EngineHost.RunFrames(30);

		Assert.Equal("Dummy_3", ConsoleUserManager.Instance.PrimaryUser.UserUniqueID);
		Assert.False(l_Menu.m_ConsoleSignInParent.activeSelf);
		Assert.True(l_Menu.m_MainMenuParent.activeSelf);
	}

	[Fact]
	public void SignOutOnAPageUnwindsTheMenuAndThePadZeroUserSignsBackIn()
	{
		MainMenuManager l_Menu = MenuKit.Boot(new List<string>());
		MenuKit.Find("CustomMatchButton").GetComponent<NavigateTo>().OnClick();
		EngineHost.RunFrame();
		IConsoleUser l_User = ConsoleUserManager.Instance.PrimaryUser;

		ConsoleUserManager.Instance.ConsoleUserSignedOut(l_User);

		Assert.Null(ConsoleUserManager.Instance.PrimaryUser);
		Assert.True(l_Menu.m_ConsoleSignInParent.activeSelf);
		Assert.True(l_Menu.StackIsEmpty());
		Assert.False(MenuKit.Find("CustomMatch").activeSelf);
		Assert.True(MenuKit.Find("Root").activeSelf);
		EngineHost.RunFrames(30);

		Assert.Equal("Dummy_0", ConsoleUserManager.Instance.PrimaryUser.UserUniqueID);
		Assert.NotSame(l_User, ConsoleUserManager.Instance.PrimaryUser);
		Assert.True(l_Menu.m_MainMenuParent.activeSelf);
	}
}
