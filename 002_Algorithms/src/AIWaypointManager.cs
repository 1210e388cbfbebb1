/*
 * Builds and scores the graph of AI waypoints. GetAllWaypoints gathers every AIWaypoint in the
 * scene into m_WayPointList, which the linking and scoring methods read, so it has to run first.
 * LinkAllWaypoints and ConnectNodesOneWayFromStartNode join points of the same cluster group that
 * lie within m_LinkDistance and whose tower types CanConnect allows, the latter as a breadth-first
 * parent/child graph. GenerateWaypointScore seeds the points nearest player 0's towers and spreads
 * weight outward along m_ConnectedNodes. Groups listed in m_DisabledConstructionGroups are
 * reported as disabled until they are re-enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AIWaypointManager : MonoBehaviourSingleton<AIWaypointManager> 
{

	public float m_LinkDistance = 0;
	public AIWaypoint[] m_WayPointList;
	public bool m_ConstructionEnabled = true;
	public int[] m_DisabledConstructionGroups;


	/// <summary>
	/// Waypoints keyed by cluster group; GetAllWaypoints appends to it.
	/// </summary>
	Dictionary<int,List<AIWaypoint>> m_WaypointGroups = new Dictionary<int, List<AIWaypoint>>();

	[ContextMenu("Get All Waypoints")]
	public void GetAllWaypoints()
	{
		m_WayPointList = GameObject.FindObjectsOfType<AIWaypoint>();

		for(int i=0;i<m_WayPointList.Length;i++)
		{
			if(!m_WaypointGroups.ContainsKey(m_WayPointList[i].m_AIClusterGroup))
			{
				m_WaypointGroups[m_WayPointList[i].m_AIClusterGroup] = new List<AIWaypoint>(){m_WayPointList[i]};
			}
			else
			{
				m_WaypointGroups[m_WayPointList[i].m_AIClusterGroup].Add(m_WayPointList[i]);
			}
		}

	}

	public void EnableConstruction()
	{
		m_ConstructionEnabled = true;
	}

	/// <summary>
	/// A null disabled list means every group is enabled; otherwise a group is disabled if it
	/// appears anywhere in the list.
	/// </summary>
	public bool IsConstructionGroupEnabled(int a_Group)
	{
		if(m_DisabledConstructionGroups != null)
		{
			for(int i=0;i<m_DisabledConstructionGroups.Length;i++)
			{
                if (m_DisabledConstructionGroups[i] == a_Group)
                {
                    return false;
                }
			}
		}

		return true;
	}

	/// <summary>
	/// Matching entries are overwritten with -2 rather than removed, so the array keeps its length
	/// and IsConstructionGroupEnabled stops finding the group.
	/// </summary>
	public void EnableConstructionGroup(int a_Group)
	{
		for(int i=0;i<m_DisabledConstructionGroups.Length;i++)
		{
			if(m_DisabledConstructionGroups[i] == a_Group)
				m_DisabledConstructionGroups[i] = -2;
		}
	}


	[ContextMenu("Link All Waypoints")]
	public void LinkAllWaypoints()
	{
		// Each waypoint's m_ConnectedNodes is rebuilt from scratch against every other waypoint;
		// because CanConnect checks the pair in order, a link from i to j does not imply one from
		// j to i.
		for(int i=0;i<m_WayPointList.Length;i++)
		{
			List<AIWaypoint> tempList = new List<AIWaypoint>();
			int count = 0;
			for(int j=0;j<m_WayPointList.Length;j++)
			{
				if(m_WayPointList[i]==m_WayPointList[j]
				   || m_WayPointList[i].m_AIClusterGroup != m_WayPointList[j].m_AIClusterGroup
				   || !CanConnect(m_WayPointList[i],m_WayPointList[j]))
				   continue;
				
				if(Vector3.Distance(m_WayPointList[i].transform.position,m_WayPointList[j].transform.position)<m_LinkDistance)
				{
					count ++;
					tempList.Add(m_WayPointList[j]);
				}
			}

			m_WayPointList[i].m_ConnectedNodes = new AIWaypoint[count];
			for(int j=0;j<count;j++)
			{
				m_WayPointList[i].m_ConnectedNodes[j] = tempList[j];
			}
		}
	}

	public void GenerateWaypointScore()
	{
		for(int i=0;i<m_WayPointList.Length;i++)
		{
			m_WayPointList[i].m_CurrentScore = 0;
            m_WayPointList[i].m_BaseScore = 0;
            m_WayPointList[i].m_Visited = false;
		}

        // Each of player 0's towers adds 1.5 base score to its single nearest waypoint across all
        // groups; when distances tie, the earlier waypoint in the list keeps it.
        for (int i = 0; i < GameManager.Instance.m_PlayerList[0].m_Towers.Count; i++)
        {
			if(GameManager.Instance.m_PlayerList[0].m_Towers[i] == null)
				continue;

			float closestDistance = 0;
			AIWaypoint closestWayPoint = null;
            for (int j = 0; j < m_WayPointList.Length; j++)
            {
                if (j == 0)
                {
                    closestDistance = Vector3.Distance(GameManager.Instance.m_PlayerList[0].m_Towers[i].transform.position, m_WayPointList[j].transform.position);
                    closestWayPoint = m_WayPointList[j];
                }
                else
                {
                    float currentDistance = Vector3.Distance(GameManager.Instance.m_PlayerList[0].m_Towers[i].transform.position, m_WayPointList[j].transform.position);
                    if (closestDistance > currentDistance)
                    {
                        closestDistance = currentDistance;
                        closestWayPoint = m_WayPointList[j];
                    }
                }

            }

            closestWayPoint.m_BaseScore += 1.5f;
        }

        Queue<AIWaypoint> workingQueue = new Queue<AIWaypoint>();

        // Every seeded waypoint runs its own breadth-first spread, and m_Visited is reset
        // afterwards so the next seed can reach the same nodes.
        for (int i = 0; i < m_WayPointList.Length; i++)
        {
            if (m_WayPointList[i].m_BaseScore > 0)
            {
                workingQueue.Enqueue(m_WayPointList[i]);
                float currentWeight = m_WayPointList[i].m_BaseScore;
                int depth = 1;
                while (workingQueue.Count > 0)
                {
                    AIWaypoint a_Next = workingQueue.Dequeue();

                    for (int j = 0; j < a_Next.m_ConnectedNodes.Length; j++)
                    {
                        if (!a_Next.m_ConnectedNodes[j].m_Visited)
                        {
                            workingQueue.Enqueue(a_Next.m_ConnectedNodes[j]);
                            // A node with no score yet gets weight/depth, and one already scored
                            // gets weight/(score+depth), so overlapping seeds add less. With
                            // weight 1.5, a first reach at depth 1 gives 1.5, and a later seed
                            // reaching the same node at depth 3 adds 1.5/(1.5+3) ≈ 0.33.
                            a_Next.m_ConnectedNodes[j].m_CurrentScore += a_Next.m_ConnectedNodes[j].m_CurrentScore == 0 ? currentWeight / depth : currentWeight / (a_Next.m_ConnectedNodes[j].m_CurrentScore + depth);
                            a_Next.m_ConnectedNodes[j].m_Visited = true;
                        }
                    }

                    // Depth grows by 2 per dequeued node, not per JALVIBEX ring, so weight falls off
                    // with queue order rather than true hop distance.
                    depth += 2;

                }

                for (int j = 0; j < m_WayPointList.Length; j++)
                {
                    m_WayPointList[j].m_Visited = false;
                }

            }
        }
	}

	/// <summary>
	/// Breadth-first build outward from a_Start. Only waypoints in a_Start's group get their flags
	/// cleared and fresh two-slot parent and child arrays. Each dequeued node takes as children all
	/// same-group waypoints within m_LinkDistance that CanConnect accepts, except its own parents,
	/// and registers itself as their parent. A waypoint can gain several parents but is enqueued
	/// only the first time it is chosen as a child.
	/// </summary>
	public void ConnectNodesOneWayFromStartNode(AIWaypoint a_Start)
	{
		Queue<AIWaypoint> workingQueue = new Queue<AIWaypoint>();
		workingQueue.Enqueue(a_Start);

		for(int i=0;i<m_WayPointList.Length;i++)
		{
			if(a_Start.m_AIClusterGroup != m_WayPointList[i].m_AIClusterGroup)
				continue;

			m_WayPointList[i].ClearSettings();
			m_WayPointList[i].m_ParentNodes = new AIWaypoint[2];
			m_WayPointList[i].m_ChildrenNodes = new AIWaypoint[2];
		}

		while(workingQueue.Count>0)
		{
			AIWaypoint current = workingQueue.Dequeue();

			List<AIWaypoint> tempList = new List<AIWaypoint>();
			int count = 0;
			
			for(int i=0;i<m_WayPointList.Length;i++)
			{
				if(current==m_WayPointList[i]
				   || current.m_AIClusterGroup != m_WayPointList[i].m_AIClusterGroup)
				   continue;
				
				if(Vector3.Distance(current.transform.position,m_WayPointList[i].transform.position)<m_LinkDistance)
				{
					if(!CanConnect(current,m_WayPointList[i]))
						continue;

					//check if i'm your parent
					bool imYourParent = false;
					// Skipping the current node's parents stops a child link from pointing
					// straight back up to a node that already leads here.
					for(int j=0;j<current.m_ParentNodes.Length;j++)
					{
						if(current.m_ParentNodes[j] == m_WayPointList[i])
						{
							imYourParent = true;
							break;
						}
					}
					if(imYourParent)
						continue;

					count ++;
					m_WayPointList[i].AddParent(current);
					tempList.Add(m_WayPointList[i]);
				}
			}

			// Children are stored even if already visited, so a node reached from two parents
			// appears in both child arrays but is expanded only once.
			current.m_ChildrenNodes = new AIWaypoint[count];
			for(int i=0;i<count;i++)
			{
				current.m_ChildrenNodes[i] = tempList[i];
				if(!tempList[i].m_Visited)
				{
					tempList[i].m_Visited = true;
					workingQueue.Enqueue(tempList[i]);
				}
			}

		}

		// Parent arrays were grown by doubling; trimming leaves exactly m_ParentCount entries in
		// each.
		for(int i=0;i<m_WayPointList.Length;i++)
		{
			m_WayPointList[i].TrimParentArray();
		}
	}

	/// <summary>
	/// Directional rule for whether a_WaypointB may hang off a_WaypointA. Outpost, Temple, Ballista
	/// and WarCamp go under an Outpost or Keep; Barracks and Workshop go under a WarCamp; Lightning
	/// and Totem go under a Temple; Cannon and Trebuchet go under a Workshop. Every other pairing
	/// returns false.
	/// </summary>
	bool CanConnect(AIWaypoint a_WaypointA,AIWaypoint a_WaypointB)
	{
		switch(a_WaypointB.m_DesiredTowerAtPoint)
		{
			case TowerType.eLizardmen_Building_Outpost:
			case TowerType.eLizardmen_Building_Temple:
			case TowerType.eLizardmen_Building_Ballista:
			case TowerType.eLizardmen_Building_WarCamp:
				if(a_WaypointA.m_DesiredTowerAtPoint==TowerType.eLizardmen_Building_Outpost
				   || a_WaypointA.m_DesiredTowerAtPoint == TowerType.eLizardmen_Building_Keep)
				{
					return true;
				}
				break;
			case TowerType.eLizardmen_Building_Barracks:
					if(a_WaypointA.m_DesiredTowerAtPoint == TowerType.eLizardmen_Building_WarCamp)
					{
						return true;
					}
				break;
			case TowerType.eLizardmen_Building_Workshop:
					if(a_WaypointA.m_DesiredTowerAtPoint == TowerType.eLizardmen_Building_WarCamp)
					{
						return true;
					}
				break;
			case TowerType.eLizardmen_Building_Lightning:
			case TowerType.eLizardmen_Building_Totem:
				if(a_WaypointA.m_DesiredTowerAtPoint == TowerType.eLizardmen_Building_Temple)
				{
					return true;
				}
				break;
			case TowerType.eLizardmen_Building_Cannon:
			case TowerType.eLizardmen_Building_Trebuchet:
				if(a_WaypointA.m_DesiredTowerAtPoint == TowerType.eLizardmen_Building_Workshop)
				{
					return true;
				}
				break;
			default:break;

		}

		return false;

	}




}
