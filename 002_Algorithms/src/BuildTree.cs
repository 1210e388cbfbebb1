/*
 * Indexes the serialized build tree nodes by tower name when the object wakes, so later lookups by
 * name can find a node.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildTree : MonoBehaviour 
{
    public BuildTreeNode[] m_BuildTreeNodes;


    private Dictionary<string, BuildTreeNode> m_BuildTreeNodeRef = new Dictionary<string, BuildTreeNode>();

  
    void Awake()
    {

        for (int i = 0; i < m_BuildTreeNodes.Length; i++)
        {
            // A name that is already present is a duplicate: the first node keeps the key, and the
            // later one is reported by its 1-based position.
            if (!m_BuildTreeNodeRef.ContainsKey(m_BuildTreeNodes[i].m_TowerName))
            {
                m_BuildTreeNodeRef.Add(m_BuildTreeNodes[i].m_TowerName, m_BuildTreeNodes[i]);
            }
            else
            {
                Debug.LogError("Tower at position " + (i + 1) + " in the build tree contains an invalid name");
            }
        }

    }

    public void Initialize(string a_TowerName)
    {
        if (m_BuildTreeNodeRef.ContainsKey(a_TowerName))
        {
        }
    }

}
