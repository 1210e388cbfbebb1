// MP_1's unit prefabs, as the project's prefab files hold them: the barracks that a builder shot raises (it costs gold)
// and the warriors its spawner sends at the enemy's towers, the lizards' workshop with its workers, each race's airship
// (a flyer that a builder shot launches), and the map's cows with the worker manager.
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
		Projectile l_Projectile = Builder(l_Human ? TowerType.eHuman_Building_Barracks : TowerType.eLizardmen_Building_Barracks, a_Race, out GameObject l_Building);
		l_Projectile.m_RequiresGold = true;
		l_Building.AddComponent<UnitSpawner>().m_UnitToSpawn = Unit<CombatAI>(l_Human ? "HumanWarrior" : "LizardWarrior", l_Human ? 0 : 1);
		l_Building.GetComponent<UnitSpawner>().m_UnitToSpawn.GetComponent<CombatAI>().m_WalkSpeed = 2f;
		return l_Projectile;
	}

	/// <summary>Adds the human keep's airship builder shot and the lizard keep's workshop builder shot to the keeps' shots (the build menu's eighth icon).</summary>
	public static void Build()
	{
		foreach (GameObject l_Keep in new[] { MatchPrefabs.m_HumanKeep, MatchPrefabs.m_LizardKeep })
		{
			TowerNode_Flinger l_Flinger = l_Keep.GetComponent<TowerNode_Flinger>();
			Race.RaceType l_Race = l_Keep.GetComponent<TowerNode_Building>().m_RaceType;
			System.Collections.Generic.List<Projectile> l_Shots = new System.Collections.Generic.List<Projectile>(l_Flinger.m_ThingsToFling);
			l_Shots.Add(l_Race == Race.RaceType.Human ? Airship(l_Race) : Workshop());
			l_Flinger.m_ThingsToFling = l_Shots.ToArray();
		}
	}

	/// <summary>
	/// What the map holds for units: the worker manager the workshops need and three cows (each with its cow flag, and
	/// the mad cow it turns into) grazing between the keeps.
	/// </summary>
	public static void BuildMap()
	{
		new GameObject("Workers").AddComponent<WorkerManager>();
		GameObject l_Mad = Scenes.Prefab("MadCow", MadCow);
		for (int i = 0; i < 3; i++)
		{
			GameObject l_Cow = Cow(new GameObject("Cow" + i), l_Mad);
			l_Cow.transform.position = new Vector3(-4f + 4f * i, 0f, -24f);
			l_Cow.AddComponent<CowFlag>();
			l_Cow.SetActive(true);
		}
	}

	/// <summary>The mad cow prefab that the map's cows turn into, with its blast.</summary>
	static GameObject MadCow()
	{
		GameObject l_Mad = Cow(EngineHost.CreatePrefab("MadCow"), null);
		l_Mad.GetComponent<CowAI>().m_MadCowExplosion = EngineHost.CreatePrefab("MadCowBlast");
		return l_Mad;
	}

	/// <summary>A cow (inactive, neutral) on a_Object: its body and the mad cow it becomes.</summary>
	static GameObject Cow(GameObject a_Object, GameObject a_MadPrefab)
	{
		a_Object.SetActive(false);
		UnitAnimator l_Animator = Body(a_Object);
		a_Object.GetComponent<Hitpoints>().PlayerID = -1;
		CowAI l_Cow = a_Object.AddComponent<CowAI>();
		l_Cow.m_Animator = l_Animator;
		l_Cow.m_PlayerID = -1;
		l_Cow.m_UnitType = (UnitType)3;
		l_Cow.m_MadCowPrefab = a_MadPrefab;
		l_Cow.m_ExplosionDamage = 2f;
		l_Cow.m_ExplosionRadius = 3f;
		return a_Object;
	}

	/// <summary>The lizards' workshop builder shot: the building's worker spawner sends workers about the owner's towers.</summary>
	static Projectile Workshop()
	{
		Projectile l_Projectile = Builder(TowerType.eLizardmen_Building_Workshop, Race.RaceType.Lizardmen, out GameObject l_Building);
		l_Building.AddComponent<WorkerSpawner>().m_UnitToSpawn = Unit<WorkerAI>("LizardWorker", 2);
		return l_Projectile;
	}

	/// <summary>A race's airship builder shot: the airship flies on from where it lands, along the shot's heading.</summary>
	static Projectile Airship(Race.RaceType a_Race)
	{
		Projectile l_Projectile = Builder(a_Race == Race.RaceType.Human ? TowerType.eHuman_Unit_Airship : TowerType.eLizardmen_Unit_Airship, a_Race, out GameObject l_Ship);
		TowerNode_Building l_Tower = l_Ship.GetComponent<TowerNode_Building>();
		l_Tower.m_eUnitCategory = EUnitCategory.eMobileAirUnit;
		l_Tower.m_HitPoints.m_isAirUnit = true;
		MatchPrefabs.m_Flyers.Add(l_Ship.AddComponent<BlimpBehaviour>());
		typeof(FlyerBehaviour).GetField("m_Type", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(MatchPrefabs.m_Flyers[MatchPrefabs.m_Flyers.Count - 1], (FlyerType)(int)a_Race);
		return l_Projectile;
	}

	/// <summary>The match's builder shot for a building of a type (MatchPrefabs.Builder), and the building it raises.</summary>
	static Projectile Builder(TowerType a_Type, Race.RaceType a_Race, out GameObject a_Building)
	{
		Projectile l_Projectile = MatchPrefabs.Builder(a_Type, a_Race);
		a_Building = l_Projectile.m_BuilderEffect.m_TowerToBuildPrefab.gameObject;
		return l_Projectile;
	}

	/// <summary>A ground unit prefab of type T and saved kind a_Type, on its body.</summary>
	static GameObject Unit<T>(string a_Name, int a_Type) where T : UnitAI
	{
		GameObject l_Prefab = EngineHost.CreatePrefab(a_Name);
		UnitAnimator l_Animator = Body(l_Prefab);
		T l_Unit = l_Prefab.AddComponent<T>();
		l_Unit.m_Animator = l_Animator;
		l_Unit.m_CurrentPoint = new Point(0, 0);
		l_Unit.m_UnitType = (UnitType)a_Type;
		MatchPrefabs.m_Units.Add(l_Unit);
		return l_Prefab;
	}

	/// <summary>
	/// A ground unit's body on a_Object: on the buildings' layer (17) with its collider, by which shots, strikes and landing
	/// towers find it; its model (first child) with the animation, hit points (1), building part (a mobile land unit) and animator.
	/// </summary>
	static UnitAnimator Body(GameObject a_Object)
	{
		a_Object.layer = 17;
		a_Object.AddComponent<SphereCollider>().radius = 0.5f;
		Scenes.Child(a_Object, "Model").AddComponent<Animation>();
		Hitpoints l_Health = a_Object.AddComponent<Hitpoints>();
		l_Health.m_isGroundUnit = true;
		l_Health.m_NoHealthPlate = true;
		l_Health.m_MaximumHP = l_Health.m_CurrentHP = 1f;
		TowerNode_Building l_Building = a_Object.AddComponent<TowerNode_Building>();
		l_Building.m_HitPoints = l_Health;
		l_Building.m_SkipGrowingMeshes = true;
		l_Building.m_eUnitCategory = EUnitCategory.eMobileLandUnit;
		UnitAnimator l_Animator = a_Object.AddComponent<UnitAnimator>();
		l_Animator.m_AttackAnimation = new string[0];
		return l_Animator;
	}
}
