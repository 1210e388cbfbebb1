/*
 * Maps total experience to a level from 0 to 7, using a fixed table of cumulative thresholds built
 * in the static constructor. GetCurrentLevel clamps at both ends and otherwise binary-searches for
 * the highest level whose threshold is not above the experience. The other methods read the gaps
 * between thresholds to give level progress and level-up costs.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExperienceTable {
	private static Dictionary<int, int> m_ExperienceTable;
	public const int MAX_LEVEL = 7;
	static ExperienceTable()
	{
		m_ExperienceTable = new Dictionary<int, int>();

		m_ExperienceTable.Add(0, 0);
		m_ExperienceTable.Add(1, 1000);
		m_ExperienceTable.Add(2, 2870);
		m_ExperienceTable.Add(3, 4980);
		m_ExperienceTable.Add(4, 7310);
		m_ExperienceTable.Add(5, 9930);
		m_ExperienceTable.Add(6, 12860);
		m_ExperienceTable.Add(7, 16130);
	}

    /// <summary>
    /// Example: 3000 experience searches levels 0 to 6. It checks level 3 (4980, too high), then
    /// level 1 (1000, and level 2's 2870 is also below), then level 2, where level 3's 4980 is
    /// above, giving level 2. Negative experience returns 0.
    /// </summary>
    public static int GetCurrentLevel(int a_Experience)
    {
        if(a_Experience >= m_ExperienceTable[MAX_LEVEL])
        {
            return MAX_LEVEL;
        }
        else if(a_Experience <= m_ExperienceTable[0])
        {
            return 0;
        }
        else
        {
            return RecursiveLevelSearch(0, MAX_LEVEL - 1, a_Experience);
        }
    }

    private static int RecursiveLevelSearch(int a_MinLevel, int a_MaxLevel, int a_CurrentExperience)
    {
        // The midpoint rounds down; for example, 0 and 6 give 3.
        int searchLevel = (a_MaxLevel - a_MinLevel) / 2 + a_MinLevel;
        if(m_ExperienceTable[searchLevel] == a_CurrentExperience)
        {
            return searchLevel;
        }
        else if (m_ExperienceTable[searchLevel] > a_CurrentExperience)
        {
            return RecursiveLevelSearch(a_MinLevel, searchLevel, a_CurrentExperience);
        }
        else
        {
            // searchLevel never exceeds 6 because the search starts at MAX_LEVEL - 1, so
            // searchLevel + 1 is at most 7 and stays in the table.
            if(m_ExperienceTable[searchLevel + 1] > a_CurrentExperience)
            {
                return searchLevel;
            }
            else
            {
                return RecursiveLevelSearch(searchLevel + 1, a_MaxLevel, a_CurrentExperience);
            }
        }
    }

    /// <summary>
    /// Returns the fraction of the way from a_Level's threshold to the next one; for example, level
    /// 2 with 3000 gives 130 / 2110 ≈ 0.062. The top level returns 0, and experience outside the
    /// level's range gives values below 0 or above 1.
    /// </summary>
    public static float GetPercentageOfLevel(int a_Level, int a_CurrentExperience)
    {
        if(a_Level < m_ExperienceTable.Count - 1)
        {
            float percentage = ((float)a_CurrentExperience - (float)m_ExperienceTable[a_Level]) / ((float)m_ExperienceTable[a_Level + 1] - (float)m_ExperienceTable[a_Level]);
            return percentage;
        }
        return 0;
    }

    /// <summary>
    /// For example, level 2 needs 4980 - 2870 = 2110. Level 7 and unknown levels give 0.
    /// </summary>
    public static int GetExperienceNeededToLevelUp(int a_CurrentLevel)
    {
        if(m_ExperienceTable.ContainsKey(a_CurrentLevel) && m_ExperienceTable.ContainsKey(a_CurrentLevel + 1))
        {
            return m_ExperienceTable[a_CurrentLevel + 1] - m_ExperienceTable[a_CurrentLevel];
        }
        return 0;
    }

    /// <summary>
    /// Returns the cumulative threshold for a_Level, or 0 for levels not in the table.
    /// </summary>
    public static int GetTotalExperienceToThisLevel(int a_Level)
    {
        if(m_ExperienceTable.ContainsKey(a_Level))
        {
            return m_ExperienceTable[a_Level];
        }
        return 0;
    }
}
