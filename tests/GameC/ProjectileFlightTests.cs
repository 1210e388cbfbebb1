/*
 * Checks Projectile's flight arcs over the start's flat map and SeekerEffect targeting. The arc
 * tests read the last point of a computed path as the landing. The cleanup test clears a live
 * shot's m_Creator and waits for the shot to be destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Projectile ballistics over the start's flat map: the aiming preview, the keep's shot aimed beyond its reach, and a shot landing after its launcher is gone.</summary>
public class ProjectileFlightTests
{
	[Fact]
	public void AimingPreviewLandsAtRangeTimesPower()
	{
		MatchScene.Start(true);

		List<Vector3> l_Arc = Projectile.CalculateSimpleFlightArcFromPower(40f, 20f, false, 0.5f, 90f, Vector3.zero, Vector3.zero);

		Vector3 l_Landing = l_Arc[l_Arc.Count - 1];
		// With 20 and 0.5 the arc should land 10 m out along X, within one sampling step,
		// INCREMENT_LENGTH.
		Assert.True(Vector3.Distance(new Vector3(10f, 0f, 0f), new Vector3(l_Landing.x, 0f, l_Landing.z)) <= Projectile.INCREMENT_LENGTH, l_Landing.ToString());
		Assert.True(l_Arc[l_Arc.Count / 2].y > 0f);
	}

	[Fact]
	public void AShotBeyondReachFallsBackToTheBaseAngleAndLandsShort()
	{
		Projectile l_Shot = Object.Instantiate(MatchScene.Start(true).m_PlayerList[0].m_Towers[0].m_TowerNodeFlinger.m_ThingsToFling[0]);

		// The target 90 m out is beyond this shot's reach, so it must land between 0 and 20 m
		// along Z and at ground height.
		l_Shot.CalculateFlightArcFromTarget(10f, 20f, false, Vector3.zero, new Vector3(0f, 0f, 90f), "shot-2");

		Vector3 l_Landing = l_Shot.m_FlightPath[l_Shot.m_FlightPath.Count - 1].Key;
		Assert.InRange(l_Landing.z, 0f, 20f);
		Assert.Equal(Object.FindObjectOfType<EnvironmentManager>().GetHeightPosition(l_Landing.x, l_Landing.z), l_Landing.y, 3);
	}

	[Fact]
	public void AShotWhoseLauncherIsGoneByItsLandingIsStillRemoved()
	{
		GameManager l_Manager = MatchScene.Start(true);
		Assert.True(MatchKeys.FireAt(l_Manager.m_PlayerList[0], 0, MatchScene.SPAWNS[1]));
		Projectile l_Shot = System.Array.Find(Object.FindObjectsOfType<Projectile>(), a_Shot => a_Shot.m_Creator != null);

		l_Shot.m_Creator = null;

		// A destroyed Unity object compares equal to null, which ends the wait of up to 600
		// frames.
		Assert.True(EngineHost.RunUntil(() => l_Shot == null, 600));
	}

	[Fact]
	public void ASeekerLocksOnAnEnemyTowerWithinItsSeekRadius()
	{
		GameManager l_Manager = MatchScene.Start(true);
		SeekerEffect l_Seeker = GameDKit.Make<SeekerEffect>("Seeker");

		// From 10 m off the second spawn and 8 m up, the seeker should lock onto the second
		// player's keep.
		List<Vector3> l_Path = l_Seeker.FindTarget(MatchScene.SPAWNS[1] + new Vector3(-10f, 8f, 0f), l_Manager.m_PlayerList[0].m_Towers[0], 0f);

		Assert.NotNull(l_Path);
		Assert.Same(l_Manager.m_PlayerList[1].m_Towers[0].transform, l_Seeker.m_Target);
	}
}
