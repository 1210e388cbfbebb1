/*
 * Checks JALVIBEXPathfinder on a 16x16 grid that WalledGrid builds and Flat flattens, then
 * EnvironmentHelper's coordinate conversions and ExperienceTable levels. Each pathfinding test
 * builds its own finder from the flattened grid. AssertWalkable then checks the returned path step
 * by step, starting from the start point. The coordinate test changes the static world bounds and
 * puts them back in a finally block, so later tests see the old value.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Map coordinates, A* pathfinding and the experience table, through the game's own classes.</summary>
public class GridPathingTests
{
	/// <summary>An open square grid with a wall down its middle column that leaves one row open.</summary>
	static byte[,] WalledGrid(int a_Size = 16, int a_GapRow = 15)
	{
		byte[,] l_Grid = new byte[a_Size, a_Size];
		for (int x = 0; x < a_Size; x++)
		{
			for (int y = 0; y < a_Size; y++)
			{
				// A cell is 0 (closed) only in column a_Size / 2 and off the gap row; with the
				// defaults the wall is column 8, open only at row 15.
				l_Grid[x, y] = (byte)(x == a_Size / 2 && y != a_GapRow ? 0 : 1);
			}
		}
		return l_Grid;
	}

	static byte[] Flat(byte[,] a_Grid)
	{
		// Copies a 16x16 grid only, laid out x fastest (index x + y * 16), so cell (8, 15) lands
		// at index 248.
		byte[] l_Flat = new byte[16 * 16];
		for (int x = 0; x < 16; x++)
		{
			for (int y = 0; y < 16; y++)
			{
				l_Flat[x + y * 16] = a_Grid[x, y];
			}
		}
		return l_Flat;
	}

	/// <summary>Each step moves to a neighbouring open cell and never cuts the corner of a wall.</summary>
	static void AssertWalkable(byte[,] a_Grid, Point a_Start, Point a_End, List<Point> a_Path)
	{
		Assert.NotNull(a_Path);
		// The path must end on the goal and leave the start out, so its first step is checked
		// against a_Start.
		Assert.Equal(a_End, a_Path[a_Path.Count - 1]);
		Assert.DoesNotContain(a_Start, a_Path);
		Point l_Prev = a_Start;
		foreach (Point l_Step in a_Path)
		{
			Assert.True(Mathf.Abs(l_Step.X - l_Prev.X) <= 1 && Mathf.Abs(l_Step.Y - l_Prev.Y) <= 1, "jump at " + l_Step);
			Assert.NotEqual(0, a_Grid[l_Step.X, l_Step.Y]);
			// For a diagonal step both orthogonal neighbours must be open; for a straight step
			// these two checks repeat the new cell or the previous one.
			Assert.NotEqual(0, a_Grid[l_Step.X, l_Prev.Y]);
			Assert.NotEqual(0, a_Grid[l_Prev.X, l_Step.Y]);
			l_Prev = l_Step;
		}
	}

	[Fact]
	public void FindPathGoesRoundTheWall()
	{
		EngineHost.Reset();
		byte[,] l_Grid = WalledGrid();
		JALVIBEXPathfinder l_Finder = new JALVIBEXPathfinder(Flat(l_Grid), 16, 16);

		List<Point> l_Path = l_Finder.FindPath(new Point(0, 0), new Point(15, 0));

		AssertWalkable(l_Grid, new Point(0, 0), new Point(15, 0), l_Path);
		// The wall's only opening is (8, 15), so any path from (0, 0) to (15, 0) must pass through
		// it.
		Assert.Contains(new Point(8, 15), l_Path);
	}

	[Fact]
	public void FindPathRefusesAWalledGoalAndTheStartItself()
	{
		JALVIBEXPathfinder l_Finder = new JALVIBEXPathfinder(Flat(WalledGrid()), 16, 16);

		// (8, 3) lies in the wall column and is closed; a start equal to the goal also gives null.
		Assert.Null(l_Finder.FindPath(new Point(0, 0), new Point(8, 3)));
		Assert.Null(l_Finder.FindPath(new Point(2, 2), new Point(2, 2)));
		Assert.NotNull(l_Finder.FindPath(new Point(0, 0), new Point(1, 1)));
	}

	[Fact]
	public void FindPathThatFollowsAnotherSearchStillFindsItsWay()
	{
		byte[,] l_Grid = WalledGrid();
		JALVIBEXPathfinder l_Finder = new JALVIBEXPathfinder(Flat(l_Grid), 16, 16);
		// Leftover state from an earlier search must not spoil the next one on the same finder.
		l_Finder.FindPath(new Point(15, 15), new Point(0, 15));

		List<Point> l_Path = l_Finder.FindPath(new Point(0, 0), new Point(15, 0));

		AssertWalkable(l_Grid, new Point(0, 0), new Point(15, 0), l_Path);
	}

	/// <summary>A long session's searches (more than the 65,536 a search counter tells apart) each still find their way.</summary>
	[Fact]
	public void FindPathStillFindsItsWayAfterALongSessionOfSearches()
	{
		JALVIBEXPathfinder l_Finder = new JALVIBEXPathfinder(Flat(WalledGrid()), 16, 16);

		// i runs from 0 through ushort.MaxValue, giving 65,536 searches on one finder.
		for (int i = 0; i <= ushort.MaxValue; i++)
		{
			Assert.NotNull(l_Finder.FindPath(new Point(0, 0), new Point(1, 0)));
		}
	}

	[Fact]
	public void WorldAndMatrixCoordinatesConvertBothWays()
	{
		Rect l_Old = EnvironmentHelper.m_WorldBounds;
		EnvironmentHelper.m_WorldBounds = new Rect(-50f, -50f, 100f, 100f);
		try
		{
			// With bounds (-50, -50, 100, 100) the world origin maps to the centre (128, 128); by
			// the next case 25 m moves 64 cells, with matrix X growing as world X falls and matrix
			// Y falling as world Z grows.
			Assert.Equal(new Point(128, 128), EnvironmentHelper.ConvertWorldPointToMatrix(Vector3.zero));
			Assert.Equal(new Point(192, 64), EnvironmentHelper.ConvertWorldPointToMatrix(new Vector3(-25f, 3f, 25f)));
			// Converting back gives height 0, so the 3 m of Y is not kept.
			Assert.Equal(new Vector3(-25f, 0f, 25f), EnvironmentHelper.ConvertMatrixPointToWorldPoint(new Point(192, 64)));
			// The map scale runs to 1024: the corner (-50, 50) is expected at (1024, 0).
			Assert.Equal(new Point(1024, 0), EnvironmentHelper.TranslateWorldToMapValue(new Vector3(-50f, 0f, 50f)));
		}
		finally
		{
			EnvironmentHelper.m_WorldBounds = l_Old;
		}
	}

	/// <summary>
	/// Each row pairs an experience total with the expected level; the last expects totals past the
	/// top threshold to stop at MAX_LEVEL.
	/// </summary>
	[Theory]
	[InlineData(0, 0)]
	[InlineData(2870, 2)]
	[InlineData(5000, 3)]
	[InlineData(16129, 6)]
	[InlineData(20000, ExperienceTable.MAX_LEVEL)]
	public void ExperienceGivesTheLevelWhoseThresholdItReached(int a_Experience, int a_Level)
	{
		Assert.Equal(a_Level, ExperienceTable.GetCurrentLevel(a_Experience));
	}
}
