/*
 * Checks its target every frame and fires the linked events once HP reaches the maximum; without
 * m_DestroyOnTrigger it fires again on each frame the target stays full.
 */
using UnityEngine;

public class Event_OnTowerRepaired : MonoBehaviour
{
	public CampaignCustomEvent[] m_TriggerEffect;
	public Hitpoints m_Target;
	public bool m_DestroyOnTrigger;

	void Update()
	{
		if (m_Target.m_CurrentHP >= m_Target.m_MaximumHP)
		{
			for (int i = 0; i < m_TriggerEffect.Length; i++)
			{
				m_TriggerEffect[i].TriggerEvent();
			}

			if (m_DestroyOnTrigger)
			{
				Destroy(gameObject);
			}
		}
	}
}
