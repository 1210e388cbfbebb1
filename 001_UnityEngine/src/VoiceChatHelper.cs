using UnityEngine;

/// <summary>
/// Voice chat state of one lobby player slot: whose voice it is and whether it is muted.
/// </summary>
public class VoiceChatHelper : MonoBehaviour
{
	private string m_VoiceChatUserUniqueID;
	private bool m_IsLocalUser;
	private bool m_IsMuted;

	/// <summary>
	/// Binds this helper to a voice chat user.
	/// </summary>
	public void AssignVoiceChatUserUniqueID(string a_UserUniqueID, bool a_IsLocalUser)
	{
		m_VoiceChatUserUniqueID = a_UserUniqueID;
		m_IsLocalUser = a_IsLocalUser;
	}

	/// <summary>
	/// Mutes or unmutes the user, and logs the new state.
	/// </summary>
	public void ToggleMute()
	{
		m_IsMuted = !m_IsMuted;
		Debug.Log("Voice chat user [" + m_VoiceChatUserUniqueID + "] muted = [" + m_IsMuted + "].");
	}
}
