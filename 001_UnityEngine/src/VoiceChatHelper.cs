using UnityEngine;

/// <summary>
/// Voice chat state of one lobby player slot: whose voice it is and whether it is muted.
/// </summary>
public class VoiceChatHelper : MonoBehaviour
{
	private string m_VoiceChatUserUniqueID;
	private bool m_IsLocalUser;
	private bool m_IsMuted;

	public void AssignVoiceChatUserUniqueID(string a_UserUniqueID, bool a_IsLocalUser)
	{
		m_VoiceChatUserUniqueID = a_UserUniqueID;
		m_IsLocalUser = a_IsLocalUser;
	}

	public void ToggleMute()
	{
		m_IsMuted = !m_IsMuted;
		Debug.Log("Voice chat user [" + m_VoiceChatUserUniqueID + "] muted = [" + m_IsMuted + "].");
	}
}
