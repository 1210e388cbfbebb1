/*
 * Fires linked events when tracked units die, either on every death or only once all targets are
 * dead, with an optional delay. Start subscribes to each tracked unit's death event, spawned
 * towers join through RegisterNewTower, and saving writes the living targets' owner and tower IDs
 * so loading can look the towers up again and resubscribe.
 */
using UnityEngine;
using System.Collections;

public class Event_OnTargetDestroyed : EventTriggerBase
{
	public Hitpoints[] m_ObjectsToTrack;
	public CampaignCustomEvent[] m_EventsToTrigger;
	public bool m_MustDestroyAll;
	int m_NumberOfTargets = 0;
	int m_KillTracker = 0;

	public bool m_DestroyOnTrigger;
	public float m_Delay;

	protected override void Start()
	{
		base.Start();
		m_Type = TriggerType.ONTARGETDESTROYED;
		for (int i = 0; i < m_ObjectsToTrack.Length; i++)
		{
			if (m_ObjectsToTrack[i] != null)
			{
				m_ObjectsToTrack[i].OnDeathEvent += OnTargetDestroyed;
				m_NumberOfTargets++;
			}
		}
	}

	/// <summary>
	/// Adds the tower to the array only if it is missing, but always subscribes and counts it.
	/// </summary>
	public void RegisterNewTower(Hitpoints a_Tower)
	{
		if (System.Array.IndexOf(m_ObjectsToTrack, a_Tower) < 0)
		{
			System.Array.Resize(ref m_ObjectsToTrack, m_ObjectsToTrack.Length + 1);
			m_ObjectsToTrack[m_ObjectsToTrack.Length - 1] = a_Tower;
		}
		a_Tower.OnDeathEvent += OnTargetDestroyed;
		m_NumberOfTargets++;
	}

	void OnTargetDestroyed()
	{
		if(! CampaignQuest.CampaignActive)
		{
			return;
		}

		if (m_MustDestroyAll)
		{
			m_KillTracker++;
			// With 3 targets the first two deaths return here and the third fires; further deaths
			// never match the total again.
			if (m_KillTracker != m_NumberOfTargets)
			{
				return;
			}
		}

		// Without m_MustDestroyAll, every death that gets this far fires the events again unless
		// the object was destroyed.
		if (m_Delay <= 0)
		{
			TriggerNow();
		}
		else
		{
			StartCoroutine(DelayedTrigger());
		}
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

	public override void SerializeTrigger(UnitySerializer a_US)
	{
		base.SerializeTrigger(a_US);

		// Writes the count of non-null targets first, then an owner and tower ID pair for each, in
		// the same order.
		int _Count = 0;
		for (int i = 0; i < m_ObjectsToTrack.Length; i++)
		{
			if (m_ObjectsToTrack[i] != null)
			{
				_Count++;
			}
		}
		a_US.Serialize(_Count);

		for (int i = 0; i < m_ObjectsToTrack.Length; i++)
		{
			if (m_ObjectsToTrack[i] != null)
			{
				a_US.Serialize(m_ObjectsToTrack[i].PlayerID);
				a_US.Serialize(m_ObjectsToTrack[i].GetComponent<TowerNode_Building>().m_TowerID);
			}
		}
	}

	public override void LoadTrigger(bool a_Triggered, int[] a_PlayerIDs, string[] a_Towers)
	{
		base.LoadTrigger(a_Triggered, a_PlayerIDs, a_Towers);
		// A fired trigger is gone, and its targets with it: nothing to re-register.
		if (a_Triggered)
		{
			return;
		}
		// Counters reset because the saved towers replace the list built in Start.
		m_NumberOfTargets = 0;
		m_KillTracker = 0;
		m_ObjectsToTrack = new Hitpoints[a_Towers.Length];
		for (int i = 0; i < a_Towers.Length; i++)
		{
			// Player IDs are 1-based, so the lookup uses index PlayerID - 1; the slot is already
			// filled, so RegisterNewTower only subscribes and counts it.
			m_ObjectsToTrack[i] = GameManager.Instance.m_TowerReferences[a_PlayerIDs[i] - 1][a_Towers[i]].m_HitPoints;
			RegisterNewTower(m_ObjectsToTrack[i]);
		}
	}
}
