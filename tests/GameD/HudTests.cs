using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>HUD parts: timer ring, objectives list, input-hint groups, version label, FPS counter, time keeper.</summary>
public class HudTests
{
	[Fact]
	public void TimerRingShowsTimeLeftAndFillsOverItsDuration()
	{
		EngineHost.Reset();
		TimerRing l_Ring = GameDKit.Make<UISprite>("Ring").gameObject.AddComponent<TimerRing>();
		l_Ring.TotalDuration = 10;
		l_Ring.SetTimeRemaining(4f);
		Assert.Equal(0.4f, l_Ring.m_TimeBar.fillAmount, 3);

		l_Ring.StartBarFillBehaviour(0.5f, true);
		EngineHost.RunFrames(10);
		Assert.InRange(l_Ring.m_TimeBar.fillAmount, 0.2f, 0.9f);
		Assert.Equal(l_Ring.m_FillingColor, l_Ring.m_TimeBar.color);
		EngineHost.RunFrames(30);
		Assert.Equal(1f, l_Ring.m_TimeBar.fillAmount);

		l_Ring.StartBarFillBehaviour(0.5f, false);
		EngineHost.RunFrames(60);
		Assert.Equal(0f, l_Ring.m_TimeBar.fillAmount);
		Assert.Equal(l_Ring.m_EmptyingColor, l_Ring.m_TimeBar.color);
	}

	[Fact]
	public void ObjectivesAreListedAndStruckWhenDone()
	{
		GameManager l_Game = MatchScene.Start(true);
		GameObject l_Prefab = EngineHost.CreatePrefab("ObjectiveEntry");
		UI_Objective l_Entry = l_Prefab.AddComponent<UI_Objective>();
		l_Entry.m_Description = l_Prefab.AddComponent<UILabel>();
		l_Entry.m_StatusIcon = l_Prefab.AddComponent<UISprite>();
		UI_ObjectiveManager l_List = GameDKit.Make<UI_ObjectiveManager>("Objectives");
		l_List.m_UI_ObjectivePrefab = l_Prefab;
		l_List.m_GridParent = GameDKit.Make<UIGrid>("Grid");
		TowerNode_Building l_Target = l_Game.m_PlayerList[1].m_Towers[0];
		l_Target.m_TowerNodeFlinger.m_TowerName = "Keep";
		DestroyObjective l_Destroy = new DestroyObjective(l_Target);

		l_List.LoadObjectives(new List<GameObjective> { l_Destroy });
		l_List.LoadObjectives(new List<GameObjective> { l_Destroy });
		EngineHost.RunFrames(3);
		l_Destroy.TowerDestroyed(l_Target);

		Assert.Equal(1, l_List.m_GridParent.transform.childCount);
		Assert.Same(l_Target.transform, l_List.m_Objectives[0].m_Target);
		Assert.StartsWith("[s]Destroy Enemy [", l_List.m_Objectives[0].m_Description.text);
		Assert.EndsWith("]Keep", l_List.m_Objectives[0].m_Description.text);
		Assert.Equal("radial-gem", l_List.m_Objectives[0].m_StatusIcon.spriteName);
	}

	[Fact]
	public void InputHintsFollowTheLastControllerUsed()
	{
		EngineHost.Reset();
		ControllerManager.m_LastControllerUsed = new KeyboardMouseController(0);
		GameObject l_Pad = new GameObject("PadHints");
		GameObject l_Keys = new GameObject("KeyHints");
		GameObject l_Holder = new GameObject("Hints");
		l_Holder.SetActive(false);
		XboxKeyboardMouseInputGroups l_Groups = l_Holder.AddComponent<XboxKeyboardMouseInputGroups>();
		l_Groups.m_XboxGroupParents = new[] { l_Pad, null };
		l_Groups.m_KeyboardMouseGroupParents = new[] { l_Keys };
		l_Holder.SetActive(true);
		Assert.False(l_Pad.activeSelf);
		Assert.True(l_Keys.activeSelf);

		ControllerManager.m_LastControllerUsed = new JoystickController(0, 1);

		Assert.True(l_Pad.activeSelf);
		Assert.False(l_Keys.activeSelf);
		Assert.Equal(0, LocalPlayerPrefs.GetInt("XBoxPP", -1));
	}

	[Fact]
	public void VersionLabelShowsOnlyOnMenuScenes()
	{
		GameManager l_Manager = MatchScene.Boot(true, GameConditions.GameModeType.Local_Hotseat);
		UILabel l_Label = GameObject.Find("VersionNumber").GetComponent<UILabel>();
		Assert.StartsWith("Version 1.2.4270", l_Label.text);
		Assert.True(l_Label.enabled);

		l_Manager.StartGame(MatchScene.MAP, MatchScene.MISSION, MatchScene.Players());
		Assert.True(EngineHost.RunUntil(() => JALVIBEXApplication.loadedLevelName == MatchScene.MAP, 600));
		Assert.False(l_Label.enabled);
	}

	[Fact]
	public void FpsCounterShowsTheFrameRateOfEachInterval()
	{
		EngineHost.Reset();
		GameObject l_Hud = new GameObject("Fps");
		l_Hud.SetActive(false);
		scrFpsHud l_Counter = l_Hud.AddComponent<scrFpsHud>();
		l_Counter.label = l_Hud.AddComponent<UILabel>();
		l_Hud.SetActive(true);

		EngineHost.RunFrames(40);

		Assert.Equal(string.Format("{0:F2} FPS", 60f), l_Counter.label.text);
		Assert.Equal(Color.white, l_Counter.label.color);
	}

	[Fact]
	public void TimeKeeperCountsGameTimeOnlyWhileAGameRuns()
	{
		EngineHost.Reset();
		scrTimeKeeper l_Clock = GameDKit.Make<scrTimeKeeper>("Clock");
		l_Clock.b_autoStart = true;
		EngineHost.RunFrames(30);
		Assert.Equal(0, l_Clock.GetGameTime());
		Assert.True(l_Clock.f_time > 0.4f);

		l_Clock.StartGame();
		EngineHost.RunFrames(60);
		int l_Played = l_Clock.GetGameTime();
		l_Clock.PauseTime();
		EngineHost.RunFrames(60);
		l_Clock.ResumeTime();
		l_Clock.EndGame();
		EngineHost.RunFrames(60);

		Assert.InRange(l_Played, 95, 101);
		Assert.Equal(l_Played, l_Clock.GetGameTime());
		Assert.Equal("75.3s", l_Clock.FormatTime(75.37f));
		Assert.Equal("75s", l_Clock.FormatTimeShort(75.37f));
	}
}
