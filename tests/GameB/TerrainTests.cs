/*
 * Writes a stored map file for the start's map, starts the match, and checks what
 * EnvironmentManager and PathingManager read from it. The checks cover bounds, heights, closed
 * pathing cells and collision queries. WriteStoredMap runs before MatchScene.Start, which loads
 * the terrain from that file.
 */
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>The start's map loading its terrain data from a stored map, and the queries on it, through EnvironmentManager.</summary>
public class TerrainTests
{
	const string LEVEL = MatchScene.MAP;
	const char HEIGHT = 'n';

	/// <summary>Writes the stored map that the start's map reads in place of its own: 175 m square, flat, with pixels 512-519 on both axes blocked.</summary>
	static void WriteStoredMap()
	{
		char l_Sep = NetworkCodes.MESSAGE_DELIMITER;
		StringBuilder l_Map = new StringBuilder();
		// Four bounds fields, expected back as the world Rect (-87.5, 87.5, 175, 175).
		l_Map.Append("-87.5").Append(l_Sep).Append("87.5").Append(l_Sep).Append("175").Append(l_Sep).Append("175").Append(l_Sep);
		// A 1024 by 1024 height field filled with one character.
		l_Map.Append("1024").Append(l_Sep).Append("1024").Append(l_Sep).Append(HEIGHT, 1024 * 1024).Append(l_Sep);
		l_Map.Append("1024").Append(l_Sep).Append("1024").Append(l_Sep);
		for (int x = 0; x < 1024; x++)
		{
			for (int y = 0; y < 1024; y++)
			{
				l_Map.Append(x >= 512 && x < 520 && y >= 512 && y < 520 ? '1' : '0');
			}
		}
		// Three trailing zero fields end the record.
		l_Map.Append(l_Sep).Append('0').Append(l_Sep).Append('0').Append(l_Sep).Append('0').Append(l_Sep);
		string l_Folder = Path.Combine(Application.dataPath, "Resources", "CollisionMaps");
		Directory.CreateDirectory(l_Folder);
		File.WriteAllText(Path.Combine(l_Folder, LEVEL + ".txt"), l_Map.ToString());
	}

	[Fact]
	public void StoredMapLoadsIntoHeightsCollisionAndPathing()
	{
		WriteStoredMap();
		MatchScene.Start(true);
		EnvironmentManager l_Environment = Object.FindObjectOfType<EnvironmentManager>();
		int l_Callbacks = 0;

		l_Environment.FireOnInitialisedOrNow(() => l_Callbacks++);

		Assert.Equal(1, l_Callbacks);
		Assert.Equal(new Rect(-87.5f, 87.5f, 175f, 175f), EnvironmentHelper.m_WorldBounds);
		// Inside the bounds the height byte scales to 0 to 35 and shifts down by 15; outside them,
		// at x = 200, the height is 6.
		Assert.Equal(HEIGHT / 255f * 35f - 15f, l_Environment.GetHeightPosition(30f, -20f), 3);
		Assert.Equal(6f, l_Environment.GetHeightPosition(200f, 0f));
		// Blocked pixels 512 to 519 fall in pathing cells 128 and 129 at four pixels to a cell, so
		// (130, 128) stays open.
		Assert.True(PathingManager.m_Instance.CheckClosedState(new Point(128, 129)));
		Assert.False(PathingManager.m_Instance.CheckClosedState(new Point(130, 128)));
		// An open spot returns contacts with the flag clear; near the origin, inside the blocked
		// square, the call returns null and sets m_CollisionFound.
		Assert.NotEmpty(l_Environment.CheckCollision(40f, 40f, new Vector2(1f, 1f), 0f, null));
		Assert.False(l_Environment.m_CollisionFound);
		Assert.Null(l_Environment.CheckCollision(-0.7f, -0.7f, new Vector2(1f, 1f), 0f, null));
		Assert.True(l_Environment.m_CollisionFound);
	}
}
