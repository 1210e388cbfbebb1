using UnityEngine;

public class Chat_GUI : MonoBehaviour
{
	public static Chat_GUI m_Instance;
	public UITextList m_ChatBox;
	public UIInput m_InputBox;

	void Awake ()
	{
		// The most recently woken instance becomes the global one.
		m_Instance = this;
	}

	public void Submit ()
	{
		// Empty input is ignored; the box is cleared and deselected only after sending.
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
