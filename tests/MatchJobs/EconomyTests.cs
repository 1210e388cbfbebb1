using UnityEngine;
using Xunit;

/// <summary>Gold and gems on MP_1: earned by a tower on a resource field, needed by the barracks builder shot.</summary>
public class EconomyTests
{
	/// <summary>Player 1 (icon 1) raises a trebuchet on their gold field and player 2 ends their turn; returns player 1.</summary>
	internal static Player MineGold(GameManager a_Manager)
	{
		Player l_Player = a_Manager.m_PlayerList[0];
		Assert.True(MatchKeys.FireAt(l_Player, 1, MatchResources.FIELDS[0][0]));
		Assert.True(EngineHost.RunUntil(() => l_Player.m_Towers.Count == 2, 600));
		Assert.True(MatchScene.RunToTurn(a_Manager, 2));
		Assert.True(MatchKeys.EndTurn(a_Manager, new Vector3(20f, 0f, 30f)));
		return l_Player;
	}

	[Fact]
	public void ATowerOnAFieldEarnsItsResourceThatTheBarracksShotNeedsAndLosesItWithTheTower()
	{
		GameManager l_Manager = MatchScene.Start(true);
		Player l_Player = l_Manager.m_PlayerList[0];

		Assert.False(MatchKeys.Choose(l_Player.m_Towers[0], 2));
		Assert.False(MatchKeys.Menu().m_BuildMenuActive);
		Assert.Equal("Need Gold", MatchKeys.Menu().m_MenuItemIcons[2].m_NoBuildLabel.text);
		MineGold(l_Manager);
		Assert.Equal(1, l_Player.m_GoldCount);
		Assert.Equal(0, l_Player.m_GemCount);

		Assert.True(MatchKeys.FireAt(l_Player, 2, new Vector3(0f, 0f, 10f)));
		Assert.True(EngineHost.RunUntil(() => l_Player.m_Towers.Count == 3, 600));
		l_Player.m_Towers[1].m_HitPoints.m_CurrentHP = 1f;
		Assert.True(MatchScene.RunToTurn(l_Manager, 2));
		Assert.True(MatchKeys.FireAt(l_Manager.m_PlayerList[1], 0, l_Player.m_Towers[1].transform.position));
		Assert.True(EngineHost.RunUntil(() => l_Player.m_Towers.Count == 2, 600));
		Assert.Equal(0, l_Player.m_GoldCount);
	}
}
