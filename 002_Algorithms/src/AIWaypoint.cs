/*
 * A map point where the AI wants a given tower type. Points are grouped by cluster and linked to
 * nearby points. On Start each waypoint registers itself in GameManager's per-cluster lists, and
 * AIWaypointManager later fills in its parent, child and connected arrays and its scores. Whether
 * it is occupied is found by scanning the human player's towers, and the result is then cached in
 * m_Occupier.
 */
using UnityEngine;


[SerializeField]
public class AIWaypoint : MonoBehaviour
{
	const int AI_PLAYERID = 2;
	const int HUMAN_PLAYERID = 1;

	private TowerNode_Building m_Occupier;

	/// <summary>
	/// Number of used slots in m_ParentNodes; ClearSettings resets it to zero.
	/// </summary>
	private int m_ParentCount;
	public int m_AIClusterGroup = -1;
	public float m_DesiredRadius;
	public TowerType m_DesiredTowerAtPoint;

	public float m_CurrentScore = 0;
    public float m_BaseScore = 0.0f;

	/// <summary>
	/// True once a human tower of the desired type has been found within m_DesiredRadius; after the
	/// first hit the cached m_Occupier answers without a rescan.
	/// </summary>
	public bool IsWaypointOccupied
	{
		get
		{
			if(m_Occupier != null)
				return true;

			return IsOccupied();
		}
	}

	public bool m_Visited = false;

	public AIWaypoint[] m_ParentNodes;
	public AIWaypoint[] m_ChildrenNodes;
	public AIWaypoint[] m_ConnectedNodes;
	
	void Start () 
	{
		// Waypoints sharing a cluster group go into one list, created by the first waypoint of
		// that group, so ungrouped points (-1) share a list too.
		if(GameManager.Instance.m_AIWaypoints.ContainsKey(m_AIClusterGroup))
		{
			GameManager.Instance.m_AIWaypoints[m_AIClusterGroup].Add(this);
		}
		else
		{
			GameManager.Instance.m_AIWaypoints.Add(m_AIClusterGroup,new System.Collections.Generic.List<AIWaypoint>{this});
		}
	}

    bool IsOccupied()
    {
        for (int i = 0; i < GameManager.Instance.m_PlayerList[HUMAN_PLAYERID].m_Towers.Count; i++)
        {
			if(GameManager.Instance.m_PlayerList[HUMAN_PLAYERID].m_Towers[i] != null
				&& GameManager.Instance.m_PlayerList[HUMAN_PLAYERID].m_Towers[i].m_eTechType == m_DesiredTowerAtPoint)
			{
				// The tower must be strictly inside the radius; the first match in tower-list
				// order is cached as the occupier.
				if(Vector3.Distance(GameManager.Instance.m_PlayerList[HUMAN_PLAYERID].m_Towers[i].transform.position,transform.position)<m_DesiredRadius)
				{
					m_Occupier = GameManager.Instance.m_PlayerList[HUMAN_PLAYERID].m_Towers[i];
					return true;
				}
			}
        }

        return false;
    }

	public void GenerateWaypointScore()
	{
		// Starts at 100 and is divided by the distance to each of player 0's towers, so towers 10
		// and 5 units away give 100/10/5 = 2; more or closer towers lower it.
		float score = 100;

		for(int i=0;i<GameManager.Instance.m_PlayerList[0].m_Towers.Count;i++)
		{
			if(GameManager.Instance.m_PlayerList[0].m_Towers[i] == null)
				continue;
			float distance = Vector3.Distance(transform.position,GameManager.Instance.m_PlayerList[0].m_Towers[i].transform.position);
			score /= distance;
		}

		m_CurrentScore = score;
	}

	public void ClearSettings()
	{
		m_ParentCount = 0;
		m_Visited = false;
	}
	
	/// <summary>
	/// Appends to m_ParentNodes and doubles its length when full, so two slots grow to four on the
	/// third parent; TrimParentArray later removes the spare slots.
	/// </summary>
	public void AddParent(AIWaypoint a_Parent)
	{
		m_ParentCount ++;
		if(m_ParentCount> m_ParentNodes.Length)
		{
			AIWaypoint[] tempArray = new AIWaypoint[m_ParentNodes.Length*2];
			System.Array.Copy(m_ParentNodes,tempArray,m_ParentNodes.Length);
			m_ParentNodes = tempArray;
		}
		
		m_ParentNodes[m_ParentCount-1] = a_Parent;
	}
	
	public void TrimParentArray()
	{
		AIWaypoint[] trimmedArray = new AIWaypoint[m_ParentCount];
		System.Array.Copy(m_ParentNodes,trimmedArray,m_ParentCount);
		m_ParentNodes = trimmedArray;
	}

    void OnDrawGizmos()
	{
		Gizmos.color = Color.black;
		Gizmos.DrawWireSphere(transform.position,m_DesiredRadius);

		if(m_AIClusterGroup != -1)
		{
			// Seeding with the cluster group gives every point of a group the same colour on each
			// repaint.
			UnityEngine.Random.seed = m_AIClusterGroup * 50;
			Gizmos.color = new Color(UnityEngine.Random.Range (0.2f,1),UnityEngine.Random.Range (0.2f,1),UnityEngine.Random.Range (0.2f,1),1);
			Gizmos.DrawSphere(transform.position,1);
		}
		else
		{
			Gizmos.DrawSphere(transform.position,1);
		}		
		for(int i=0;i<m_ConnectedNodes.Length;i++)
		{
			Gizmos.DrawLine(transform.position,m_ConnectedNodes[i].transform.position);
		}
	}

	[ContextMenu("Generate Links From Here")]
	public void GenerateLinksFromHere()
	{
		AIWaypointManager.Instance.ConnectNodesOneWayFromStartNode(this);
	}
}
