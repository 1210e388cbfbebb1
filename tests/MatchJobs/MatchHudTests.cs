using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The HUD on MP_1: plates over towers, pips, player frames and mini boxes, the build menu's tooltip.</summary>
public class MatchHudTests
{
	/// <summary>The plate over a_Tower and the count of its lit hit point blocks.</summary>
	static TowerInfoPlate2D Plate(TowerNode_Building a_Tower, out int a_Lit)
	{
		TowerInfoPlate2D l_Plate = ScreenManager.m_Instance.m_PlateList.OfType<TowerInfoPlate2D>().Single(a_Plate => a_Plate.PlateTarget == a_Tower.transform);
		a_Lit = l_Plate.m_HealthBlocksParent.GetComponentsInChildren<Transform>().Count(a_Block => a_Block.name.StartsWith("Fill"));
		return l_Plate;
	}

	[Fact]
	public void ATowerBuiltByABuilderShotGetsAPlateThatFollowsItAndShowsItsHitPoints()
	{
		GameManager l_Manager = MatchScene.Start(true);
		Player l_Player = l_Manager.m_PlayerList[0];
		Assert.True(MatchKeys.FireAt(l_Player, 1, MatchScene.SPAWNS[0] + new Vector3(8f, 0f, 0f)));
		Assert.True(EngineHost.RunUntil(() => l_Player.m_Towers.Count == 2, 600));
		EngineHost.RunFrame();

		TowerInfoPlate2D l_Plate = Plate(l_Player.m_Towers[1], out int l_Full);
		Assert.Same(ScreenManager.m_Instance.m_Screens[0].m_GUIScreen.m_HealthBarHolder, l_Plate.transform.parent);
		Assert.True(l_Plate.transform.position.x > Plate(l_Player.m_Towers[0], out _).transform.position.x);
		Assert.Equal(33, l_Full);
		Assert.True(MatchScene.RunToTurn(l_Manager, 2));
		Assert.True(MatchKeys.FireAt(l_Manager.m_PlayerList[1], 0, l_Player.m_Towers[1].transform.position));
		Assert.True(EngineHost.RunUntil(() => l_Player.m_Towers[1].m_HitPoints.m_CurrentHP < MatchPrefabs.HITPOINTS, 600));
		EngineHost.RunFrames(30);

		Plate(l_Player.m_Towers[1], out int l_Lit);
		Assert.Equal(17, l_Lit);
	}

	[Fact]
	public void EachKeepHasAPipAndAHitOnTheKeepAddsADamagePipForAWhile()
	{
		GameManager l_Manager = MatchScene.Start(true);
		PipManager l_Pips = ScreenManager.m_Instance.m_Screens[0].m_GUIScreen.m_PipManager;
		Assert.Equal(2, l_Pips.GetComponentsInChildren<BasePip>(true).Count(a_Pip => a_Pip.PipType == PipType.TOWER));

		Assert.True(MatchKeys.EndTurn(l_Manager, new Vector3(20f, 0f, 30f)));
		Assert.True(MatchKeys.FireAt(l_Manager.m_PlayerList[1], 0, MatchScene.SPAWNS[0]));
		Assert.True(EngineHost.RunUntil(() => l_Pips.GetPipValue() == 3, 600));
		Assert.Equal(PipType.DAMAGE, l_Pips.GetComponentsInChildren<BasePip>(true).Last().PipType);
		Assert.True(EngineHost.RunUntil(() => l_Pips.GetPipValue() == 2, 400));
	}

	[Fact]
	public void TheMiniBoxesFollowTheTurnsAndTheBoxesAndFramesShowGold()
	{
		GameManager l_Manager = MatchScene.Start(true);
		MiniPlayerBox[] l_Boxes = ScreenManager.m_Instance.m_GlobalScreenGUI.m_SinglePlayerBoxes;
		PlayerFrame[] l_Frames = PlayerFrameManager.m_Instance.GetComponentsInChildren<PlayerFrame>(true);
		Assert.Equal(new[] { "Player 1", "Player 2" }, l_Frames.Select(a_Frame => a_Frame.m_PlayerName.text));
		Assert.Equal("Player 1", l_Boxes[0].m_PlayerName.text);
		Assert.True(MatchKeys.FireAt(l_Manager.m_PlayerList[0], 1, MatchResources.FIELDS[0][0]));
		Assert.True(MatchScene.RunToTurn(l_Manager, 2));

		Assert.Equal("Player 2", l_Boxes[0].m_PlayerName.text);
		Assert.Equal("Player 1", l_Boxes[1].m_PlayerName.text);
		Assert.True(MatchKeys.EndTurn(l_Manager, new Vector3(20f, 0f, 30f)));

		Assert.Equal("Player 1", l_Boxes[0].m_PlayerName.text);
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
		MatchKeys.Point(2);

		Assert.True(l_Tooltip.gameObject.activeSelf);
		Assert.Equal(MatchPrefabs.HITPOINTS + " Health", l_Tooltip.m_HealthLabel.text);
		Assert.True(l_Tooltip.m_GoldRequirement.activeSelf);
		MatchKeys.Point(0);
		Assert.Equal(MatchPrefabs.DAMAGE + " Damage", l_Tooltip.m_HealthLabel.text);
		Assert.False(l_Tooltip.m_GoldRequirement.activeSelf);
	}
}
