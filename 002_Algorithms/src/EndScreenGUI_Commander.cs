/*
 * Shows the local player's commander progress after a match: model and name, stats with a
 * bracketed figure beside each, and an animated experience bar. ShowCommanderScreen fills the
 * labels and takes one of three bar paths (already at max level, staying in the same level, or
 * crossing into the next), each animated by a coroutine. While the panel is visible, Escape or the
 * A button calls the shared exit routine of EndScreenGUI_MatchStats.
 */
using System.Collections;
using UnityEngine;

public class EndScreenGUI_Commander : MonoBehaviour
{

	public GameObject m_Parent;

	public CharacterModelManager m_CommanderModels;

	public UILabel m_CommanderName;

	public UILabel m_Level;
	public UILabel m_ExpGainedLabel;
	public UILabel m_ExpLabel;

	public UISlider m_ExpBar;

	public UILabel m_TimePlayed;
	public UILabel m_TowersBuilt;
	public UILabel m_TowersDestroyed;
	public UILabel m_TowersLost;
	public UILabel m_UnitsKilled;
	public UILabel m_CowsKilled;
	public UILabel m_Accuracy;
	public UILabel m_Wins;
	public UILabel m_Losses;

	private void Update()
	{
		// Input is read only while the panel is shown, so the key cannot leave the match before
		// this screen appears.
		if (m_Parent.activeInHierarchy)
		{
			if (Input.GetKeyDown(KeyCode.Escape) ||
                MonoBehaviourSingletonPersistent<ControllerManager>.Instance.GetAnyXboxButtonDown(JoystickButton.A))
			{
				Continue();
			}
		}
	}

	public void Continue()
    {
		EndScreenGUI_MatchStats.ExitToMainMenu();
    }

	public void ShowCommanderScreen(CommanderProgressStats a_Stats)
	{
        m_Parent.SetActive(true);

		// The commander of the player on screen 0 picks the model and title; a commander not
		// listed leaves both unchanged.
		switch (ScreenManager.m_Instance.m_Screens[0].m_Player.m_Commander.CommanderID)
		{
			case CommanderCharacter.HUMAN_KNIGHT:
				m_CommanderModels.ShowCharacter("Commander");
				m_CommanderName.text = "HUMAN COMMANDER";
				break;
			case CommanderCharacter.HUMAN_PEON:
				m_CommanderModels.ShowCharacter("Peon");
				m_CommanderName.text = "HUMAN PEON";
				break;
			case CommanderCharacter.LIZARD_KNIGHT:
				m_CommanderModels.ShowCharacter("Brute");
				m_CommanderName.text = "LIZARD BRUTE";
				break;
			case CommanderCharacter.LIZARD_SHAMAN:
				m_CommanderModels.ShowCharacter("Shaman");
				m_CommanderName.text = "LIZARD SHAMAN";
				break;
		}

        PlayerStats PlayerStatsObj = MonoBehaviourSingleton<GameStatisticsManager>.Instance.GetPlayerStats(ScreenManager.m_Instance.m_Screens[0].m_Player.m_PlayerID);

		m_ExpGainedLabel.text = "+" + a_Stats.m_ExpGained.ToString("N0");
		m_ExpLabel.text = a_Stats.m_Exp.ToString("N0");

		// Each line pairs the a_Stats value with a bracketed figure from the game statistics for
		// the same player; the bracketed numbers are concatenated without N0 grouping.
		m_TimePlayed.text = EndScreenGUI_MatchStats.FormatTimeForEndScreen(a_Stats.m_TimePlayed) +
                                        " (+" + EndScreenGUI_MatchStats.FormatTimeForEndScreen(PlayerStatsObj.GetTimePlayed(true)) + ")";
		m_TowersBuilt.text = a_Stats.m_TowersBuilt.ToString("N0") + " (+" + PlayerStatsObj.GetTowersBuilt() + ")";
		m_TowersDestroyed.text = a_Stats.m_TowersDestroyed.ToString("N0") + " (+" + PlayerStatsObj.GetTowersDestroyed() + ")";
		m_TowersLost.text = a_Stats.m_TowersLost.ToString("N0") + " (+" + PlayerStatsObj.GetTowersLost() + ")";
		m_UnitsKilled.text = a_Stats.m_UnitsKilled.ToString("N0") + " (+" + PlayerStatsObj.GetUnitsKilled() + ")";
		m_CowsKilled.text = a_Stats.m_CowsKilled.ToString("N0") + " (+" + PlayerStatsObj.GetCowsKilled() + ")";
		m_Accuracy.text = EndScreenGUI_MatchStats.GetAccuracyString(a_Stats.m_Accuracy);
		m_Wins.text = a_Stats.m_Wins.ToString("N0");
		m_Losses.text = a_Stats.m_Losses.ToString("N0");

		// Experience before the match is recovered by subtracting the gain, and GetCurrentLevel is
		// offset by one to give the shown level. For example, Exp 1500 with a gain of 300 gives
		// BeforeExp 1200.
		int BeforeExp = a_Stats.m_Exp - a_Stats.m_ExpGained;
		int BeforeLevel = ExperienceTable.GetCurrentLevel(BeforeExp) + 1;
		int AfterLevel = ExperienceTable.GetCurrentLevel(a_Stats.m_Exp) + 1;

		// Total experience at the start of BeforeLevel is subtracted below, so the bar shows
		// progress within the level. For example, a mark of 1000 turns 1200 into 200.
		int BeforeLevelMark = ExperienceTable.GetTotalExperienceToThisLevel(BeforeLevel - 1);

		// Level 7 is treated as the top: the bar is pinned full and the gain label is cleared
		// instead of animated.
		if (BeforeLevel == 7)
		{
			m_ExpBar.value = 1.0f;
			m_ExpGainedLabel.text = string.Empty;
			m_ExpLabel.text = "Max Level";
		}
		else if (BeforeLevel == AfterLevel)
		{
			// Same level: the bar animates from the before value to the after value over 3
			// seconds. For example, 200 rises to 500 of a 1000-point level.
			StartCoroutine(DoExpBarAnimation(
				BeforeExp - BeforeLevelMark, 
				a_Stats.m_Exp - BeforeLevelMark, 
				ExperienceTable.GetExperienceNeededToLevelUp(BeforeLevel - 1), 
				BeforeLevel, 
				3.0f));
		}
        else
        {
			// Crossing a level: the after value is measured from the new level's start, and the
			// bar animates in two phases.
			int AfterLevelMark = ExperienceTable.GetTotalExperienceToThisLevel(AfterLevel - 1);

			StartCoroutine(DoExpBarAnimationLevelUp(
                BeforeExp - BeforeLevelMark,
                a_Stats.m_Exp - AfterLevelMark,
                ExperienceTable.GetExperienceNeededToLevelUp(BeforeLevel - 1),
                ExperienceTable.GetExperienceNeededToLevelUp(AfterLevel - 1),
                BeforeLevel,
                AfterLevel,
                3.0f));
        }
    }

