/*
 * Builds a 256x256 ground matrix that is open except for a wall along one column, gives it to the
 * match scene's PathingManager, then builds an AbstractPathfinder and checks its paths and zone
 * answers. In the first and third tests the wall stops at row 200, so the two sides connect above
 * it. In the second test the wall runs the full height and splits the map. The third test calls
 * the finder from two tasks at once and compares each result with the path it gave on one thread.
 */
using System.Collections.Generic;
using System.Linq;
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
				// 0 marks a blocked cell and 1 an open one; with a_WallX 100 and a_WallTopY 200,
				// cells (100,0) to (100,199) are blocked and rows 200 to 255 of that column stay
				// open.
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
		// From x 20 to x 180 the only crossing of column 100 is at row 200 or above, so the path
		// must reach such a row.
		Assert.Contains(l_Path, p => p.Y >= 200);
		Assert.True(l_Finder.SameZone(new Point(20, 20), new Point(180, 20)));
	}

	[Fact]
	public void AFullWallSplitsTheMapIntoTwoRegionsWithNoPath()
	{
		AbstractPathfinder l_Finder = MakePathfinder(100, 256);

		Assert.False(l_Finder.SameZone(new Point(20, 20), new Point(180, 20)));
		// (60,240) lies on the same side of the wall as (20,20).
		Assert.True(l_Finder.SameZone(new Point(20, 20), new Point(60, 240)));
		Assert.Null(l_Finder.FindAbstractPath(new Point(20, 20), new Point(180, 20)));
	}

	[Fact]
	public void TwoThreadsAskingAtOnceEachGetTheirOwnPath()
	{
		AbstractPathfinder l_Finder = MakePathfinder(100, 200);
		// The expected paths are taken on one thread before any concurrent calls.
		List<Point> l_WantA = l_Finder.FindAbstractPath(new Point(20, 20), new Point(180, 20));
		List<Point> l_WantB = l_Finder.FindAbstractPath(new Point(20, 240), new Point(60, 100));
		Assert.NotNull(l_WantB);
		int l_Wrong = 0;
		System.Func<Point, Point, List<Point>, System.Action> l_Ask = (a_From, a_To, a_Want) => () =>
		{
			for (int i = 0; i < 300; i++)
			{
				List<Point> l_Got = l_Finder.FindAbstractPath(a_From, a_To);
				if (l_Got == null || !l_Got.SequenceEqual(a_Want))
				{
					System.Threading.Interlocked.Increment(ref l_Wrong);
				}
			}
		};

		System.Threading.Tasks.Task l_A = System.Threading.Tasks.Task.Run(l_Ask(new Point(20, 20), new Point(180, 20), l_WantA));
		System.Threading.Tasks.Task l_B = System.Threading.Tasks.Task.Run(l_Ask(new Point(20, 240), new Point(60, 100), l_WantB));

		// Each task makes 300 calls, and both count mismatches through Interlocked on the shared
		// l_Wrong; the 20-second limit turns a hang into a failure.
		Assert.True(System.Threading.Tasks.Task.WaitAll(new[] { l_A, l_B }, 20000));
		Assert.Equal(0, l_Wrong);
	}
}
