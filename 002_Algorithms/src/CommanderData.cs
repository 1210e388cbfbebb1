/*
 * Holds one commander's identity, race, trait tree, experience-based level and match statistics,
 * along with a count of unspent trait points. The free count is recomputed from the level and the
 * branch levels already spent when the object is built or when experience is added. It is then
 * adjusted in step with trait resets and level-ups. Changes made through the FreeTraitPoints
 * property are reported to OnTraitPointsChanged.
 */
using System;

public class CommanderData
{
    private CommanderCharacter m_CharacterIdentity;
    private Race.RaceType m_Race;
    private TraitTree m_TraitList;

    private int m_Level = 1;
    private int m_Experience;

    private int m_Wins;
    private int m_Losses;

    private int m_TotalPlayTime;
    private int m_TowersDestroyed;
    private int m_UnitsKilled;
    private int m_TowersBuilt;
    private int m_CowsKilled;
    private float m_Accuracy;
    private int m_FreeTraitPoints;
    /// <summary>
    /// Raised by the FreeTraitPoints setter with the new value. The constructor writes the field
    /// directly, so no event fires for the starting value.
    /// </summary>
    public Action<int> OnTraitPointsChanged;

    public CommanderData(CommanderCharacter a_CommanderID,
                            int a_Experience,
                            int a_Wins,
                            int a_Losses,
                            int a_TowersDestroyed,
                            int a_UnitsKilled,
                            int a_TowersBuilt,
                            TraitTree a_TraitList,
                            Race.RaceType a_Race)
    {
        m_CharacterIdentity = a_CommanderID;
        m_Experience = a_Experience;
        m_Level = ExperienceTable.GetCurrentLevel(a_Experience);

        m_Wins = a_Wins;
        m_Losses = a_Losses;

        m_TowersDestroyed = a_TowersDestroyed;
        m_UnitsKilled = a_UnitsKilled;
        m_TowersBuilt = a_TowersBuilt;

        m_TraitList = a_TraitList;
        m_Race = a_Race;

        // Unspent points equal the level plus one, minus the levels already spent in both
        // branches. Example: level 3 with a defensive sum of 2 and an offensive sum of 1 gives 3 +
        // 1 - 2 - 1 = 1.
        m_FreeTraitPoints = m_Level + 1
                            - m_TraitList.DefensiveBranch.BranchLevelSum
                            - m_TraitList.OffensiveBranch.BranchLevelSum;
    }

    public TraitTree TraitList { get { return m_TraitList; } }
    public CommanderCharacter CommanderID { get { return this.m_CharacterIdentity; } }
    public int Level { get { return this.m_Level; } }
    public Race.RaceType Race { get { return m_Race; } }
    public int Experience { get { return this.m_Experience; } }
    public int Wins { get { return m_Wins; } }
    public int Losses { get { return m_Losses; } }
    public int TotalPlayTime { get { return m_TotalPlayTime; } }
    public int TowersDestroyed { get { return m_TowersDestroyed; } }
    public int UnitsKilled { get { return m_UnitsKilled; } }
    public int TowersBuilt { get { return m_TowersBuilt; } }
    public int CowsKilled { get { return m_CowsKilled; } }
    public float Accuracy { get { return m_Accuracy; } }
    public string CommanderTitle { get { return m_CharacterIdentity.ToString(); } }

    public int FreeTraitPoints
    {
        get
        {
            return m_FreeTraitPoints;
        }

        set
        {
            m_FreeTraitPoints = value;
            if (OnTraitPointsChanged != null)
            {
                OnTraitPointsChanged(m_FreeTraitPoints);
            }
        }
    }

    public void HookupEventListeners(Action<bool, TraitID> a_OnUnlockedChanged, Action<int, TraitID> a_OnLevelChanged)
    {
        m_TraitList.HookupEventListeners(a_OnUnlockedChanged, a_OnLevelChanged);
    }

    /// <summary>
    /// The level is recomputed from total experience rather than incremented, so one call can jump
    /// several levels. Free points are then rebuilt through the property, which raises
    /// OnTraitPointsChanged.
    /// </summary>
    public void AddExperience(int a_Experience)
    {
        m_Experience += a_Experience;
        m_Level = ExperienceTable.GetCurrentLevel(m_Experience);
        FreeTraitPoints = m_Level + 1
                            - m_TraitList.DefensiveBranch.BranchLevelSum
                            - m_TraitList.OffensiveBranch.BranchLevelSum;        
    }

    public void ResetTraits()
    {
        // Whatever number the tree's ResetTraits returns is added back to the free pool.
        FreeTraitPoints += m_TraitList.ResetTraits();
    }

    /// <summary>
    /// Points are checked before the tree is asked and are deducted only when the tree reports
    /// success, so a refused level-up costs nothing. Example: with 2 free points, an a_Level of 3
    /// is rejected without touching the tree.
    /// </summary>
    public void LevelUpTrait(int a_Branch, int a_Depth, int a_Level)
    {
        if(this.FreeTraitPoints >= a_Level)
        {
            if(m_TraitList.LevelUpTrait(a_Branch, a_Depth, a_Level))
            {
                FreeTraitPoints -= a_Level;
            }
        }
    }

    /// <summary>
    /// Writes the level into the tree without changing FreeTraitPoints.
    /// </summary>
    public void SetTrait(TraitID a_Trait, int a_Level)
    {
        m_TraitList.SetTraitLevel(a_Trait, a_Level);
    }
}
