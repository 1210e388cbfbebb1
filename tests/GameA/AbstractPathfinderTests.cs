using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The hierarchical (8x8 zone) ground pathfinder over the 256x256 ground matrix of the start's map's pathing manager.</summary>
public class AbstractPathfinderTests
{
	/// <summary>The start's map's pathing manager given an open 256x256 map, blocked along column a_WallX from row 0 up to a_WallTopY (exclusive).</summary>
	private static AbstractPathfinder MakePathfinder(int a_WallX, int a_WallTopY)
	{
		MatchScene.Start(true);
		byte[,] l_Ground = new byte[256, 256];
		for (int x = 0; x < 256; x++)
		{
			for (int y = 0; y < 256; y++)
			{
				l_Ground[x, y] = (byte)(x == a_WallX && y < a_WallTopY ? 0 : 1);
			}
		}
		PathingManager l_Pathing = PathingManager.m_Instance;
		l_Pathing.Initialize(l_Ground);
		return new AbstractPathfinder(256, 256);
	}

	[Fact]
	public void FindsAPathAroundAWallAndSeesBothSidesAsOneRegion()
	{
		AbstractPathfinder l_Finder = MakePathfinder(100, 200);

		List<Point> l_Path = l_Finder.FindAbstractPath(new Point(20, 20), new Point(180, 20));

		Assert.NotNull(l_Path);
		Assert.Contains(l_Path, p => p.Y >= 200);
		Assert.True(l_Finder.SameZone(new Point(20, 20), new Point(180, 20)));
	}

	[Fact]
	public void AFullWallSplitsTheMapIntoTwoRegionsWithNoPath()
	{
		AbstractPathfinder l_Finder = MakePathfinder(100, 256);

		Assert.False(l_Finder.SameZone(new Point(20, 20), new Point(180, 20)));
		Assert.True(l_Finder.SameZone(new Point(20, 20), new Point(60, 240)));
		Assert.Null(l_Finder.FindAbstractPath(new Point(20, 20), new Point(180, 20)));
	}
}
