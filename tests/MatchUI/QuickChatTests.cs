/*
 * Turns the started match into an online skirmish with player 2 remote, initializes screen 0 and
 * feeds the quick chat menu raw input codes. The checks cover which codes the menu consumes, and
 * require exactly one outbound game message that carries the template text and both players'
 * names.
 */
using Xunit;

/// <summary>Online quick chat (QuickChat_SCC) on the player's screen of MP_1: menu tree, target player choice, the chat message sent.</summary>
public class QuickChatTests
{
	[Fact]
	public void MessageAimedAtAnOpponentIsQueuedForTheGameServerWithTheSender()
	{
		GameManager l_Game = MatchScene.Start(true);
		l_Game.m_GameRules.m_GameMode = GameConditions.GameModeType.Online_Skirmish;
		l_Game.m_PlayerList[1].m_IsLocalPlayer = false;
		PlayerUIManager l_Screen = ScreenManager.m_Instance.m_Screens[0];
		QuickChat_SCC l_Chat = l_Screen.QuickChatMenu;
		// The queue is cleared so Assert.Single below counts only this message.
		NetworkManager.OutboundGameMessages.Clear();

		l_Screen.Initialize(1, 1, 0);

		Assert.True(l_Chat.MenuIsOpen);
		Assert.True(l_Chat.OnInputReceived(29));
		Assert.True(l_Chat.OnInputReceived(29));
		// A code the menu does not consume returns false, and nothing is sent yet.
		Assert.False(l_Chat.OnInputReceived(27));
		Assert.Empty(NetworkManager.OutboundGameMessages);
		Assert.True(l_Chat.OnInputReceived(28));

		string l_Sent = Assert.Single(NetworkManager.OutboundGameMessages).ToString();
		Assert.Contains("Watch out for __PLAYER_NAME__!", l_Sent);
		Assert.Contains(l_Game.m_PlayerList[0].m_PlayerName, l_Sent);
		Assert.Contains(l_Game.m_PlayerList[1].m_PlayerName, l_Sent);
		Assert.True(l_Chat.MenuIsOpen);
		Assert.True(l_Chat.OnInputReceived(32));
		Assert.True(l_Chat.OnInputReceived(29));
	}
}
