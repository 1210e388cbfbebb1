// MP_1's unit prefabs, as the project's prefab files hold them: the barracks that a builder shot raises (it costs gold)
// and the warriors its spawner sends at the enemy's towers.
using UnityEngine;

/// <summary>
/// Builds the spawner buildings and the units they spawn.
/// </summary>
public static class MatchUnits
{
	/// <summary>A barracks builder shot of the race (it needs gold): the building's spawner sends warriors.</summary>
	public static Projectile Barracks(Race.RaceType a_Race)
	{
		bool l_Human = a_Race == Race.RaceType.Human;
		TowerType l_Type = l_Human ? TowerType.eHuman_Building_Barracks : TowerType.eLizardmen_Building_Barracks;
		GameObject l_Shot = EngineHost.CreatePrefab("Builder" + l_Type);
		Projectile l_Projectile = l_Shot.AddComponent<Projectile>();
		l_Projectile.m_RequiresGold = true;
		BuilderEffect l_Builder = l_Shot.AddComponent<BuilderEffect>();
		l_Builder.m_Race = a_Race;
		l_Projectile.m_BuilderEffect = l_Builder;
		GameObject l_Building = EngineHost.CreatePrefab(l_Type.ToString());
		l_Building.AddComponent<BoxCollider>();
		Scenes.Child(l_Building, "Mesh");
		TowerNode_Building l_Tower = l_Building.AddComponent<TowerNode_Building>();
		l_Tower.m_eTechType = l_Type;
		l_Tower.m_RaceType = a_Race;
		l_Tower.m_xLength = 4f;
		l_Tower.m_zLength = 4f;
		l_Tower.m_HitPoints = l_Building.AddComponent<Hitpoints>();
		l_Tower.m_HitPoints.m_MaximumHP = l_Tower.m_HitPoints.m_CurrentHP = MatchPrefabs.HITPOINTS;
		l_Tower.m_HitPoints.m_NoHealthPlate = true;
		l_Tower.m_IllegalPlacementHitMarkerPrefab = EngineHost.CreatePrefab("IllegalMarker");
		l_Building.AddComponent<UnitSpawner>().m_UnitToSpawn = Unit<CombatAI>(l_Human ? "HumanWarrior" : "LizardWarrior");
		l_Builder.m_TowerToBuildPrefab = l_Tower;
		MatchPrefabs.m_Towers.Add(l_Tower);
		MatchPrefabs.m_Projectiles.Add(l_Projectile);
		return l_Projectile;
	}

	/// <summary>A ground unit prefab of type T: its model (first child) with the animation, hit points, building part and animator.</summary>
	static GameObject Unit<T>(string a_Name) where T : UnitAI
	{
		GameObject l_Prefab = EngineHost.CreatePrefab(a_Name);
		Scenes.Child(l_Prefab, "Model").AddComponent<Animation>();
		Hitpoints l_Health = l_Prefab.AddComponent<Hitpoints>();
		l_Health.m_isGroundUnit = true;
		l_Health.m_NoHealthPlate = true;
		l_Health.m_MaximumHP = l_Health.m_CurrentHP = 1f;
		TowerNode_Building l_Building = l_Prefab.AddComponent<TowerNode_Building>();
		l_Building.m_HitPoints = l_Health;
		l_Building.m_SkipGrowingMeshes = true;
		UnitAnimator l_Animator = l_Prefab.AddComponent<UnitAnimator>();
		l_Animator.m_AttackAnimation = new string[0];
		T l_Unit = l_Prefab.AddComponent<T>();
		l_Unit.m_Animator = l_Animator;
		l_Unit.m_CurrentPoint = new Point(0, 0);
		MatchPrefabs.m_Units.Add(l_Unit);
		return l_Prefab;
	}
}
