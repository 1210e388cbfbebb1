/*
 * Runs flyer tests on split-screen matches. The dragon test builds a unit by hand next to the
 * second player's keep and checks whom it attacks and what one bite does. The airship tests fire
 * ships and wait for them to go down, either by meeting each other or by taking damage.
 */
using UnityEngine;
using Xunit;

/// <summary>Flying units on MP_1: two airships on crossing paths bring each other down; a dragon attacks the building it runs into.</summary>
public class FlyerTests
{
	[Fact]
	public void DragonThatRunsIntoABuildingAttacksItAndBitesOnCue()
	{
		GameManager l_Game = MatchScene.Start(false, GameConditions.GameModeType.Local_Splitscreen);
		Hitpoints l_Ahead = l_Game.m_PlayerList[1].m_Towers[0].m_HitPoints;
		Hitpoints l_Away = l_Game.m_PlayerList[0].m_Towers[0].m_HitPoints;
		GameObject l_Object = new GameObject("Dragon");
		// While the object is inactive, Unity holds back its components' Awake and OnEnable. They
		// run at SetActive(true), after every field has been set.
		l_Object.SetActive(false);
		// Puts the dragon 1.2 units short of the second player's keep along z, so it runs into
		// that keep.
		l_Object.transform.position = l_Ahead.transform.position - new Vector3(0f, 0f, 1.2f);
		Hitpoints l_Health = l_Object.AddComponent<Hitpoints>();
		// PlayerID is 1 here, and the checks below find the dragon in the first player's unit list
		// with 0 as the keep's last attacker.
		l_Health.PlayerID = 1;
		l_Health.m_isAirUnit = true;
		l_Health.m_NoHealthPlate = true;
		// The building and AI parts are switched off, so only DragonBehaviour drives the unit.
		l_Object.AddComponent<TowerNode_Building>().enabled = false;
		l_Object.AddComponent<UnitAI>().enabled = false;
		DragonBehaviour l_Dragon = l_Object.AddComponent<DragonBehaviour>();
		l_Dragon.m_UnitAnimator = l_Object.AddComponent<UnitAnimator>();
		l_Dragon.m_ExplodePrefab = EngineHost.CreatePrefab("Bite");
		l_Object.SetActive(true);

		// The target and animation state are read after 20 frames, before DamageTarget is called
		// by hand as the bite's cue.
		EngineHost.RunFrames(20);
		Hitpoints l_Target = l_Dragon.m_Target;
		UnitAnimator.UnitAnimtions l_State = l_Dragon.m_UnitAnimator.m_State;
		l_Dragon.DamageTarget();

		Assert.Same(l_Ahead, l_Target);
		Assert.Equal(UnitAnimator.UnitAnimtions.Attacking, l_State);
		Assert.Contains(l_Object.transform, l_Game.m_PlayerList[0].m_UnitList.Keys);
		// One bite takes 1 point off the keep in front. The other keep keeps full hit points.
		Assert.Equal(MatchPrefabs.HITPOINTS - 1f, l_Ahead.m_CurrentHP);
		Assert.Equal(0, l_Ahead.m_LastAttackerID);
		Assert.Equal(MatchPrefabs.HITPOINTS, l_Away.m_CurrentHP);
	}

	[Fact]
	public void AirshipsOnCrossingPathsDownEachOtherWhereTheyMeet()
	{
		GameManager l_Game = MatchScene.Start(false, GameConditions.GameModeType.Local_Splitscreen);
		Player[] l_Players = l_Game.m_PlayerList.ToArray();
		int l_Airship = MatchKeys.Icon(l_Players[0], TowerType.eHuman_Unit_Airship);
		// Copies the first player's airship into the second player's flinger at the same index, so
		// both players can fire one.
		l_Players[1].m_Towers[0].m_TowerNodeFlinger.m_ThingsToFling[l_Airship] = l_Players[0].m_Towers[0].m_TowerNodeFlinger.m_ThingsToFling[l_Airship];

		// The targets are mirrored across x = 0, so the two paths cross near the middle.
		MatchScene.FireAt(l_Game, l_Players[0], l_Airship, new Vector3(-10f, 0f, -10f));
		MatchScene.FireAt(l_Game, l_Players[1], l_Airship, new Vector3(10f, 0f, -10f));
		Assert.True(EngineHost.RunUntil(() => l_Game.m_FlyingList.Count == 2, 600));
		FlyerBehaviour[] l_Ships = l_Game.m_FlyingList.ToArray();
		// Read as soon as both ships are flying. It has to be false, so that a ship already going
		// down at launch cannot pass the test.
		bool l_UpEarly = l_Ships[0].TN_Building.m_ThisTowerNode.m_isBeingDestroyed;

		Assert.True(EngineHost.RunUntil(() => l_Ships[0].TN_Building.m_ThisTowerNode.m_isBeingDestroyed, 3000));

		Assert.False(l_UpEarly);
		Assert.True(l_Ships[1].TN_Building.m_ThisTowerNode.m_isBeingDestroyed);
		// The ships go down where they meet, near x = 0 and past z = -15.
		Assert.True(Mathf.Abs(l_Ships[0].transform.position.x) < 2f && l_Ships[0].transform.position.z < -15f, l_Ships[0].transform.position.ToString());
	}

	[Fact]
	public void AnAirshipBroughtDownLeavesItsOwnersUnitList()
	{
		GameManager l_Game = MatchScene.Start(false, GameConditions.GameModeType.Local_Splitscreen);
		Player l_Player = l_Game.m_PlayerList[0];
		MatchScene.FireAt(l_Game, l_Player, MatchKeys.Icon(l_Player, TowerType.eHuman_Unit_Airship), new Vector3(-10f, 0f, -10f));
		Assert.True(EngineHost.RunUntil(() => l_Game.m_FlyingList.Count == 1, 600));
		FlyerBehaviour l_Ship = l_Game.m_FlyingList[0];
		Assert.Contains(l_Ship.transform, l_Player.m_UnitList.Keys);

		// Damage that brings the ship down.
		l_Ship.TN_Building.m_HitPoints.ApplyDamage(1, 100f);

		// A destroyed Unity object compares equal to null. Once it is gone, its owner's unit list
		// must be empty.
		Assert.True(EngineHost.RunUntil(() => l_Ship == null, 600));
		Assert.Empty(l_Player.m_UnitList);
	}
}
