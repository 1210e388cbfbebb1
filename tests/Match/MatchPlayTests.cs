using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>A local hot-seat match on MP_1 set up from the start's menu and played with keys alone.</summary>
public class MatchPlayTests
{
	/// <summary>Plays the player's steps through the start's step reader.</summary>
	static void Play(string a_Steps)
	{
		Steps.Run(new StringReader(a_Steps), TextWriter.Null, 5000);
	}

	/// <summary>
	/// Boots the start, sets up a turn-based hot-seat match for two players on one keyboard on the custom match page,
	/// and runs until the first turn takes input.
	/// </summary>
	internal static GameManager StartHotseat()
	{
		MenuKit.Boot(new List<string>());
		Play("click CustomMatchButton\nframes 2\nclick TurnTypeButton\nclick StartButton\npress Return");
		for (int i = 0; i < 2; i++)
		{
			Play("press Return\npress Return\npress Return");
		}
		Play("press RightArrow\npress Return\npress RightArrow\npress Return");
		GameManager l_Game = GameManager.GetInstance();
		Assert.True(EngineHost.RunUntil(() => JALVIBEXApplication.loadedLevelName == MatchScene.MAP, 3000));
		Assert.True(MatchScene.RunToTurn(l_Game, 1));
		return l_Game;
	}

	/// <summary>
	/// The active player opens the build menu on their keep (K), picks an item (0: the shot, 1: the builder shot) with
	/// the arrow keys, aims it with A/D and W/S at a point and fires (Space).
	/// </summary>
	internal static void FireWithKeys(GameManager a_Game, int a_Item, Vector3 a_Target)
	{
		PlayerUIManager l_Screen = ScreenManager.m_Instance.m_Screens[0];
		BuildMenu l_Menu = l_Screen.m_GUIScreen.m_BuildMenu;
		Assert.True(EngineHost.RunUntil(() => !l_Screen.m_LocalCamera.m_Tracking && l_Screen.m_LocalCamera.m_CurrentlyHighlightedNode == a_Game.m_PlayerList[a_Game.m_Turn - 1].m_Towers[0].m_TowerNodeFlinger, 600));
		Play("press K");
		Assert.True(l_Menu.m_BuildMenuActive);
		Play(a_Item == 0 ? "hold W\nframes 1\nrelease W\nframes 1" : "hold S\nframes 1\nrelease S\nframes 1");
		Play("press Space");
		Assert.True(l_Menu.m_isAiming);
		Vector3 l_Offset = a_Target - l_Menu.m_MenuTarget.transform.position;
		float l_Angle = Mathf.Atan2(l_Offset.x, l_Offset.z) * Mathf.Rad2Deg;
		float l_Power = new Vector2(l_Offset.x, l_Offset.z).magnitude / MatchPrefabs.RANGE;
		for (int i = 0; i < 600 && (Mathf.Abs(Turn(l_Menu.m_PowerBar.m_Angle, l_Angle)) > 1f || Mathf.Abs(l_Menu.m_PowerBar.m_Power - l_Power) > 0.02f); i++)
		{
			float l_Turn = Turn(l_Menu.m_PowerBar.m_Angle, l_Angle);
			string l_Keys = Mathf.Abs(l_Turn) > 1f ? (l_Turn > 0f ? "A" : "D") : "";
			if (Mathf.Abs(l_Menu.m_PowerBar.m_Power - l_Power) > 0.02f)
			{
				l_Keys += l_Menu.m_PowerBar.m_Power < l_Power ? " S" : " W";
			}
			foreach (string l_Key in l_Keys.Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
			{
				InputDevice.SetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), l_Key), true);
			}
			EngineHost.RunFrame();
			InputDevice.Clear();
		}
		Play("press Space");
	}

	/// <summary>The signed turn in degrees from one heading to another, from -180 to 180.</summary>
	static float Turn(float a_From, float a_To)
	{
		return ((a_To - a_From) % 360f + 540f) % 360f - 180f;
	}

	[Fact]
	public void ShotsAimedWithKeysLandOnTheOtherKeepUntilItFallsAndTheResultsShow()
	{
		GameManager l_Game = StartHotseat();
		Hitpoints l_Second = l_Game.m_PlayerList[1].m_Towers[0].m_HitPoints;
		Hitpoints l_First = l_Game.m_PlayerList[0].m_Towers[0].m_HitPoints;

		FireWithKeys(l_Game, 0, MatchScene.SPAWNS[1]);
		Assert.True(EngineHost.RunUntil(() => l_Second.m_CurrentHP < MatchPrefabs.HITPOINTS, 600));
		Assert.Equal(MatchPrefabs.HITPOINTS - MatchPrefabs.DAMAGE, l_Second.m_CurrentHP);
		Assert.True(MatchScene.RunToTurn(l_Game, 2));
		FireWithKeys(l_Game, 0, MatchScene.SPAWNS[0]);
		Assert.True(EngineHost.RunUntil(() => l_First.m_CurrentHP < MatchPrefabs.HITPOINTS, 600));
		Assert.True(MatchScene.RunToTurn(l_Game, 1));
		Assert.Equal(2, l_Game.m_Round);
		FireWithKeys(l_Game, 0, MatchScene.SPAWNS[1]);

		EndScreenGUI_MatchStats l_End = EndScreenGUI_MatchStats.Instance;
		Assert.True(EngineHost.RunUntil(() => l_End.m_Parent.activeSelf, 1200));
		EndScreenGUI_PlayerBox[] l_Boxes = l_End.m_Grid.GetComponentsInChildren<EndScreenGUI_PlayerBox>();
		Assert.Equal(new[] { "Player 1", "1st", "100%" }, new[] { l_Boxes[0].m_PlayerName.text, l_Boxes[0].m_RankLabel.text, l_Boxes[0].m_Accuracy.text });
		Assert.Equal(new[] { "Player 2", "2nd" }, new[] { l_Boxes[1].m_PlayerName.text, l_Boxes[1].m_RankLabel.text });
		Play("press Escape");
		Assert.True(EngineHost.RunUntil(() => JALVIBEXApplication.loadedLevelName == Scenes.MAIN_MENU_SCENE, 600));
	}

}
