/*
 * Keeps towers in a parent–child tree plus a static registry of every node. NewTowerNode creates
 * and registers a node, and Delete unregisters it. SetParentNode links a node in both directions.
 * DestroyThisNode marks the node only once, clears the camera selection if it points here and
 * notifies the parent. NotifyParentNodeDestroyed, coming from the parent, records how many steps
 * the node lies from the original destruction and destroys it too.
 */
using System.Collections.Generic;
using UnityEngine;

public class TowerNode
{
	#region Member Variables
    public List<TowerNode> m_ChildNodes = new List<TowerNode>();
	public GameObject m_ThisTowerGO;
	public TowerNode_Building m_ThisTowerBuilding;
	public TowerNode m_ParentNode;
	public TowerNode_Building m_Creator;
	
	public bool m_isBeingDestroyed;
	public int m_DestroyStep;
	public bool m_isWallSegment;
	
	public bool m_delayedDestroyOnLand;
	
	#region Static Tower Node List
	/// <summary>
	/// A node stays listed until Delete is called on it.
	/// </summary>
	public static List<TowerNode> AllTowerNodes = new List<TowerNode>();
	public static TowerNode NewTowerNode ( GameObject a_NodeGameObject = null , bool a_isWallSegment = false)
	{
		TowerNode newTowerNode = new TowerNode();
		AllTowerNodes.Add(newTowerNode);
		if(a_NodeGameObject != null)
		{
			newTowerNode.m_ThisTowerGO = a_NodeGameObject;
		}
		newTowerNode.m_isWallSegment = a_isWallSegment;
		return newTowerNode;
	}
	#endregion 
	
	#endregion Member Variables
	
	#region Member Functions
	public void AddChildNode (TowerNode a_NewChildTower)
	{m_ChildNodes.Add(a_NewChildTower);}
	
	public void RemoveChildNode (TowerNode a_Tower)
	{m_ChildNodes.Remove(a_Tower);}
	
	public void SetParentNode (TowerNode a_ParentTower)
	{
		m_ParentNode = a_ParentTower;
		a_ParentTower.AddChildNode(this);
	}
	
	public void NotifyParentNodeDestroyed ( TowerNode a_Parent, int a_DestroyStep )
	{	
		// Once marked, a node ignores further notices, so no node is processed twice.
		if(m_isBeingDestroyed)
			return;
		if(a_Parent == m_ParentNode)
		{
			// Each level adds one: a parent at step 2 gives its child step 3.
			m_DestroyStep =  a_DestroyStep + 1;
			DestroyThisNode();
		}
		else
		{
			// A mismatched parent only logs, and the node is left alive.
			Debug.LogError("TowerNode parent destroyed handling - Parent node mismatch. This: " + m_ThisTowerGO.name + " | From bad parent: " + a_Parent.m_ThisTowerGO.name + " | My real parent: " + m_ParentNode.m_ThisTowerGO.name);
		}

	}

    public void NotifyWallChildNodeDestroyed ( int a_DestroyStep )
    {
    }

    public void DestroyThisNode()
	{
		if(!m_isBeingDestroyed)
		{
            // The flag is set before anything else, so a repeat call does nothing.
            m_isBeingDestroyed = true;

			if(ScreenManager.m_Instance.getCameraControl().m_CurrentlySelectedNode == this)
			{
				ScreenManager.m_Instance.getCameraControl().m_CurrentlySelectedNode = null;
			}
			// Root nodes have no parent and skip the notice.
			if(m_ParentNode != null)
            {
                m_ParentNode.NotifyWallChildNodeDestroyed(m_DestroyStep);
            }
        }
	}
	
	public void Delete ()
	{
		AllTowerNodes.Remove(this);
	}

	#endregion Member Functions
}
