using UnityEngine;
using Xunit;

/// <summary>Defence towers: the ballista's shoot-downs and cooldown, the energy shield's interceptions and recharge, the ground turret's aim.</summary>
public class ShieldTests
{
	/// <summary>A still enemy or own shot at a place, listed with the match as a flying shot is.</summary>
	private static Projectile Shot(int a_OwnerID, Vector3 a_Position)
	{
		Projectile l_Shot = new GameObject("Shot").AddComponent<Projectile>();
		l_Shot.transform.position = a_Position;
		l_Shot.m_OwnerID = a_OwnerID;
		return l_Shot;
	}

	[Fact]
	public void ShieldSpendsEnergyOnEnemyShotsInItsRadiusAndRechargesWithGems()
	{
		GameManager l_Game = UnitsKit.Match(false);
		TowerNode_Building l_Tower = UnitsKit.Building(l_Game, 1, Vector3.zero);
		GameObject l_Bubble = new GameObject("Bubble");
		ShieldBubbleEffect l_Effect = l_Bubble.AddComponent<ShieldBubbleEffect>();
		l_Effect.m_ImpactPointPrefab = new GameObject("Impact");
		l_Effect.m_ImpactPointPrefab.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Impact"));
		l_Effect.m_DomeShader = l_Bubble.AddComponent<MeshRenderer>();
		l_Effect.m_DomeShader.material = new Material(Shader.Find("Dome"));
		l_Effect.m_ShieldRotate = l_Bubble.transform;
		AAShield l_Shield = l_Tower.gameObject.AddComponent<AAShield>();
		l_Shield.m_BubbleEffect = l_Effect;
		l_Shield.m_ShieldEnergy = 5;
		l_Tower.m_EnergyShield = l_Shield;
		l_Tower.gameObject.SetActive(true);
		Projectile l_Near = Shot(2, new Vector3(6f, 0f, 0f));
		Projectile l_Own = Shot(1, new Vector3(3f, 0f, 0f));
		Projectile l_Far = Shot(2, new Vector3(14f, 0f, 0f));
		bool l_Downed = false;
		l_Near.m_OnDestroyedByEnemyEvent += () => l_Downed = true;
		l_Game.m_PlayerList[0].m_GemCount = 1;
		l_Game.StartCoroutine(l_Game.RealTimeTickCounter());

		EngineHost.RunFrames(60);
		int l_AfterHit = l_Shield.m_ShieldEnergy;
		EngineHost.RunUntil(() => Time.time > 17f, 2000);

		Assert.True(l_Near.m_BeingShotDown);
		Assert.True(l_Downed);
		Assert.False(l_Own.m_BeingShotDown);
		Assert.False(l_Far.m_BeingShotDown);
		Assert.Equal(4, l_AfterHit);
		Assert.Equal(5, l_Shield.m_ShieldEnergy);
	}

