using UnityEngine;
using Xunit;

/// <summary>Barracks in real time: when they spawn.</summary>
public class SpawnerTests
{
	private static readonly Point[] s_Slots = { new Point(120, 120), new Point(121, 120), new Point(122, 120), new Point(123, 120), new Point(124, 120), new Point(125, 120), new Point(126, 120) };

	[Fact]
	public void RealTimeBarracksSpawnsOnceItsLandingStunAndCooldownHavePassed()
	{
		GameManager l_Game = UnitsKit.Match(false);
		UnitsKit.Tower(l_Game, 2, new Point(200, 200));
		UnitsKit.Spawner<UnitSpawner>(l_Game, 1, UnitsKit.Prefab<CombatAI>("Warrior"), s_Slots);
		Player l_Owner = l_Game.m_PlayerList[0];
		l_Game.StartCoroutine(l_Game.RealTimeTickCounter());

		EngineHost.RunUntil(() => Time.time >= 3.3f, 1000);
		int l_Early = l_Owner.WarriorsCount;
		EngineHost.RunUntil(() => Time.time >= 3.7f, 1000);

		Assert.Equal(0, l_Early);
		Assert.Equal(1, l_Owner.WarriorsCount);
	}
}
