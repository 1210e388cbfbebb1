using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Board towers: trait modifiers, stun per turn, timed effects, selection, prefab lookup, saving.</summary>
public class TowerTests
{
	[Fact]
	public void TraitSpeedsCooldownAndStunCountsDownOnOwnersTurn()
	{
		GameManager l_Game = GameDMatch.Make(true);
		l_Game.m_PlayerList[0].m_Commander = CommanderInfoHelper.GenerateBaseCommander(CommanderCharacter.HUMAN_PEON);
		l_Game.m_PlayerList[0].m_Commander.SetTrait(TraitID.Fast_Reload, 2);
		TowerNode_Building l_Ballista = GameDMatch.Tower(l_Game, 1, Vector3.zero, TowerType.eHuman_Building_Ballista);
		TowerNode_Building l_Trebuchet = GameDMatch.Tower(l_Game, 1, Vector3.one);
		List<bool> l_Stuns = new List<bool>();
		l_Ballista.OnCooldownChange += (a_Stunned, a_Turns) => l_Stuns.Add(a_Stunned);

		l_Ballista.SetupTraitMods();
		l_Trebuchet.SetupTraitMods();
		l_Ballista.AddStun(2f);
		l_Game.m_Turn = 2;
		l_Ballista.CheckStunAndSaboteurs();
		float l_AfterOtherTurn = l_Ballista.CooldownRemaining;
		l_Game.m_Turn = 1;
		l_Ballista.CheckStunAndSaboteurs();
		l_Ballista.CheckStunAndSaboteurs();
		bool l_StunnedAfterTwo = l_Ballista.isStunned;
		l_Ballista.CheckStunAndSaboteurs();

		Assert.Equal(0.02f, l_Ballista.CooldownMod, 4);
		Assert.Equal(0f, l_Trebuchet.CooldownMod);
		Assert.Equal(3f / 1.02f, l_AfterOtherTurn, 4);
		Assert.True(l_StunnedAfterTwo);
		Assert.False(l_Ballista.isStunned);
		Assert.Equal(new[] { true, true, true, true, false }, l_Stuns);
	}

	[Fact]
	public void RealTimeEffectExpiresAfterItsTime()
	{
		GameManager l_Game = GameDMatch.Make(false);
		TowerNode_Building l_Tower = GameDMatch.Tower(l_Game, 1, Vector3.zero);
		TowerEffect l_Effect = GameDKit.Make<TowerEffect>("Effect");
		l_Effect.m_EffectTime = 1f;
		l_Effect.m_ScaleGroup = new GameObject("Scale").transform;
		l_Effect.m_EffectType = (TowerEffects)1;
		TowerEffect l_Again = GameDKit.Make<TowerEffect>("Again");
		l_Again.m_EffectType = (TowerEffects)1;

		l_Effect.DoEffect(l_Tower);
		l_Tower.AddEffect(l_Again);
		EngineHost.RunFrames(30);
		bool l_HalfWay = l_Tower.HasEffect((TowerEffects)1);
		EngineHost.RunFrames(40);

		Assert.True(l_HalfWay);
		Assert.False(l_Tower.HasEffect((TowerEffects)1));
		Assert.True(l_Effect == null);
	}

	[Fact]
	public void HotseatSelectionTakesTheNearestTowerOfThePlayerOnTurn()
	{
		GameManager l_Game = GameDMatch.Make(true);
		TowerNode_Flinger.m_isFlingReady = true;
		TowerNode_Building l_Near = GameDMatch.Tower(l_Game, 1, new Vector3(3f, 0f, 0f));
		GameDMatch.Tower(l_Game, 1, new Vector3(6f, 0f, 0f));
		GameDMatch.Tower(l_Game, 2, new Vector3(1f, 0f, 0f));
		GameDMatch.Tower(l_Game, 1, new Vector3(0.5f, 0f, 0f)).m_TowerNodeFlinger.m_DisableBuildMenu = true;
		GameDMatch.Tower(l_Game, 1, new Vector3(0.2f, 0f, 0f)).m_TowerNodeFlinger.m_ThingsToFling = new Projectile[0];

		Assert.Same(l_Near.transform, TowerNode_Flinger.FindNearestTower(Vector3.zero, 20f, true));
		Assert.Null(TowerNode_Flinger.FindNearestTower(Vector3.zero, 2f, true));
		l_Game.m_Turn = 2;
		Assert.Equal(new Vector3(1f, 0f, 0f), TowerNode_Flinger.FindNearestTower(Vector3.zero, 20f, true).position);
	}

	[Fact]
	public void TowerPrefabIsLookedUpByType()
	{
		EngineHost.Reset();
		TowerNode_Building l_Cannon = EngineHost.CreatePrefab("Cannon").AddComponent<TowerNode_Building>();
		l_Cannon.m_eTechType = TowerType.eLizardmen_Building_Cannon;
		GameObject l_Holder = new GameObject("TowerDefs");
		l_Holder.SetActive(false);
		TowerDefManager l_Defs = l_Holder.AddComponent<TowerDefManager>();
		GameDKit.Set(l_Defs, "m_TowerPrefabs", new List<TowerNode_Building> { null, l_Cannon });
		l_Holder.SetActive(true);

		Assert.Same(l_Cannon, TowerDefManager.Instance.GetTowerPrefab(TowerType.eLizardmen_Building_Cannon));
		Assert.Null(TowerDefManager.Instance.GetTowerPrefab(TowerType.eHuman_Building_Ballista));
	}

	[Fact]
	public void SavedTowerReadsBackInTheLoadersOrder()
	{
		GameManager l_Game = GameDMatch.Make(true);
		TowerNode_Building l_Tower = GameDMatch.Tower(l_Game, 2, new Vector3(4f, 1f, -6f), TowerType.eHuman_Building_Ballista);
		l_Tower.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		l_Tower.m_TowerID = "T7";
		l_Tower.m_HitPoints.m_CurrentHP = 35f;
		TowerNode_Building l_Wall = GameDMatch.Tower(l_Game, 2, Vector3.zero);
		l_Wall.m_TowerID = "W1";
		l_Tower.m_ThisTowerNode.m_ChildNodes.Add(l_Wall.m_ThisTowerNode);
		l_Tower.m_TowerNodeFlinger.m_AIShots.Add(GameDKit.Make<AIShotPref>("Shot"));
		l_Tower.AddStun(1f);
		UnitySerializer l_Out = new UnitySerializer();

		l_Tower.SerializeTower(l_Out);
		UnitySerializer l_In = new UnitySerializer(l_Out.ByteArray);

		Assert.Equal(new[] { 4f, -6f, 90f, 35f, 2f }, new[] { l_In.DeserializeFloat(), l_In.DeserializeFloat(), Mathf.Round(l_In.DeserializeFloat()), l_In.DeserializeFloat(), l_In.DeserializeFloat() });
		Assert.Equal(1, l_In.DeserializeInt());
		Assert.Equal("W1", l_In.DeserializeString());
		Assert.Equal("T7", l_In.DeserializeString());
		Assert.Equal(2, l_In.DeserializeInt());
		Assert.Equal(TowerType.eHuman_Building_Ballista, (TowerType)l_In.DeserializeInt());
		Assert.True(l_In.DeserializeBool());
		Assert.Equal(1, l_In.DeserializeInt());
		Assert.True(l_In.DeserializeBool());
	}
}
