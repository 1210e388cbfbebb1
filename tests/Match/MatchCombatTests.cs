/*
 * Starts matches with MatchScene.Start and fires shots directly through MatchScene.FireAt, then
 * waits frame by frame with EngineHost.RunUntil and RunToTurn for the outcome. Projectile index 1
 * is the builder shot and index 0 the keep's shot. After towers are built or destroyed, the
 * asserts check that the manager's tower list, each player's tower list and the per-player tower
 * references stay in agreement.
 */
using UnityEngine;
using Xunit;

/// <summary>Launchers, builder shots, tower losses and the winner, and real-time play, in a match started on the map scene.</summary>
public class MatchCombatTests
{
	[Fact]
	public void ABuilderShotGrowsTheTowerOfItsPlayersRaceForThatPlayer()
	{
		GameManager l_Manager = MatchScene.Start(true);
		Vector3[] l_Sites = { new Vector3(-20f, 0f, 15f), new Vector3(20f, 0f, -15f) };
		TowerType[] l_Types = { TowerType.eHuman_Building_Trebuchet, TowerType.eLizardmen_Building_Trebuchet };

		// Player 0 fires on turn 1 and player 1 on turn 2, so each shot waits for the other
		// player's turn: 2 - i gives 2, then 1.
		for (int i = 0; i < 2; i++)
		{
			Player l_Player = l_Manager.m_PlayerList[i];
			MatchScene.FireAt(l_Manager, l_Player, 1, l_Sites[i]);
			Assert.True(EngineHost.RunUntil(() => l_Player.m_Towers.Count == 2, 600));
			TowerNode_Building l_Built = l_Player.m_Towers[1];
			// The new tower first sits below ground. Once the next turn begins, the height check
			// further down expects it on the terrain.
			Assert.True(l_Built.transform.position.y < -1f);
			Assert.True(MatchScene.RunToTurn(l_Manager, 2 - i));

			Assert.Equal(l_Types[i], l_Built.m_eTechType);
			// The hitpoints' PlayerID is one above the list index, and m_TowerReferences is
			// indexed by list index and then tower id.
			Assert.Equal(i + 1, l_Built.m_HitPoints.PlayerID);
			Assert.Contains(l_Built, l_Manager.m_TowerList);
			Assert.Same(l_Built, l_Manager.m_TowerReferences[i][l_Built.m_TowerID]);
			Vector3 l_At = l_Built.transform.position;
			Assert.True(l_Sites[i].HeightlessDistance(l_At) < 3f, l_At.ToString());
			Assert.Equal(EnvironmentManager.Instance.GetHeightPosition(l_At.x, l_At.z), l_At.y, 3);
		}
		Assert.Equal(2, GameStatisticsManager.Instance.GetPlayerStats(1).GetTowersBuilt());
	}

	[Fact]
	public void ABuilderShotOntoATowerBuildsNothingAndOnlyGrazesIt()
	{
		GameManager l_Manager = MatchScene.Start(true);

		// A builder shot aimed at the enemy keep's spawn is marked a failed throw within five
		// frames.
		MatchScene.FireAt(l_Manager, l_Manager.m_PlayerList[0], 1, MatchScene.SPAWNS[1]);
		EngineHost.RunFrames(5);
		Assert.True(Object.FindObjectOfType<Projectile>().m_FailedThrow);
		Assert.True(MatchScene.RunToTurn(l_Manager, 2));

		Assert.Equal(2, l_Manager.m_TowerList.Count);
		Assert.Single(l_Manager.m_PlayerList[0].m_Towers);
		// The enemy keep drops from its full 10, seen in the next test, to 9.7, compared to 3
		// decimals.
		Assert.Equal(9.7f, l_Manager.m_PlayerList[1].m_Towers[0].m_HitPoints.m_CurrentHP, 3);
	}

