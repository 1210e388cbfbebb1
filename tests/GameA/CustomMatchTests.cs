using System.Collections.Generic;
using Xunit;

/// <summary>The start's custom match page: the chosen turn, score and victory settings reach the game rules when a local game starts.</summary>
public class CustomMatchTests
{
	[Fact]
	public void TurnBasedScoreAttackChoicesStartALocalHotseatGame()
	{
		MenuKit.Boot(new List<string>());

		MenuKit.Play("click CustomMatchButton\nframes 2\nclick TurnTypeButton\nclick TurnLengthButton\nclick TurnLengthButton\nclick GameModeButton\nclick StartButton");

		GameConditions l_Rules = GameManager.GetInstance().m_GameRules;
		Assert.Equal(GameConditions.GameModeType.Local_Hotseat, l_Rules.m_GameMode);
		Assert.True(l_Rules.m_TurnBased);
		Assert.True(l_Rules.m_TurnTimeLimits);
		Assert.Equal(60, l_Rules.m_TurnDuration);
		Assert.Equal(600, l_Rules.m_TimeLimit);
		Assert.Equal(1000, l_Rules.m_ScoreLimit);
		Assert.Equal(GameConditions.VictoryConditionType.ScoreLimit, l_Rules.VictoryCondition);
		Assert.False(MenuKit.Find("CustomMatch").activeSelf);
		Assert.True(GameDKit.Get<UnityEngine.GameObject>(CustomMatchUIManager.Instance.LocalSelectionWindow, "m_ParentGO").activeSelf);
	}
}
