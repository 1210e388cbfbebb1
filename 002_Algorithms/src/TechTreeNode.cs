/*
 * Base tech tree node, linked to a parent, child nodes and unlinked surrounding nodes, with
 * recursive walks over the whole connected tree. Each walk passes the node it came from as the
 * source and skips it, so it spreads out through children and up through the parent without
 * turning back. Select records this node on the tree, shows its info, starts UpdateState from it
 * at distance 0 and pans to it. Subclasses choose each node's look from the selected node and the
 * distance, which grows by one per hop. GetNeighbouringNode supplies the manager's directional
 * navigation, and Close hides every icon using the same distance counting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class TechTreeNode : MonoBehaviour
{
    public TechTree m_refTechTree = null;
    public TechTreeUIElement_Icon m_refUIElement = null;
    public TowerType m_eTechType = TowerType.eInvalid;

    public TechTreeNode m_refParentNode = null;
    public List<TechTreeNode> m_listChildNodes = null;
    public List<TechTreeNode> m_listUnlinkedSurroundingNodes = null;

    public Projectile m_ProjectilePrefab = null;

    public void Initialise()
    {
        // Ensure entire tree is active
        EnableTree(this);
    }

    /// <summary>
    /// Selection with snapping happens one frame after Open returns, through
    /// Coroutine_DelayedSelect.
    /// </summary>
    public void Open()
    {
        StartCoroutine(Coroutine_DelayedSelect(true));

    }

    /// <summary>
    /// Hides every icon, passing each node's distance from this one to its Hide call.
    /// </summary>
    public void Close()
    {
        HideTree(this, 0);
    }

    [ContextMenu("Select this node")]
    public virtual void Select(bool a_bSnapToTarget = false)
    {
        // Reselecting the selected node is ignored, so repeated input does not restart the tweens.
        if (m_refTechTree.m_refSelectedNode == this)
            return;

        m_refTechTree.m_refSelectedNode = this;
        m_refTechTree.m_refTechTreeManager.m_InfoPanel.DisplayUnitInfo(m_refUIElement);
        UpdateState(this, this, 0);

        // Without a pan component the view does not move; otherwise it pans smoothly, or jumps
        // when snapping.
        if (m_refTechTree.m_refPanComponent != null)
        {
            if (!a_bSnapToTarget)
                m_refTechTree.m_refPanComponent.PanToTarget(this.transform);
            else
                m_refTechTree.m_refPanComponent.SnapToTarget(transform);
        }
    }

    //----------
    // Search Methods
    //----------
    public TechTreeNode SearchTreeForUnitType(TowerType a_eTechType)
    {
        return SearchTreeForUnitType(this, a_eTechType);
    }

    /// <summary>
    /// Walks up the parents and returns the node whose parent is the root, the first node of this
    /// branch. Unit and weapon nodes compare these results to tell whether they share a branch.
    /// </summary>
    public TechTreeNode GetPrimaryBranchNode()
    {
        if(m_refParentNode is TechTreeNode_Root)
            return this;

        return m_refParentNode.GetPrimaryBranchNode();
    }

    /// <summary>
    /// Returns the first matching node, not the nearest, whose direction from here lies within
    /// Range degrees of a_vDirection. It checks the parent first, then children in list order, then
    /// unlinked neighbours unless constrained. The cone is 25 degrees, or 35 for the keyboard; for
    /// example, a child 30 degrees off the push is found only with the keyboard.
    /// </summary>
    public TechTreeNode GetNeighbouringNode(Vector3 a_vDirection, bool a_bConstrainToChildNodes = true, bool a_bControllerIsKeyboard = false)
    {
        float Range = 25f;

        if (a_bControllerIsKeyboard)
            Range += 10f;

        if (m_refParentNode != null)
        {
            Vector3 vToNeighbour = (m_refParentNode.transform.position - transform.position);
            if(Vector3.Angle(vToNeighbour, a_vDirection) < Range)
                return m_refParentNode;
        }

        if (m_listChildNodes != null && m_listChildNodes.Count > 0)
        {
            for (int i = 0; i < m_listChildNodes.Count; i++)
            {
                TechTreeNode refNeighbour = m_listChildNodes[i];
                // Children that are inactive, or whose icon alpha is below the minimum icon alpha
                // (hidden or still fading), cannot be reached. The parent is not checked this way.
                if (!refNeighbour.gameObject.activeSelf)
                    continue;

                if (refNeighbour.m_refUIElement.m_refWidget.alpha < refNeighbour.m_refUIElement.m_refSettingsComponent.m_fIconAlpha_Min)
                    continue;

                Vector3 vToNeighbour = (refNeighbour.transform.position - transform.position);
                if (Vector3.Angle(vToNeighbour, a_vDirection) < Range)
                    return refNeighbour;
            }
        }

        if (!a_bConstrainToChildNodes && m_listUnlinkedSurroundingNodes != null && m_listUnlinkedSurroundingNodes.Count > 0)
        {
            for (int i = 0; i < m_listUnlinkedSurroundingNodes.Count; i++)
            {
                TechTreeNode refNeighbour = m_listUnlinkedSurroundingNodes[i];
                if (!refNeighbour.gameObject.activeSelf)
                    continue;

                if (refNeighbour.m_refUIElement.m_refWidget.alpha < refNeighbour.m_refUIElement.m_refSettingsComponent.m_fIconAlpha_Min)
                    continue;

                Vector3 vToNeighbour = (refNeighbour.transform.position - transform.position);
                if (Vector3.Angle(vToNeighbour, a_vDirection) < Range)
                    return refNeighbour;
            }
        }

        return null;
    }

    /// <summary>
    /// Recursively activates every child object reachable from this node, walking down the children
    /// and up the parent while skipping the caller.
    /// </summary>
    protected void EnableTree(TechTreeNode a_refSource)
    {
        // Toggle child nodes
        if (m_listChildNodes != null && m_listChildNodes.Count > 0)
        {
            for (int i = 0; i < m_listChildNodes.Count; ++i)
            {
                if (m_listChildNodes[i] != a_refSource)
                {
                    if (!m_listChildNodes[i].gameObject.activeSelf)
                        m_listChildNodes[i].gameObject.SetActive(true);

                    if (m_listChildNodes[i] != a_refSource)
                        m_listChildNodes[i].EnableTree(this);
                }
            }
        }

        // Toggle parent node
        if (m_refParentNode != null && m_refParentNode != a_refSource)
        {
            m_refParentNode.EnableTree(this);
        }
    }

    /// <summary>
    /// Depth-first search over the whole graph in both directions, starting from this node. Returns
    /// null for eInvalid or when no node has the type.
    /// </summary>
    protected TechTreeNode SearchTreeForUnitType(TechTreeNode a_refSource, TowerType a_eTechType)
    {
        if (a_eTechType == TowerType.eInvalid)
            return null;

        if (a_eTechType == m_eTechType)
            return this;

        TechTreeNode refReturnNode = null;

        // Children are searched before the parent, and the first match is returned.
        if (m_listChildNodes != null && m_listChildNodes.Count > 0)
        {
            for (int i = 0; i < m_listChildNodes.Count; i++)
            {
                if (m_listChildNodes[i] == a_refSource)
                    continue;

                refReturnNode = m_listChildNodes[i].SearchTreeForUnitType(this, a_eTechType);
                if (refReturnNode != null)
                    return refReturnNode;
            }
        }

        if (m_refParentNode != null && m_refParentNode != a_refSource)
        {
            return m_refParentNode.SearchTreeForUnitType(this, a_eTechType);
        }

        return refReturnNode;
    }

    public abstract void UpdateState(TechTreeNode a_refSource, TechTreeNode a_refSelectedNode, int a_iNodesRemoved);

    /// <summary>
    /// Activates and updates each child except the selected node, recursing at distance plus one
    /// into every child but the caller.
    /// </summary>
    protected virtual void UpdateChildren(TechTreeNode a_refSource, TechTreeNode a_refSelectedNode, int a_iNodesRemoved)
    {
        if (m_listChildNodes == null)
            return;

        if (m_listChildNodes.Count <= 0)
            return;

        for (int i = 0; i < m_listChildNodes.Count; i++)
        {
            if (m_listChildNodes[i] != a_refSelectedNode)
            {
                if (!m_listChildNodes[i].gameObject.activeSelf)
                    m_listChildNodes[i].gameObject.SetActive(true);

                if (m_listChildNodes[i] != a_refSource)
                {
                    m_listChildNodes[i].UpdateState(this, a_refSelectedNode, a_iNodesRemoved + 1);
                }

            }
        }
    }

    /// <summary>
    /// Each reachable child object is activated before its icon is told to hide, and each node
    /// hides its own icon after its neighbours are handled.
    /// </summary>
    protected void HideTree(TechTreeNode a_refSource, int a_iNodesRemoved)
    {
        // Toggle child nodes
        if (m_listChildNodes != null && m_listChildNodes.Count > 0)
        {
            for (int i = 0; i < m_listChildNodes.Count; ++i)
            {
                if (m_listChildNodes[i] != a_refSource)
                {
                    if (!m_listChildNodes[i].gameObject.activeSelf)
                        m_listChildNodes[i].gameObject.SetActive(true);

                    m_listChildNodes[i].HideTree(this, a_iNodesRemoved + 1);
                }
            }
        }

        // Toggle parent node
        if (m_refParentNode != null && m_refParentNode != a_refSource)
        {
            m_refParentNode.HideTree(this, a_iNodesRemoved + 1);
        }

        // Icons farther from the starting node get a larger distance, which the icon uses for its
        // scale and start delay.
        m_refUIElement.Hide(a_iNodesRemoved);
    }

    IEnumerator Coroutine_DelayedSelect(bool a_bSnapToTarget)
    {
        yield return null;
        Select(a_bSnapToTarget);
    }
}
