/*
 * Puts a waypoint marker or a target marker on each listed transform through the quest singleton,
 * skipping null entries.
 */
using UnityEngine;

public class Event_MarkTarget : CampaignCustomEvent
{
	public Transform[] m_TargetsToMark;
	public bool m_IsWaypoint;

	public override void TriggerEvent()
	{
		for (int i = 0; i < m_TargetsToMark.Length; i++)
		{
			if (m_TargetsToMark[i] != null)
			{
				// One flag applies to the whole list, so all entries get the same kind of marker.
				if (m_IsWaypoint)
				{
					CampaignQuest.Instance.SetupWaypointMarkerOnTransform(m_TargetsToMark[i]);
				}
				else
				{
					CampaignQuest.Instance.SetupTargetMarkerOnTransform(m_TargetsToMark[i]);
				}
			}
		}
	}
}
