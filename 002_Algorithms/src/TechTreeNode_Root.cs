/*
 * The root node is highlighted when selected and shown normally otherwise. It then updates its
 * children but never a parent.
 */
using UnityEngine;

public class TechTreeNode_Root : TechTreeNode_Unit
{
    public override void UpdateState(TechTreeNode a_refSource, TechTreeNode a_refSelectedNode, int a_iNodesRemoved)
    {
        if(a_refSelectedNode != this)
            m_refUIElement.ShowAsNormal(a_iNodesRemoved);
        else
            m_refUIElement.ShowAsHighlight(a_iNodesRemoved);

        UpdateChildren(a_refSource, a_refSelectedNode, a_iNodesRemoved);
    }
}
