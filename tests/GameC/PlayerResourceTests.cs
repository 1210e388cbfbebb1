/*
 * Checks that a player's gold and gem counts switch their HUD frame icons on and off. It also
 * checks that sorting PlayerStats ranks undefeated players first, then longer play time, then the
 * better shot ratio.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Per-player resources shown on the start's HUD frames, and the end-of-match ranking.</summary>
public class PlayerResourceTests
{
	[Fact]
	public void GoldAndGemsShowOnThePlayersFrame()
	{
		GameManager l_Manager = MatchScene.Start(true);
		Player l_Player = l_Manager.m_PlayerList[0];
		PlayerFrame l_Frame = Object.FindObjectOfType<PlayerFrameManager>().GetComponentInChildren<PlayerFrame>(true);

		Assert.Equal("Player 1", l_Frame.m_PlayerName.text);
		// The gold icon stays hidden while the count is zero.
		Assert.False(l_Frame.m_GoldUI.activeSelf);

		l_Player.AddGold(2);
		l_Player.AddGems(1);
		Assert.True(l_Frame.m_GoldUI.activeSelf);
		Assert.True(l_Frame.m_GemUI.activeSelf);

		l_Player.RemoveGold(1);
		l_Player.RemoveGems(1);
		Assert.Equal(1, l_Player.m_GoldCount);
		Assert.Equal(0, l_Player.m_GemCount);
		Assert.True(l_Frame.m_GoldUI.activeSelf);
		// Gems back at 0 hide their icon, while 1 remaining gold keeps the gold icon shown.
		Assert.False(l_Frame.m_GemUI.activeSelf);
	}

	[Fact]
	public void RankingPutsSurvivorsFirstThenWhoeverLastedLongestThenTheMoreAccurate()
	{
		EngineHost.Reset();
		PlayerStats l_Survivor = new PlayerStats(null);
		PlayerStats l_EarlyOut = new PlayerStats(null);
		PlayerStats l_LateOutWild = new PlayerStats(null);
		PlayerStats l_LateOutSharp = new PlayerStats(null);
		l_EarlyOut.SetWasDefeated(true);
		l_EarlyOut.SetTimePlayed(30f);
		foreach (PlayerStats l_Late in new[] { l_LateOutWild, l_LateOutSharp })
		{
			l_Late.SetWasDefeated(true);
			l_Late.SetTimePlayed(90f);
			l_Late.Shot(TowerType.eHuman_Building_Trebuchet, true);
		}
		// Both late players have one true shot, so this extra false shot gives Wild the worse
		// ratio.
		l_LateOutWild.Shot(TowerType.eHuman_Building_Trebuchet, false);
		List<PlayerStats> l_Stats = new List<PlayerStats> { l_EarlyOut, l_LateOutWild, l_Survivor, l_LateOutSharp };

		// List.Sort with no comparer uses PlayerStats' own comparison.
		l_Stats.Sort();

		Assert.Equal(new[] { l_Survivor, l_LateOutSharp, l_LateOutWild, l_EarlyOut }, l_Stats);
	}
}
