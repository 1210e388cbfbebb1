/*
 * Checks units that act on turns: a lizard workshop and its worker, the map's cows, and a human
 * airship. Most steps end turns in pairs through MatchKeys.EndTurn, one for each player, so a pass
 * is one full round and the same player moves next.
 */
using UnityEngine;
using Xunit;

/// <summary>MP_1's other units: the lizards' workshop with its worker, the map's cows, and an airship launched by a builder shot.</summary>
public class UnitJobsTests
{
	/// <summary>The lizards build their workshop by a builder shot on their turn; returns them once the turn is back to the first player.</summary>
	private static Player BuildWorkshop(GameManager a_Manager)
	{
		// The workshop belongs to player 2, so player 1 ends their turn first.
		Player l_Player = a_Manager.m_PlayerList[1];
		Assert.True(MatchKeys.EndTurn(a_Manager, new Vector3(-20f, 0f, 30f)));
		// Icon looks up which keep icon builds the workshop instead of using a fixed number.
		Assert.True(MatchKeys.FireAt(l_Player, MatchKeys.Icon(l_Player, TowerType.eLizardmen_Building_Workshop), new Vector3(20f, 0f, 12f)));
		Assert.True(EngineHost.RunUntil(() => l_Player.m_Towers.Count == 2, 600));
		Assert.True(MatchScene.RunToTurn(a_Manager, 1));
		return l_Player;
	}

	[Fact]
	public void AWorkshopSendsOneWorkerOnItsOwnersTurnAboutTheirTowers()
	{
		GameManager l_Manager = MatchScene.Start(true);
		Player l_Player = BuildWorkshop(l_Manager);
		// Counted on player 1's turn; it must be 0.
		int l_OnOtherTurn = l_Player.m_WorkerList.Count;
		for (int i = 0; i < 2; i++)
		{
			Assert.True(MatchKeys.EndTurn(l_Manager, new Vector3(-20f, 0f, 30f)));
			Assert.True(MatchKeys.EndTurn(l_Manager, new Vector3(20f, 0f, 30f)));
		}

		Assert.Equal(0, l_OnOtherTurn);
		// After two rounds there is exactly one worker, listed among the player's units but not
		// counted as a warrior.
		WorkerAI l_Worker = Assert.Single(l_Player.m_WorkerList);
		Assert.Contains(l_Worker.transform, l_Player.m_UnitList.Keys);
		Assert.Equal(0, l_Player.WarriorsCount);
		// GameDKit.Get reads the worker's m_Roaming field by name.
		Assert.True(GameDKit.Get<bool>(l_Worker, "m_Roaming"));
		// The worker stays within 12 units of at least one of its owner's towers, measured without
		// height.
		Assert.True(System.Linq.Enumerable.Min(l_Player.m_Towers, a_Tower => a_Tower.transform.position.HeightlessDistance(l_Worker.transform.position)) < 12f);
	}

	[Fact]
	public void AWorkshopWhoseOwnersTowersHaveNoFreeCellAroundThemSendsNoWorkerAndTheTurnsGoOn()
	{
		GameManager l_Manager = MatchScene.Start(true);
		Player l_Player = BuildWorkshop(l_Manager);
		// Emptying each tower's surrounding slots leaves no free cell for a worker.
		l_Player.m_Towers.ForEach(a_Tower => a_Tower.m_SurroundingPathSlots = new System.Collections.Generic.List<Point>());
		// The owner's turn runs the workshop's spawn; a search that never ends would hang the game here.
		System.Threading.Tasks.Task<bool> l_Turns = System.Threading.Tasks.Task.Run(() => MatchKeys.EndTurn(l_Manager, new Vector3(-20f, 0f, 30f)) && MatchKeys.EndTurn(l_Manager, new Vector3(20f, 0f, 30f)));

		// The turns run on another task with a two-minute limit, so a hang fails the test instead
		// of blocking the run; both turn ends must also succeed.
		Assert.True(l_Turns.Wait(120000));
		Assert.True(l_Turns.Result);
		Assert.Empty(l_Player.m_WorkerList);
	}