	[Fact]
	public void TheLastKeepDestroyedLeavesTheListsAndTheOtherPlayerWins()
	{
		GameManager l_Manager = MatchScene.Start(true);
		Player l_Winner = l_Manager.m_PlayerList[0];
		Player l_Loser = l_Manager.m_PlayerList[1];
		TowerNode_Building l_Keep = l_Loser.m_Towers[0];
		string l_KeepID = l_Keep.m_TowerID;

		MatchScene.FireAt(l_Manager, l_Winner, 0, MatchScene.SPAWNS[1]);
		Assert.True(MatchScene.RunToTurn(l_Manager, 2));
		// The loser's shot at (0, 0, 30) leaves the winner's keep at its full 10, so only the
		// winner's second hit can end the match.
		MatchScene.FireAt(l_Manager, l_Loser, 0, new Vector3(0f, 0f, 30f));
		Assert.True(MatchScene.RunToTurn(l_Manager, 1));
		Assert.Equal(10f, l_Winner.m_Towers[0].m_HitPoints.m_CurrentHP);
		Assert.Equal(GameManager.GameState.Running, l_Manager.m_CurrentState);
		MatchScene.FireAt(l_Manager, l_Winner, 0, MatchScene.SPAWNS[1]);
		Assert.True(EngineHost.RunUntil(() => l_Manager.m_CurrentState == GameManager.GameState.Ended, 900));

		// Unity's overloaded == reports a destroyed object as null, so this shows the keep's
		// object was destroyed.
		Assert.True(l_Keep == null);
		Assert.Empty(l_Loser.m_Towers);
		Assert.DoesNotContain(l_Keep, l_Manager.m_TowerList);
		Assert.False(l_Manager.m_TowerReferences[1].ContainsKey(l_KeepID));
		Assert.True(l_Loser.m_InActive);
		Assert.False(l_Winner.m_InActive);
		Assert.Equal(1, l_Manager.m_ActivePlayers);
		// m_DefeatedPlayers holds the winner at index 0 and also contains the loser.
		Assert.Same(l_Winner, l_Manager.m_DefeatedPlayers[0]);
		Assert.Contains(l_Loser, l_Manager.m_DefeatedPlayers);
		Assert.Equal(1, GameStatisticsManager.Instance.GetPlayerStats(0).GetTowersDestroyed());
	}

	[Fact]
	public void ARealTimeMatchRunsWithoutTurnsShotsOrWaits()
	{
		GameManager l_Manager = MatchScene.Start(false, GameConditions.GameModeType.Local_Splitscreen);
		TowerNode_Building[] l_Keeps = { l_Manager.m_PlayerList[0].m_Towers[0], l_Manager.m_PlayerList[1].m_Towers[0] };

		Assert.Equal(GameManager.GameState.Running, l_Manager.m_CurrentState);
		Assert.Equal(2, ScreenManager.m_Instance.m_Screens.Count);
		Assert.Same(l_Manager.m_PlayerList[1], ScreenManager.m_Instance.m_Screens[1].m_Player);
		Assert.False(l_Keeps[0].isStunned);
		MatchScene.FireAt(l_Manager, l_Manager.m_PlayerList[0], 0, MatchScene.SPAWNS[1]);
		MatchScene.FireAt(l_Manager, l_Manager.m_PlayerList[1], 0, MatchScene.SPAWNS[0]);
		EngineHost.RunFrames(2);
		// Two shots fired together leave m_ShotsRemaining at 1 and no wait events, and each keep
		// is stunned by the other's shot.
		Assert.Equal(1, l_Manager.m_ShotsRemaining);
		Assert.Equal(0, l_Manager.m_WaitEvents);
		Assert.True(l_Keeps[0].isStunned);
		Assert.True(l_Keeps[1].isStunned);

		Assert.True(EngineHost.RunUntil(() => l_Keeps[0].m_HitPoints.m_CurrentHP < 10f && l_Keeps[1].m_HitPoints.m_CurrentHP < 10f, 600));
		// The stun wears off within 200 frames while turn and round both still read 1.
		Assert.True(EngineHost.RunUntil(() => !l_Keeps[0].isStunned, 200));
		Assert.Equal(1, l_Manager.m_Turn);
		Assert.Equal(1, l_Manager.m_Round);
	}
}
