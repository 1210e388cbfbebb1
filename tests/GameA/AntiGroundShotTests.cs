using UnityEngine;
using Xunit;

/// <summary>The delayed anti-ground strike on the start's map: full damage in the inner half of its radius, half beyond, ground units only (the map's cows, not the keep).</summary>
public class AntiGroundShotTests
{
	/// <summary>The map's cow a_Index held still a_X metres along +x from a_At, with 100 hit points.</summary>
	private static Hitpoints Cow(int a_Index, Vector3 a_At, float a_X)
	{
		Hitpoints l_Hp = UnitsKit.Cow(a_Index, a_At + new Vector3(a_X, 0f, 0f));
		l_Hp.m_MaximumHP = l_Hp.m_CurrentHP = 100f;
		return l_Hp;
	}

	[Fact]
	public void StrikeAfterItsDelayDamagesGroundUnitsByDistance()
	{
		Hitpoints l_Keep = MatchScene.Start(false).m_PlayerList[0].m_Towers[0].m_HitPoints;
		Vector3 l_At = l_Keep.transform.position;
		Hitpoints l_Near = Cow(0, l_At, 1f), l_Mid = Cow(1, l_At, 4f), l_Far = Cow(2, l_At, 10f);
		GameObject l_Go = new GameObject("Shot");
		l_Go.transform.position = l_At;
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
		Assert.Equal(MatchPrefabs.HITPOINTS, l_Keep.m_CurrentHP);
		Assert.Equal(1, l_Near.m_LastAttackerID);
	}
}
