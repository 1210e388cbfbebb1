using UnityEngine;
using Xunit;

/// <summary>Flying units: two flyers on crossing paths bring each other down; a dragon attacks the building it runs into.</summary>
public class FlyerTests
{
	/// <summary>A landed building (UnitsKit.Building, 10 HP) with a box collider on the building layer (17).</summary>
	private static Hitpoints Building(GameManager a_Game, int a_PlayerID, Vector3 a_Position)
	{
		TowerNode_Building l_Tower = UnitsKit.Building(a_Game, a_PlayerID, a_Position);
		l_Tower.gameObject.layer = 17;
		l_Tower.gameObject.AddComponent<BoxCollider>();
		l_Tower.gameObject.SetActive(true);
		return l_Tower.m_HitPoints;
	}

	[Fact]
	public void DragonThatRunsIntoABuildingAttacksItAndBitesOnCue()
	{
		GameManager l_Game = UnitsKit.Match(false);
		Hitpoints l_Ahead = Building(l_Game, 2, new Vector3(0f, 2f, 1.2f));
		Hitpoints l_Away = Building(l_Game, 2, new Vector3(0f, 2f, 8f));
		GameObject l_Object = new GameObject("Dragon");
		l_Object.SetActive(false);
		l_Object.transform.position = new Vector3(0f, 2f, 0f);
		Hitpoints l_Health = l_Object.AddComponent<Hitpoints>();
		l_Health.PlayerID = 1;
		l_Health.m_isAirUnit = true;
		l_Health.m_NoHealthPlate = true;
		l_Object.AddComponent<TowerNode_Building>().enabled = false;
		l_Object.AddComponent<UnitAI>().enabled = false;
		DragonBehaviour l_Dragon = l_Object.AddComponent<DragonBehaviour>();
		l_Dragon.m_UnitAnimator = l_Object.AddComponent<UnitAnimator>();
		l_Dragon.m_ExplodePrefab = EngineHost.CreatePrefab("Bite");
		l_Object.SetActive(true);

		EngineHost.RunFrames(20);
		Hitpoints l_Target = l_Dragon.m_Target;
		UnitAnimator.UnitAnimtions l_State = l_Dragon.m_UnitAnimator.m_State;
		l_Dragon.DamageTarget();

		Assert.Same(l_Ahead, l_Target);
		Assert.Equal(UnitAnimator.UnitAnimtions.Attacking, l_State);
		Assert.Contains(l_Object.transform, l_Game.m_PlayerList[0].m_UnitList.Keys);
		Assert.Equal(9f, l_Ahead.m_CurrentHP);
		Assert.Equal(0, l_Ahead.m_LastAttackerID);
		Assert.Equal(10f, l_Away.m_CurrentHP);
	}

	/// <summary>A flyer of a player launched from a place with a heading (yaw in degrees), over flat ground at height 0.</summary>
	private static FlyerBehaviour Flyer(GameManager a_Game, int a_PlayerID, Vector3 a_Position, float a_Yaw)
	{
		TowerNode_Building l_Body = UnitsKit.Building(a_Game, a_PlayerID, a_Position);
		a_Game.m_TowerList.Remove(l_Body);
		a_Game.m_PlayerList[a_PlayerID - 1].m_Towers.Remove(l_Body);
		l_Body.transform.rotation = Quaternion.Euler(0f, a_Yaw, 0f);
		l_Body.SetupTowerNode();
		FlyerBehaviour l_Flyer = l_Body.gameObject.AddComponent<FlyerBehaviour>();
		l_Body.gameObject.SetActive(true);
		return l_Flyer;
	}

	[Fact]
	public void FlyersOnCrossingPathsDownEachOtherWhereTheyMeet()
	{
		GameManager l_Game = UnitsKit.Match(false);
		EnvironmentManager l_Environment = EnvironmentManager.m_Instance;
		l_Environment.m_CollisionMap = new Texture2D(4, 4);
		l_Environment.m_HeightMapData = new float[4, 4] { { 0.5f, 0.5f, 0.5f, 0.5f }, { 0.5f, 0.5f, 0.5f, 0.5f }, { 0.5f, 0.5f, 0.5f, 0.5f }, { 0.5f, 0.5f, 0.5f, 0.5f } };
		l_Environment.m_TowerHeightMapData = new float[4, 4];
		FlyerBehaviour l_North = Flyer(l_Game, 1, new Vector3(0f, 5f, -10f), 0f);
		EngineHost.RunFrame();
		FlyerBehaviour l_East = Flyer(l_Game, 2, new Vector3(-10f, 5f, 0f), 90f);
		FlyerBehaviour l_Wide = Flyer(l_Game, 2, new Vector3(-10f, 5f, 6f), 90f);

		EngineHost.RunUntil(() => Time.time > 8.5f, 1000);
		bool l_UpEarly = l_North.TN_Building.m_ThisTowerNode.m_isBeingDestroyed;
		EngineHost.RunUntil(() => Time.time > 9.5f, 1000);

		Assert.False(l_UpEarly);
		Assert.True(l_North.TN_Building.m_ThisTowerNode.m_isBeingDestroyed);
		Assert.True(l_East.TN_Building.m_ThisTowerNode.m_isBeingDestroyed);
		Assert.False(l_Wide.TN_Building.m_ThisTowerNode.m_isBeingDestroyed);
		Assert.Contains(l_North.transform, l_Game.m_PlayerList[0].m_UnitList.Keys);
		Assert.Equal(3, l_Game.m_FlyingList.Count);
	}
}
