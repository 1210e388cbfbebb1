/*
 * Opens the create-game page and checks its MultiplayerOptionGUI selectors. Stepping the turn-time
 * selector left must enable a dependent selector at only one choice and raise ChoiceChangedEvent
 * once per step. When disabled, the selector must ignore clicks. The player-count selector's
 * choices are checked as well.
 */
using System.Collections.Generic;
using Xunit;

/// <summary>Arrow-cycled option selectors (MultiplayerOptionGUI) on the start's create-game page.</summary>
public class OptionSelectorTests
{
	[Fact]
	public void ChoicesWrapAndEnableDependentSettingsOnlyAtTheirIndex()
	{
		const string LEFT = "click MainMenu/Menu/CreateGame/m_TurnTime_GUI/Left";
		MenuKit.Boot(new List<string>());
		MenuKit.Play("click CreateGameButton\nframes 2");
		CreateGameMenuManager l_Page = MenuKit.Find("CreateGame").GetComponent<CreateGameMenuManager>();
		MultiplayerOptionGUI l_Selector = l_Page.m_TurnTime_GUI;
		MultiplayerOptionGUI l_Dependent = l_Page.m_TurnLimit_GUI;
		// Makes the turn-limit selector a child of turn time, so its enabled state follows turn
		// time's choice.
		l_Selector.m_ChildrenSettings = new[] { l_Dependent };
		int l_Changes = 0;
		l_Selector.ChoiceChangedEvent += a_Selector => l_Changes++;

		MenuKit.Play(LEFT);
		Assert.Equal("60", l_Selector.GetCurrentlySelectedValue());
		Assert.False(l_Dependent.m_IsEnabled);
		MenuKit.Play(LEFT);
		Assert.Equal("30", l_Selector.GetCurrentlySelectedValue());
		Assert.True(l_Dependent.m_IsEnabled);
		Assert.Equal(2, l_Changes);

		// Once disabled, the selector ignores Right, keeps "30", dims its name label to alpha 0.4
		// and raises no event.
		l_Selector.ToggleEnable(false);
		MenuKit.Play("click MainMenu/Menu/CreateGame/m_TurnTime_GUI/Right");
		Assert.Equal("30", l_Selector.GetCurrentlySelectedValue());
		Assert.Equal(0.4f, l_Selector.m_NameLabel.color.a, 3);
		Assert.Equal(2, l_Changes);
	}

	[Fact]
	public void PlayerCountChoicesRunFromOneToTheMissionsPlayerCount()
	{
		MenuKit.Boot(new List<string>());
		MenuKit.Play("click CreateGameButton\nframes 2");
		MultiplayerOptionGUI l_Players = MenuKit.Find("CreateGame").GetComponent<CreateGameMenuManager>().m_NumberOfPlayers_GUI;

		// The mission has two players, so the choices run from "1 of 2" to "2 of 2" and the last
		// one is shown.
		Assert.Equal(new[] { "1 of 2", "2 of 2" }, l_Players.m_Choices);
		Assert.Equal("2 of 2", l_Players.m_ChoiceLabel.text);
	}
}
