using UnityEngine;
using Xunit;

/// <summary>In-game chat: a typed line goes to the game server queue (no link here) and the box clears; an empty line sends nothing.</summary>
public class ChatTests
{
	[Fact]
	public void SubmittedLineIsQueuedForTheGameServerAndTheBoxClears()
	{
		EngineHost.Reset();
		NetworkManager.OutboundGameMessages.Clear();
		GameObject l_Go = new GameObject("Chat");
		Chat_GUI l_Chat = l_Go.AddComponent<Chat_GUI>();
		l_Chat.m_InputBox = l_Go.AddComponent<UIInput>();

		l_Chat.Submit();
		Assert.Empty(NetworkManager.OutboundGameMessages);
		l_Chat.m_InputBox.value = "attack left";
		l_Chat.Submit();

		Assert.Single(NetworkManager.OutboundGameMessages);
		string l_Body = NetworkManager.OutboundGameMessages[0].ToString();
		l_Body = NetworkManager.extractMsg(ref l_Body, NetworkCodes.SEND_MESSAGE);
		Assert.Equal(ChatContext.Room, TranslationBase.decodeAttrib<ChatContext>(ref l_Body));
		TranslationBase.decodeAttrib<string>(ref l_Body);
		Assert.Equal("attack left", TranslationBase.decodeAttrib<string>(ref l_Body));
		Assert.Equal(string.Empty, l_Chat.m_InputBox.value);
		NetworkManager.OutboundGameMessages.Clear();
	}
}
