using UnityEngine;
using Xunit;

/// <summary>The walking bomber on the start's map: it turns to the enemy's keep near it and walks to it.</summary>
public class WalkerTests
{
	[Fact]
	public void WalkerHeadsForTheNearestEnemyBuilding()
	{
		MatchScene.Start(false);
		GameObject l_Go = new GameObject("Walker");
		l_Go.transform.position = MatchScene.SPAWNS[1] + new Vector3(-8f, 0f, 0f);
		l_Go.AddComponent<Hitpoints>().m_NoHealthPlate = true;
		l_Go.GetComponent<Hitpoints>().PlayerID = 1;
		l_Go.AddComponent<BasicWalkerBehaviour>();

		EngineHost.RunFrames(200);

		Assert.True(Vector3.Angle(l_Go.transform.forward, Vector3.right) < 1f);
		Assert.True(l_Go.transform.position.x > MatchScene.SPAWNS[1].x - 7.5f);
		Assert.True(Mathf.Abs(l_Go.transform.position.z) < 0.05f);
	}
}
