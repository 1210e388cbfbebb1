/*
 * Holds one PlayerStats per added player and passes gameplay events to it by player ID, ignoring
 * IDs with no entry. StartGameTracking records the start time and starts the on-screen timer.
 * Times played are stored relative to that start. SetRemainingPlayersTime gives a time to players
 * who have none yet.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameStatisticsManager : MonoBehaviourSingleton<GameStatisticsManager>
{
	protected List<PlayerStats> m_PlayerStats = new List<PlayerStats>();
	private float m_StartTime;
	private float m_LastPlayerTime;
	
	
	
	public List<PlayerStats> GetAllPlayersStats()
	{
		return m_PlayerStats;
	}
	
	public void ClearPlayerStats()
	{
		m_PlayerStats.Clear();
	}
	
	public void StartGameTracking()
	{
		// this is rather oversimplified (what about time % re-entering on other host machine?)
		m_StartTime = Time.time;
		// -1 marks that no player time has been recorded since the start, which makes
		// SetRemainingPlayersTime fall back to Time.time.
		m_LastPlayerTime = -1f;
		
		ScreenManager.m_Instance.m_GlobalScreenGUI.StartGameTimer();
	}
	
	public float GetStartTime()
	{
		return m_StartTime;
	}

	public void AddPlayer(Player a_Player)
	{
		PlayerStats newStats = new PlayerStats(a_Player);
		m_PlayerStats.Add(newStats);
	}

	public void TowerBuilt(int a_PlayerID)
	{
		PlayerStats stats = GetPlayerStats(a_PlayerID);
		if (stats != null)
		{
			stats.TowerBuilt();
		}
	}

	public void TowerDestroyed(int a_PlayerID)
	{
		PlayerStats stats = GetPlayerStats(a_PlayerID);
		if (stats != null)
		{
			stats.TowerDestroyed();
		}
	}

	public void TowerLost(int a_PlayerID)
	{
		PlayerStats stats = GetPlayerStats(a_PlayerID);
		if (stats != null)
		{
			stats.TowerLost();
		}
	}
	
	public void UnitKilled(int a_PlayerID)
	{
		PlayerStats stats = GetPlayerStats(a_PlayerID);
		if (stats != null)
		{
			stats.UnitKilled();
		}
	}
	
	public void CowKilled(int a_PlayerID)
	{
		PlayerStats stats = GetPlayerStats(a_PlayerID);
		if (stats != null)
		{
			stats.CowKilled();
		}
	}

	public void ShotFired(int a_PlayerID, TowerType a_TowerType, bool a_Success)
	{
		PlayerStats stats = GetPlayerStats(a_PlayerID);
		if (stats != null)
		{
			stats.Shot(a_TowerType, a_Success);
		}
	}

	public void SetTimePlayed(int a_PlayerID, float a_TimeSinceStart)
	{
		PlayerStats stats = GetPlayerStats(a_PlayerID);
		if (stats != null)
		{
			// The argument is an absolute time, not an elapsed one. With a start of 10 and a value
			// of 70, the player is credited with 60 seconds. m_LastPlayerTime is updated even when
			// the ID is unknown.
			stats.SetTimePlayed(a_TimeSinceStart - m_StartTime);
		}
		
		m_LastPlayerTime = a_TimeSinceStart;
	}
	
	public void SetRemainingPlayersTime()
	{
		// this is for players that havent been defeated
		float endTime = m_LastPlayerTime < 0f ? Time.time : m_LastPlayerTime;
		for (int i = 0; i < m_PlayerStats.Count; ++i)
		{
			// -1 is PlayerStats' unset value. GetTimePlayed(false) returns it as is, where the
			// display form would turn it into 0.
			if (m_PlayerStats[i].GetTimePlayed(false) == -1)
			{
				m_PlayerStats[i].SetTimePlayed(endTime - m_StartTime);
			}
		}
		
	}

	public PlayerStats GetPlayerStats(int a_PlayerID)
	{
		// This is a linear search where the first matching ID wins, and it returns null if there
		// is no match.
		for (int i = 0; i < m_PlayerStats.Count; ++i)
		{
			if (a_PlayerID == m_PlayerStats[i].GetPlayerID())
			{
				return m_PlayerStats[i];
			}
		}
		return null;
	}
	
	public float GetFinalTime()
	{
		// Stopping the on-screen timer is a side effect, so calling this more than once also stops
		// the timer each time.
		ScreenManager.m_Instance.m_GlobalScreenGUI.StopGameTimer();
		return Time.time - m_StartTime;
	}
}
