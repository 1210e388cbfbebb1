using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Projectile ballistics over the start's flat map: the aiming preview and a fired shot that flies its path and lands.</summary>
public class ProjectileFlightTests
{
	[Fact]
	public void AimingPreviewLandsAtRangeTimesPower()
	{
		MatchScene.Start(true);

		List<Vector3> l_Arc = Projectile.CalculateSimpleFlightArcFromPower(40f, 20f, false, 0.5f, 90f, Vector3.zero, Vector3.zero);

		Vector3 l_Landing = l_Arc[l_Arc.Count - 1];
		Assert.True(Vector3.Distance(new Vector3(10f, 0f, 0f), new Vector3(l_Landing.x, 0f, l_Landing.z)) <= Projectile.INCREMENT_LENGTH, l_Landing.ToString());
		Assert.True(l_Arc[l_Arc.Count / 2].y > 0f);
	}

	[Fact]
	public void FiredShotFliesItsPathAndLandsAtTheTarget()
	{
		MatchScene.Start(true);
		Projectile l_Shot = new GameObject("Shot").AddComponent<Projectile>();
		Vector3 l_Landing = Vector3.zero;
		bool l_Success = false;
		string l_LandedID = null;
		int l_PointsReached = 0;
		bool l_Peak = false;
		l_Shot.ProjectileFinishedFlight += (a_Position, a_Success, a_Rotation, a_ShotID) => { l_Landing = a_Position; l_Success = a_Success; l_LandedID = a_ShotID; };
		l_Shot.PathPointReached += (a_Segment, a_Index, a_Count, a_Rotation) => l_PointsReached++;
		l_Shot.PeakPointReached += a_Position => l_Peak = true;

		l_Shot.CalculateFlightArcFromTarget(40f, 20f, false, new Vector3(0f, 3f, 0f), new Vector3(0f, 0f, 12f), "shot-1");

		Assert.True(l_Shot.FireShot());
		Assert.True(EngineHost.RunUntil(() => l_LandedID != null, 600));
		Assert.Equal("shot-1", l_LandedID);
		Assert.True(l_Success);
		Assert.True(Vector3.Distance(new Vector3(0f, 0f, 12f), l_Landing) <= Projectile.INCREMENT_LENGTH, l_Landing.ToString());
		Assert.Equal(l_Shot.m_FlightPath.Count - 1, l_PointsReached);
		Assert.True(l_Peak);
		for (int i = 1; i < l_Shot.m_FlightPath.Count; i++)
		{
			Assert.True(l_Shot.m_FlightPath[i].Value > l_Shot.m_FlightPath[i - 1].Value);
		}
	}

	[Fact]
	public void AShotBeyondReachFallsBackToTheBaseAngleAndLandsShort()
	{
		MatchScene.Start(true);
		Projectile l_Shot = new GameObject("Shot").AddComponent<Projectile>();

		l_Shot.CalculateFlightArcFromTarget(10f, 20f, false, Vector3.zero, new Vector3(0f, 0f, 90f), "shot-2");

		Vector3 l_Landing = l_Shot.m_FlightPath[l_Shot.m_FlightPath.Count - 1].Key;
		Assert.InRange(l_Landing.z, 0f, 20f);
		Assert.Equal(Object.FindObjectOfType<EnvironmentManager>().GetHeightPosition(l_Landing.x, l_Landing.z), l_Landing.y, 3);
	}
}
