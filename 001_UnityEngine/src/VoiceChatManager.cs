using System;
using UnityEngine;

/// <summary>
/// The game's voice chat service. This build has no platform voice chat, so it reports voice chat
/// as not possible and answers every request at once as done, like the Editor modules.
/// </summary>
public class VoiceChatManager : MonoBehaviourSingletonPersistent<VoiceChatManager>
{
	/// <summary>
	/// Open-mic level (0 to 1) below which the microphone is not sent.
	/// </summary>
	public float m_OpenMicMinimumPercentage;

	private bool m_VoiceChatStarted;

	/// <summary>
	/// No voice chat platform here: always false.
	/// </summary>
	public bool IsVoiceChatPossible()
	{
		return false;
	}

	/// <summary>
	/// Starts the voice chat service and calls back once it runs.
	/// </summary>
	public void StartVoiceChat(Action a_Callback)
	{
		m_VoiceChatStarted = true;
		if (a_Callback != null)
		{
			a_Callback();
		}
	}

	/// <summary>
	/// Adds the user to a chat channel and calls back once added.
	/// </summary>
	public void AddUserToChatChannel(IConsoleUser a_ConsoleUser, int a_ChannelID, Action a_Callback)
	{
		Debug.Log("Voice chat: user [" + (a_ConsoleUser == null ? "NULL" : a_ConsoleUser.UserUniqueID) + "] added to channel [" + a_ChannelID + "].");
		if (a_Callback != null)
		{
			a_Callback();
		}
	}

	/// <summary>
	/// Takes the members of the current multiplayer session as chat members.
	/// </summary>
	public void RefreshMultiplayerSession(IMultiplayerSession a_MultiplayerSession)
	{
	}

	/// <summary>
	/// Marks voice chat as stopped.
	/// </summary>
	public void EndVoiceChat()
	{
		m_VoiceChatStarted = false;
	}
}
