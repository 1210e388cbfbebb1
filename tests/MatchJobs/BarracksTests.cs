/*
 * Checks the barracks raised by the builder shot on the keep's icon 2. On its owner's turns it
 * spawns warriors that reach the enemy's second tower and damage it, and once stunned by the ice
 * shot it spawns and queues none. Every step fires through MatchKeys and waits within bounded
 * frame counts, asserting true so that a stalled match fails.
 */
using UnityEngine;
using Xunit;

/// <summary>A barracks raised by a builder shot on MP_1 sends warriors along the grid at the enemy's towers.</summary>
public class BarracksTests
{
	[Fact]
	public void ABarracksSpawnsOnItsOwnersTurnsAndItsWarriorsWalkAroundAWallToStrikeTheEnemysTower()
	{
		GameManager l_Manager = MatchScene.Start(true);
		Player l_Player = l_Manager.m_PlayerList[0];
		Player l_Enemy = l_Manager.m_PlayerList[1];
		// Icon 1 on the gold field raises player 1's second tower, which earns the gold the
		// barracks shot needs.
		Assert.True(MatchKeys.FireAt(l_Player, 1, MatchResources.FIELDS[0][0]));
		Assert.True(EngineHost.RunUntil(() => l_Player.m_Towers.Count == 2, 600));
		Assert.True(MatchScene.RunToTurn(l_Manager, 2));
		// This becomes the enemy's tower at index 1, the warriors' target; their keep at index 0
		// must stay untouched.
		Assert.True(MatchKeys.FireAt(l_Enemy, 1, new Vector3(-12f, 0f, 10f)));
		Assert.True(EngineHost.RunUntil(() => l_Enemy.m_Towers.Count == 2, 600));
		Assert.True(MatchScene.RunToTurn(l_Manager, 1));
		// West of the wall from the keep to the trebuchet on the gold field.
		Assert.True(MatchKeys.FireAt(l_Player, 2, new Vector3(-32f, 0f, 10f)));
		Assert.True(EngineHost.RunUntil(() => l_Player.m_Towers.Count == 3, 600));
		// Tower lists keep build order, so index 2 is the barracks just raised.
		TowerNode_Building l_Barracks = l_Player.m_Towers[2];
		TowerNode_Building l_Target = l_Enemy.m_Towers[1];
		// The barracks' grid cell is kept as the start of the path check below.
		Point l_From = EnvironmentHelper.ConvertWorldPointToMatrix(l_Barracks.transform.position);
		Assert.True(MatchScene.RunToTurn(l_Manager, 2));
		// Counted right after the switch to the enemy's turn; it must be 0, so no warrior spawns
		// on the other player's turn.
		int l_OnOtherTurn = l_Player.WarriorsCount;
		// Up to eight passes, stopping once the target loses any hit points. Each pass ends both
		// players' turns with keep shots at fixed points, so one pass is one full round.
		for (int i = 0; i < 8 && l_Target.m_HitPoints.m_CurrentHP == MatchPrefabs.HITPOINTS; i++)
		{
			Assert.True(MatchKeys.EndTurn(l_Manager, new Vector3(20f, 0f, 30f)));
			Assert.True(MatchKeys.EndTurn(l_Manager, new Vector3(-20f, 0f, 30f)));
		}

		Assert.NotNull(l_Barracks.GetComponent<UnitSpawner>());
		Assert.Equal(0, l_OnOtherTurn);
		// A range rather than an exact count, since the loop may stop after fewer rounds.
		Assert.InRange(l_Player.WarriorsCount, 2, 5);
		// The check runs between the barracks' cell and the target's nearest open cell, the two
		// ends of the warriors' walk around the wall.
		Assert.True(PathingManager.m_Instance.CheckCollisionBetweenPoints(l_From, l_Target.getClosestOpenPositionFromPoint(l_From), null));
		Assert.True(l_Target.m_HitPoints.m_CurrentHP < MatchPrefabs.HITPOINTS);
		// The damage is credited to attacker ID 0, player 1, whose barracks sent the warriors.
		Assert.Equal(0, l_Target.m_HitPoints.m_LastAttackerID);
		Assert.Equal(MatchPrefabs.HITPOINTS, l_Enemy.m_Towers[0].m_HitPoints.m_CurrentHP);
		Assert.All(l_Player.m_Towers, a_Own => Assert.Equal(MatchPrefabs.HITPOINTS, a_Own.m_HitPoints.m_CurrentHP));
	}

	[Fact]
	public void AStunnedBarracksLeavesItsOwnersSpawnQueueEmpty()
	{
		GameManager l_Manager = MatchScene.Start(true);
		Player l_Player = l_Manager.m_PlayerList[0];
		// One gold is set directly, so the barracks shot can be taken without mining first.
		l_Player.m_GoldCount = 1;
		Assert.True(MatchKeys.FireAt(l_Player, 2, new Vector3(-20f, 0f, 15f)));
		Assert.True(EngineHost.RunUntil(() => l_Player.m_Towers.Count == 2, 600));
		TowerNode_Building l_Barracks = l_Player.m_Towers[1];
		Assert.True(MatchScene.RunToTurn(l_Manager, 2));
		// The enemy's ice shot hits the barracks on their turn, so it is stunned when its owner's
		// turn comes round.
		Assert.True(MatchKeys.FireAt(l_Manager.m_PlayerList[1], MatchTowers.ICE, l_Barracks.transform.position));
		Assert.True(MatchScene.RunToTurn(l_Manager, 1));

		Assert.True(l_Barracks.isStunned);
		Assert.Equal(0, l_Player.WarriorsCount);
		// Both the live warriors and the spawn queue must be empty: a stunned barracks neither
		// spawns nor queues.
		Assert.Equal(0, l_Player.m_NumInSpawnQueue);
	}
}
