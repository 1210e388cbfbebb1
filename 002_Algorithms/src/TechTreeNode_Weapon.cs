/*
 * A weapon node is highlighted when it, its parent unit or a sibling weapon is selected. It is
 * hidden when the root or another branch is selected, and shown normally for other nodes in its
 * branch. It passes the update up to its parent but not to any children.
 */
using UnityEngine;

public class TechTreeNode_Weapon : TechTreeNode
{
    public Projectile_Base m_Projectile_BasePrefab;

    public override void UpdateState(TechTreeNode a_refSource, TechTreeNode a_refSelectedNode, int a_iNodesRemoved)
    {
        if (a_refSelectedNode == this)
        {
            m_refUIElement.ShowAsHighlight(a_iNodesRemoved);
        }
        else if (a_refSelectedNode == m_refParentNode)
        {
            m_refUIElement.ShowAsHighlight(a_iNodesRemoved);
        }
        else if (a_refSelectedNode is TechTreeNode_Weapon && a_refSelectedNode.m_refParentNode == m_refParentNode)
        {
            m_refUIElement.ShowAsHighlight(a_iNodesRemoved);
        }
        else if (a_refSelectedNode is TechTreeNode_Root)
        {
            m_refUIElement.Hide(a_iNodesRemoved);
        }
        else if (GetPrimaryBranchNode() == a_refSelectedNode.GetPrimaryBranchNode())
        {
            m_refUIElement.ShowAsNormal(a_iNodesRemoved);
        }
        else
        {
            m_refUIElement.Hide(a_iNodesRemoved);
        }

        if (m_refParentNode != null && m_refParentNode != a_refSource)
        {
            m_refParentNode.UpdateState(this, a_refSelectedNode, a_iNodesRemoved + 1);
        }
    }
}
