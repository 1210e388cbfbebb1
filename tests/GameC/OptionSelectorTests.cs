using UnityEngine;
using Xunit;

/// <summary>Arrow-cycled option selectors (MultiplayerOptionGUI) and the shot-guide setting bound to one (ShotGuideSwitcher).</summary>
public class OptionSelectorTests
{
	/// <summary>A selector with a name and a choice label, as the menus hold it.</summary>
	private static MultiplayerOptionGUI CreateSelector(string a_Name, params string[] a_Choices)
	{
		GameObject l_Object = new GameObject(a_Name);
		l_Object.SetActive(false);
		MultiplayerOptionGUI l_Selector = l_Object.AddComponent<MultiplayerOptionGUI>();
		l_Selector.m_Choices = a_Choices;
		l_Selector.m_NameLabel = new GameObject("Name").AddComponent<UILabel>();
		l_Selector.m_ChoiceLabel = new GameObject("Choice").AddComponent<UILabel>();
		return l_Selector;
	}

	[Fact]
	public void ShotGuideFollowsTheSelectorAndStartsFromTheSetting()
	{
		EngineHost.Reset();
		UserSettings.ShotGuideEnabled = true;
		MultiplayerOptionGUI l_Selector = CreateSelector("ShotGuide", "On", "Off");
		l_Selector.gameObject.AddComponent<ShotGuideSwitcher>();
		l_Selector.gameObject.SetActive(true);
		EngineHost.RunFrame();
		Assert.Equal("On", l_Selector.m_ChoiceLabel.text);

		l_Selector.SendMessage("OnKey", KeyCode.RightArrow);

		Assert.Equal("Off", l_Selector.m_ChoiceLabel.text);
		Assert.False(UserSettings.ShotGuideEnabled);

		l_Selector.SendMessage("OnKey", KeyCode.RightArrow);
		Assert.True(UserSettings.ShotGuideEnabled);
	}

	[Fact]
	public void ChoicesWrapAndEnableDependentSettingsOnlyAtTheirIndex()
	{
		EngineHost.Reset();
		MultiplayerOptionGUI l_Selector = CreateSelector("TurnBased", "Off", "On", "Timed");
		MultiplayerOptionGUI l_Dependent = CreateSelector("TurnLength", "15", "30");
		l_Selector.m_ChildrenSettings = new[] { l_Dependent };
		int l_Changes = 0;
		l_Selector.ChoiceChangedEvent += a_Selector => l_Changes++;
		l_Selector.gameObject.SetActive(true);
		l_Dependent.gameObject.SetActive(true);
		EngineHost.RunFrame();
		Assert.False(l_Dependent.m_IsEnabled);

		l_Selector.MoveLeft();
		Assert.Equal("Timed", l_Selector.GetCurrentlySelectedValue());
		Assert.False(l_Dependent.m_IsEnabled);
		l_Selector.MoveLeft();
		Assert.Equal("On", l_Selector.GetCurrentlySelectedValue());
		Assert.True(l_Dependent.m_IsEnabled);
		Assert.Equal(2, l_Changes);

		l_Selector.ToggleEnable(false);
		l_Selector.MoveRight();
		Assert.Equal("On", l_Selector.GetCurrentlySelectedValue());
		Assert.Equal(0.4f, l_Selector.m_NameLabel.color.a, 3);
		Assert.Equal(2, l_Changes);
	}
}