	[Fact]
	public void TheMapsCowsAreNeutralAndWanderTheGridOnTheTurns()
	{
		GameManager l_Manager = MatchScene.Start(true);
		Assert.Equal(3, l_Manager.m_CowList.Count);
		// Start cells are kept by list index, so a move can be detected after one round.
		Point[] l_Start = System.Array.ConvertAll(l_Manager.m_CowList.ToArray(), a_Cow => a_Cow.m_CurrentPoint);

		Assert.True(MatchKeys.EndTurn(l_Manager, new Vector3(-20f, 0f, 30f)));
		Assert.True(MatchKeys.EndTurn(l_Manager, new Vector3(20f, 0f, 30f)));

		Assert.Equal(3, l_Manager.CowCount);
		// The cows are exactly the neutral units, and no player owns any unit.
		Assert.Equal(l_Manager.m_CowList, l_Manager.m_NeutralUnits);
		Assert.All(l_Manager.m_PlayerList, a_Player => Assert.Empty(a_Player.m_UnitList));
		// At least one cow has left its start cell.
		Assert.Contains(l_Manager.m_CowList, a_Cow => !a_Cow.m_CurrentPoint.Equals(l_Start[l_Manager.m_CowList.IndexOf(a_Cow)]));
	}

	[Fact]
	public void AnAirshipFliesOnAlongItsHeadingOnItsOwnersTurnsUntilItLeavesTheMap()
	{
		GameManager l_Manager = MatchScene.Start(true);
		Player l_Player = l_Manager.m_PlayerList[0];
		Assert.True(MatchKeys.FireAt(l_Player, MatchKeys.Icon(l_Player, TowerType.eHuman_Unit_Airship), new Vector3(-20f, 0f, 12f)));
		Assert.True(EngineHost.RunUntil(() => l_Player.m_Towers.Count == 2, 600));
		TowerNode_Building l_Ship = l_Player.m_Towers[1];
		FlyerBehaviour l_Flyer = l_Ship.GetComponent<FlyerBehaviour>();
		Assert.True(MatchScene.RunToTurn(l_Manager, 2));
		// The ship's z is sampled after it lands, after player 2's turn and after player 1's next
		// turn; only the owner's turn must move it by more than 2.
		float l_Landed = l_Ship.transform.position.z;
		Assert.True(MatchKeys.EndTurn(l_Manager, new Vector3(20f, 0f, 30f)));
		float l_OnOtherTurn = l_Ship.transform.position.z;
		Assert.True(MatchKeys.EndTurn(l_Manager, new Vector3(-20f, 0f, 30f)));
		float l_OnItsTurn = l_Ship.transform.position.z;

		Assert.Equal(new[] { l_Flyer }, l_Manager.m_FlyingList);
		Assert.Contains(l_Ship.transform, l_Player.m_UnitList.Keys);
		Assert.True(l_Ship.transform.position.y > 2f);
		// x stays at the target's -20, so the ship moves along z only.
		Assert.Equal(-20f, l_Ship.transform.position.x, 0);
		Assert.True(l_OnItsTurn > l_OnOtherTurn + 2f, l_Landed + " " + l_OnOtherTurn + " " + l_OnItsTurn);
		// Up to 40 more rounds until the ship is gone; then the flying list must be empty.
		for (int i = 0; i < 40 && l_Ship != null; i++)
		{
			Assert.True(MatchKeys.EndTurn(l_Manager, new Vector3(20f, 0f, 30f)));
			Assert.True(MatchKeys.EndTurn(l_Manager, new Vector3(-20f, 0f, 30f)));
		}
		Assert.True(l_Ship == null);
		Assert.Empty(l_Manager.m_FlyingList);
	}
}
