/*
 * Checks the tech tree opened with Y from the keep's open build menu. One test opens it, walks one
 * node right with D and closes it with T. The other reopens it while it fades out and checks that
 * the UI camera's depth is back after the final close.
 */
using UnityEngine;
using Xunit;

/// <summary>The tech tree on MP_1: Y opens it from the keep's build menu on the keep's node, keys walk it, T closes it.</summary>
public class TechTreeMenuTests
{
	[Fact]
	public void YOpensTheKeepsTreeKeysWalkToItsTowersAndTClosesIt()
	{
		GameManager l_Manager = MatchScene.Start(true);
		MatchKeys.Open(l_Manager.m_PlayerList[0].m_Towers[0]);
		TechTreeManager l_Trees = ScreenManager.m_Instance.m_Screens[0].m_GUIScreen.TechTreeInstance;

		MatchKeys.Tap(KeyCode.Y);
		bool l_Opened = EngineHost.RunUntil(() => l_Trees.IsTechTreeOpen(), 600);
		// 100 frames let the opening finish before the selected node is read: it starts on the
		// keep, and D moves to the trebuchet.
		EngineHost.RunFrames(100);
		TechTree l_Tree = l_Trees.GetComponentInChildren<TechTree>();
		TowerType l_First = l_Tree.m_refSelectedNode.m_eTechType;
		MatchKeys.Tap(KeyCode.D);
		TowerType l_Right = l_Tree.m_refSelectedNode.m_eTechType;
		MatchKeys.Tap(KeyCode.T);
		EngineHost.RunUntil(() => !l_Trees.IsTechTreeOpen(), 600);

		Assert.True(l_Opened);
		Assert.Equal(TowerType.eHuman_Building_Keep, l_First);
		Assert.Equal(TowerType.eHuman_Building_Trebuchet, l_Right);
		Assert.False(l_Trees.IsTechTreeOpen());
	}

	[Fact]
	public void ReopeningTheTreeWhileItFadesOutStillLeavesTheUICameraAtItsDepthOnClose()
	{
		GameManager l_Manager = MatchScene.Start(true);
		MatchKeys.Open(l_Manager.m_PlayerList[0].m_Towers[0]);
		TechTreeManager l_Trees = ScreenManager.m_Instance.m_Screens[0].m_GUIScreen.TechTreeInstance;
		// Depth is taken before any opening and must match after the second close.
		float l_Depth = l_Trees.m_UICamera.depth;

		MatchKeys.Tap(KeyCode.Y);
		EngineHost.RunUntil(() => l_Trees.IsTechTreeOpen(), 600);
		EngineHost.RunFrames(60);
		// T then Y with only a tap's frames between reopens the tree while it is still fading out.
		MatchKeys.Tap(KeyCode.T);
		MatchKeys.Tap(KeyCode.Y);
		bool l_Reopened = EngineHost.RunUntil(() => l_Trees.IsTechTreeOpen(), 600);
		EngineHost.RunFrames(60);
		MatchKeys.Tap(KeyCode.T);
		EngineHost.RunFrames(120);

		Assert.True(l_Reopened);
		Assert.False(l_Trees.IsTechTreeOpen());
		Assert.Equal(l_Depth, l_Trees.m_UICamera.depth);
	}
}
