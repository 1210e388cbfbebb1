using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The capture-and-hold objective in a campaign level of the start: its zone (OccupyWaypoint) counting turns for the team holding it, and the player's OccupyObjective.</summary>
public class OccupyWaypointTests
{
	private List<Player> m_Players = new List<Player>();

	/// <summary>The start's second human level played until its quest is active: its mission's capture zone, needing a_RequiredTurns, and each player holding an objective on it.</summary>
	private OccupyWaypoint CreateWaypoint(int a_RequiredTurns)
	{
		CampaignKit.Boot(2, new List<string>());
		Assert.True(CampaignKit.PlayLevel("SP_Knight_1_2"));
		OccupyWaypoint l_Waypoint = Object.FindObjectOfType<Mission>().m_OccupyObjectiveWaypoints[0];
		l_Waypoint.m_RequiredDuration = a_RequiredTurns;
		foreach (Player l_Player in GameManager.Instance.m_PlayerList)
		{
			l_Player.m_PlayerObjectives.Clear();
			l_Player.m_PlayerObjectives.Add(new OccupyObjective(l_Waypoint));
			m_Players.Add(l_Player);
		}
		return l_Waypoint;
	}

	/// <summary>The keep of the player with the given one-based ID.</summary>
	private TowerNode_Building CreateTower(int a_PlayerID)
	{
		return m_Players[a_PlayerID - 1].m_Towers[0];
	}

	[Fact]
	public void HoldingTheWaypointForTheTurnsNeededCompletesTheOwnersObjective()
	{
		OccupyWaypoint l_Waypoint = CreateWaypoint(2);

		l_Waypoint.AddNewOccupant(CreateTower(2));
		l_Waypoint.UpdateIncrement();
		Assert.False(m_Players[1].m_PlayerObjectives[0].isComplete());
		l_Waypoint.UpdateIncrement();

		Assert.True(m_Players[1].m_PlayerObjectives[0].isComplete());
		Assert.False(m_Players[0].m_PlayerObjectives[0].isComplete());
		Assert.Equal("[s]Capture the objective and hold for 2 turns", m_Players[1].m_PlayerObjectives[0].GetDescription());
	}

	[Fact]
	public void WhenTheOwnersLastTowerFallsTheNextOccupantTakesOverFromZero()
	{
		OccupyWaypoint l_Waypoint = CreateWaypoint(2);
		TowerNode_Building l_First = CreateTower(1);
		l_Waypoint.AddNewOccupant(l_First);
		l_Waypoint.AddNewOccupant(CreateTower(2));
		l_Waypoint.UpdateIncrement();

		l_Waypoint.TowerDestroyed(l_First);
		l_Waypoint.UpdateIncrement();
		Assert.False(m_Players[0].m_PlayerObjectives[0].isComplete());
		Assert.False(m_Players[1].m_PlayerObjectives[0].isComplete());
		l_Waypoint.UpdateIncrement();

		Assert.True(m_Players[1].m_PlayerObjectives[0].isComplete());
		Assert.False(m_Players[0].m_PlayerObjectives[0].isComplete());
	}

	[Fact]
	public void AnEmptiedWaypointCountsNoMore()
	{
		OccupyWaypoint l_Waypoint = CreateWaypoint(1);
		TowerNode_Building l_Tower = CreateTower(1);
		l_Waypoint.AddNewOccupant(l_Tower);

		l_Waypoint.RemoveOccupant(l_Tower);
		l_Waypoint.UpdateIncrement();

		Assert.False(m_Players[0].m_PlayerObjectives[0].isComplete());
	}
}
