using UnityEngine;
using Xunit;
using static MatchUIKit;

/// <summary>Online quick chat (QuickChat_SCC) set up by the player's screen: menu tree, target player choice, the chat message sent.</summary>
public class QuickChatTests
{
	[Fact]
	public void MessageAimedAtAnOpponentIsQueuedForTheGameServerWithTheSender()
	{
		PlayerUIManager l_Screen = Match(out GameManager l_Game);
		l_Game.m_GameRules.m_GameMode = GameConditions.GameModeType.Online_Skirmish;
		l_Game.m_PlayerList[0].m_PlayerName = "Ann";
		l_Game.m_PlayerList[1].m_PlayerName = "Bob";
		GameObject l_Environment = new GameObject("Environment");
		l_Environment.SetActive(false);
		EnvironmentManager.m_Instance = l_Environment.AddComponent<EnvironmentManager>();
		GameDKit.Set(EnvironmentManager.m_Instance, "m_IsInitialised", true);
		QuickChat_SCC l_Chat = Child<QuickChat_SCC>(l_Screen.gameObject, "QuickChat");
		GameDKit.Set(l_Screen, "m_QuickChat", l_Chat);
		NetworkManager.OutboundGameMessages.Clear();
		l_Screen.gameObject.SetActive(true);

		l_Screen.Initialize(1, 1, 0);
		Assert.True(l_Chat.MenuIsOpen);
		Assert.True(l_Chat.OnInputReceived(29));
		Assert.True(l_Chat.OnInputReceived(29));
		Assert.False(l_Chat.OnInputReceived(27));
		Assert.Empty(NetworkManager.OutboundGameMessages);
		Assert.True(l_Chat.OnInputReceived(28));

		string l_Sent = Assert.Single(NetworkManager.OutboundGameMessages).ToString();
		Assert.Contains("Watch out for __PLAYER_NAME__!", l_Sent);
		Assert.Contains("Ann", l_Sent);
		Assert.Contains("Bob", l_Sent);
		Assert.True(l_Chat.MenuIsOpen);
		Assert.True(l_Chat.OnInputReceived(32));
		Assert.True(l_Chat.OnInputReceived(29));
	}
}
