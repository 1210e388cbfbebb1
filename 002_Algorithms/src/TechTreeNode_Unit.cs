/*
 * A unit node is highlighted when it or one of its weapon children is selected. It is shown
 * normally when the root or a node in its own branch is selected, and dimmed otherwise. It then
 * updates its children and its parent, each one hop farther away.
 */
using UnityEngine;

public class TechTreeNode_Unit : TechTreeNode
{
    public TowerNode_Building m_UnitPrefab = null;

    public override void UpdateState(TechTreeNode a_refSource, TechTreeNode a_refSelectedNode, int a_iNodesRemoved)
    {
        // Decide How to show
        if (a_refSelectedNode == this)
        {
            m_refUIElement.ShowAsHighlight(a_iNodesRemoved);
        }
        else if (a_refSelectedNode is TechTreeNode_Root)
        {
            m_refUIElement.ShowAsNormal(a_iNodesRemoved);
        }
        else if (a_refSelectedNode is TechTreeNode_Weapon && a_refSelectedNode.m_refParentNode == this)
        {
            m_refUIElement.ShowAsHighlight(a_iNodesRemoved);
        }
        else if (GetPrimaryBranchNode() == a_refSelectedNode.GetPrimaryBranchNode())
        {
            m_refUIElement.ShowAsNormal(a_iNodesRemoved);
        }
        else
        {
            m_refUIElement.ShowAsDim(a_iNodesRemoved);
        }

        UpdateChildren(a_refSource, a_refSelectedNode, a_iNodesRemoved);

        // Update Parent
        if (m_refParentNode != null && m_refParentNode != a_refSource)
        {
            m_refParentNode.UpdateState(this, a_refSelectedNode, a_iNodesRemoved + 1);
        }
    }
}
