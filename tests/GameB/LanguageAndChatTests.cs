/*
 * Builds one quick-chat message, serialises it to JSON and stacks it into the match HUD's
 * GameMessagingManager twenty-one times. It checks that messages with other versions are refused
 * and that after a frame the feed shows twenty rendered lines. The player-name delegate is static,
 * so it is cleared in finally.
 */
using UnityEngine;
using Xunit;

/// <summary>The chat feed of the start's match HUD.</summary>
public class LanguageAndChatTests
{
	[Fact]
	public void ChatMessagesArriveAsTextAndTheFeedKeepsTheLatestTwenty()
	{
		MatchScene.Start(true);
		GameMessagingManager l_Feed = Object.FindObjectOfType<GameMessagingManager>();
		GameMessage l_Message = GameMessage.Create(GameMessage.MessageType.QuickChatMessage);
		l_Message.SetSenderPlayerID(2);
		l_Message.SetSenderPlayerScreenName("Ann");
		l_Message.SetSubjectPlayerID(3);
		l_Message.AddMessageContentPart(GameMessageContentPart.PartType.Text, "Help " + GameMessage.REPLACE_STRING_PLAYER_NAME + " x");
		l_Message.AddMessageContentPart(GameMessageContentPart.PartType.Int, 4);
		// Names resolve as "Bo" plus the ID, so subject 3 fills the placeholder as "Bo3" and the
		// Int part appends "4", giving "Ann: Help Bo3 x4".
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
			// The rendered entries exist only after a frame runs.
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
