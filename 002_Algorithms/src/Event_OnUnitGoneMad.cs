using UnityEngine;
using System.Collections;

/// <summary>
/// Fires its events when tracked units go mad, after one unit or after all of them.
/// </summary>
public class Event_OnUnitGoneMad : EventTriggerBase
{
	public Hitpoints[] m_ObjectsToTrack;
	public CampaignCustomEvent[] m_EventsToTrigger;
	public bool m_MustMadAll;
	int m_NumberOfTargets = 0;
	int m_MadTracker = 0;

	public bool m_DestroyOnTrigger;
	public float m_Delay;

	protected override void Start()
	{
		base.Start();
		// Saved with the same type value that Event_OnTargetDestroyed uses, so SerializeTrigger adds its (empty) target count.
		m_Type = TriggerType.ONTARGETDESTROYED;
		for (int i = 0; i < m_ObjectsToTrack.Length; i++)
		{
			if (m_ObjectsToTrack[i] != null)
			{
				m_ObjectsToTrack[i].OnMadnessEffect += OnTargetGoneMad;
				m_NumberOfTargets++;
			}
		}
	}

	/// <summary>
	/// Removing the madness (a_Apply false) takes the unit back off the total.
	/// </summary>
	void OnTargetGoneMad(bool a_Apply)
	{
		if(! CampaignQuest.CampaignActive)
		{
			return;
		}

		if (!a_Apply)
		{
			if (m_MustMadAll)
			{
				m_MadTracker--;
			}
			return;
		}

		if (m_MustMadAll)
		{
			m_MadTracker++;
			if (m_MadTracker != m_NumberOfTargets)
			{
				return;
			}
		}

		if (m_Delay <= 0)
		{
			TriggerNow();
		}
		else
		{
			StartCoroutine(DelayedTrigger());
		}
	}

	/// <summary>
	/// Writes a target count of 0 after the base fields, as the loader reads one for this trigger type.
	/// </summary>
	public override void SerializeTrigger(UnitySerializer a_US)
	{
		base.SerializeTrigger(a_US);
		a_US.Serialize(0);
	}

	IEnumerator DelayedTrigger()
	{
		yield return new WaitForSeconds(m_Delay);
		TriggerNow();
	}

	void TriggerNow()
	{
		for (int i = 0; i < m_EventsToTrigger.Length; i++)
		{
			if (m_EventsToTrigger[i] != null)
			{
				m_EventsToTrigger[i].TriggerEvent();
			}
		}

		m_Triggered = true;
		if (m_DestroyOnTrigger)
		{
			Destroy(gameObject);
		}
	}
}
