/*
 * Wakes AI flinger towers when triggered by activating their inactive AI shots and showing an
 * alert pip on each tower that had one. Saving appends the towers' owner and tower IDs.
 */
using UnityEngine;

public class Event_WakeAITower : CampaignCustomEvent
{
	public TowerNode_Flinger[] m_Towers;

	protected override void Start()
	{
		base.Start();
		m_Type = EventType.WAKEAITOWER;
	}

	public override void TriggerEvent()
	{
		for (int i = 0; i < m_Towers.Length; i++)
		{
			// Reset for each tower, so each woken tower gets at most one pip.
			bool _DisplayAlert = false;
			if (m_Towers[i] != null)
			{
				for (int j = 0; j < m_Towers[i].m_AIShots.Count; j++)
				{
					// Towers whose shots are all active already get no pip.
					if (! m_Towers[i].m_AIShots[j].Active)
					{
						m_Towers[i].m_AIShots[j].Active = true;
						if (! _DisplayAlert)
						{
							ScreenManager.m_Instance.m_Screens[0].m_GUIScreen.m_PipManager.GenerateNewPip(m_Towers[i].transform, PipType.ALERT, 0, ScreenManager.m_Instance.m_Screens.Count);
							_DisplayAlert = true;
						}
					}
				}
			}
		}
	}

	public override void SerializeEvent(UnitySerializer a_US)
	{
		base.SerializeEvent(a_US);

		// Writes the count of non-null towers, then an owner and tower ID pair for each, in the
		// same layout as the fire projectile event.
		int _Count = 0;
		for (int i = 0; i < m_Towers.Length; i++)
		{
			if (m_Towers[i] != null)
			{
				_Count++;
			}
		}
		a_US.Serialize(_Count);

		for (int i = 0; i < m_Towers.Length; i++)
		{
			if (m_Towers[i] != null)
			{
				Debug.LogError(m_EventID);
				a_US.Serialize(m_Towers[i].ThisBuilding.m_HitPoints.PlayerID);
				a_US.Serialize(m_Towers[i].ThisBuilding.m_TowerID);
			}
		}
	}
}
