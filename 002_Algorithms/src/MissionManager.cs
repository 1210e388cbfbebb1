/*
 * Singleton that holds the human and lizard model animations and finds a child Mission, inactive
 * ones included, by exact name, returning null when none matches.
 */
using UnityEngine;

public class MissionManager : MonoBehaviourSingleton<MissionManager>
{
	public Animation m_HumanModel;
	public Animation m_LizardModel;

	public Mission getMission(string a_MissionName)
	{
		foreach (Mission mission in GetComponentsInChildren<Mission>(true))
		{
			if (mission.m_MissionName.Equals(a_MissionName))
			{
				return mission;
			}
		}

		return null;
	}
}
