using UnityEngine;
using Xunit;

/// <summary>The delayed anti-ground strike on the start's map: full damage in the inner half of its radius, half beyond, ground units only.</summary>
public class AntiGroundShotTests
{
	private static Hitpoints MakeUnit(float a_X, bool a_Ground)
	{
		GameObject l_Go = new GameObject("Unit");
		l_Go.layer = 17;
		l_Go.transform.position = new Vector3(a_X, 0f, 0f);
		l_Go.AddComponent<SphereCollider>().radius = 0.1f;
		Hitpoints l_Hp = l_Go.AddComponent<Hitpoints>();
		l_Hp.m_MaximumHP = l_Hp.m_CurrentHP = 100f;
		l_Hp.m_NoHealthPlate = true;
		l_Hp.m_isGroundUnit = a_Ground;
		l_Hp.m_isAirUnit = !a_Ground;
		return l_Hp;
	}

	[Fact]
	public void StrikeAfterItsDelayDamagesGroundUnitsByDistance()
	{
		MatchScene.Start(false);
		Hitpoints l_Near = MakeUnit(1f, true), l_Mid = MakeUnit(4f, true), l_Far = MakeUnit(10f, true), l_Flyer = MakeUnit(1f, false);
		GameObject l_Go = new GameObject("Shot");
		GameObject l_Particle = new GameObject("Particle");
		l_Particle.transform.parent = l_Go.transform;
		ParticleSystem l_System = l_Particle.AddComponent<ParticleSystem>();
		l_System.duration = 0.3f;
		l_System.loop = false;
		AntiGroundShot l_Shot = l_Go.AddComponent<AntiGroundShot>();
		l_Shot.m_SplashRadius = 6f;
		l_Shot.m_Damage = 40f;
		l_Shot.m_Delay = 0.2f;
		l_Shot.m_ExplosionPrefab = EngineHost.CreatePrefab("Explosion");
		l_Shot.OwnerID = 2;

		EngineHost.RunFrames(5);
		Assert.Equal(100f, l_Near.m_CurrentHP);
		Assert.True(EngineHost.RunUntil(() => l_Shot == null, 200));

		Assert.Equal(60f, l_Near.m_CurrentHP);
		Assert.Equal(80f, l_Mid.m_CurrentHP);
		Assert.Equal(100f, l_Far.m_CurrentHP);
		Assert.Equal(100f, l_Flyer.m_CurrentHP);
		Assert.Equal(1, l_Near.m_LastAttackerID);
	}
}
