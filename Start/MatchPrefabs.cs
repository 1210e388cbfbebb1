// The match prefabs, as the project's prefab files hold them: each race's keep with its launcher, shots and builder
// shots, the towers those build, and the wall pieces. Numbers are plain values that let the rules run.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the match prefabs once per boot (the first scene); the maps and the save manager link them.
/// </summary>
public static class MatchPrefabs
{
	/// <summary>A keep launcher's reach.</summary>
	public const float RANGE = 50f;

	/// <summary>The damage of the keep's shot (index 0).</summary>
	public const float DAMAGE = 5f;

	/// <summary>The keeps' and towers' hit points.</summary>
	public const float HITPOINTS = 10f;

	/// <summary>The human keep (its launcher fires the shot, then the builder shot).</summary>
	public static GameObject m_HumanKeep;

	/// <summary>The lizard keep.</summary>
	public static GameObject m_LizardKeep;

	/// <summary>The human (0) and lizard (1) wall pieces that the wall pool holds.</summary>
	public static GameObject[] m_Walls;

	/// <summary>Every tower prefab (keeps and built towers), as the save manager lists them.</summary>
	public static List<TowerNode_Building> m_Towers = new List<TowerNode_Building>();

	/// <summary>Every shot prefab.</summary>
	public static List<Projectile> m_Projectiles = new List<Projectile>();

	/// <summary>Every unit prefab.</summary>
	public static List<UnitAI> m_Units = new List<UnitAI>();

	/// <summary>Every buff node prefab.</summary>
	public static List<BaseBuffNode> m_Buffs = new List<BaseBuffNode>();

	/// <summary>Every flyer prefab.</summary>
	public static List<FlyerBehaviour> m_Flyers = new List<FlyerBehaviour>();

	/// <summary>
	/// Builds every match prefab.
	/// </summary>
	public static void Build()
	{
		m_Towers.Clear();
		m_Projectiles.Clear();
		m_Units.Clear();
		m_Buffs.Clear();
		m_Flyers.Clear();
		m_HumanKeep = Keep("HumanKeep", TowerType.eHuman_Building_Keep, TowerType.eHuman_Building_Trebuchet, Race.RaceType.Human);
		m_LizardKeep = Keep("LizardKeep", TowerType.eLizardmen_Building_Keep, TowerType.eLizardmen_Building_Trebuchet, Race.RaceType.Lizardmen);
		m_Walls = new GameObject[] { Wall("HumanWall"), Wall("LizardWall") };
		MatchTowers.Build();
		MatchUnits.Build();
	}

	/// <summary>A keep prefab: the tower with its launcher (its aim and shot sounds), which fires a damaging shot (0) and a builder shot (1) for the race's tower.</summary>
	static GameObject Keep(string a_Name, TowerType a_Type, TowerType a_Builds, Race.RaceType a_Race)
	{
		GameObject l_Keep = Tower(a_Name, a_Type, a_Race);
		Transform l_Muzzle = Scenes.Child(l_Keep, "Muzzle").transform;
		l_Muzzle.localPosition = new Vector3(0f, 3f, 0f);
		TowerNode_Building l_Tower = l_Keep.GetComponent<TowerNode_Building>();
		l_Tower.m_TowerNodeFlinger = l_Keep.AddComponent<TowerNode_Flinger>();
		l_Tower.m_TowerNodeFlinger.m_ProjectileEmissionLocator = l_Muzzle;
		l_Tower.m_TowerNodeFlinger.m_FlingerAnimator = l_Keep.AddComponent<FlingerAnimator>();
		l_Tower.m_TowerNodeFlinger.m_FlingerAnimator.m_SFX_Shoot = new AudioClip { length = 0.25f };
		l_Tower.m_TowerNodeFlinger.m_FlingerAnimator.m_SFX_Aim = new AudioClip { length = 0.25f };
		l_Tower.m_TowerNodeFlinger.m_ProjectileRange = RANGE;
		l_Tower.m_TowerNodeFlinger.m_ProjectileSpeed = 45f;
		l_Tower.m_TowerNodeFlinger.m_ThingsToFling = new Projectile[] { Shot(a_Name + "Shot"), Builder(a_Builds, a_Race) };
		// What an AI player's keep fires: its damaging shot at enemies within the launcher's reach.
		AIShotPref l_AIShot = l_Keep.AddComponent<AIShotPref>();
		Scenes.Set(l_AIShot, "m_ProjectileToFire", l_Tower.m_TowerNodeFlinger.m_ThingsToFling[0]);
		Scenes.Set(l_AIShot, "m_ProximityRange", RANGE);
		return l_Keep;
	}

