/*
 * Checks shots from the keep's menu, using the icons named in MatchTowers. The ice shot stuns the
 * tower it hits, the buff node raises the damage of its owner's keep, and a shield or ballista
 * beside the keep stops the enemy's shot.
 */
using UnityEngine;
using Xunit;

/// <summary>The keep's tower catalogue on MP_1: the ice shot stuns, the buff node strengthens, the shield and the ballista stop shots.</summary>
public class TowerCombatTests
{
	[Fact]
	public void TheIceShotStunsTheTowerItLandsOn()
	{
		GameManager l_Manager = MatchScene.Start(true);
		TowerNode_Building l_Enemy = l_Manager.m_PlayerList[1].m_Towers[0];

		Assert.True(MatchKeys.FireAt(l_Manager.m_PlayerList[0], MatchTowers.ICE, l_Enemy.transform.position));
		Assert.True(MatchScene.RunToTurn(l_Manager, 2));

		Assert.True(l_Enemy.isStunned);
		// A stunned keep cannot begin aiming, so Choose returns false.
		Assert.False(MatchKeys.Choose(l_Enemy, 0));
	}

	[Fact]
	public void TheBuffNodeRaisesTheDamageOfItsOwnersTowersInReach()
	{
		GameManager l_Manager = MatchScene.Start(true);
		Player l_Player = l_Manager.m_PlayerList[0];

		Assert.True(MatchKeys.FireAt(l_Player, MatchTowers.BUFF, MatchScene.SPAWNS[0] + new Vector3(6f, 0f, 6f)));
		Assert.True(MatchScene.RunToTurn(l_Manager, 2));

		// The buff adds 0.3 to its owner's keep, while the enemy keep stays at 0.
		Assert.Equal(0.3f, l_Player.m_Towers[0].m_TowerNodeFlinger.DamageMod, 3);
		Assert.Equal(0f, l_Manager.m_PlayerList[1].m_Towers[0].m_TowerNodeFlinger.DamageMod, 3);
	}

	[Theory]
	[InlineData(MatchTowers.SHIELD)]
	[InlineData(MatchTowers.BALLISTA)]
	public void AShieldOrABallistaBuiltBesideTheKeepStopsTheEnemysShot(int a_Icon)
	{
		GameManager l_Manager = MatchScene.Start(true);
		Player l_Player = l_Manager.m_PlayerList[0];
		Assert.True(MatchKeys.FireAt(l_Player, a_Icon, MatchScene.SPAWNS[0] + new Vector3(7f, 0f, 0f)));
		Assert.True(EngineHost.RunUntil(() => l_Player.m_Towers.Count == 2, 600));
		Assert.True(MatchScene.RunToTurn(l_Manager, 2));

		// Player 2 ends their turn firing straight at player 1's keep.
		Assert.True(MatchKeys.EndTurn(l_Manager, MatchScene.SPAWNS[0]));

		Assert.Equal(MatchPrefabs.HITPOINTS, l_Player.m_Towers[0].m_HitPoints.m_CurrentHP);
		// Either outcome counts: the defender ends up stunned, or its shield energy reads 4.
		Assert.True(l_Player.m_Towers[1].isStunned || l_Player.m_Towers[1].m_EnergyShield.m_ShieldEnergy == 4);
	}
}
