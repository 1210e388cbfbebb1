/*
 * Enables each listed projectile on the campaign projectile singleton when triggered, and does
 * nothing when that singleton is absent.
 */
using UnityEngine;
using System.Collections.Generic;

public class Event_ActivateProjectiles : CampaignCustomEvent
{
	public List<ProjectileIdentifier> m_ProjecitlesToActivate;

	public override void TriggerEvent()
	{
		if (CampaignEnabledProjectiles.m_Instance != null)
		{
			for (int i = 0; i < m_ProjecitlesToActivate.Count; i++)
			{
				CampaignEnabledProjectiles.m_Instance.EnableProjectile(m_ProjecitlesToActivate[i]);
			}
		}
	}
}
