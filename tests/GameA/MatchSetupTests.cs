using UnityEngine;
using Xunit;

/// <summary>Local match setup: the map, mission and player-count choices read from the bundled "maps" XML.</summary>
public class MatchSetupTests
{
	private const string MAPS = "<?xml version=\"1.0\"?><GameMapManager><m_Maps>"
		+ "<GameMap><m_MapName>Valley</m_MapName><m_SceneName>scValley</m_SceneName><m_Missions>"
		+ "<MissionModel><m_MissionName>Siege</m_MissionName><m_NumberOfPlayers>4</m_NumberOfPlayers></MissionModel>"
		+ "<MissionModel><m_MissionName>Duel</m_MissionName><m_NumberOfPlayers>2</m_NumberOfPlayers></MissionModel>"
		+ "</m_Missions></GameMap>"
		+ "<GameMap><m_MapName>Isle</m_MapName><m_SceneName>scIsle</m_SceneName><m_Missions>"
		+ "<MissionModel><m_MissionName>Raid</m_MissionName><m_NumberOfPlayers>3</m_NumberOfPlayers></MissionModel>"
		+ "</m_Missions></GameMap></m_Maps></GameMapManager>";

	private static MultiplayerOptionGUI MakeOption(string a_Name)
	{
		GameObject l_Go = new GameObject(a_Name);
		MultiplayerOptionGUI l_Option = l_Go.AddComponent<MultiplayerOptionGUI>();
		l_Option.m_ChoiceLabel = l_Go.AddComponent<UILabel>();
		return l_Option;
	}

	[Fact]
	public void MapsFromTheXmlFillTheMapMissionAndPlayerChoices()
	{
		EngineHost.Reset();
		GameAScene.WriteResource("maps.xml", MAPS);
		GameObject l_Go = new GameObject("CreateGame");
		l_Go.SetActive(false);
		CreateGameMenuManager l_Menu = l_Go.AddComponent<CreateGameMenuManager>();
		l_Menu.m_Map_GUI = MakeOption("Map");
		l_Menu.m_Mission_GUI = MakeOption("Mission");
		l_Menu.m_NumberOfPlayers_GUI = MakeOption("Players");
		l_Go.SetActive(true);
		GameAScene.DeleteResource("maps.xml");

		EngineHost.RunFrame();
		Assert.Equal(new[] { "Valley", "Isle" }, l_Menu.m_Map_GUI.m_Choices);
		Assert.Equal(new[] { "Siege", "Duel" }, l_Menu.m_Mission_GUI.m_Choices);
		Assert.Equal(4, l_Menu.m_NumberOfPlayers_GUI.m_Choices.Length);
		Assert.Equal(3, l_Menu.m_NumberOfPlayers_GUI.m_CurrSelectedIndex);

		l_Menu.m_Map_GUI.m_CurrSelectedIndex = 1;
		l_Menu.MapChanged(l_Menu.m_Map_GUI);
		Assert.Equal("Raid", l_Menu.m_Mission_GUI.m_ChoiceLabel.text);
		Assert.Equal(2, l_Menu.m_NumberOfPlayers_GUI.m_CurrSelectedIndex);
		Assert.Equal("scIsle", l_Menu.m_MapManager.m_Maps[1].m_SceneName);
	}
}
