using UnityEngine;
using Xunit;

/// <summary>The campaign end screen's exit to the campaign menu and level retry, run through the game's own classes.</summary>
public class CampaignEndscreenTests
{
	const string LEVEL = "SP_Knight_1_4";

	/// <summary>The kept managers with two seated players, and a loaded campaign level whose end screen is showing.</summary>
	static CampaignEndscreen NewFailedLevel(out GameManager a_Manager)
	{
		EngineHost.Reset();
		a_Manager = CampaignKit.MakeManagers();
		CampaignKit.Seat(a_Manager, "Knight");
		CampaignKit.Seat(a_Manager, "Enemy");
		EngineHost.RegisterScene("scMainMenu", () => { });
		EngineHost.RegisterScene(LEVEL, () =>
		{
			CampaignKit.MakeScreen();
			CampaignKit.MakeBook();
			CampaignKit.MakeEndscreen();
			CampaignKit.MakeQuest<Campaign_Human04>("Campaign Human 04");
		});
		JALVIBEXApplication.LoadLevel(LEVEL);
		EngineHost.RunFrames(2);
		a_Manager.m_Mission = CampaignQuest.Instance.GetComponent<Mission>();
		CampaignEndscreen l_End = CampaignEndscreen.Instance;
		l_End.ShowCampaignEndScreen(CampaignQuest.Instance, false);
		return l_End;
	}

	[Fact]
	public void ExitWaitsForTheResultsThenReturnsToTheCampaignMenu()
	{
		GameManager l_Manager;
		CampaignEndscreen l_End = NewFailedLevel(out l_Manager);
		MainMenuManager.ms_eNextStartMode = EMainMenuStartMode.eDefault;
		l_End.ExitToCampaignMenu();
		EngineHost.RunFrames(20);
		Assert.Equal(LEVEL, JALVIBEXApplication.loadedLevelName);
		EngineHost.RunFrames(100);

		l_End.ExitToCampaignMenu();
		Assert.False(ScreenManager.m_Instance.m_Screens[0].m_MovementLock.Locked);
		Assert.True(EngineHost.RunUntil(() => JALVIBEXApplication.loadedLevelName == "scMainMenu", 300));

		Assert.Equal(EMainMenuStartMode.eCampaign, MainMenuManager.ms_eNextStartMode);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(GameManager.GameState.Inactive, l_Manager.m_CurrentState);
	}

	[Fact]
	public void ConfirmedRetryReloadsTheLevelWithTheSameMissionAndPlayers()
	{
		GameManager l_Manager;
		CampaignEndscreen l_End = NewFailedLevel(out l_Manager);
		NotificationWindow l_Window = NewWindow();
		EngineHost.RunFrames(120);

		l_End.RetryCampaign();
		EngineHost.RunFrame();
		l_Window.On_Yes_Clicked();
		Assert.True(EngineHost.RunUntil(() => l_End == null && l_Manager.m_Teams.Count == 2, 300));

		Assert.Equal(LEVEL, JALVIBEXApplication.loadedLevelName);
		Assert.NotNull(CampaignEndscreen.Instance);
		Assert.Equal("Campaign Human 04", GameDKit.Get<string>(l_Manager, "m_MissionName"));
		Assert.Equal("Team - 1", l_Manager.m_Teams[0].name);
		Assert.Equal("Enemy", l_Manager.m_Teams[1].m_Players[0].m_PlayerName);
		Assert.Equal(1f, Time.timeScale);
	}

	/// <summary>The kept popup window with its view, labels and buttons.</summary>
	static NotificationWindow NewWindow()
	{
		GameObject l_Object = new GameObject("NotificationWindow");
		l_Object.SetActive(false);
		Object.DontDestroyOnLoad(l_Object);
		NotificationWindow l_Window = l_Object.AddComponent<NotificationWindow>();
		l_Window.m_ViewChild = CampaignKit.Child(l_Object, "View");
		l_Window.m_ViewChild.SetActive(false);
		l_Window.m_Title = CampaignKit.Child(l_Object, "Title").AddComponent<UILabel>();
		l_Window.m_Content = CampaignKit.Child(l_Object, "Content").AddComponent<UILabel>();
		l_Window.m_Yes = Button(l_Object, "Yes");
		l_Window.m_No = Button(l_Object, "No");
		l_Window.m_Other = Button(l_Object, "Other");
		l_Window.m_NoInputIcon = CampaignKit.Child(l_Object, "NoInput").AddComponent<UISprite>();
		l_Object.SetActive(true);
		return l_Window;
	}

	static UIButton Button(GameObject a_Parent, string a_Name)
	{
		UIButton l_Button = CampaignKit.Child(a_Parent, a_Name).AddComponent<UIButton>();
		CampaignKit.Child(l_Button.gameObject, "Label").AddComponent<UILabel>();
		return l_Button;
	}
}
