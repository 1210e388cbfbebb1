/*
 * Broadcasts a named dialogue message 3.5 seconds after being triggered; each trigger starts its
 * own delayed broadcast.
 */
using UnityEngine;
using System.Collections;

public class Event_PlayDialouge : CampaignCustomEvent
{
	public string m_DialougeToPlay;

	public override void TriggerEvent()
	{
		StartCoroutine(DelayedTrigger());
	}

	IEnumerator DelayedTrigger()
	{
		yield return new WaitForSeconds(3.5f);
		Fungus.Flowchart.BroadcastFungusMessage(m_DialougeToPlay);
	}
}
