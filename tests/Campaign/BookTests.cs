using Fungus;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>The storybook overlay: showing and hiding it, and dialogue pages turned in it, run through the game's own classes.</summary>
public class BookTests
{
	[Fact]
	public void DialogueBookStopsTimeTurnsItsPagesAndHidesAgain()
	{
		EngineHost.Reset();
		CampaignKit.MakeScreen();
		BookManager l_Book = CampaignKit.MakeBook();
		BookGUI l_Gui = CampaignKit.MakeBookGui();
		GameObject l_DialogObject = new GameObject("SayDialog");
		SayDialog l_Say = l_DialogObject.AddComponent<SayDialog>();
		l_DialogObject.AddComponent<DialogInput>();
		int[] l_Calls = new int[4];
		l_Book.m_OnPageTurned = new UnityEvent();
		l_Book.m_OnPageTurned.AddListener(() => l_Calls[0]++);
		EngineHost.RunFrame();

		Assert.True(l_Book.ShowBook(true, true, true, () => l_Calls[1]++));
		Assert.False(l_Book.ShowBook(false));
		Assert.Equal(0f, Time.timeScale);
		Assert.True(l_Book.IsInDialog);
		Assert.True(l_Gui.m_2PageParent.activeSelf);
		Assert.False(l_Gui.m_NGUIBookBackground.activeSelf);
		l_Say.Say("A line", true, true, false, null, () => l_Calls[2]++);
		Press();
		Assert.Equal(0, l_Calls[0] + l_Calls[1]);
		EngineHost.RunFrames(35);
		Assert.Equal(1, l_Calls[1]);
		Assert.False(l_Book.IsBusy);

		Press();
		EngineHost.RunFrames(30);
		Assert.Equal(1, l_Calls[0]);
		Assert.Equal(1, l_Calls[2]);
		Assert.False(l_Book.m_IsSetAShown);

		Assert.True(l_Book.ShowBook(false, true, true, () => l_Calls[3]++));
		EngineHost.RunFrames(2);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(l_Book.IsActive);
		EngineHost.RunFrames(50);
		Assert.False(l_Book.IsActive);
		Assert.False(l_Book.m_BookParent.activeSelf);
		Assert.False(l_Book.IsInDialog);
		Assert.Equal(1, l_Calls[3]);
	}

	/// <summary>The player presses the dialogue's continue key for one frame.</summary>
	static void Press()
	{
		InputDevice.SetKey(KeyCode.Space, true);
		EngineHost.RunFrame();
		InputDevice.SetKey(KeyCode.Space, false);
		EngineHost.RunFrame();
	}
}
