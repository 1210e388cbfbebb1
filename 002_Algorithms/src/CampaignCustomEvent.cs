/*
 * Base for scripted campaign events: each event registers itself with the quest singleton in
 * Start, does its work when TriggerEvent is called, and writes its type and ID through
 * SerializeEvent. Subclasses override TriggerEvent, and those that save more state extend
 * SerializeEvent and set m_Type in their own Start.
 */
using UnityEngine;

public abstract class CampaignCustomEvent : MonoBehaviour
{
	protected bool m_EventFired = false;

	[SerializeField]
	protected int m_EventID;

	public int EventID { get {return m_EventID;} set{m_EventID = value;}}

	public enum EventType
	{
		ONPLAYERENTER,
		WAKESPAWNER,
		WAKEAITOWER,
		FIREPROJECTILE
	}
	/// <summary>
	/// Stays at its default, the first enum value, unless a subclass assigns it in Start;
	/// SerializeEvent writes it as an int.
	/// </summary>
	protected EventType m_Type;

	protected virtual void Start()
	{
		CampaignQuest.Instance.RegisterEvent(this);
	}

	[ContextMenu("Fire Event")]
	public void FireEvent()
	{
		TriggerEvent();
	}

	public virtual void TriggerEvent()
	{

	}

	public virtual void SerializeEvent(UnitySerializer a_US)
	{
		a_US.Serialize((int)m_Type);
		a_US.Serialize(m_EventID);
	}

	public virtual void LoadEvent(int[] a_PlayerIDs, string[] a_TowerIDs)
	{

	}

	[ContextMenu("Process All IDs")]
	public void ProcessAllIDSInScene()
	{
		CampaignCustomEvent[] _Events = FindObjectsOfType<CampaignCustomEvent>();
		for (int i = 0; i < _Events.Length; i++)
		{
			_Events[i].EventID = i + 1;
		}
	}
}
