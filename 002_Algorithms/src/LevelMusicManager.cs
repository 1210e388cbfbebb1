using UnityEngine;

/// <summary>
/// Plays the level's music clips on its AudioSource. Scene scripts stop it, set m_ClipIndexVar
/// and Invoke one of its play methods by name after a delay. It plays at the master times the music volume and
/// follows their change events.
/// </summary>
public class LevelMusicManager : MonoBehaviourSingleton<LevelMusicManager>
{
	/// <summary>
	/// The level's music.
	/// </summary>
	public AudioClip[] m_Clips;

	/// <summary>
	/// Clip for the next PlayClip; below zero picks one at random.
	/// </summary>
	public int m_ClipIndexVar = -1;

	private AudioSource m_AudioSource;

	protected override void Awake()
	{
		base.Awake();
		m_AudioSource = GetComponent<AudioSource>();
		if (m_AudioSource == null)
		{
			m_AudioSource = gameObject.AddComponent<AudioSource>();
		}
		UserSettings.OnMasterVolumeChanged += ApplyVolume;
		UserSettings.OnMusicVolumeChanged += ApplyVolume;
		ApplyVolume(0f, 0f);
	}

	void OnDestroy()
	{
		UserSettings.OnMasterVolumeChanged -= ApplyVolume;
		UserSettings.OnMusicVolumeChanged -= ApplyVolume;
	}

	/// <summary>
	/// Sets the music to the master times the music volume (the event's values are not used: both are read).
	/// </summary>
	void ApplyVolume(float a_Current, float a_Previous)
	{
		m_AudioSource.volume = UserSettings.MasterVolume * UserSettings.MusicVolume;
	}

	/// <summary>
	/// Plays clip m_ClipIndexVar (or a random one) in a loop.
	/// </summary>
	public void PlayClip()
	{
		if (m_Clips == null || m_Clips.Length == 0)
		{
			return;
		}
		int _Index = m_ClipIndexVar >= 0 && m_ClipIndexVar < m_Clips.Length ? m_ClipIndexVar : Random.Range(0, m_Clips.Length);
		m_AudioSource.clip = m_Clips[_Index];
		m_AudioSource.loop = true;
		m_AudioSource.Play();
	}

	/// <summary>
	/// Stops the music.
	/// </summary>
	public void Stop()
	{
		if (m_AudioSource != null)
		{
			m_AudioSource.Stop();
		}
	}
}
