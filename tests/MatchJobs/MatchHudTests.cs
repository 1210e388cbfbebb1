/*
 * Checks the first screen's HUD during a match. It covers tower plates that appear with a built
 * tower, track its hit points, fade and go with it; keep pips that show only off view; the turn
 * bars, mini boxes and player frames as turns switch; and the build menu's tooltip. Plate finds a
 * tower's plate by its target transform and counts its lit blocks, and PanAway moves the camera
 * until the keeps leave the view. Several tests share both helpers.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The HUD on MP_1: plates over towers, pips, the turn bars, mini boxes and player frames, the build menu's tooltip.</summary>
public class MatchHudTests
{
	/// <summary>The plate over a_Tower, if any, and the count of its lit hit point blocks.</summary>
	static TowerInfoPlate2D Plate(TowerNode_Building a_Tower, out int a_Lit)
	{
		// SingleOrDefault fails if two plates target the same tower and yields null if none does.
		// Destroyed plates compare equal to null under Unity and are filtered out.
		TowerInfoPlate2D l_Plate = ScreenManager.m_Instance.m_PlateList.OfType<TowerInfoPlate2D>().SingleOrDefault(a_Plate => a_Plate != null && a_Plate.PlateTarget == a_Tower.transform);
		// A lit block is any child whose name starts with Fill; with no plate the count is 0.
		a_Lit = l_Plate == null ? 0 : l_Plate.m_HealthBlocksParent.GetComponentsInChildren<Transform>().Count(a_Block => a_Block.name.StartsWith("Fill"));
		return l_Plate;
	}

	/// <summary>Holds A (the camera pans left) for two seconds: the keeps leave the view on its right.</summary>
	static void PanAway()
	{
		InputDevice.SetKey(KeyCode.A, true);
		EngineHost.RunFrames(120);
		// Clear releases A, and the two further frames let the HUD follow the stopped camera.
		InputDevice.Clear();
		EngineHost.RunFrames(2);
	}

	[Fact]
	public void ATowerBuiltByABuilderShotGetsAPlateThatFollowsItShowsItsHitPointsAndGoesWithIt()
	{
		GameManager l_Manager = MatchScene.Start(true);
		Player l_Player = l_Manager.m_PlayerList[0];
		// Eight units along +x from player 1's spawn, so the new tower's plate must lie right of
		// the keep's plate.
		Assert.True(MatchKeys.FireAt(l_Player, 1, MatchScene.SPAWNS[0] + new Vector3(8f, 0f, 0f)));
		Assert.True(EngineHost.RunUntil(() => l_Player.m_Towers.Count == 2, 600));
		TowerNode_Building l_Tower = l_Player.m_Towers[1];
		EngineHost.RunFrame();

		TowerInfoPlate2D l_Plate = Plate(l_Tower, out int l_Full);
		Assert.Same(ScreenManager.m_Instance.m_Screens[0].m_GUIScreen.m_HealthBarHolder, l_Plate.transform.parent);
		Assert.True(l_Plate.transform.position.x > Plate(l_Player.m_Towers[0], out _).transform.position.x);
		// A tower at full hit points lights 33 blocks; the hit below brings it down to 17.
		Assert.Equal(33, l_Full);
		// The plate is opaque while its tower is in view and reaches alpha 0 once PanAway takes
		// the tower out of view.
		Assert.Equal(1f, l_Plate.GetComponent<UIWidget>().alpha);
		PanAway();
		Assert.Equal(0f, l_Plate.GetComponent<UIWidget>().alpha);
		Assert.True(MatchScene.RunToTurn(l_Manager, 2));
		Assert.True(MatchKeys.FireAt(l_Manager.m_PlayerList[1], 0, l_Tower.transform.position));
		// This waits for the hit to register, then 30 frames for the plate to show it.
		Assert.True(EngineHost.RunUntil(() => l_Tower.m_HitPoints.m_CurrentHP < MatchPrefabs.HITPOINTS, 600));
		EngineHost.RunFrames(30);

		Plate(l_Tower, out int l_Lit);
		Assert.Equal(17, l_Lit);
		// Player 1 ends their turn and player 2 hits the same tower again. The plate must go with
		// the tower, and the plate list must keep no dead entry.
		Assert.True(MatchScene.RunToTurn(l_Manager, 1));
		Assert.True(MatchKeys.EndTurn(l_Manager, new Vector3(20f, 0f, 30f)));
		Assert.True(MatchKeys.FireAt(l_Manager.m_PlayerList[1], 0, l_Tower.transform.position));
		Assert.True(EngineHost.RunUntil(() => l_Plate == null, 600));
		Assert.DoesNotContain(ScreenManager.m_Instance.m_PlateList, a_Plate => a_Plate == null);
	}

	[Fact]
	public void TheIceShotDimsThePlateWithItsCooldownAndVCyclesThePlatesDisplay()
	{
		GameManager l_Manager = MatchScene.Start(true);
		TowerNode_Building l_Enemy = l_Manager.m_PlayerList[1].m_Towers[0];
		// Player 1's ice shot lands on the enemy keep; by player 2's turn its plate shows a
		// two-turn cooldown and a name plate dimmed to alpha 0.4.
		Assert.True(MatchKeys.FireAt(l_Manager.m_PlayerList[0], MatchTowers.ICE, l_Enemy.transform.position));
		Assert.True(MatchScene.RunToTurn(l_Manager, 2));

		TowerInfoPlate2D l_Plate = Plate(l_Enemy, out _);
		Assert.True(l_Plate.m_CooldownParent.activeSelf);
		Assert.Equal("2 turn(s)", l_Plate.m_CooldownLabel.text);
		Assert.Equal(0.4f, l_Plate.m_NamePlate.color.a, 3);
		// V cycles the plate through three displays, with 60 frames between taps. First comes
		// compact, with the name hidden and scale (0.7, 0.5, 0.7); then hidden; then full again at
		// scale one.
		MatchKeys.Tap(KeyCode.V);
		Assert.False(l_Plate.m_NamePlate.gameObject.activeSelf);
		Assert.Equal(new Vector3(0.7f, 0.5f, 0.7f), l_Plate.transform.localScale);
		EngineHost.RunFrames(60);
		MatchKeys.Tap(KeyCode.V);
		Assert.False(l_Plate.gameObject.activeSelf);
		EngineHost.RunFrames(60);
		MatchKeys.Tap(KeyCode.V);
		Assert.True(l_Plate.gameObject.activeSelf && l_Plate.m_NamePlate.gameObject.activeSelf);
		Assert.Equal(Vector3.one, l_Plate.transform.localScale);
	}

	[Fact]
	public void KeepPipsShowOnlyOffTheViewAtItsEdgeAndAHitOnTheKeepAddsADamagePipForAWhile()
	{
		GameManager l_Manager = MatchScene.Start(true);
		PipManager l_Pips = ScreenManager.m_Instance.m_Screens[0].m_GUIScreen.m_PipManager;
		// Counting inactive children too, there are exactly two pips, both tower pips, and neither
		// is enabled while the keeps are in view.
		BasePip[] l_Keeps = l_Pips.GetComponentsInChildren<BasePip>(true);
		Assert.Equal(new[] { PipType.TOWER, PipType.TOWER }, l_Keeps.Select(a_Pip => a_Pip.PipType));
		Assert.DoesNotContain(l_Keeps, a_Pip => a_Pip.Enabled);
		Assert.True(MatchKeys.EndTurn(l_Manager, new Vector3(20f, 0f, 30f)));
		// Player 2 hits player 1's keep, which adds a damage pip and raises the value to 3; within
		// 400 frames it drops back to 2.
		Assert.True(MatchKeys.FireAt(l_Manager.m_PlayerList[1], 0, MatchScene.SPAWNS[0]));
		Assert.True(EngineHost.RunUntil(() => l_Pips.GetPipValue() == 3, 600));
		Assert.Equal(PipType.DAMAGE, l_Pips.GetComponentsInChildren<BasePip>(true).Last().PipType);
		Assert.True(EngineHost.RunUntil(() => l_Pips.GetPipValue() == 2, 400));

		Assert.True(MatchScene.RunToTurn(l_Manager, 1));
		PanAway();
		// With the keeps off the right of the view, each keep pip is enabled and anchored to the
		// right edge at relative 1.
		Assert.All(l_Keeps, a_Pip => Assert.True(a_Pip.Enabled && a_Pip.Widget.rightAnchor.relative == 1f));
	}

	[Fact]
	public void TheTurnBarsMiniBoxesAndFramesFollowTheTurnsAndShowGold()
	{
		GameManager l_Manager = MatchScene.Start(true);
		// Mini boxes put the current player first, while slider bars and frames stay in player
		// order, as the turn 2 checks show.
		MiniPlayerBox[] l_Boxes = ScreenManager.m_Instance.m_GlobalScreenGUI.m_SinglePlayerBoxes;
		PlayerSlider[] l_Bars = ScreenManager.m_Instance.m_GlobalScreenGUI.m_TurnBasedSlider.m_PlayerSliders;
		PlayerFrame[] l_Frames = PlayerFrameManager.m_Instance.GetComponentsInChildren<PlayerFrame>(true);
		Assert.Equal(new[] { "Player 1", "Player 2" }, l_Frames.Select(a_Frame => a_Frame.m_PlayerName.text));
		Assert.Equal("Player 1", l_Boxes[0].m_PlayerName.text);
		Assert.Equal("Player 1 - Turn", l_Bars[0].m_Label.text);
		// This tower on the gold field gives player 1 the gold shown once their next turn starts.
		Assert.True(MatchKeys.FireAt(l_Manager.m_PlayerList[0], 1, MatchResources.FIELDS[0][0]));
		Assert.True(MatchScene.RunToTurn(l_Manager, 2));

		Assert.Equal("Player 2", l_Boxes[0].m_PlayerName.text);
		Assert.Equal("Player 1", l_Boxes[1].m_PlayerName.text);
		Assert.Equal("Player 2 - Turn", l_Bars[1].m_Label.text);
		Assert.Equal("Player 1 - Next", l_Bars[0].m_Label.text);
		Assert.True(l_Frames[1].gameObject.activeSelf && l_Frames[1].m_Highlight.gameObject.activeSelf);
		Assert.False(l_Frames[0].m_Highlight.gameObject.activeSelf);
		Assert.True(MatchKeys.EndTurn(l_Manager, new Vector3(20f, 0f, 30f)));

		Assert.Equal("Player 1", l_Boxes[0].m_PlayerName.text);
		// Only player 1 has gold, so only their mini box and frame show it.
		Assert.True(l_Boxes[0].m_GoldIcon.activeSelf);
		Assert.False(l_Boxes[1].m_GoldIcon.activeSelf);
		Assert.True(l_Frames[0].m_GoldUI.activeSelf);
		Assert.False(l_Frames[1].m_GoldUI.activeSelf);
	}

	[Fact]
	public void TheBuildMenusTooltipDescribesTheShotPointedAt()
	{
		GameManager l_Manager = MatchScene.Start(true);
		BuildMenuTooltipManager l_Tooltip = MatchKeys.Menu().m_Tooltip;
		MatchKeys.Open(l_Manager.m_PlayerList[0].m_Towers[0]);
		// Icon 2 shows its tower's health and a gold requirement; icon 0 shows damage instead and
		// needs no gold.
		MatchKeys.Point(2);

		Assert.True(l_Tooltip.gameObject.activeSelf);
		Assert.Equal(MatchPrefabs.HITPOINTS + " Health", l_Tooltip.m_HealthLabel.text);
		Assert.True(l_Tooltip.m_GoldRequirement.activeSelf);
		MatchKeys.Point(0);
		Assert.Equal(MatchPrefabs.DAMAGE + " Damage", l_Tooltip.m_HealthLabel.text);
		Assert.False(l_Tooltip.m_GoldRequirement.activeSelf);
	}
}
