using UnityEngine;
using Xunit;

/// <summary>In-game chat: a chat line fading in with its text.</summary>
public class ChatLineTests
{
	[Fact]
	public void ChatLineFadesInWithItsText()
	{
		EngineHost.Reset();
		GameObject l_Line = new GameObject("ChatLine");
		l_Line.SetActive(false);
		UIElement_ChatMessage l_Message = l_Line.AddComponent<UIElement_ChatMessage>();
		UILabel l_Label = l_Line.AddComponent<UILabel>();
		TweenAlpha l_Fade = l_Line.AddComponent<TweenAlpha>();
		l_Fade.from = 0f;
		l_Fade.to = 1f;
		l_Fade.duration = 0.5f;
		l_Fade.enabled = false;
		GameDKit.Set(l_Message, "m_TextLabel", l_Label);
		GameDKit.Set(l_Message, "m_TweenAlpha", l_Fade);
		l_Line.SetActive(true);

		Assert.False(l_Message.Initialise(string.Empty));
		Assert.True(l_Message.Initialise("gg"));
		EngineHost.RunFrame();
		float l_Early = l_Label.alpha;
		EngineHost.RunFrames(60);

		Assert.Equal("gg", l_Message.Text);
		Assert.InRange(l_Early, 0f, 0.5f);
		Assert.Equal(1f, l_Label.alpha);
	}
}