	/// <summary>
	/// Lerps the bar and the current/total label from a_ExpBefore to a_ExpAfter over a_Duration. It
	/// uses real time, so a zero time scale does not stall it.
	/// </summary>
	private IEnumerator DoExpBarAnimation(int a_ExpBefore, int a_ExpAfter, int a_TotalThisLevel, int a_ThisLevel, float a_Duration)
	{
		m_Level.text = "Level " + a_ThisLevel;

		float _CurrentExp = a_ExpBefore;
		m_ExpBar.value = _CurrentExp / a_TotalThisLevel;

		m_ExpLabel.text = Mathf.RoundToInt(_CurrentExp).ToString("N0") + "/" + a_TotalThisLevel.ToString("N0");

		float _StartTime = Time.realtimeSinceStartup;
		// The loop exits before the percentage reaches 1, so the lines after it set the exact
		// final values.
		while (Time.realtimeSinceStartup - _StartTime < a_Duration)
		{
			float _Percentage = (Time.realtimeSinceStartup - _StartTime) / a_Duration;
			_CurrentExp = Mathf.Lerp(a_ExpBefore, a_ExpAfter, _Percentage);
			m_ExpBar.value = _CurrentExp / a_TotalThisLevel;

			m_ExpLabel.text = Mathf.RoundToInt(_CurrentExp).ToString("N0") + "/" + a_TotalThisLevel.ToString("N0");
            yield return null;
		}

		m_ExpBar.value = (float)a_ExpAfter / (float)a_TotalThisLevel;
		m_ExpLabel.text = a_ExpAfter.ToString("N0") + "/" + a_TotalThisLevel.ToString("N0");
	}

	/// <summary>
	/// Fills the bar to the end of the current level, then switches the level label. It then shows
	/// the max-level state or refills from 0 to a_ExpAfterNextLevel against the next level's total,
	/// each phase lasting a_Duration.
	/// </summary>
	private IEnumerator DoExpBarAnimationLevelUp(int a_ExpBeforeThisLevel, int a_ExpAfterNextLevel, int a_TotalThisLevel, int a_TotalNextLevel, 
                                                    int a_ThisLevel, int a_NextLevel, float a_Duration)
    {
		m_Level.text = "Level " + a_ThisLevel;

		float _CurrentExp = a_ExpBeforeThisLevel;
		m_ExpBar.value = _CurrentExp / a_TotalThisLevel;

		m_ExpLabel.text = Mathf.RoundToInt(_CurrentExp).ToString("N0") + "/" + a_TotalThisLevel.ToString("N0");

		float _StartTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - _StartTime < a_Duration)
		{
			float _Percentage = (Time.realtimeSinceStartup - _StartTime) / a_Duration;
			_CurrentExp = Mathf.Lerp(a_ExpBeforeThisLevel, a_TotalThisLevel, _Percentage);
            m_ExpBar.value = _CurrentExp / a_TotalThisLevel;

			m_ExpLabel.text = Mathf.RoundToInt(_CurrentExp).ToString("N0") + "/" + a_TotalThisLevel.ToString("N0");
			yield return null;
		}

		m_Level.text = "Level " + a_NextLevel;

        // Reaching level 7 here shows the same max-level state as ShowCommanderScreen.
        if (a_NextLevel == 7)
        {
            m_ExpBar.value = 1.0f;
            m_ExpGainedLabel.text = string.Empty;
            m_ExpLabel.text = "Max Level";
        }
        else
        {
            _StartTime = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup - _StartTime < a_Duration)
            {
                float _Percentage = (Time.realtimeSinceStartup - _StartTime) / a_Duration;
                _CurrentExp = Mathf.Lerp(0, a_ExpAfterNextLevel, _Percentage);
                m_ExpBar.value = _CurrentExp / a_TotalNextLevel;

                m_ExpLabel.text = Mathf.RoundToInt(_CurrentExp).ToString("N0") + "/" + a_TotalNextLevel.ToString("N0");
                yield return null;
            }
        }
	}

}