	/// <summary>A damaging shot prefab: the flight, and the splash damage and impact (its sound) on landing.</summary>
	static Projectile Shot(string a_Name)
	{
		GameObject l_Shot = EngineHost.CreatePrefab(a_Name);
		Projectile l_Projectile = l_Shot.AddComponent<Projectile>();
		Projectile_Base l_Base = l_Shot.AddComponent<Projectile_Base>();
		l_Base.m_Damage = DAMAGE;
		l_Base.m_SplashRadius = 3f;
		l_Base.m_ImpactPrefab = EngineHost.CreatePrefab(a_Name + "Impact");
		l_Base.m_ImpactPrefab.AddComponent<E3SoundQuickPlay>().m_ClipToPlay = new AudioClip { length = 0.25f };
		m_Projectiles.Add(l_Projectile);
		return l_Projectile;
	}

	/// <summary>A builder shot prefab that raises a tower of the given type where it lands, with a wall back to the launcher.</summary>
	internal static Projectile Builder(TowerType a_Type, Race.RaceType a_Race)
	{
		GameObject l_Shot = EngineHost.CreatePrefab("Builder" + a_Type);
		Projectile l_Projectile = l_Shot.AddComponent<Projectile>();
		BuilderEffect l_Builder = l_Shot.AddComponent<BuilderEffect>();
		l_Builder.m_Race = a_Race;
		l_Projectile.m_BuilderEffect = l_Builder;
		l_Builder.m_TowerToBuildPrefab = Tower(a_Type.ToString(), a_Type, a_Race).GetComponent<TowerNode_Building>();
		l_Builder.m_TowerToBuildPrefab.m_IllegalPlacementHitMarkerPrefab = EngineHost.CreatePrefab("IllegalMarker");
		m_Projectiles.Add(l_Projectile);
		return l_Projectile;
	}

	/// <summary>A tower prefab: its growing mesh, collider and hit points.</summary>
	static GameObject Tower(string a_Name, TowerType a_Type, Race.RaceType a_Race)
	{
		GameObject l_Prefab = EngineHost.CreatePrefab(a_Name);
		l_Prefab.AddComponent<BoxCollider>();
		Scenes.Child(l_Prefab, "Mesh");
		TowerNode_Building l_Tower = l_Prefab.AddComponent<TowerNode_Building>();
		l_Tower.m_TowerName = a_Name;
		l_Tower.m_eTechType = a_Type;
		l_Tower.m_RaceType = a_Race;
		l_Tower.m_xLength = 4f;
		l_Tower.m_zLength = 4f;
		l_Tower.m_HitPoints = l_Prefab.AddComponent<Hitpoints>();
		l_Tower.m_HitPoints.m_MaximumHP = HITPOINTS;
		l_Tower.m_HitPoints.m_CurrentHP = HITPOINTS;
		m_Towers.Add(l_Tower);
		return l_Prefab;
	}

	/// <summary>A wall piece prefab: a drop wall with its landed wall (a tower piece with hit points) and falling copy.</summary>
	static GameObject Wall(string a_Name)
	{
		GameObject l_Prefab = EngineHost.CreatePrefab(a_Name);
		l_Prefab.SetActive(false);
		DropWallManager l_Wall = l_Prefab.AddComponent<DropWallManager>();
		GameObject l_Landed = Scenes.Child(l_Prefab, "Landed");
		l_Landed.SetActive(false);
		Scenes.Child(l_Landed, "Mesh");
		l_Wall.m_Wall = l_Landed.AddComponent<TowerNode_Building>();
		l_Wall.m_Wall.m_HitPoints = l_Landed.AddComponent<Hitpoints>();
		l_Wall.m_Wall.m_HitPoints.m_NoHealthPlate = true;
		l_Wall.m_WallFaller = Scenes.Child(l_Prefab, "Faller");
		l_Wall.m_WallFaller.AddComponent<TweenScale>();
		l_Wall.m_WallFaller.SetActive(false);
		l_Prefab.SetActive(true);
		return l_Prefab;
	}
}
