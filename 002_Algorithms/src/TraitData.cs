/*
 * A node in a singly linked trait chain: each trait has at most one child, and a branch is the
 * chain starting at a root. Nodes are addressed by depth from the root. A node can be levelled
 * only while unlocked, and reaching m_LevelToUnlockChildAt unlocks its child. Recursive helpers
 * walk the chain for lookup, counting, level sums, event wiring and reset. Level and unlock
 * changes are reported through two delegate fields.
 */
using UnityEngine;
using System;

public class TraitData
{
    /// <summary>
    /// Plain assignable fields: setting one replaces any earlier listener instead of adding to it.
    /// </summary>
    public Action<bool, TraitID> OnUnlockStateChanged;
    public Action<int, TraitID> OnLevelChanged;

    private TraitID m_TraitID;

    private TraitData m_ChildTrait; // Next trait in the tree.

    private int m_Level;

    private int m_MaxLevel;

    private int m_LevelToUnlockChildAt;

    public string m_TraitSpriteID;

    private bool m_Unlocked;

    public TraitData(TraitID a_Trait, TraitData a_ChildTrait, int a_Level, int a_MaxLevel, int a_LevelToUnlockChildAt)
    {
        m_TraitID = a_Trait;
        m_ChildTrait = a_ChildTrait;
        m_Level = a_Level;
        m_MaxLevel = a_MaxLevel;
        m_LevelToUnlockChildAt = a_LevelToUnlockChildAt;

        m_TraitSpriteID = CommanderInfoHelper.GetTraitSpriteName(a_Trait);

        // A child whose starting level already meets the threshold is unlocked here; this node's
        // own lock state is not consulted.
        if (m_ChildTrait != null && m_Level >= m_LevelToUnlockChildAt) { m_ChildTrait.IsUnlocked = true; }
    }

    public int Level
    {
        get { return m_Level; }
        set { m_Level = value; }
    }

    public TraitID TraitID
    {
        get { return m_TraitID; }
    }

    public int MaxLevel
    {
        get { return m_MaxLevel; }
    }

    public int ChildLevel
    {
        get
        {
            if (m_ChildTrait != null)
            {
                return m_ChildTrait.Level;
            }
            return 0;
        }
    }

    /// <summary>
    /// Counts the nodes below this one: the root of a three-node chain returns 2, so valid depths
    /// run from 0 to ChildCount.
    /// </summary>
    public int ChildCount
    {
        get
        {
            if (m_ChildTrait != null)
            {
                int childsChildren = m_ChildTrait.ChildCount + 1;
                return childsChildren;
            }
            return 0;
        }
    }

    public TraitData ChildTrait
    {
        get { return m_ChildTrait; }
    }

    /// <summary>
    /// Depth 0 returns this node; a depth past the end returns null, so GetNodeAt(2) on a two-node
    /// chain is null.
    /// </summary>
    public TraitData GetNodeAt(int a_EdgeCount)
    {
        if (a_EdgeCount == 0)
        {
            return this;
        }
        else
        {
            if (m_ChildTrait != null)
            {
                return m_ChildTrait.GetNodeAt(a_EdgeCount - 1);
            }
        }

        return null;
    }

    public int BranchLevelSum
    {
        get
        {
            int levelSum = m_Level;
            // Summing stops at the first child with level 0, so levels 2, 0, 3 give 2.
            if (m_ChildTrait != null && m_ChildTrait.Level != 0) { levelSum += m_ChildTrait.BranchLevelSum; }
            return levelSum;
        }
    }

    public bool IsUnlocked
    {
        get { return m_Unlocked; }
        // The event fires on every assignment, even when the value does not change.
        set
        {
            m_Unlocked = value;
            if (OnUnlockStateChanged != null)
            {
                OnUnlockStateChanged(m_Unlocked, m_TraitID);
            }
        }
    }

    public TraitData GetTrait(TraitID a_Trait)
    {
        if (m_TraitID == a_Trait)
        {
            return this;
        }
        else
        {
            if (m_ChildTrait != null)
            {
                return m_ChildTrait.GetTrait(a_Trait);
            }
        }

        return null;
    }

    public void RecursiveEventHookup(Action<bool, TraitID> a_OnUnlockedChanged, Action<int, TraitID> a_OnLevelChanged)
    {
        OnUnlockStateChanged = a_OnUnlockedChanged;
        OnLevelChanged = a_OnLevelChanged;
        if (m_ChildTrait != null)
        {
            m_ChildTrait.RecursiveEventHookup(a_OnUnlockedChanged, a_OnLevelChanged);
        }
    }

    public void RecursiveDeactivateEvents()
    {
        OnUnlockStateChanged = null;
        OnLevelChanged = null;
        if (m_ChildTrait != null)
        {
            m_ChildTrait.RecursiveDeactivateEvents();
        }
    }

    /// <summary>
    /// a_ChildPointer counts steps down from this node, and each step requires the next node to be
    /// unlocked. At the target the node must be unlocked and must not pass its maximum: with max 3
    /// and level 2, adding 1 succeeds at 3, while adding 2 fails and leaves the level unchanged.
    /// </summary>
    public bool LevelUp(int a_ChildPointer, int a_Level)
    {
        // This is a child, so move to the next one.
        if (a_ChildPointer != 0)
        {
            if (m_ChildTrait != null)
            { 
                // This checks that the node you were trying to level up is unlocked.
                if (m_ChildTrait.IsUnlocked)
                {
                    return m_ChildTrait.LevelUp(a_ChildPointer - 1, a_Level);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // SHOULD NEVER REACH THIS POINT.
                return false;
            }
        }
        else
        {
            if (m_Unlocked)
            {
                if (m_Level + a_Level > m_MaxLevel)
                {
                    // MAX LEVELLED
                    return false;
                }
                else
                {
                    m_Level += a_Level;
                    // The level event fires before the child is unlocked, so listeners see the new
                    // level first.
                    if(OnLevelChanged != null)
                    {
                        OnLevelChanged(m_Level, m_TraitID);
                    }
                    if (m_ChildTrait != null && m_Level >= m_LevelToUnlockChildAt)
                    {
                        m_ChildTrait.IsUnlocked = true;
                    }

                    return true;
                }
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Zeroes this node and every descendant and returns the total removed as the refund; levels 2,
    /// 1, 0 refund 3.
    /// </summary>
    public int FullWipe()
    {
        int pointsRefund = m_Level;
        m_Level = 0;
        if(OnLevelChanged != null) 
        {
            OnLevelChanged(m_Level, m_TraitID);
        }

        if (m_ChildTrait != null)
        {
            pointsRefund += m_ChildTrait.FullWipe();
            // m_Level is 0 here, so the child is relocked whenever its threshold is above 0; a
            // threshold of 0 leaves it unlocked.
            if(m_LevelToUnlockChildAt > m_Level)
            {
                m_ChildTrait.IsUnlocked = false;
            }
        }

        return pointsRefund;
    }
}
