/*
 * On start and on enable, each switched on by its own flag, this stops the shared
 * LevelMusicManager, gives it a clip index and schedules a named method on it.
 */
using UnityEngine;

public class SceneMusicManager : MonoBehaviour
{
	public string 	m_InvokeMethodOnStart;
	public string 	m_InvokeMethodOnEnable;

	public bool 	m_InvokeOnStart 		= false;
	public bool 	m_InvokeOnEnable 		= false;

	public int 		m_ClipIndexOnStart  	= -1;
	public int 		m_ClipIndexOnEnable 	= -1;
	public float 	m_Delay					= 5;

	void Start ()
	{
		if (m_InvokeOnStart && !string.IsNullOrEmpty(m_InvokeMethodOnStart))
		{
			if(LevelMusicManager.Instance != null)
			{
				Debug.Log("Playing music on start");
				LevelMusicManager.Instance.Stop();
				LevelMusicManager.Instance.m_ClipIndexVar = m_ClipIndexOnStart;
				// MonoBehaviour.Invoke calls the named method on LevelMusicManager after m_Delay
				// seconds (5 by default), so the clip index set above is already in place by then.
				LevelMusicManager.Instance.Invoke( m_InvokeMethodOnStart, m_Delay );
			}
		}
	}

	void OnEnable ()
	{
		if (m_InvokeOnEnable && !string.IsNullOrEmpty(m_InvokeMethodOnEnable))
		{
			if(LevelMusicManager.Instance != null)
			{
				Debug.Log("Playing music on enable");
				LevelMusicManager.Instance.Stop();
				LevelMusicManager.Instance.m_ClipIndexVar = m_ClipIndexOnEnable;
				LevelMusicManager.Instance.Invoke( m_InvokeMethodOnEnable, m_Delay );
			}
		}
	}
}
