/*
 * Holds three preset waves of MissileEffect objects. ShowWave simply activates the chosen wave,
 * while SpawnWave also makes each effect mimic a landing at a tower position. Wave IDs other than
 * 1 to 3 leave the array null and do nothing, and null entries are skipped.
 */
using UnityEngine;

public class Campaign_01_DragonSpawn : MonoBehaviour
{
	public MissileEffect[ ] m_FirstWave;
	public MissileEffect[ ] m_SecondWave;
	public MissileEffect[ ] m_ThirdWave;

	public void ShowWave( int a_WaveID )
	{
		MissileEffect[ ] waveToProcess = null;
		switch( a_WaveID )
		{
		case 1:
			waveToProcess = m_FirstWave;
			break;
		case 2:
			waveToProcess = m_SecondWave;
			break;
		case 3:
			waveToProcess = m_ThirdWave;
			break;
		}
		if ( waveToProcess != null )
		{
			for ( int i = 0; i < waveToProcess.Length; i++ )
			{
				if ( waveToProcess[ i ] != null )
				{
					waveToProcess[ i ].gameObject.SetActive( true );
				}
			}
		}
	}

	public void SpawnWave( int a_WaveID, Vector3 a_TowerPosition )
	{
		MissileEffect[ ] waveToProcess = null;
		switch( a_WaveID )
		{
		case 1:
			waveToProcess = m_FirstWave;
			break;
		case 2:
			waveToProcess = m_SecondWave;
			break;
		case 3:
			waveToProcess = m_ThirdWave;
			break;
		}
		if ( waveToProcess != null )
		{
			for ( int i = 0; i < waveToProcess.Length; i++ )
			{
				if ( waveToProcess[ i ] != null )
				{
					// a_TowerPosition is a value copy; its y is replaced with each effect's own
					// height, so every landing happens level with the effect.
					a_TowerPosition.y = waveToProcess[ i ].transform.position.y;
					waveToProcess[ i ].gameObject.SetActive( true );
					waveToProcess[ i ].MimickLanding( a_TowerPosition );
				}
			}
		}
	}
}
