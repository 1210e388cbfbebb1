using UnityEngine;
using Xunit;

/// <summary>Builder wall chains on the start's map: destroying one wall ripples along the chain both ways, one link per tenth of a second.</summary>
public class WallChainTests
{
	[Fact]
	public void DestroyingTheMiddleWallRipplesToBothEnds()
	{
		GameManager l_Manager = MatchScene.Start(true);
		MatchScene.FireAt(l_Manager, l_Manager.m_PlayerList[0], 1, MatchScene.SPAWNS[0] + new Vector3(0f, 0f, 15f));
		Assert.True(MatchScene.RunToTurn(l_Manager, 2));
		DropWallManager[] l_Walls = Object.FindObjectsOfType<DropWallManager>();
		DropWallManager l_Middle = System.Array.Find(l_Walls, w => w.transform.parent == null && w.m_Prev is DropWallManager && w.m_NextNodes[0] is DropWallManager);
		DropWallManager l_Before = (DropWallManager)l_Middle.m_Prev, l_After = (DropWallManager)l_Middle.m_NextNodes[0];

		l_Middle.DestroySelf(null);
		EngineHost.RunFrames(2);
		Assert.True(l_Middle == null);
		Assert.False(l_Before == null);
		Assert.False(l_After == null);
		Assert.Contains(l_After, TowerNode_Building.m_ThingsBeingDestroyed);

		Assert.True(EngineHost.RunUntil(() => l_Before == null && l_After == null, 60));
		Assert.True(EngineHost.RunUntil(() => TowerNode_Building.m_ThingsBeingDestroyed.Count == 0, 600));
	}
}
