using UnityEngine;
using Xunit;

/// <summary>The walking bomber: it turns to the nearest enemy building (not a friendly one) and walks to it.</summary>
public class WalkerTests
{
	private static Hitpoints MakeBuilding(int a_PlayerID, Vector3 a_Position)
	{
		GameObject l_Go = new GameObject("Node_Tower");
		l_Go.layer = 17;
		l_Go.transform.position = a_Position;
		l_Go.AddComponent<BoxCollider>();
		Hitpoints l_Hp = l_Go.AddComponent<Hitpoints>();
		l_Hp.m_NoHealthPlate = true;
		l_Hp.PlayerID = a_PlayerID;
		return l_Hp;
	}

	[Fact]
	public void WalkerHeadsForTheNearestEnemyBuilding()
	{
		GameAScene.MakeMatch(false);
		MakeBuilding(1, new Vector3(0f, 0f, 3f));
		MakeBuilding(2, new Vector3(6f, 0f, 0f));
		MakeBuilding(2, new Vector3(-9f, 0f, 0f));
		GameObject l_Go = new GameObject("Walker");
		l_Go.AddComponent<Hitpoints>().m_NoHealthPlate = true;
		l_Go.GetComponent<Hitpoints>().PlayerID = 1;
		BasicWalkerBehaviour l_Walker = l_Go.AddComponent<BasicWalkerBehaviour>();

		EngineHost.RunFrames(200);

		Assert.True(Vector3.Angle(l_Go.transform.forward, Vector3.right) < 1f);
		Assert.True(l_Go.transform.position.x > 0.5f);
		Assert.True(Mathf.Abs(l_Go.transform.position.z) < 0.05f);
	}
}
