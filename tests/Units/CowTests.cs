/*
 * Attaches a CowSpawner that clones the match's first cow to a keep. Twelve spawn turns must leave
 * ten cows, both in the cow count and among the neutral units.
 */
using UnityEngine;
using Xunit;

/// <summary>MP_1's neutral cows: a pasture spawner's cap.</summary>
public class CowTests
{
	[Fact]
	public void PastureSpawnsCowsUntilTenRoam()
	{
		GameManager l_Game = MatchScene.Start(true);
		CowSpawner l_Pasture = l_Game.m_PlayerList[0].m_Towers[0].gameObject.AddComponent<CowSpawner>();
		l_Pasture.m_UnitToSpawn = l_Game.m_CowList[0].gameObject;
		// One frame lets the added spawner start before the turns.
		EngineHost.RunFrame();

		for (int i = 0; i < 12; i++)
		{
			l_Pasture.SpawnTurn();
			EngineHost.RunFrames(2);
		}

		Assert.Equal(10, l_Game.CowCount);
		Assert.Equal(10, l_Game.m_NeutralUnits.Count);
	}
}
