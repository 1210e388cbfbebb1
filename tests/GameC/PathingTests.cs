/*
 * Replaces the start map's pathing grid with a 256 by 256 grid walled down column 100. It then
 * tests PathingManager's path requests, RegionManager's region checks and refreshes, the path
 * string used for network sync, and straight-line collision. Path requests and dirty-region
 * refreshes finish over later frames, so those tests run frames until the answer appears.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Ground pathing and region reachability through the start's map's PathingManager (the test's grid in place of the map's), JALVIBEXPathfinder and RegionManager.</summary>
public class PathingTests
{
	private const int WALL_X = 100;

	/// <summary>A 256x256 open grid with a wall down column WALL_X, open only at the given rows.</summary>
	private static PathingManager CreatePathing(params int[] a_GapRows)
	{
		MatchScene.Start(true);
		byte[,] l_Grid = new byte[256, 256];
		for (int x = 0; x < 256; x++)
		{
			for (int y = 0; y < 256; y++)
			{
				// A cell is closed only in column WALL_X on rows not listed in a_GapRows; with no
				// gaps the wall splits the grid in two.
				l_Grid[x, y] = (byte)(x == WALL_X && System.Array.IndexOf(a_GapRows, y) < 0 ? 0 : 1);
			}
		}
		PathingManager l_Pathing = PathingManager.m_Instance;
		l_Pathing.Initialize(l_Grid);
		return l_Pathing;
	}

	[Fact]
	public void NoPathIsGivenToAWalledOffTarget()
	{
		PathingManager l_Pathing = CreatePathing();
		// Starts non-null so the null assert shows that the callback set it.
		List<Point> l_Path = new List<Point>();
		bool l_Answered = false;

		l_Pathing.RequestPath(new Point(90, 10), new Point(110, 10), a_Path => { l_Path = a_Path; l_Answered = true; });

		// The answer comes back through the callback within 200 frames.
		Assert.True(EngineHost.RunUntil(() => l_Answered, 200));
		Assert.Null(l_Path);
	}

	[Fact]
	public void RegionsTellApartAreasAWallSeparates()
	{
		PathingManager l_Pathing = CreatePathing();

		Assert.True(l_Pathing.m_Regions.IsSameRegion(new Point(10, 10), new Point(90, 250)));
		Assert.True(l_Pathing.m_Regions.IsSameRegion(new Point(110, 10), new Point(250, 250)));
		Assert.False(l_Pathing.m_Regions.IsSameRegion(new Point(90, 10), new Point(110, 10)));
		// The wall cell itself shares no region with the open right side.
		Assert.False(l_Pathing.m_Regions.IsSameRegion(new Point(WALL_X, 10), new Point(110, 10)));
	}

	[Fact]
	public void ADirtyRegionIsRefreshedWhenTheWallOpens()
	{
		PathingManager l_Pathing = CreatePathing();
		// Opens (100, 40) in the flat grid, laid out x + y * m_GridX, then flags it so the two
		// sides join once the refresh runs.
		l_Pathing.m_PathingMatrixGround1D[WALL_X + 40 * l_Pathing.m_GridX] = 1;

		l_Pathing.m_Regions.MarkAsDirty(new Point(WALL_X, 40));

		Assert.True(EngineHost.RunUntil(() => l_Pathing.m_Regions.IsSameRegion(new Point(90, 10), new Point(110, 10)), 100));
	}

	[Fact]
	public void PathStringForNetworkSyncGivesBackThePath()
	{
		PathingManager l_Pathing = CreatePathing();
		List<Point> l_Path = new List<Point> { new Point(5, 5), new Point(5, 6), new Point(5, 7), new Point(6, 8), new Point(7, 9), new Point(6, 9) };

		string l_Encoded = l_Pathing.ConvertPathToPathString(l_Path);

		// The test expects this exact string, which begins with the first point's 5+5, and
		// decoding it must give back all six points.
		Assert.Equal("5+5=02-42-31", l_Encoded);
		Assert.Equal(l_Path, l_Pathing.ConvertDirectionString(l_Encoded));
	}

	[Fact]
	public void LineOfMovementIsBlockedOnlyByAClosedTileBeyondTheFirstSteps()
	{
		PathingManager l_Pathing = CreatePathing();

		Assert.True(l_Pathing.CheckCollisionBetweenPoints(new Point(80, 10), new Point(120, 10), null));
		// From x = 98 the wall is two tiles ahead, too near to count, so there is no collision;
		// the third pair never reaches the wall.
		Assert.False(l_Pathing.CheckCollisionBetweenPoints(new Point(98, 10), new Point(120, 10), null));
		Assert.False(l_Pathing.CheckCollisionBetweenPoints(new Point(10, 10), new Point(60, 90), null));
	}

	[Fact]
	public void AWallOnOneSideOfARegionBorderBreaksThatEdge()
	{
		PathingManager l_Pathing = CreatePathing();
		GridRegion l_Region = l_Pathing.m_Regions.GetRegionFromPoint(new Point(2, 2));
		Assert.False(l_Region.CheckEdges());

		// Closing (40, 32) on that region's border makes CheckEdges report a change.
		l_Pathing.m_PathingMatrixGround1D[40 + 32 * l_Pathing.m_GridX] = 0;

		Assert.True(l_Region.CheckEdges());
	}

	[Fact]
	public void ManyRefreshesNeverJoinAWalledInPocketToTheAreaAroundIt()
	{
		PathingManager l_Pathing = CreatePathing();
		// A ring of closed tiles walls in a 2x2 pocket at (200, 200) on the wall's right side.
		for (int x = 199; x <= 202; x++)
		{
			for (int y = 199; y <= 202; y++)
			{
				// Ring cells sit at 199 and 202 on either axis, leaving 200 and 201 open inside.
				l_Pathing.m_PathingMatrixGround1D[x + y * l_Pathing.m_GridX] = (byte)(x == 199 || x == 202 || y == 199 || y == 202 ? 0 : 1);
			}
		}
		// The pocket's region is refreshed once, then again and again (each refresh re-flags the right side and the pocket).
		l_Pathing.m_Regions.MarkAsDirty(new Point(200, 200));
		Assert.True(EngineHost.RunUntil(() => !l_Pathing.m_Regions.IsSameRegion(new Point(200, 200), new Point(195, 195)), 100));

		for (int i = 0; i < 100; i++)
		{
			// Each pass re-checks the pocket's edges, and the pocket must stay apart from (195,
			// 195) every time.
			l_Pathing.m_Regions.CheckEdges(new Point(200, 200));
			Assert.False(l_Pathing.m_Regions.IsSameRegion(new Point(200, 200), new Point(195, 195)));
		}
	}
}
