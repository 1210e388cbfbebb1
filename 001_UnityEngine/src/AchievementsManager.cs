using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts achievement progress per user. This build has no platform achievement service, so progress
/// is kept for the run and unlocks are logged, like the Editor modules.
/// </summary>
public class AchievementsManager : MonoBehaviourSingletonPersistent<AchievementsManager>
{
	private Dictionary<string, int> m_Progress = new Dictionary<string, int>();

	/// <summary>
	/// Adds a_Increment to the user's progress, up to the achievement's maxValue.
	/// </summary>
	public void UpdateAchievementProgress(IConsoleUser a_ConsoleUser, AchievementData a_Achievement, int a_Increment)
	{
		if (a_Achievement == null)
		{
			Debug.LogWarning("Achievement progress for an unknown achievement ignored.");
			return;
		}

		string _Key = (a_ConsoleUser != null ? a_ConsoleUser.UserUniqueID : string.Empty) + "|" + a_Achievement.id;
		int _Old;
		m_Progress.TryGetValue(_Key, out _Old);
		int _New = Mathf.Min(_Old + a_Increment, a_Achievement.maxValue);
		m_Progress[_Key] = _New;

		if (_Old < a_Achievement.maxValue && _New >= a_Achievement.maxValue)
		{
			Debug.Log("Achievement unlocked: [" + a_Achievement.title + "].");
		}
	}
}
