/*
 * Base for campaign triggers: each trigger registers with the quest singleton in Start and saves
 * its type, ID and fired flag. Loading a fired trigger destroys it, and subclasses append their
 * own saved data after the base fields.
 */
using UnityEngine;

public class EventTriggerBase : MonoBehaviour
{
	public enum TriggerType
	{
		ONPLAYERENTER,
		ONTARGETDESTROYED
	}
	/// <summary>
	/// Defaults to ONPLAYERENTER unless a subclass sets it in Start.
	/// </summary>
	protected TriggerType m_Type;

	[SerializeField]
	protected int m_TriggerID;
	public int TriggerID { get { return m_TriggerID; } set { m_TriggerID = value; } }

	protected bool m_Triggered;

	protected virtual void Start()
	{
		CampaignQuest.Instance.RegisterTrigger(this);
	}

	public virtual void SerializeTrigger(UnitySerializer a_US)
	{
		a_US.Serialize((int)m_Type);
		a_US.Serialize(m_TriggerID);
		a_US.Serialize(m_Triggered);
	}

	/// <summary>
	/// Destroying an already fired trigger stops it from firing a second time after a load.
	/// </summary>
	public virtual void LoadTrigger(bool a_Triggered, int[] a_PlayerIDs, string[] a_Towers)
	{
		if (a_Triggered)
		{
			Destroy(gameObject);
			return;
		}
	}

	[ContextMenu("Process All IDs")]
	public void ProcessAllIDSInScene()
	{
		// Renumbers every trigger in the scene from 1 in FindObjectsOfType order.
		EventTriggerBase[] _TriggerList = FindObjectsOfType<EventTriggerBase>();
		for (int i = 0; i < _TriggerList.Length; i++)
		{
			_TriggerList[i].TriggerID = i + 1;
		}
	}
}
