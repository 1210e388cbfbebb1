using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The in-game chat feed, through the game's own classes.</summary>
public class LanguageAndChatTests
{
	static void Set(object a_Target, string a_Field, object a_Value)
	{
		a_Target.GetType().GetField(a_Field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(a_Target, a_Value);
	}

	/// <summary>The HUD chat feed with its message prefab, as the game scene holds it.</summary>
	static GameMessagingManager NewChatFeed()
	{
		GameObject l_Prefab = EngineHost.CreatePrefab("ChatMessage");
		UIElement_ChatMessage l_Element = l_Prefab.AddComponent<UIElement_ChatMessage>();
		Set(l_Element, "m_TextLabel", l_Prefab.AddComponent<UILabel>());
		Set(l_Element, "m_TweenAlpha", l_Prefab.AddComponent<TweenAlpha>());
		GameObject l_Feed = new GameObject("Chat");
		GameMessagingManager l_Manager = l_Feed.AddComponent<GameMessagingManager>();
		Set(l_Manager, "m_RootWidget", l_Feed.AddComponent<UIWidget>());
		Set(l_Manager, "m_TweenAlpha", l_Feed.AddComponent<TweenAlpha>());
		Set(l_Manager, "m_MessageContainer", new GameObject("Table").AddComponent<UITable>());
		Set(l_Manager, "m_MessagePrefab", l_Element);
		return l_Manager;
	}

	[Fact]
	public void ChatMessagesArriveAsTextAndTheFeedKeepsTheLatestTwenty()
	{
		EngineHost.Reset();
		GameMessagingManager l_Feed = NewChatFeed();
		EngineHost.RunFrame();
		GameMessage l_Message = GameMessage.Create(GameMessage.MessageType.QuickChatMessage);
		l_Message.SetSenderPlayerID(2);
		l_Message.SetSenderPlayerScreenName("Ann");
		l_Message.SetSubjectPlayerID(3);
		l_Message.AddMessageContentPart(GameMessageContentPart.PartType.Text, "Help " + GameMessage.REPLACE_STRING_PLAYER_NAME + " x");
		l_Message.AddMessageContentPart(GameMessageContentPart.PartType.Int, 4);
		GameMessage.SetGetPlayerNameDelegate((int a_ID, out string a_Name) => { a_Name = "Bo" + a_ID; return true; });
		try
		{
			string l_Json = l_Message.ToJsonString();
			for (int i = 0; i < 21; i++)
			{
				Assert.True(l_Feed.StackMessage("u", l_Json));
			}
			Assert.False(l_Feed.StackMessage("u", "{\"Version\":\"9\"}"));
			Assert.False(l_Feed.StackMessage("u", l_Json.Replace("\"Version\":\"1\"", "\"Version\":\"2\"")));
			EngineHost.RunFrame();

			UIElement_ChatMessage[] l_Shown = Object.FindObjectsOfType<UIElement_ChatMessage>();
			Assert.Equal(20, l_Shown.Length);
			Assert.All(l_Shown, a_Shown => Assert.Equal("Ann: Help Bo3 x4", a_Shown.Text));
			Assert.Null(GameMessage.Create(GameMessage.MessageType.Unknown));
		}
		finally
		{
			GameMessage.ClearGetPlayerNameDelegate();
		}
	}
}
