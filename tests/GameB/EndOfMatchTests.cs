using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The end-of-match results screen, run through the game's own classes in a finished local match.</summary>
public class EndOfMatchTests
{
	static T Child<T>(GameObject a_Parent, string a_Name) where T : Component
	{
		GameObject l_Child = new GameObject(a_Name);
		l_Child.transform.SetParent(a_Parent.transform, false);
		return l_Child.AddComponent<T>();
	}

	/// <summary>The player box prefab with every label the screen fills in.</summary>
	static EndScreenGUI_PlayerBox NewPlayerBoxPrefab()
	{
		GameObject l_Prefab = EngineHost.CreatePrefab("PlayerBox");
		EndScreenGUI_PlayerBox l_Box = l_Prefab.AddComponent<EndScreenGUI_PlayerBox>();
		l_Box.m_CommanderIcon = Child<UISprite>(l_Prefab, "Icon");
		l_Box.m_UserAccountPicture = Child<UITexture>(l_Prefab, "Picture");
		l_Box.m_UserAccountPictureOtherPlatform = Child<UITexture>(l_Prefab, "OtherPicture");
		l_Box.m_PlayerName = Child<UILabel>(l_Prefab, "Name");
		l_Box.m_TowersBuilt = Child<UILabel>(l_Prefab, "Built");
		l_Box.m_TowersDestroyed = Child<UILabel>(l_Prefab, "Destroyed");
		l_Box.m_TowersLost = Child<UILabel>(l_Prefab, "Lost");
		l_Box.m_Accuracy = Child<UILabel>(l_Prefab, "Accuracy");
		l_Box.m_TeamColor = Child<UISprite>(l_Prefab, "Colour");
		l_Box.m_RankLabel = Child<UILabel>(l_Prefab, "Rank");
		l_Box.m_ScoreLabel = Child<UILabel>(l_Prefab, "Score");
		l_Box.m_WidgetControls = l_Prefab.AddComponent<UIWidgetKeyboardControls>();
		return l_Box;
	}

	static Player NewPlayer(int a_ID, string a_Name, CommanderCharacter a_Commander)
	{
		Player l_Player = new GameObject(a_Name).AddComponent<Player>();
		l_Player.Initialize(new PlayerModel(a_ID.ToString(), a_Name, string.Empty, true, false, a_ID, new List<Controller>(), CommanderInfoHelper.GenerateBaseCommander(a_Commander)));
		l_Player.m_PlayerID = a_ID;
		return l_Player;
	}

	[Fact]
	public void ResultsRankTheSurvivorFirstAndShowTheMatchTime()
	{
		EngineHost.Reset();
		GameObject l_Object = new GameObject("GameManager");
		GameManager l_Manager = l_Object.AddComponent<GameManager>();
		l_Manager.m_GameRules = l_Object.AddComponent<GameConditions>();
		l_Manager.m_GameRules.m_GameMode = GameConditions.GameModeType.Local_Hotseat;
		l_Manager.m_PlayerControllers = new List<PlayerController>();
		ScreenManager l_Screens = new GameObject("Screens").AddComponent<ScreenManager>();
		l_Screens.m_GlobalScreenGUI = new GameObject("HUD").AddComponent<GlobalGuiManager>();
		l_Screens.m_GlobalScreenGUI.m_TotalTimeLabel = Child<UILabel>(l_Screens.gameObject, "Time");
		GameObject l_Notification = new GameObject("Notification");
		l_Notification.SetActive(false);
		NotificationWindow l_Window = l_Notification.AddComponent<NotificationWindow>();
		l_Window.m_ViewChild = new GameObject("View");
		l_Window.m_Yes = Child<UIButton>(l_Notification, "Yes");
		l_Window.m_No = Child<UIButton>(l_Notification, "No");
		l_Window.m_Other = Child<UIButton>(l_Notification, "Other");
		l_Notification.SetActive(true);
		new GameObject("Users").AddComponent<ConsoleUserManager>().PrimaryUser = new DummyUser("u1", "Tester");
		GameStatisticsManager l_Stats = new GameObject("Stats").AddComponent<GameStatisticsManager>();
		Player l_Loser = NewPlayer(1, "Ann", CommanderCharacter.HUMAN_KNIGHT);
		Player l_Winner = NewPlayer(2, "Bo", CommanderCharacter.LIZARD_SHAMAN);
		l_Stats.AddPlayer(l_Loser);
		l_Stats.AddPlayer(l_Winner);
		GameObject l_Screen = new GameObject("EndScreen");
		EndScreenGUI_MatchStats l_End = l_Screen.AddComponent<EndScreenGUI_MatchStats>();
		l_End.m_Parent = Child<UIWidget>(l_Screen, "Parent").gameObject;
		l_End.m_Parent.SetActive(false);
		l_End.m_Grid = Child<UIGrid>(l_Screen, "Grid");
		l_End.m_MatchTimeLabel = Child<UILabel>(l_Screen, "MatchTime");
		l_End.m_PlayerBoxPrefab = NewPlayerBoxPrefab();
		typeof(EndScreenGUI_MatchStats).GetField("m_ViewGamercardLabel", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(l_End, Child<UILabel>(l_Screen, "Gamercard"));
		EngineHost.RunFrame();
		l_Stats.StartGameTracking();
		l_Stats.TowerBuilt(2);
		l_Stats.ShotFired(2, TowerType.eLizardmen_Building_Cannon, true);
		EngineHost.RunFrames(60 * 65);

		l_Manager.m_DefeatedPlayers.Add(l_Loser);
		l_Manager.GameOver(l_Winner);
		Assert.Equal(GameManager.GameState.Ended, l_Manager.m_CurrentState);
		Assert.True(EngineHost.RunUntil(() => l_End.m_Parent.activeSelf, 300));

		EndScreenGUI_PlayerBox[] l_Boxes = l_End.m_Grid.GetComponentsInChildren<EndScreenGUI_PlayerBox>();
		Assert.Equal(2, l_Boxes.Length);
		Assert.Equal(new[] { "Bo", "1st", "2", "100%" }, new[] { l_Boxes[0].m_PlayerName.text, l_Boxes[0].m_RankLabel.text, l_Boxes[0].m_TowersBuilt.text, l_Boxes[0].m_Accuracy.text });
		Assert.Equal(new[] { "Ann", "2nd" }, new[] { l_Boxes[1].m_PlayerName.text, l_Boxes[1].m_RankLabel.text });
		Assert.Equal(CommanderInfoHelper.GetCommanderIconString(CommanderCharacter.LIZARD_SHAMAN), l_Boxes[0].m_CommanderIcon.spriteName);
		Assert.Equal("1:07", l_End.m_MatchTimeLabel.text);
	}
}
