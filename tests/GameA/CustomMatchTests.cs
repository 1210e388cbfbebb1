using UnityEngine;
using Xunit;

/// <summary>The custom match menu: the chosen turn, time, score and victory settings reach the game rules when a local game starts.</summary>
public class CustomMatchTests
{
	private static UILabel Label(GameObject a_Parent, string a_Field, CustomMatchUIManager a_Menu)
	{
		UILabel l_Label = new GameObject(a_Field).AddComponent<UILabel>();
		l_Label.transform.parent = a_Parent.transform;
		GameAScene.Set(a_Menu, a_Field, l_Label);
		return l_Label;
	}

	private static CustomMatchUIManager MakeMenu(out GameManager a_Game, out GameObject a_SelectionParent)
	{
		a_Game = GameAScene.MakeMatch(false);
		CommanderUIManager l_Commanders = new GameObject("Commanders").AddComponent<CommanderUIManager>();
		l_Commanders.m_CurrentMenuModel = new GameObject("Model").AddComponent<CommanderMenuModel>();
		GameObject l_SelectionGo = new GameObject("LocalSelection");
		l_SelectionGo.SetActive(false);
		LocalPlayerSelectionManager l_Selection = l_SelectionGo.AddComponent<LocalPlayerSelectionManager>();
		a_SelectionParent = new GameObject("SelectionParent");
		a_SelectionParent.SetActive(false);
		GameAScene.Set(l_Selection, "m_CharacterSlots", new LocalPlayerMenuUI[0]);
		GameAScene.Set(l_Selection, "m_ParentGO", a_SelectionParent);
		GameAScene.Set(l_Selection, "m_ToHideWhenParentGOIsOn", new GameObject[0]);

		GameObject l_Go = new GameObject("CustomMatch");
		l_Go.SetActive(false);
		CustomMatchUIManager l_Menu = l_Go.AddComponent<CustomMatchUIManager>();
		foreach (string l_Field in new[] { "m_ConectivityType", "m_LabelTurnType", "m_LabelTurnLength", "m_LabelAIEnabled", "m_LabelGameMode", "m_LabelTimeLimit", "m_LabelScoreLimit", "m_LabelMapName" })
		{
			Label(l_Go, l_Field, l_Menu);
		}
		GameAScene.Set(l_Menu, "m_TurnLengthGO", new GameObject("TurnLength"));
		GameAScene.Set(l_Menu, "m_TurnBasedGroup", new GameObject("TurnBased"));
		GameAScene.Set(l_Menu, "m_ScoreAttackGroup", new GameObject[] { new GameObject("ScoreAttack") });
		GameAScene.Set(l_Menu, "m_ButtonGrid", l_Go.AddComponent<UIGrid>());
		GameAScene.Set(l_Menu, "m_LocalSelectionWindow", l_Selection);
		GameAScene.Set(l_Menu, "m_MapList", new[] { "RANDOM", "MP_1", "MP_2" });
		l_Go.SetActive(true);
		EngineHost.RunFrames(3);
		return l_Menu;
	}

	[Fact]
	public void TurnBasedScoreAttackChoicesStartALocalHotseatGame()
	{
		CustomMatchUIManager l_Menu = MakeMenu(out GameManager l_Game, out GameObject l_SelectionParent);

		l_Menu.OnClick_TurnType();
		l_Menu.OnSelectNext_TurnLength();
		l_Menu.OnSelectNext_TurnLength();
		l_Menu.Next_TimeLimit();
		l_Menu.OnClick_GameMode();
		l_Menu.OnClick_Start();

		GameConditions l_Rules = l_Game.m_GameRules;
		Assert.Equal(GameConditions.GameModeType.Local_Hotseat, l_Rules.m_GameMode);
		Assert.True(l_Rules.m_TurnBased);
		Assert.True(l_Rules.m_TurnTimeLimits);
		Assert.Equal(60, l_Rules.m_TurnDuration);
		Assert.Equal(900, l_Rules.m_TimeLimit);
		Assert.Equal(1000, l_Rules.m_ScoreLimit);
		Assert.Equal(GameConditions.VictoryConditionType.ScoreLimit, l_Rules.VictoryCondition);
		Assert.False(l_Menu.gameObject.activeSelf);
		Assert.True(l_SelectionParent.activeSelf);
	}

	[Fact]
	public void RealTimeRandomMapStartsSplitscreenOnARealMap()
	{
		CustomMatchUIManager l_Menu = MakeMenu(out GameManager l_Game, out GameObject l_SelectionParent);
		Assert.Equal("RANDOM", l_Menu.MapID);

		l_Menu.OnClick_Start();

		Assert.Equal(GameConditions.GameModeType.Local_Splitscreen, l_Game.m_GameRules.m_GameMode);
		Assert.NotEqual("RANDOM", l_Menu.MapID);
		Assert.Equal(600, l_Game.m_GameRules.m_TimeLimit);
	}
}
