/*
 * Runs whatever calls are wired to the UnityEvent when triggered.
 */
using UnityEngine;
using UnityEngine.Events;

public class Event_InvokeMethod : CampaignCustomEvent
{
	public UnityEvent myUnityEvent;

	public override void TriggerEvent()
	{
		myUnityEvent.Invoke();
	}
}
