/*
 * Adds an APScorpio turret with a stub shoot clip to player 1's keep, then spawns units around it.
 * The first projectile must go for the expected unit and land on its line.
 */
using UnityEngine;
using Xunit;

/// <summary>The ground turret on MP_1: its aim at enemy units.</summary>
public class ShieldTests
{
	[Fact]
	public void GroundTurretFiresAtTheNearestEnemyUnitBeyondItsMinimumRange()
	{
		GameManager l_Game = MatchScene.Start(false, GameConditions.GameModeType.Local_Splitscreen);
		TowerNode_Building l_Tower = l_Game.m_PlayerList[0].m_Towers[0];
		Vector3 l_At = l_Tower.transform.position;
		APScorpio l_Turret = l_Tower.gameObject.AddComponent<APScorpio>();
		l_Turret.m_ShootAnimation = l_Tower.gameObject.AddComponent<Animation>();
		l_Turret.m_ShootAnimationName = "Shoot";
		l_Turret.m_ShootAnimation.AddClip(new AnimationClip(), "Shoot");
		// Player 2's units stand 1.2, 3.9, 5.9 and 11 away and player 1's own unit 2.3 away. The
		// asserted target is the 3.9 one, so 1.2 has to fall inside the minimum range.
		UnitsKit.Spawn(2, l_At + new Vector3(1.2f, 0f, 0f));
		UnitAI l_Target = UnitsKit.Spawn(2, l_At + new Vector3(3.9f, 0f, 0f));
		UnitsKit.Spawn(2, l_At + new Vector3(0f, 0f, 5.9f));
		UnitsKit.Spawn(2, l_At + new Vector3(11f, 0f, 0f));
		UnitsKit.Spawn(1, l_At + new Vector3(2.3f, 0f, 0f));

		Assert.True(EngineHost.RunUntil(() => l_Game.m_Projectiles.Count > 0, 300));
		Projectile l_Shot = l_Game.m_Projectiles[0];

		Assert.Same(l_Target.transform, GameDKit.Get<Transform>(l_Turret, "m_TargetProjectile"));
		Assert.Same(l_Tower, l_Shot.m_Creator);
		Vector3 l_Landing = l_Shot.m_FlightPath[l_Shot.m_FlightPath.Count - 1].Key;
		// The landing must lie more than 2 out along +x and within 0.5 on z, on the target's line.
		Assert.True(l_Landing.x > l_At.x + 2f && Mathf.Abs(l_Landing.z - l_At.z) < 0.5f, l_Landing.ToString());
		// Firing leaves the tower stunned.
		Assert.True(l_Tower.isStunned);
	}
}
