/*
 * Holds two trait chains, defensive and offensive, whose roots are unlocked at construction. It
 * finds traits by ID across both chains, classifies focus from the branch level sums, wires or
 * clears events on every node, resets with a refund, levels a node by branch index and depth, and
 * serializes levels to text. m_HasChanged is set by level-ups and resets but is not read in this
 * class.
 */
using UnityEngine;
using System;

public class TraitTree
{
    private TraitData m_DefensiveBranch;
    private TraitData m_OffensiveBranch;

    public bool m_HasChanged;

    public TraitTree(TraitData a_Defensive, TraitData a_Offensive)
    {
        m_DefensiveBranch = a_Defensive;
        // Both branches must be non-null. The roots are unlocked so their first node can be
        // levelled.
        m_DefensiveBranch.IsUnlocked = true;
        m_OffensiveBranch = a_Offensive;
        m_OffensiveBranch.IsUnlocked = true;
    }


    public TraitData DefensiveBranch
    {
        get
        {
            return m_DefensiveBranch;
        }
    }
    
    public TraitData OffensiveBranch
    {
        get
        {
            return m_OffensiveBranch;
        }
    }

    public TraitData GetTrait(TraitID a_TraitType)
    {
        // The defensive chain is searched first, so an ID present in both returns the defensive
        // node.
        TraitData trait = m_DefensiveBranch.GetTrait(a_TraitType);
        if (trait == null && m_OffensiveBranch != null)
        {
            trait = m_OffensiveBranch.GetTrait(a_TraitType);
        }

        return trait;
    }

    /// <summary>
    /// Exactly 6 on one side wins, with the left checked first; otherwise a total of 3 or less is
    /// Unskilled and anything else Balanced. For example 6 and 6 give LeftBranch, 2 and 1 give
    /// Unskilled, 4 and 2 give Balanced.
    /// </summary>
    public TraitFocus GetFocusType()
    {
        int leftSum = m_DefensiveBranch.BranchLevelSum;
        int rightSum = m_OffensiveBranch.BranchLevelSum;

        if (leftSum == 6)
        {
            return TraitFocus.LeftBranch;
        }

        if (rightSum == 6)
        {
            return TraitFocus.RightBranch;
        }

        if( leftSum + rightSum <= 3)
        {
            return TraitFocus.Unskilled;
        }

        return TraitFocus.Balanced;
    }

    public void HookupEventListeners(Action<bool, TraitID> a_OnUnlockedChanged, Action<int, TraitID> a_OnLevelChanged)
    {
        if (m_DefensiveBranch != null) { m_DefensiveBranch.RecursiveEventHookup(a_OnUnlockedChanged, a_OnLevelChanged); }
        if (m_OffensiveBranch != null) { m_OffensiveBranch.RecursiveEventHookup(a_OnUnlockedChanged, a_OnLevelChanged); }
    }
    
    public void DeactivateEventListeners()
    {
        if (m_DefensiveBranch != null) { m_DefensiveBranch.RecursiveDeactivateEvents(); }
        if (m_OffensiveBranch != null) { m_OffensiveBranch.RecursiveDeactivateEvents(); }
    }

    public int ResetTraits()
    {
        // The refund is the sum of every level removed from both chains.
        int pointRefund = m_DefensiveBranch.FullWipe() + m_OffensiveBranch.FullWipe();
        m_HasChanged = true;
        return pointRefund;
    }

    /// <summary>
    /// Branch 0 is defensive and 1 is offensive; a_Depth is counted from the root.
    /// </summary>
    public bool LevelUpTrait(int a_Branch, int a_Depth, int a_Level)
    {
        switch (a_Branch)
        {
            case 0:
                if (m_DefensiveBranch.LevelUp(a_Depth, a_Level)) { m_HasChanged = true; return true; }
                return false;
            case 1:

                if (m_OffensiveBranch.LevelUp(a_Depth, a_Level)) { m_HasChanged = true; return true; }
                return false;
            // A successful level-up sets the change flag; an out-of-range branch also sets it.
            default:
                m_HasChanged = true;
                return false;
        }
    }

    /// <summary>
    /// Writes the level directly, with no range check, no level or unlock event, and no child
    /// unlocking.
    /// </summary>
    public bool SetTraitLevel(TraitID a_TraitID, int a_Level)
    {
        if(m_DefensiveBranch != null)
        {
            TraitData traitToSet = m_DefensiveBranch.GetTrait(a_TraitID);
            if(traitToSet != null)
            {
                traitToSet.Level = a_Level;
                return true;
            }
        }
		if(m_OffensiveBranch != null)
        {
            TraitData traitToSet = m_OffensiveBranch.GetTrait(a_TraitID);
			if(traitToSet != null)
			{
				traitToSet.Level = a_Level;
				return true;
			}
        }

        return false;
       
    }

    /// <summary>
    /// Writes "index,level" pairs joined by commas for each branch, with "!" between branches.
    /// Defensive levels 2, 1 and offensive level 0 give "0,2,1,1!0,0".
    /// </summary>
    public string SeralizeTree()
    {
        string treeSeralized = string.Empty;

        for (int i = 0; i <= m_DefensiveBranch.ChildCount; i++)
        {
            treeSeralized = treeSeralized + i + ",";
            treeSeralized += m_DefensiveBranch.GetNodeAt(i).Level;
            if(i != m_DefensiveBranch.ChildCount)
            {
                treeSeralized += ",";
            }
        }

        treeSeralized += "!";

        for (int i = 0; i <= m_OffensiveBranch.ChildCount; i++)
        {
            treeSeralized = treeSeralized + i + ",";
            treeSeralized += m_OffensiveBranch.GetNodeAt(i).Level;
            if (i != m_OffensiveBranch.ChildCount)
            {
                treeSeralized += ",";
            }
        }

        return treeSeralized;
    }
}
