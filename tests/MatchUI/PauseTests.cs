using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static MatchUIKit;

/// <summary>Pausing a match, resuming it and quitting to the main menu through the blank level (PauseGamePanel_TEMP).</summary>
public class PauseTests
{
	/// <summary>A running local match without the book view: game manager, one keyboard screen, HUD clock, end screen, menu stack, popup window, pause panel.</summary>
	static PauseGamePanel_TEMP NewMatch(out GameManager a_Game, out BuildMenu a_BuildMenu)
	{
		EngineHost.Reset();
		EngineHost.RegisterScene(JALVIBEXApplication.BLANK_LEVEL_NAME, () =>
		{
			GameObject l_Blank = new GameObject("PreGameplay");
			l_Blank.AddComponent<PreGameplay>().m_Bars = new UISprite[] { l_Blank.AddComponent<UISprite>() };
		});
		EngineHost.RegisterScene("scMainMenu", () => { });
		ControllerManager l_Pads = Pads("Controller (Xbox One For Windows)");
		new GameObject("Users").AddComponent<ConsoleUserManager>().PrimaryUser = new DummyUser("u1", "Tester");
		GameObject l_Object = new GameObject("GameManager");
		a_Game = l_Object.AddComponent<GameManager>();
		a_Game.m_GameRules = l_Object.AddComponent<GameConditions>();
		a_Game.m_PlayerControllers = new List<PlayerController>();
		a_Game.m_CurrentState = GameManager.GameState.Running;
		GameManager.UnpauseGame();
		PlayerUIManager l_Screen = Screens();
		l_Screen.m_Controllers.Add(l_Pads.GetKeyboardMouseController());
		GameObject l_Gui = Child(l_Screen.gameObject, "GUI");
		l_Gui.SetActive(false);
		l_Screen.m_GUIScreen = l_Gui.AddComponent<GUIManager>();
		a_BuildMenu = l_Screen.m_GUIScreen.m_BuildMenu = l_Gui.AddComponent<BuildMenu>();
		ScreenManager.m_Instance.m_GlobalScreenGUI = Child<GlobalGuiManager>(l_Gui, "Hud");
		ScreenManager.m_Instance.m_GlobalScreenGUI.m_TotalTimeLabel = Child<UILabel>(l_Gui, "Clock");
		ScreenManager.m_Instance.m_GlobalScreenGUI.m_TotalTimeLabel.text = "3:07";
		EndScreenGUI_MatchStats l_End = new GameObject("EndScreen").AddComponent<EndScreenGUI_MatchStats>();
		l_End.m_Parent = Child(l_End.gameObject, "Parent");
		l_End.m_Parent.SetActive(false);
		GameDKit.Set(l_End, "m_ViewGamercardLabel", Child<UILabel>(l_End.gameObject, "Gamercard"));
		new GameObject("Menus").AddComponent<MainMenuManager>().m_NavigationStack = new Stack<NavigationInfo>();
		GameObject l_Window = new GameObject("NotificationWindow");
		l_Window.SetActive(false);
		NotificationWindow l_Popup = l_Window.AddComponent<NotificationWindow>();
		l_Popup.m_ViewChild = Child(l_Window, "View");
		l_Popup.m_ViewChild.SetActive(false);
		l_Popup.m_Title = Child<UILabel>(l_Window, "Title");
		l_Popup.m_Content = Child<UILabel>(l_Window, "Content");
		l_Popup.m_Yes = Child<UIButton>(l_Window, "Yes");
		l_Popup.m_No = Child<UIButton>(l_Window, "No");
		l_Popup.m_Other = Child<UIButton>(l_Window, "Other");
		foreach (UIButton l_Button in new[] { l_Popup.m_Yes, l_Popup.m_No, l_Popup.m_Other })
		{
			Child<UILabel>(l_Button.gameObject, "Label");
		}
		l_Popup.m_NoInputIcon = Child<UISprite>(l_Window, "NoInput");
		l_Window.SetActive(true);
		KeptObjects.LoadingOverlay();

		GameObject l_Root = new GameObject("PausePanel");
		l_Root.SetActive(false);
		PauseGamePanel_TEMP l_Panel = l_Root.AddComponent<PauseGamePanel_TEMP>();
		l_Panel.m_Parent = Child(l_Root, "Panel");
		GameDKit.Set(l_Panel, "m_PlayersListButtonParent", Child(l_Root, "Players"));
		GameDKit.Set(l_Panel, "m_PlayersListButtonKeyboardControls", Child<UIWidgetKeyboardControls>(l_Root, "PlayersButton"));
		GameDKit.Set(l_Panel, "m_OptionsButtonKeyboardControls", Child<UIWidgetKeyboardControls>(l_Root, "OptionsButton"));
		GameDKit.Set(l_Panel, "m_MapNameLabel", Child<UILabel>(l_Root, "Map"));
		GameDKit.Set(l_Panel, "m_GameTime", Child<UILabel>(l_Root, "Time"));
		GameDKit.Set(l_Panel, "m_PauseMenuRestartButton", Child(l_Root, "Restart"));
		l_Root.SetActive(true);
		EngineHost.RunFrame();
		return l_Panel;
	}

	[Fact]
	public void EscapePausesWithTheMatchClockAndPadStartResumes()
	{
		PauseGamePanel_TEMP l_Panel = NewMatch(out GameManager l_Game, out BuildMenu l_BuildMenu);
		Assert.False(l_Panel.m_Parent.activeSelf);

		l_BuildMenu.m_BuildMenuActive = true;
		Tap(KeyCode.Escape);
		Assert.False(PauseGamePanel_TEMP.IsPaused);
		l_BuildMenu.m_BuildMenuActive = false;
		Tap(KeyCode.Escape);
		Assert.True(PauseGamePanel_TEMP.IsPaused && l_Panel.m_Parent.activeSelf);
		Assert.True(GameManager.IsGamePaused());
		Assert.Equal("3:07", GameDKit.Get<UILabel>(l_Panel, "m_GameTime").text);
		Assert.False(GameDKit.Get<GameObject>(l_Panel, "m_PauseMenuRestartButton").activeSelf);

		Tap(KeyCode.Joystick1Button7);
		Assert.False(PauseGamePanel_TEMP.IsPaused || l_Panel.m_Parent.activeSelf);
		Assert.False(GameManager.IsGamePaused());
		Assert.Equal(GameManager.GameState.Running, l_Game.m_CurrentState);
	}

	[Fact]
	public void QuitAsksFirstThenClearsTheMatchAndLoadsTheMainMenuThroughTheBlankLevel()
	{
		PauseGamePanel_TEMP l_Panel = NewMatch(out GameManager l_Game, out BuildMenu l_BuildMenu);
		Tap(KeyCode.Escape);

		l_Panel.QuitGame();
		Assert.True(EngineHost.RunUntil(() => NotificationWindow.m_Instance.IsVisible, 5));
		Assert.Equal(GameManager.GameState.Running, l_Game.m_CurrentState);
		NotificationWindow.m_Instance.On_Yes_Clicked();
		Assert.True(EngineHost.RunUntil(() => JALVIBEXApplication.loadedLevelName == "scMainMenu", 300));

		Assert.False(PauseGamePanel_TEMP.IsPaused);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(GameManager.GameState.Inactive, l_Game.m_CurrentState);
	}
}
