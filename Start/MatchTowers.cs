// The towers that the keeps' builder shots raise on MP_1, as their prefabs hold them: the trebuchet with its launcher,
// mining the resource field it stands on; the energy shield and the anti-air ballista that stop enemy shots; the ice
// shot that stuns the towers it lands on and the damage buff shot that leaves a buff node. Towers in the fog of war hide
// their meshes.
using UnityEngine;

/// <summary>
/// Completes the built towers' prefabs and the keeps' tower catalogue (the build menu offers each keep's shots).
/// </summary>
public static class MatchTowers
{
	/// <summary>The keep's shots in its build menu: shot, trebuchet, barracks, ice, damage buff, shield, ballista.</summary>
	public const int ICE = 3, BUFF = 4, SHIELD = 5, BALLISTA = 6;

	/// <summary>
	/// Gives each keep's trebuchet its launcher (the keep's shot) and lets it mine gold and gems; adds the ice and buff
	/// shots and the shield and ballista builder shots to the keep's catalogue.
	/// </summary>
	public static void Build()
	{
		foreach (GameObject l_Keep in new[] { MatchPrefabs.m_HumanKeep, MatchPrefabs.m_LizardKeep })
		{
			TowerNode_Flinger l_KeepFlinger = l_Keep.GetComponent<TowerNode_Flinger>();
			TowerNode_Building l_Trebuchet = l_KeepFlinger.m_ThingsToFling[1].m_BuilderEffect.m_TowerToBuildPrefab;
			Race.RaceType l_Race = l_Trebuchet.m_RaceType;
			bool l_Human = l_Race == Race.RaceType.Human;
			l_Trebuchet.m_canMineGold = true;
			l_Trebuchet.m_canMineGems = true;
			l_Trebuchet.m_TowerNodeFlinger = Flinger(l_Trebuchet.gameObject, l_KeepFlinger.m_ThingsToFling[0]);
			l_KeepFlinger.m_ThingsToFling = new Projectile[]
			{
				l_KeepFlinger.m_ThingsToFling[0], l_KeepFlinger.m_ThingsToFling[1], MatchUnits.Barracks(l_Race), Ice(l_Keep.name + "Ice"), Buff(l_Keep.name + "Buff"),
				Shield(l_Human ? TowerType.eHuman_Building_Outpost : TowerType.eLizardmen_Building_Lightning, l_Race),
				Ballista(l_Human ? TowerType.eHuman_Building_Ballista : TowerType.eLizardmen_Building_Ballista, l_Race),
			};
		}
		foreach (TowerNode_Building l_Tower in MatchPrefabs.m_Towers)
		{
			l_Tower.transform.Find("Mesh").gameObject.AddComponent<MeshRenderer>().material = new Material((Shader)null);
			l_Tower.gameObject.AddComponent<FogOfWarHideCheck>();
		}
	}

	/// <summary>A launcher on a tower prefab that flings the given shots from a muzzle 3 m up.</summary>
	static TowerNode_Flinger Flinger(GameObject a_Tower, params Projectile[] a_Shots)
	{
		Transform l_Muzzle = Scenes.Child(a_Tower, "Muzzle").transform;
		l_Muzzle.localPosition = new Vector3(0f, 3f, 0f);
		TowerNode_Flinger l_Flinger = a_Tower.AddComponent<TowerNode_Flinger>();
		l_Flinger.m_ProjectileEmissionLocator = l_Muzzle;
		l_Flinger.m_ProjectileRange = MatchPrefabs.RANGE;
		l_Flinger.m_ProjectileSpeed = 45f;
		l_Flinger.m_ThingsToFling = a_Shots;
		return l_Flinger;
	}

	/// <summary>The ice shot: on landing it stuns the towers within 4 m for two turns (ten seconds in real time).</summary>
	static Projectile Ice(string a_Name)
	{
		GameObject l_Shot = EngineHost.CreatePrefab(a_Name);
		Projectile l_Projectile = l_Shot.AddComponent<Projectile>();
		Projectile_Ice l_Ice = l_Shot.AddComponent<Projectile_Ice>();
		l_Ice.m_ExplodePrefab = EngineHost.CreatePrefab(a_Name + "Explosion");
		l_Ice.m_EffectPrefab = EngineHost.CreatePrefab(a_Name + "Effect");
		IceStunBehaviour l_Stun = l_Ice.m_EffectPrefab.AddComponent<IceStunBehaviour>();
		l_Stun.m_EffectTurns = 2f;
		l_Stun.m_EffectTime = 10f;
		l_Stun.m_ScaleGroup = Scenes.Child(l_Ice.m_EffectPrefab, "Scale").transform;
		MatchPrefabs.m_Projectiles.Add(l_Projectile);
		return l_Projectile;
	}

