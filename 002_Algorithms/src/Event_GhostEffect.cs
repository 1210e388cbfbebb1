/*
 * Calls TowerDestroyed with null on the player entry at index m_PlayerID - 1, so player 1 uses
 * index 0.
 */
using UnityEngine;

public class Event_GhostEffect : CampaignCustomEvent
{
	public int m_PlayerID;

	public override void TriggerEvent()
	{
		GameManager.Instance.m_PlayerList[m_PlayerID - 1].TowerDestroyed(null);
	}
}
