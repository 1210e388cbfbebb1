using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The capture-and-hold objective: OccupyWaypoint counting turns for the team holding it, and the player's OccupyObjective.</summary>
public class OccupyWaypointTests
{
	private List<Player> m_Players = new List<Player>();

	/// <summary>A match on the start's map whose two players each hold an objective on the waypoint, and the waypoint with its inspector parts.</summary>
	private OccupyWaypoint CreateWaypoint(int a_RequiredTurns)
	{
		GameManager l_Game = MatchScene.Start(true);
		GameObject l_Object = new GameObject("Waypoint");
		l_Object.SetActive(false);
		OccupyWaypoint l_Waypoint = l_Object.AddComponent<OccupyWaypoint>();
		l_Waypoint.m_RequiredDuration = a_RequiredTurns;
		foreach (string l_Field in new[] { "m_InactiveTransform", "m_VRInactiveTransform", "m_ActiveTransform" })
		{
			GameObject l_Part = new GameObject(l_Field);
			l_Part.transform.parent = l_Object.transform;
			SetField(l_Waypoint, l_Field, l_Part);
		}
		Projector l_Fade = new GameObject("Fade").AddComponent<Projector>();
		l_Fade.material = new Material((Shader)null);
		SetField(l_Waypoint, "m_FadeRenderer", l_Fade);
		SetField(l_Waypoint, "m_TurnOffOnAwake", false);
		l_Object.SetActive(true);

		foreach (Player l_Player in l_Game.m_PlayerList)
		{
			l_Player.m_PlayerObjectives.Clear();
			l_Player.m_PlayerObjectives.Add(new OccupyObjective(l_Waypoint));
			m_Players.Add(l_Player);
		}
		return l_Waypoint;
	}

	private static void SetField(object a_Target, string a_Name, object a_Value)
	{
		a_Target.GetType().GetField(a_Name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(a_Target, a_Value);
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