	[Fact]
	public void BallistaShootsDownOneEnemyShotInRangeThenCoolsDown()
	{
		GameManager l_Game = UnitsKit.Match(false);
		GameObject l_Sound = new GameObject("Sound");
		l_Sound.SetActive(false);
		E3CrappySoundManager.instance = l_Sound.AddComponent<E3CrappySoundManager>();
		new GameObject("ProjectilesParent");
		TowerNode_Building l_Tower = UnitsKit.Building(l_Game, 1, Vector3.zero);
		FlingerAnimator l_Animator = l_Tower.gameObject.AddComponent<FlingerAnimator>();
		l_Animator.m_FlingAnimation = l_Tower.gameObject.AddComponent<Animation>();
		l_Animator.m_AnimationFling = "Fling";
		l_Animator.m_FlingAnimation.AddClip(new AnimationClip(), "Fling");
		l_Animator.m_FlingerTransform_Rotate = new GameObject("Yaw").transform;
		l_Animator.m_FlingerTransform_Pitch = new GameObject("Pitch").transform;
		TowerNode_Flinger l_Flinger = l_Tower.gameObject.AddComponent<TowerNode_Flinger>();
		l_Flinger.m_FlingerAnimator = l_Animator;
		l_Flinger.enabled = false;
		AABallista l_Ballista = l_Tower.gameObject.AddComponent<AABallista>();
		l_Ballista.m_ZapEffectPrefab = EngineHost.CreatePrefab("Zap");
		l_Ballista.m_ShieldHitEffectPrefab = EngineHost.CreatePrefab("Hit");
		l_Ballista.m_RealTime_Cooldown = 5f;
		l_Tower.gameObject.SetActive(true);
		Projectile l_First = Shot(2, new Vector3(5f, 0f, 0f));
		Projectile l_Second = Shot(2, new Vector3(0f, 0f, 6f));
		Projectile l_Own = Shot(1, new Vector3(3f, 0f, 0f));
		Projectile l_Far = Shot(2, new Vector3(8f, 0f, 0f));
		l_Game.StartCoroutine(l_Game.RealTimeTickCounter());

		EngineHost.RunFrames(50);
		bool l_FiredWhileLanding = l_First.m_BeingShotDown || l_Second.m_BeingShotDown;
		EngineHost.RunFrames(100);

		Assert.False(l_FiredWhileLanding);
		Assert.True(l_First.m_BeingShotDown ^ l_Second.m_BeingShotDown);
		Assert.True(GameDKit.Get<bool>(l_First.m_BeingShotDown ? l_First : l_Second, "m_HitByBallistaOrShieldLocally"));
		Assert.False(l_Own.m_BeingShotDown);
		Assert.False(l_Far.m_BeingShotDown);
		Assert.True(l_Tower.isStunned);
	}

	[Fact]
	public void GroundTurretFiresAtTheNearestEnemyUnitBeyondItsMinimumRange()
	{
		GameManager l_Game = UnitsKit.Match(false);
		EnvironmentManager.m_Instance.m_CollisionMap = new Texture2D(64, 64);
		EnvironmentManager.m_Instance.m_HeightMapData = new float[64, 64];
		EnvironmentManager.m_Instance.m_TowerHeightMapData = new float[64, 64];
		new GameObject("ProjectilesParent");
		GameObject l_Bolt = EngineHost.CreatePrefab("Bolt");
		l_Bolt.AddComponent<Projectile>();
		TowerNode_Building l_Tower = UnitsKit.Building(l_Game, 1, EnvironmentHelper.ConvertMatrixPointToWorldPoint(new Point(128, 128)));
		TowerNode_Flinger l_Flinger = l_Tower.m_TowerNodeFlinger = l_Tower.gameObject.AddComponent<TowerNode_Flinger>();
		l_Flinger.m_ThingsToFling = new[] { l_Bolt.GetComponent<Projectile>() };
		l_Flinger.m_ProjectileEmissionLocator = l_Tower.transform;
		APScorpio l_Turret = l_Tower.gameObject.AddComponent<APScorpio>();
		l_Turret.m_ShootAnimation = l_Tower.gameObject.AddComponent<Animation>();
		l_Turret.m_ShootAnimationName = "Shoot";
		l_Turret.m_ShootAnimation.AddClip(new AnimationClip(), "Shoot");
		l_Tower.gameObject.SetActive(true);
		UnitsKit.Unit<UnitAI>("TooClose", 2, new Point(131, 128));
		UnitAI l_Target = UnitsKit.Unit<UnitAI>("Target", 2, new Point(138, 128));
		UnitsKit.Unit<UnitAI>("Farther", 2, new Point(128, 113));
		UnitsKit.Unit<UnitAI>("OutOfRange", 2, new Point(100, 128));
		UnitsKit.Unit<UnitAI>("Own", 1, new Point(134, 128));
		l_Game.StartCoroutine(l_Game.RealTimeTickCounter());

		Assert.True(EngineHost.RunUntil(() => l_Game.m_Projectiles.Count > 0, 300));
		Projectile l_Shot = l_Game.m_Projectiles[0];

		Assert.Same(l_Target.transform, GameDKit.Get<Transform>(l_Turret, "m_TargetProjectile"));
		Assert.Same(l_Tower, l_Shot.m_Creator);
		Vector3 l_Landing = l_Shot.m_FlightPath[l_Shot.m_FlightPath.Count - 1].Key;
		Assert.True(l_Landing.x < -3f && Mathf.Abs(l_Landing.z) < 0.5f, l_Landing.ToString());
		Assert.True(l_Tower.isStunned);
	}
}
