using UnityEngine;
using Xunit;

/// <summary>A barracks raised by a builder shot on MP_1 sends warriors along the grid at the enemy's towers.</summary>
public class BarracksTests
{
	[Fact]
	public void ABarracksSpawnsOnItsOwnersTurnsAndItsWarriorsWalkTowardsTheEnemyKeep()
	{
		GameManager l_Manager = MatchScene.Start(true);
		Player l_Player = EconomyTests.MineGold(l_Manager);

		Assert.True(MatchKeys.FireAt(l_Player, 2, new Vector3(0f, 0f, 10f)));
		Assert.True(EngineHost.RunUntil(() => l_Player.m_Towers.Count == 3, 600));
		UnitSpawner l_Barracks = l_Player.m_Towers[2].GetComponent<UnitSpawner>();
		Assert.NotNull(l_Barracks);
		Assert.True(MatchScene.RunToTurn(l_Manager, 2));
		int l_OnOtherTurn = l_Player.WarriorsCount;
		for (int i = 0; i < 3; i++)
		{
			Assert.True(MatchKeys.EndTurn(l_Manager, new Vector3(20f, 0f, 30f)));
			Assert.True(MatchKeys.EndTurn(l_Manager, new Vector3(-20f, 0f, 30f)));
		}

		Assert.Equal(0, l_OnOtherTurn);
		Assert.Equal(3, l_Player.WarriorsCount);
		float l_From = l_Barracks.transform.position.HeightlessDistance(MatchScene.SPAWNS[1]);
		UnitAI l_First = (UnitAI)System.Linq.Enumerable.First(l_Player.m_UnitList.Values);
		Assert.True(l_First.transform.position.HeightlessDistance(MatchScene.SPAWNS[1]) < l_From - 4f);
	}
}
