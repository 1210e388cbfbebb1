using UnityEngine;
using Xunit;

/// <summary>The lizard AI's build-site graph in a campaign level of the start: its waypoints register by cluster, link by distance and building rules, and score by nearness to the human keep.</summary>
public class AIWaypointTests
{
	/// <summary>The start's second human level played until its quest is active: its AI's waypoint manager, linking within a_LinkDistance.</summary>
	private static AIWaypointManager PlayLevel(float a_LinkDistance)
	{
		CampaignKit.Boot(2, new System.Collections.Generic.List<string>());
		Assert.True(CampaignKit.PlayLevel("SP_Knight_1_2"));
		AIWaypointManager l_Graph = Object.FindObjectOfType<AIWaypointManager>();
		l_Graph.m_LinkDistance = a_LinkDistance;
		return l_Graph;
	}

	/// <summary>The level's build site a_Index moved a_X metres along +x from the human keep, a metre short of it on z, made a site of cluster a_Cluster for a_Type.</summary>
	private static AIWaypoint Site(int a_Index, int a_Cluster, TowerType a_Type, float a_X)
	{
		AIWaypoint l_Point = Object.FindObjectOfType<AIWaypointManager>().m_WayPointList[a_Index];
		l_Point.transform.position = MatchScene.SPAWNS[0] + new Vector3(a_X, 0f, -1f);
		l_Point.m_AIClusterGroup = a_Cluster;
		l_Point.m_DesiredTowerAtPoint = a_Type;
		return l_Point;
	}

	[Fact]
	public void WaypointsRegisterLinkByRulesAndScoreNearHumanTowers()
	{
		AIWaypointManager l_Graph = PlayLevel(10f);
		int l_Registered = GameManager.Instance.m_AIWaypoints[0].Count;
		AIWaypoint l_Keep = Site(0, 1, TowerType.eLizardmen_Building_Keep, 0f);
		AIWaypoint l_Outpost = Site(1, 1, TowerType.eLizardmen_Building_Outpost, 5f);
		AIWaypoint l_Barracks = Site(2, 1, TowerType.eLizardmen_Building_Barracks, 8f);
		AIWaypoint l_Other = Site(3, 2, TowerType.eLizardmen_Building_Outpost, 3f);

		l_Graph.GetAllWaypoints();
		l_Graph.LinkAllWaypoints();
		l_Graph.GenerateWaypointScore();

		Assert.Equal(4, l_Registered);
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
		AIWaypointManager l_Graph = PlayLevel(6f);
		AIWaypoint l_Keep = Site(0, 1, TowerType.eLizardmen_Building_Keep, 0f);
		AIWaypoint l_Camp = Site(1, 1, TowerType.eLizardmen_Building_WarCamp, 5f);
		AIWaypoint l_Barracks = Site(2, 1, TowerType.eLizardmen_Building_Barracks, 9f);
		AIWaypoint l_Workshop = Site(3, 1, TowerType.eLizardmen_Building_Workshop, 2f);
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
