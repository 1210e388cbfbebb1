/*
 * Has no trigger of its own; it runs its linked events when TriggerNow is called, then optionally
 * destroys itself after m_DestroyDelay seconds.
 */
using UnityEngine;

public class Event_WaitForTrigger : MonoBehaviour
{
	public CampaignCustomEvent[] m_TriggerEffect;
	public float m_DestroyDelay;
	public bool m_DestroyOnTrigger;

	public void TriggerNow()
	{
		for (int i = 0; i < m_TriggerEffect.Length; i++)
		{
			m_TriggerEffect[i].TriggerEvent();
		}

		if (m_DestroyOnTrigger)
		{
			Destroy(gameObject, m_DestroyDelay);
		}
	}
}
