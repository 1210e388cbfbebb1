using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Builder wall chains: destroying one wall ripples along the chain both ways, one link per tenth of a second.</summary>
public class WallChainTests
{
	private static DropWallManager MakeWall(string a_Name)
	{
		GameObject l_Go = new GameObject(a_Name);
		l_Go.SetActive(false);
		DropWallManager l_Wall = l_Go.AddComponent<DropWallManager>();
		GameObject l_Landed = new GameObject("Landed");
		l_Landed.transform.parent = l_Go.transform;
		l_Landed.SetActive(false);
		l_Wall.m_Wall = l_Landed.AddComponent<TowerNode_Building>();
		l_Wall.m_WallFaller = new GameObject("Faller");
		l_Wall.m_WallFaller.transform.parent = l_Go.transform;
		l_Wall.m_WallFaller.SetActive(false);
		l_Wall.m_NextNodes = new List<Destroyable>();
		l_Go.SetActive(true);
		return l_Wall;
	}

	[Fact]
	public void DestroyingTheMiddleWallRipplesToBothEnds()
	{
		GameAScene.MakeMatch(false);
		DropWallManager l_A = MakeWall("A"), l_B = MakeWall("B"), l_C = MakeWall("C"), l_D = MakeWall("D");
		l_A.m_NextNodes.Add(l_B);
		l_B.m_Prev = l_A;
		l_B.m_NextNodes.Add(l_C);
		l_C.m_Prev = l_B;
		l_C.m_NextNodes.Add(l_D);
		l_D.m_Prev = l_C;

		l_B.DestroySelf(null);
		EngineHost.RunFrames(2);
		Assert.True(l_B == null);
		Assert.False(l_A == null);
		Assert.False(l_C == null);
		Assert.Contains(l_C, TowerNode_Building.m_ThingsBeingDestroyed);

		Assert.True(EngineHost.RunUntil(() => l_A == null && l_C == null, 60));
		Assert.False(l_D == null);
		Assert.True(EngineHost.RunUntil(() => l_D == null, 60));
		Assert.Empty(TowerNode_Building.m_ThingsBeingDestroyed);
	}
}
