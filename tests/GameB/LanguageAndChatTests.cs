using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Switching the language of localised labels, and the in-game chat feed, through the game's own classes.</summary>
public class LanguageAndChatTests
{
	static readonly I18nLanguage ENGLISH = new I18nLanguage("English", "en_US");
	static readonly I18nLanguage JAPANESE = new I18nLanguage("Japanese", "ja");

	static void Set(object a_Target, string a_Field, object a_Value)
	{
		a_Target.GetType().GetField(a_Field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(a_Target, a_Value);
	}

	/// <summary>The key and tag files a language ships under Resources/I18n.</summary>
	static void WriteLanguage(I18nLanguage a_Language, string a_Tags)
	{
		string l_Folder = Path.Combine(Application.dataPath, "Resources", "I18n");
		Directory.CreateDirectory(l_Folder);
		File.WriteAllText(Path.Combine(l_Folder, "i18n_" + a_Language.m_Locale + "_keys.txt"),
			"{\"language\":{\"language\":\"" + a_Language.m_Language + "\",\"locale\":\"" + a_Language.m_Locale + "\"},"
			+ "\"keys\":[{\"keyName\":\"MENU_PLAY\",\"tagName\":\"PLAY\",\"characterSize\":24,\"textCaseInt\":1}]}");
		File.WriteAllText(Path.Combine(l_Folder, "i18n_" + a_Language.m_Locale + "_tags.txt"), a_Tags);
	}

	[Fact]
	public void SwitchingTheLanguageRelabelsAndIsRemembered()
	{
		EngineHost.Reset();
		WriteLanguage(ENGLISH, "HEADER=-\nPLAY=play now\nQUIT=quit");
		WriteLanguage(JAPANESE, "HEADER=-\nPLAY=purei");
		I18nManager.CacheTagsFile(ENGLISH, "PLAY=play (patched)");
		try
		{
			GameObject l_Root = new GameObject("I18n");
			l_Root.SetActive(false);
			I18nMonoBehaviour l_I18n = l_Root.AddComponent<I18nMonoBehaviour>();
			l_I18n.m_LanguagesNonEditor = new[] { ENGLISH, JAPANESE };
			l_I18n.m_AssetSwapper = l_Root.AddComponent<I18nAssetSwapperNGUI>();
			l_I18n.m_AssetSwapper.m_FontLanguageGroups = new UIFontLanguageGroup[0];
			LanguageSwitcher l_Switcher = l_Root.AddComponent<LanguageSwitcher>();
			GameObject l_LabelObject = new GameObject("PlayLabel");
			l_LabelObject.SetActive(false);
			UILabel l_Label = l_LabelObject.AddComponent<UILabel>();
			l_LabelObject.AddComponent<I18nUILabel>().m_I18nKeyName = "MENU_PLAY";
			I18nManager.StaticLanguage = null;
			l_Root.SetActive(true);
			l_LabelObject.SetActive(true);
			EngineHost.RunFrame();

			Assert.Equal("PLAY (PATCHED)", l_Label.text);
			Assert.Equal(24, l_Label.fontSize);
			l_Switcher.OnLanguageChanged(1);
			Assert.Equal("PUREI", l_Label.text);
			Assert.Equal(JAPANESE, I18nManager.StaticLanguage);
			Assert.True(I18nManager.HasLanguageSavedToPlayerPrefs);
			Assert.Equal("I18N_NULL_TAG", I18nManager.GetTranslatedString("QUIT"));
		}
		finally
		{
			I18nManager.StaticLanguage = null;
			Directory.Delete(Path.Combine(Application.dataPath, "Resources", "I18n"), true);
			File.Delete(I18nManager.TagsCacheFilePath(ENGLISH));
			I18nManager.LoadKeysAndTagsForLanguage(ENGLISH, true);
		}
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
