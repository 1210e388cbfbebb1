/*
 * Once active, loops forever: it waits the base cooldown, then fires each effect in turn with the
 * interval cooldown before each one. It starts on its own unless m_StartDisabled is set, in which
 * case a trigger starts it.
 */
using UnityEngine;
using System.Collections;

public class Event_TimedTrigger : CampaignCustomEvent
{
	public bool m_StartDisabled;
	public CampaignCustomEvent[] m_TriggerEffect;
	public float m_BaseCooldown;
	public float m_IntervalCooldown;
	bool m_Active;

	protected override void Start()
	{
		base.Start();
		if (!m_StartDisabled)
		{
			m_Active = true;
			StartCoroutine(SlowTrigger());
		}
	}

	public override void TriggerEvent()
	{
		// A running loop ignores further triggers, so the timing is never reset.
		if (m_Active)
		{
			return;
		}

		base.TriggerEvent();
		StopAllCoroutines();
		StartCoroutine(SlowTrigger());

		m_Active = true;
	}

	IEnumerator SlowTrigger()
	{
		while (true)
		{
			// With base 5 and interval 1 and two effects, they fire at 6 and 7 seconds, then at 13
			// and 14.
			yield return new WaitForSeconds(m_BaseCooldown);
			for (int i = 0; i < m_TriggerEffect.Length; i++)
			{
				yield return new WaitForSeconds(m_IntervalCooldown);
				m_TriggerEffect[i].TriggerEvent();
			}
		}
	}
}