	/// <summary>The damage buff shot: on landing it leaves a damage buff node that strengthens its owner's towers within 12 m.</summary>
	static Projectile Buff(string a_Name)
	{
		GameObject l_Shot = EngineHost.CreatePrefab(a_Name);
		Projectile l_Projectile = l_Shot.AddComponent<Projectile>();
		Projectile_Buff l_Buff = l_Shot.AddComponent<Projectile_Buff>();
		BaseBuffNode l_Node = EngineHost.CreatePrefab(a_Name + "Node").AddComponent<BaseBuffNode>();
		Scenes.Set(l_Node, "m_Type", BuffType.DAMAGE);
		Scenes.Set(l_Node, "m_Radius", 12f);
		Scenes.Set(l_Node, "m_DurationRealTime", 20f);
		Scenes.Set(l_Node, "m_DurationTurnBased", 3f);
		Scenes.Set(l_Node, "m_TargetFriendly", true);
		Scenes.Set(l_Buff, "m_BuffToSpawn", l_Node);
		MatchPrefabs.m_Buffs.Add(l_Node);
		MatchPrefabs.m_Projectiles.Add(l_Projectile);
		return l_Projectile;
	}

	/// <summary>The energy shield's builder shot: the tower's shield (5 energy, 10 m) shoots down enemy shots in its bubble.</summary>
	static Projectile Shield(TowerType a_Type, Race.RaceType a_Race)
	{
		Projectile l_Shot = MatchPrefabs.Builder(a_Type, a_Race);
		TowerNode_Building l_Tower = l_Shot.m_BuilderEffect.m_TowerToBuildPrefab;
		AAShield l_Shield = l_Tower.gameObject.AddComponent<AAShield>();
		l_Shield.m_BubbleEffect = Bubble(l_Tower.gameObject, a_Type.ToString());
		l_Shield.m_ShieldEnergy = l_Shield.m_TotalShieldEnergy;
		l_Tower.m_EnergyShield = l_Shield;
		return l_Shot;
	}

	/// <summary>A shield's bubble on a_Tower: its dome, which turns, and the a_Name impact prefab it shows where it stops a shot.</summary>
	internal static ShieldBubbleEffect Bubble(GameObject a_Tower, string a_Name)
	{
		GameObject l_Bubble = Scenes.Child(a_Tower, "Bubble");
		ShieldBubbleEffect l_Effect = l_Bubble.AddComponent<ShieldBubbleEffect>();
		l_Effect.m_ImpactPointPrefab = Scenes.Prefab(a_Name + "Impact", () =>
		{
			GameObject l_Impact = EngineHost.CreatePrefab(a_Name + "Impact");
			l_Impact.AddComponent<MeshRenderer>().material = new Material((Shader)null);
			return l_Impact;
		});
		l_Effect.m_DomeShader = Scenes.Child(l_Bubble, "Dome").AddComponent<MeshRenderer>();
		l_Effect.m_DomeShader.material = new Material((Shader)null);
		l_Effect.m_ShieldRotate = l_Bubble.transform;
		return l_Effect;
	}

	/// <summary>The anti-air ballista's builder shot: the turret shoots down one enemy shot within 12 m, then cools down a turn.</summary>
	static Projectile Ballista(TowerType a_Type, Race.RaceType a_Race)
	{
		Projectile l_Shot = MatchPrefabs.Builder(a_Type, a_Race);
		GameObject l_Tower = l_Shot.m_BuilderEffect.m_TowerToBuildPrefab.gameObject;
		FlingerAnimator l_Animator = l_Tower.AddComponent<FlingerAnimator>();
		l_Animator.m_FlingAnimation = l_Tower.AddComponent<Animation>();
		l_Animator.m_AnimationFling = "Fling";
		l_Animator.m_FlingAnimation.AddClip(new AnimationClip(), "Fling");
		l_Animator.m_FlingerTransform_Rotate = Scenes.Child(l_Tower, "Yaw").transform;
		l_Animator.m_FlingerTransform_Pitch = Scenes.Child(l_Animator.m_FlingerTransform_Rotate.gameObject, "Pitch").transform;
		TowerNode_Flinger l_Flinger = l_Tower.AddComponent<TowerNode_Flinger>();
		l_Flinger.m_FlingerAnimator = l_Animator;
		l_Flinger.m_ThingsToFling = new Projectile[0];
		l_Flinger.enabled = false;
		AABallista l_Ballista = l_Tower.AddComponent<AABallista>();
		l_Ballista.m_ShieldRadius = 12f;
		l_Ballista.m_ZapEffectPrefab = EngineHost.CreatePrefab(a_Type + "Zap");
		l_Ballista.m_ShieldHitEffectPrefab = EngineHost.CreatePrefab(a_Type + "Hit");
		l_Ballista.m_TurnBased_Cooldown = 1;
		l_Ballista.m_RealTime_Cooldown = 5f;
		return l_Shot;
	}
}
