using UnityEngine;

/// <summary>
/// Wake a spawner based on a player id and tower id.
/// </summary>
public class Event_WakeSpawner : CampaignCustomEvent
{
	/// <summary>
	/// The spawner to wake.
	/// </summary>
	public Spawner[] m_Spawners;
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start ()
	{
		base.Start ();
		
		m_Type = EventType.WAKESPAWNER;
	}
	
	/// <summary>
	/// Triggers the event.
	/// </summary>
	public override void TriggerEvent ()
	{
		for ( int i = 0; i < m_Spawners.Length; ++i )
		{
			if ( m_Spawners[i] != null )
			{
				if ( m_Spawners[i].m_SpawnerDisabled )
				{
					// Only spawners still disabled get an alert pip and are woken, so triggering
					// again never re-flags an already awake spawner.
					ScreenManager.m_Instance.m_Screens[ 0 ].m_GUIScreen.m_PipManager.GenerateNewPip( m_Spawners[i].transform, PipType.ALERT, 0, ScreenManager.m_Instance.m_Screens.Count );
					m_Spawners[i].WakeSpawner();
				}
			}
		}
	}
	
	/// <summary>
	/// Serializes the event.
	/// </summary>
	public override void SerializeEvent ( UnitySerializer a_US )
	{
		base.SerializeEvent( a_US );
		// The count of non-null spawners is written first so the loader knows how many player and
		// tower id pairs follow; nulls are skipped in both passes so the count matches.
		int _Count = 0;
		for ( int i = 0; i < m_Spawners.Length; ++i )
		{
			if ( m_Spawners[i] != null )
			{
				++_Count;
			}
		}
		a_US.Serialize( _Count );
 		for ( int i = 0; i < m_Spawners.Length; ++i )
 		{
 			if ( m_Spawners[i] != null )
 			{
 				a_US.Serialize( m_Spawners[i].GetComponent< TowerNode_Building >().m_HitPoints.PlayerID );
 				a_US.Serialize( m_Spawners[i].GetComponent< TowerNode_Building >().m_TowerID );
 			}
 		}
	}
	
	/// <summary>
	/// Loads the event.
	/// </summary>
	public override void LoadEvent ( int[] a_PlayerIDs, string[] a_TowerIDs )
	{
		m_Spawners = new Spawner[ a_PlayerIDs.Length ];
		for ( int i = 0; i < a_PlayerIDs.Length; ++i )
		{
			// Player ids are stored one-based, hence the minus one when indexing the tower
			// reference list.
			m_Spawners[i] = GameManager.Instance.m_TowerReferences[ a_PlayerIDs[i] - 1 ][ a_TowerIDs[i] ].GetComponent< Spawner >();
		}
	}
}
