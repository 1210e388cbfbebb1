using UnityEngine;
using Xunit;

/// <summary>The lizard AI's build-site graph on the start's map: waypoints register by cluster, link by distance and building rules, and score by nearness to the human keep.</summary>
public class AIWaypointTests
{
	/// <summary>A build site a_X metres along +x from the human keep, a metre short of it on z.</summary>
	private static AIWaypoint MakeWaypoint(int a_Cluster, TowerType a_Type, float a_X)
	{
		AIWaypoint l_Point = new GameObject("Waypoint").AddComponent<AIWaypoint>();
		l_Point.transform.position = MatchScene.SPAWNS[0] + new Vector3(a_X, 0f, -1f);
		l_Point.m_AIClusterGroup = a_Cluster;
		l_Point.m_DesiredTowerAtPoint = a_Type;
		return l_Point;
	}

	[Fact]
	public void WaypointsRegisterLinkByRulesAndScoreNearHumanTowers()
	{
		GameManager l_Manager = MatchScene.Start(true);
		AIWaypoint l_Keep = MakeWaypoint(1, TowerType.eLizardmen_Building_Keep, 0f);
		AIWaypoint l_Outpost = MakeWaypoint(1, TowerType.eLizardmen_Building_Outpost, 5f);
		AIWaypoint l_Barracks = MakeWaypoint(1, TowerType.eLizardmen_Building_Barracks, 8f);
		AIWaypoint l_Other = MakeWaypoint(2, TowerType.eLizardmen_Building_Outpost, 3f);
		AIWaypointManager l_Graph = new GameObject("Waypoints").AddComponent<AIWaypointManager>();
		l_Graph.m_LinkDistance = 10f;

		EngineHost.RunFrame();
		l_Graph.GetAllWaypoints();
		l_Graph.LinkAllWaypoints();
		l_Graph.GenerateWaypointScore();

		Assert.Equal(3, l_Manager.m_AIWaypoints[1].Count);
		Assert.Single(l_Manager.m_AIWaypoints[2]);
		Assert.Equal(new[] { l_Outpost }, l_Keep.m_ConnectedNodes);
		Assert.Empty(l_Outpost.m_ConnectedNodes);
		Assert.Empty(l_Barracks.m_ConnectedNodes);
		Assert.Empty(l_Other.m_ConnectedNodes);
		Assert.Equal(1.5f, l_Keep.m_BaseScore);
		Assert.Equal(1.5f, l_Outpost.m_CurrentScore);
		Assert.Equal(0f, l_Barracks.m_CurrentScore);
	}

	[Fact]
	public void OneWayLinksFromAStartNodeFollowTheBuildOrder()
	{
		MatchScene.Start(true);
		AIWaypoint l_Keep = MakeWaypoint(1, TowerType.eLizardmen_Building_Keep, 0f);
		AIWaypoint l_Camp = MakeWaypoint(1, TowerType.eLizardmen_Building_WarCamp, 5f);
		AIWaypoint l_Barracks = MakeWaypoint(1, TowerType.eLizardmen_Building_Barracks, 9f);
		AIWaypoint l_Workshop = MakeWaypoint(1, TowerType.eLizardmen_Building_Workshop, 2f);
		AIWaypointManager l_Graph = new GameObject("Waypoints").AddComponent<AIWaypointManager>();
		l_Graph.m_LinkDistance = 6f;
		l_Graph.GetAllWaypoints();

		l_Graph.ConnectNodesOneWayFromStartNode(l_Keep);

		Assert.Equal(new[] { l_Camp }, l_Keep.m_ChildrenNodes);
		Assert.Equal(2, l_Camp.m_ChildrenNodes.Length);
		Assert.Contains(l_Barracks, l_Camp.m_ChildrenNodes);
		Assert.Contains(l_Workshop, l_Camp.m_ChildrenNodes);
		Assert.Equal(new[] { l_Camp }, l_Barracks.m_ParentNodes);
		Assert.Empty(l_Keep.m_ParentNodes);
	}
}
