/*
 * Starts a match with MatchScene.Start, whose cows serve as units, and exercises Hitpoints damage,
 * heal and death. It also covers FlammableSubstance ignition, spread, burn-out and dousing, and
 * GameObjectPoolManager handing out and taking back objects. The real-time fire test starts with
 * false and the turn-based ones with true. Fire patches come from NewPatch, each offset by AWAY.
 * Timing is counted in frames run through EngineHost.
 */
using UnityEngine;
using Xunit;

/// <summary>Health, death and fire patches in a match on the start's map (its cows as the units), and the object pool.</summary>
public class CombatTests
{
	/// <summary>Where the tests' units and fire patches stand on the start's map: clear of both keeps.</summary>
	static readonly Vector3 AWAY = new Vector3(0f, 0f, 50f);

	/// <summary>
	/// m_FlameEffect is private, so it is set by reflection. The flame child starts inactive.
	/// </summary>
	static FlammableSubstance NewPatch(Vector3 a_Position)
	{
		GameObject l_Patch = new GameObject("Fire");
		l_Patch.transform.position = a_Position + AWAY;
		GameObject l_Flame = new GameObject("Flame");
		l_Flame.transform.SetParent(l_Patch.transform, false);
		l_Flame.SetActive(false);
		FlammableSubstance l_Fire = l_Patch.AddComponent<FlammableSubstance>();
		typeof(FlammableSubstance).GetField("m_FlameEffect", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(l_Fire, l_Flame);
		return l_Fire;
	}

	[Fact]
	public void LethalDamageDestroysTheUnitAndRaisesItsDeathEvent()
	{
		Hitpoints l_Unit = MatchScene.Start(true).m_CowList[0].GetComponent<Hitpoints>();
		l_Unit.m_MaximumHP = l_Unit.m_CurrentHP = 2f;
		int l_Deaths = 0;
		l_Unit.OnDeathEvent += () => l_Deaths++;
		EngineHost.RunFrame();

		l_Unit.m_Invulnerable = true;
		// While the unit is invulnerable, 9 damage is refused and ApplyDamage returns false.
		Assert.False(l_Unit.ApplyDamage(0, 9f));
		l_Unit.m_Invulnerable = false;
		Assert.False(l_Unit.ApplyDamage(0, 1.5f, DamageType.EXPLOSIVE));
		// Explosive damage of 1.5 leaves 2 − 1.5 = 0.5.
		Assert.Equal(0.5f, l_Unit.m_CurrentHP);
		l_Unit.ApplyHeal(5f);
		// A heal of 5 is capped at the maximum of 2.
		Assert.Equal(2f, l_Unit.m_CurrentHP);
		Assert.True(l_Unit.ApplyDamage(1, 9f));
		EngineHost.RunFrames(3);

		Assert.True(l_Unit == null);
		Assert.Equal(1, l_Deaths);
		// Unity's == reports the destroyed unit as null, but its fields can still be read.
		// Attacker 1 is the ID passed to the killing ApplyDamage.
		Assert.Equal(1, l_Unit.m_LastAttackerID);
	}

	[Fact]
	public void RealTimeFireBurnsOnItsTickSpreadsAndBurnsOut()
	{
		MatchScene.Start(false);
		Hitpoints l_Unit = UnitsKit.Cow(0, new Vector3(1f, 0f, 0f) + AWAY);
		FlammableSubstance l_First = NewPatch(Vector3.zero);
		FlammableSubstance l_Near = NewPatch(new Vector3(10f, 0f, 0f));
		FlammableSubstance l_Far = NewPatch(new Vector3(40f, 0f, 0f));
		EngineHost.RunFrame();

		l_First.Ignite(1);
		EngineHost.RunFrames(85);
		Assert.True(l_First.Ignited);
		Assert.False(l_Near.Ignited);
		EngineHost.RunFrames(10);
		// The patch 10 m away has not caught fire at 85 frames but has by 95.
		Assert.True(l_Near.Ignited);
		EngineHost.RunFrames(65);

		// The unit 1 m from the first patch has lost 0.1 of its hit points by this point.
		Assert.Equal(0.9f, l_Unit.m_CurrentHP, 3);
		Assert.False(l_First.Ignited);
		Assert.False(l_Far.Ignited);
		EngineHost.RunFrames(200);
		// A patch that has burnt out is destroyed some frames later, not at once.
		Assert.True(l_First == null);
	}

	[Fact]
	public void TurnBasedFireBurnsAtRoundEndAndSpreadsWithNoUnitNear()
	{
		MatchScene.Start(true);
		FlammableSubstance l_First = NewPatch(Vector3.zero);
		FlammableSubstance l_Near = NewPatch(new Vector3(10f, 0f, 0f));
		l_Near.m_TBDuration = 3;
		EngineHost.RunFrame();

		l_First.Ignite();
		EngineHost.RunFrames(300);
		Assert.False(l_Near.Ignited);
		// Spread happens at the round end, not during the 300 frames before it.
		GameManager.OnRoundEnded();

		Assert.False(l_First.Ignited);
		Assert.True(l_Near.Ignited);
		FlammableSubstance.DouseEvent(new Vector3(10f, 0f, 0f) + AWAY, 1f);
		Assert.False(l_Near.Ignited);
		// Dousing also keeps the patch off the dormant list.
		Assert.DoesNotContain(l_Near, FlammableSubstance.m_DormantFlammable);
	}

	[Fact]
	public void ADouseOnABurningPatchWithNoFlameEffectPutsItOut()
	{
		MatchScene.Start(true);
		FlammableSubstance l_Patch = NewPatch(Vector3.zero);
		// The flame effect is cleared so the douse runs with no flame object to hide.
		typeof(FlammableSubstance).GetField("m_FlameEffect", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(l_Patch, null);
		EngineHost.RunFrame();
		l_Patch.Ignite();

		FlammableSubstance.DouseEvent(AWAY, 1f);

		Assert.False(l_Patch.Ignited);
		Assert.DoesNotContain(l_Patch, FlammableSubstance.m_ActiveFlammable);
	}

	[Fact]
	public void PoolHandsOutFreeObjectsInTurnAndTakesThemBack()
	{
		EngineHost.Reset();
		GameObject l_Object = new GameObject("Pool");
		l_Object.SetActive(false);
		GameObjectPoolManager l_Pool = l_Object.AddComponent<GameObjectPoolManager>();
		l_Pool.m_Prefab = EngineHost.CreatePrefab("Wall");
		l_Pool.m_PoolSize = 3;
		l_Object.SetActive(true);

		GameObject[] l_Taken = { l_Pool.GetFreeGameObject(), l_Pool.GetFreeGameObject(), l_Pool.GetFreeGameObject() };
		// With a pool size of 3, a fourth request returns null.
		Assert.Null(l_Pool.GetFreeGameObject());
		l_Pool.FreeObject(l_Taken[1]);
		// The freed object is the next one handed out.
		Assert.Same(l_Taken[1], l_Pool.GetFreeGameObject());
		Assert.Same(l_Taken[2], l_Pool.GetFreeGameObject(true));
		// DeactivateAll takes every object back, leaving all of them inactive and parented under
		// the pool.
		l_Pool.DeactivateAll();

		Assert.Equal(3, l_Pool.numFreeObjects);
		Assert.All(l_Taken, a_Taken => Assert.False(a_Taken.activeSelf));
		Assert.All(l_Taken, a_Taken => Assert.Same(l_Object.transform, a_Taken.transform.parent));
	}
}
