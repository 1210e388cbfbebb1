using UnityEngine;

/// <summary>
/// Voice clips of the dialogue trees on the same object, found by clip name.
/// </summary>
[AddComponentMenu("Adventure Framework/Dialogue System/Dialogue Audio Database")]
public class adv_DialogueAudioDatabase : MonoBehaviour
{
	/// <summary>
	/// The clips; a speech's audio text names one of them.
	/// </summary>
	public AudioClip[] m_Sounds = new AudioClip[0];

	/// <summary>
	/// The clip named a_Name, or null.
	/// </summary>
	public AudioClip GetSound(string a_Name)
	{
		for (int i = 0; i < m_Sounds.Length; i++)
		{
			if (m_Sounds[i] != null && m_Sounds[i].name == a_Name)
			{
				return m_Sounds[i];
			}
		}
		return null;
	}
}
