using UnityEngine;
using Xunit;

/// <summary>Neutral cows: the pasture spawner's cap, and a cow driven mad that hunts and blows up.</summary>
public class CowTests
{
	/// <summary>A cow prefab (calm, or mad with its blast) as the level holds it.</summary>
	private static GameObject CowPrefab(string a_Name, GameObject a_MadPrefab)
	{
		GameObject l_Prefab = UnitsKit.Prefab<CowAI>(a_Name);
		l_Prefab.GetComponent<Hitpoints>().PlayerID = -1;
		CowAI l_Cow = l_Prefab.GetComponent<CowAI>();
		l_Cow.m_PlayerID = -1;
		l_Cow.m_MadCowPrefab = a_MadPrefab;
		l_Cow.m_MadCowExplosion = EngineHost.CreatePrefab("Blast");
		l_Cow.m_ExplosionDamage = 2f;
		l_Cow.m_ExplosionRadius = 3f;
		return l_Prefab;
	}

	[Fact]
	public void PastureSpawnsCowsUntilTenRoam()
	{
		GameManager l_Game = UnitsKit.Match(true);
		CowSpawner l_Pasture = UnitsKit.Spawner<CowSpawner>(l_Game, 1, CowPrefab("Cow", null), new Point(100, 100));

		for (int i = 0; i < 12; i++)
		{
			l_Pasture.SpawnTurn();
			EngineHost.RunFrames(2);
		}

		Assert.Equal(10, l_Game.CowCount);
		Assert.Equal(10, l_Game.m_NeutralUnits.Count);
		Assert.All(l_Game.m_NeutralUnits, a_Cow => Assert.Equal(new Point(128, 128), a_Cow.m_CurrentPoint));
	}

	[Fact]
	public void MadnessTurnsACowMadItChargesTheNearestTowerAndBlowsUp()
	{
		GameManager l_Game = UnitsKit.Match(false);
		EnvironmentManager l_Environment = EnvironmentManager.m_Instance;
		UnitsKit.FlatTerrain(l_Environment);
		TowerNode_Building l_Tower = UnitsKit.Tower(l_Game, 1, new Point(133, 128), new Point(133, 129));
		GameDKit.Set(l_Tower, "m_OriginPoint", new Point(134, 128));
		TowerNode_Building l_Far = UnitsKit.Tower(l_Game, 1, new Point(150, 128));
		GameDKit.Set(l_Far, "m_OriginPoint", new Point(151, 128));
		UnitAI l_Bystander = UnitsKit.Unit<UnitAI>("Bystander", 1, new Point(134, 130));
		Object.Instantiate(CowPrefab("Cow", CowPrefab("MadCow", null)), Vector3.zero, Quaternion.identity);
		EngineHost.RunFrames(2);
		CowAI l_Calm = (CowAI)l_Game.m_NeutralUnits[0];
		BaseBuffNode l_Node = new GameObject("MadnessNode").AddComponent<BaseBuffNode>();
		GameDKit.Set(l_Node, "m_Type", BuffType.MADNESS);
		GameDKit.Set(l_Node, "m_Radius", 0.5f);
		GameDKit.Set(l_Node, "m_DurationRealTime", 10f);
		GameDKit.Set(l_Node, "m_RequiresCreator", false);
		GameDKit.Set(l_Node, "m_TargetFriendly", true);

		l_Node.Init(2, null);
		EngineHost.RunFrame();
		CowAI l_Mad = (CowAI)l_Game.m_NeutralUnits.Find(a_Cow => a_Cow != null);
		EngineHost.RunFrames(400);

		Assert.True(l_Calm == null);
		Assert.True(l_Mad.IsMad);
		Assert.Equal(2, l_Mad.m_MadCowOwnerID);
		Assert.Equal(98f, l_Tower.m_HitPoints.m_CurrentHP);
		Assert.Equal(1, l_Tower.m_HitPoints.m_LastAttackerID);
		Assert.Equal(100f, l_Far.m_HitPoints.m_CurrentHP);
		Assert.True(l_Bystander == null);
		Assert.True(l_Mad == null);
	}
}
