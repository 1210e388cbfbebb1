/*
 * Unlocks the build menu on each listed flinger tower when triggered.
 */
using UnityEngine;

public class Event_EnableTowerBuildMenu : CampaignCustomEvent
{
	public TowerNode_Flinger[] m_TowersToEnable;

	public override void TriggerEvent()
	{
		for (int i = 0; i < m_TowersToEnable.Length; i++)
		{
			m_TowersToEnable[i].m_DisableBuildMenu = false;
		}
	}
}
