/*
 * Per-player end-of-match counters: towers built, destroyed and lost, shots and hits per tower
 * type, units and cows killed, time played, defeat and rank. CompareTo orders players best first,
 * so sorting a list puts the strongest result at the front.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

public class PlayerStats : IComparable<PlayerStats>
{
	private Player m_Player;
	
	/// <summary>
	/// Starts at 1 so the player's initial tower is counted.
	/// </summary>
	private int m_TowersBuilt = 1;			// count the initial tower
	private int m_TowersDestroyed;
	private int m_TowersLost;
	private int m_SuccessfulShots;
	private int m_TotalShots;
	private int m_UnitsKilled;
	private int m_CowsKilled;
	
	/// <summary>
	/// -1 means not yet set. GetTimePlayed(true) shows it as 0, and
	/// GameStatisticsManager.SetRemainingPlayersTime looks for this value.
	/// </summary>
	private float m_TimePlayed = -1;
	
	private Dictionary<TowerType, int> m_TowersShot = new Dictionary<TowerType, int>();

	private bool m_WasDefeated = false;
	/// <summary>
	/// The default of 4 shows as "4th". GetRankingText turns any value outside 1 to 4 into an empty
	/// string.
	/// </summary>
	private int m_Rank = 4;
	
	
	public PlayerStats(Player a_Player)
	{
		m_Player = a_Player;
	}

	public int GetPlayerID()
	{
		return m_Player.m_PlayerID;
	}

	public string GetPlayerName()
	{
		return m_Player.m_PlayerName;
	}

	public string GetPlayerNameFull()
	{
		return m_Player.m_PlayerNameFull;
	}

	public int GetTowersBuilt()
	{
		return m_TowersBuilt;
	}

	public int GetTowersDestroyed()
	{
		return m_TowersDestroyed;
	}

	public int GetTowersLost()
	{
		return m_TowersLost;
	}

	public int GetUnitsKilled()
	{
		return m_UnitsKilled;
	}
	
	public int GetCowsKilled()
	{
		return m_CowsKilled;
	}
	
	public float GetTimePlayed(bool a_ToDisplay)
	{
		if (a_ToDisplay && m_TimePlayed < 0)
		{
			return 0f;
		}
		return m_TimePlayed;
	}

	public float Accuracy
	{
		get
		{
			if (m_TotalShots == 0)
			{
				return 0f;
			}
			// 3 hits out of 4 shots gives 0.75. With no shots it returns 0 instead of dividing by
			// zero.
			return ((float)m_SuccessfulShots / (float)m_TotalShots);
		}
	}

	public int ShotCount { get { return m_TotalShots; } }

	public Player PlayerValue
	{
		get{ return m_Player;}
		set{m_Player = value;} 
	}
	
	public string GetAccuracyString()
	{
		if (Mathf.Approximately(Accuracy, 0f))
		{
			return "0%";
		}
		StringBuilder accString = new StringBuilder();
		// 0.746 rounds to "75%".
		accString.Append(Mathf.RoundToInt(Accuracy * 100f)).Append("%");
		return accString.ToString();
	}

	public TowerType GetMostPopularTower()
	{
		if (m_TowersShot.Count > 0)
		{
			// Only the first entry is used. Ties are broken by the dictionary's enumeration order,
			// which Dictionary does not define. eInvalid is returned when no valid tower type was
			// shot.
			IOrderedEnumerable<KeyValuePair<TowerType, int>> playerTowerOrder = from pair in m_TowersShot orderby pair.Value descending select pair;
			foreach (KeyValuePair<TowerType, int> pair in playerTowerOrder)
			{
				return pair.Key;
			}
		}
		return TowerType.eInvalid;
	}
	
	public CommanderCharacter GetCommanderType()
	{
		return m_Player.m_Commander.CommanderID;
	}
	
	public bool WasDefeated()
	{
		return m_WasDefeated;
	}
	
	public string GetRankingText()
	{
		if (m_Rank == 1)
		{
			return "1st";
		}
		else if (m_Rank == 2)
		{
			return "2nd";
		}
		else if (m_Rank == 3)
		{
			return "3rd";
		}
		else if (m_Rank == 4)
		{
			return "4th";
		}
		return string.Empty;
	}
	
	public void TowerBuilt() { m_TowersBuilt++; }
	public void TowerDestroyed() { m_TowersDestroyed++; }
	public void TowerLost() { m_TowersLost++; }

	public void Shot(TowerType a_TowerType, bool a_Success)
	{
		// The eInvalid and eCOUNT sentinels are left out of the per-type tally but still count
		// toward the shot totals and accuracy.
		if (a_TowerType != TowerType.eInvalid && a_TowerType != TowerType.eCOUNT)
		{
			if (m_TowersShot.ContainsKey(a_TowerType))
			{
				m_TowersShot[a_TowerType]++;
			}
			else
			{
				m_TowersShot.Add(a_TowerType, 1);
			}
		}
	
		if (a_Success)
		{
			m_SuccessfulShots++;
		}
		m_TotalShots++;
	}
	
	public void UnitKilled() { m_UnitsKilled++; }
	public void CowKilled() { m_CowsKilled++; }
	
	public void SetTimePlayed(float a_Seconds) { m_TimePlayed = a_Seconds; }
	public void SetWasDefeated(bool a_Defeated) { m_WasDefeated = a_Defeated; }
	public void SetRanking(int a_Ranking) { m_Rank = a_Ranking; }

	//***************************************************************
	//*
	//*						Comparison
	//*
	//***************************************************************

	public int CompareTo(PlayerStats other)
	{
		// A negative result means this player ranks ahead. Undefeated beats defeated, then longer
		// time played, higher accuracy, fewer towers lost, more destroyed and more built. Of two
		// defeated players with 120 and 90 seconds, the 120-second one sorts first.
		if (!m_WasDefeated && other.m_WasDefeated)
		{
			return -1;
		}
		if (m_WasDefeated && !other.m_WasDefeated)
		{
			return 1;
		}

		// ugly
		if (m_TimePlayed != other.m_TimePlayed)
		{
			return other.m_TimePlayed.CompareTo(m_TimePlayed);
		}
		if (Accuracy != other.Accuracy)
		{
			return other.Accuracy.CompareTo(Accuracy);
		}
		if (m_TowersLost != other.m_TowersLost)
		{
			return m_TowersLost.CompareTo(other.m_TowersLost);
		}
		if (m_TowersDestroyed != other.m_TowersDestroyed)
		{
			return other.m_TowersDestroyed.CompareTo(m_TowersDestroyed);
		}
		return other.m_TowersBuilt.CompareTo(m_TowersBuilt);
	}
}
