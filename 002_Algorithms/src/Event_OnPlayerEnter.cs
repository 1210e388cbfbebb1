/*
 * Fires its linked events the first time a unit of the chosen player enters a radius. A coroutine
 * polls once a second, skips polls while the campaign is inactive, and stops once the trigger
 * fires or Disable is called.
 */
using UnityEngine;
using System.Collections;

public class Event_OnPlayerEnter : EventTriggerBase
{
	public int m_PlayerIDToTrigger;
	public float m_TriggerRadius;
	public CampaignCustomEvent[] m_TriggerEffect;
	public Hitpoints[] m_IgnoreList;
	public bool m_DestroyOnTrigger;

	protected override void Start()
	{
		base.Start();
		m_Type = TriggerType.ONPLAYERENTER;
		StartCoroutine(DelayedCheck());
	}

	public void Disable()
	{
		// The loop checks this flag only after its current one second wait.
		m_Triggered = true;
	}

	IEnumerator DelayedCheck()
	{
		while (! m_Triggered)
		{
			yield return new WaitForSeconds(1f);
			if(! CampaignQuest.CampaignActive)
			{
				continue;
			}
			// Only colliders on the layers in this mask are found.
			Collider[] hits = Physics.OverlapSphere(transform.position, m_TriggerRadius, 655360);
			foreach (Collider c in hits)
			{
				bool _Ignore = false;
				Hitpoints hp = c.GetComponent<Hitpoints>();
				if (hp != null)
				{
					if (hp.PlayerID == m_PlayerIDToTrigger)
					{
						for (int i = 0; i < m_IgnoreList.Length; i++)
						{
							if (m_IgnoreList[i] == hp)
							{
								_Ignore = true;
								break;
							}
						}

						if (_Ignore)
						{
							// An ignored unit moves on to the next collider, so another unit of
							// the same player can still fire the trigger.
							continue;
						}

						OnEnter();
						m_Triggered = true;
						break;
					}
				}
			}
		}
	}

	void OnEnter()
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
