/*
 * Shows room chat lines in a text list and sends what the player types to the network. Awake
 * registers the single instance and the chat event handler, and OnDestroy removes that handler
 * again.
 */
using UnityEngine;

public class Chat_GUI : MonoBehaviour
{
	public static Chat_GUI m_Instance;
	public UITextList m_ChatBox;
	public UIInput m_InputBox;

	void Awake ()
	{
		m_Instance = this;
		TranslationSystem.OnRoomChatMessageReceived += OnRoomChatMessageReceived;
	}

	void OnDestroy ()
	{
		TranslationSystem.OnRoomChatMessageReceived -= OnRoomChatMessageReceived;
	}

	/// <summary>
	/// A room line from the game server goes into the chat box under its sender's name.
	/// </summary>
	void OnRoomChatMessageReceived (string a_PlayerID, string a_Message)
	{
		PlayerController l_Sender = GameManager.Instance.GetPlayerControllerByID(a_PlayerID);
		// Falls back to the raw player ID when no controller matches it, so the line still
		// appears.
		m_ChatBox.Add((l_Sender != null ? HelperFunctions.GetSplitValue(l_Sender.PlayerName, 0) : a_PlayerID) + ": " + a_Message);
	}

	public void Submit ()
	{
		if(m_InputBox.value.Length > 0)
		{
			NetworkManager.SendChatMessage(m_InputBox.value);
			m_InputBox.value = string.Empty;
			m_InputBox.isSelected = false;
		}
	}

	void Update ()
	{

	}
}
