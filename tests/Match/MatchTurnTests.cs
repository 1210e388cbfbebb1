/*
 * Checks a two-player hot-seat match on the map scene. It covers what MatchScene.Start leaves in
 * place, how a turn passes once its single shot is spent and landed, and how a turn time limit
 * passes the turn with the shot unspent. Each test builds its own match and moves the engine on
 * with EngineHost, so every assertion sees the state after a given number of frames.
 */
using UnityEngine;
using Xunit;

/// <summary>A local hot-seat match started through GameManager.StartGame on the map scene, and its turns.</summary>
public class MatchTurnTests
{
	[Fact]
	public void HotseatMatchStartsWithItsPlayersTheirKeepsAndTheFirstTurn()
	{
		GameManager l_Manager = MatchScene.Start(true);

		Assert.Equal(MatchScene.MAP, JALVIBEXApplication.loadedLevelName);
		Assert.Equal(GameManager.GameState.Running, l_Manager.m_CurrentState);
		// ConvertAll keeps list order, so this checks the names and also that player 1 sits at
		// index 0. The loop below relies on that when it pairs index i with PlayerID i + 1.
		Assert.Equal(new[] { "Player 1", "Player 2" }, l_Manager.m_PlayerList.ConvertAll(a_Player => a_Player.m_PlayerName));
		Assert.Equal(Race.RaceType.Lizardmen, l_Manager.m_PlayerList[1].m_Race.m_PlayerRace);
		for (int i = 0; i < 2; i++)
		{
			Player l_Player = l_Manager.m_PlayerList[i];
			TowerNode_Building l_Keep = Assert.Single(l_Player.m_Towers);
			// Index 0 holds the human keep and index 1 the lizard keep, matching the race asserted
			// for player 2 above.
			Assert.Equal(i == 0 ? TowerType.eHuman_Building_Keep : TowerType.eLizardmen_Building_Keep, l_Keep.m_eTechType);
			Assert.Equal(i + 1, l_Keep.m_HitPoints.PlayerID);
			// Only x is compared, to three decimal places, against the spawn listed for the same
			// index.
			Assert.Equal(MatchScene.SPAWNS[i].x, l_Keep.transform.position.x, 3);
			// m_TowerReferences is indexed first by list index, then by the tower's own ID, and
			// must hold this very object.
			Assert.Same(l_Keep, l_Manager.m_TowerReferences[i][l_Keep.m_TowerID]);
			Assert.IsType<DestroyObjective>(Assert.Single(l_Player.m_PlayerObjectives));
		}
		Assert.Equal(2, l_Manager.m_ActivePlayers);
		Assert.Equal(1, l_Manager.m_Turn);
		// A turn begins with one shot; the next test shows it falling to 0 when fired and
		// refilling to 1 on the next turn.
		Assert.Equal(1, l_Manager.m_ShotsRemaining);
		Assert.Same(l_Manager.m_PlayerList[0], ScreenManager.m_Instance.m_Screens[0].m_Player);
		// The banner is compared exactly, including the newline after the dash and the trailing
		// space.
		Assert.Equal("Round 1 - \nPlayer 1's Turn ", TurnInformationManager.GetInstance().m_InfoBannerLabel.text);
	}

	[Fact]
	public void TheTurnPassesOnceTheShotIsSpentAndLandedAndShotsRefill()
	{
		GameManager l_Manager = MatchScene.Start(true);
		Player l_First = l_Manager.m_PlayerList[0];
		Player l_Second = l_Manager.m_PlayerList[1];

		// This spends the turn's only shot, but the turn does not pass while the projectile is
		// still out.
		MatchScene.FireAt(l_Manager, l_First, 0, new Vector3(-20f, 0f, 20f));
		Assert.Equal(0, l_Manager.m_ShotsRemaining);
		// Firing again with no shot left must not launch a second projectile: after 30 frames
		// exactly one Projectile exists and it is still turn 1.
		MatchScene.FireAt(l_Manager, l_First, 0, new Vector3(-20f, 0f, -20f));
		Assert.Equal(1, l_Manager.m_WaitEvents);
		EngineHost.RunFrames(30);
		Assert.Single(Object.FindObjectsOfType<Projectile>());
		Assert.Equal(1, l_Manager.m_Turn);

		// Player 2 has not played yet, so the round is still 1.
		Assert.True(MatchScene.RunToTurn(l_Manager, 2));
		Assert.Equal(1, l_Manager.m_ShotsRemaining);
		Assert.Equal(1, l_Manager.m_Round);
		// With one hot-seat screen, screen 0 is handed to whichever player's turn it is.
		Assert.Same(l_Second, ScreenManager.m_Instance.m_Screens[0].m_Player);
		MatchScene.FireAt(l_Manager, l_Second, 0, new Vector3(20f, 0f, 20f));
		// Player 2's shot wraps the order back to player 1, and that wrap is what raises the round
		// to 2 and updates the banner.
		Assert.True(MatchScene.RunToTurn(l_Manager, 1));
		Assert.Equal(2, l_Manager.m_Round);
		Assert.Same(l_First, ScreenManager.m_Instance.m_Screens[0].m_Player);
		Assert.Equal("Round 2 - \nPlayer 1's Turn ", TurnInformationManager.GetInstance().m_InfoBannerLabel.text);
	}

	[Fact]
	public void ATimedTurnPassesWhenItsTimeRunsOutWithTheShotUnspent()
	{
		// Boot is used rather than Start, so the turn limit can be set on the rules before
		// StartGame is called by hand below.
		GameManager l_Manager = MatchScene.Boot(true, GameConditions.GameModeType.Local_Hotseat);
		l_Manager.m_GameRules.m_TurnTimeLimits = true;
		l_Manager.m_GameRules.m_TurnDuration = 5;
		EngineHost.RunFrame();
		l_Manager.StartGame(MatchScene.MAP, MatchScene.MISSION, MatchScene.Players());
		Assert.True(EngineHost.RunUntil(() => l_Manager.m_CurrentState == GameManager.GameState.Running, 2000));
		// After 360 frames the turn must still be 1 with between 1 and 3 of its 5 seconds left, so
		// the clock has started but not run out.
		EngineHost.RunFrames(60 * 6);
		Assert.Equal(1, l_Manager.m_Turn);
		Assert.InRange(l_Manager.m_CurrentTurnTimeRemaining, 1f, 3f);
		// The HUD's time label must show the same value as the end screen's formatter gives.
		Assert.Equal(EndScreenGUI_MatchStats.FormatTimeForEndScreen(l_Manager.m_CurrentTurnTimeRemaining, true), ScreenManager.m_Instance.m_GlobalScreenGUI.m_TimeLeft.text);

		// No shot is fired, so reaching turn 2 shows the timer alone passed the turn. The new turn
		// starts with a full shot and the clock back at 5 seconds, to one decimal.
		Assert.True(MatchScene.RunToTurn(l_Manager, 2));
		Assert.Equal(1, l_Manager.m_ShotsRemaining);
		Assert.Equal(5f, l_Manager.m_CurrentTurnTimeRemaining, 1);
	}
}
