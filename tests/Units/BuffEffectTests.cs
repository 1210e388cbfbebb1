using UnityEngine;
using Xunit;

/// <summary>The slowing curses (freeze, hex, daze, bog) on enemy towers and units, and their removal.</summary>
public class BuffEffectTests
{
	[Theory]
	[InlineData(BuffType.FREEZE, -0.5f, 0f, -0.3f)]
	[InlineData(BuffType.HEX, -0.25f, -0.5f, -0.4f)]
	[InlineData(BuffType.DAZED, -0.1f, -0.2f, 0f)]
	[InlineData(BuffType.BOGGED, -0.45f, -0.6f, -0.5f)]
	public void CurseSlowsEnemyTowersAndUnitsInRangeUntilItLapses(BuffType a_Type, float a_Cooldown, float a_Strength, float a_Speed)
	{
		GameManager l_Game = UnitsKit.Match(false);
		EnvironmentManager l_Environment = EnvironmentManager.m_Instance;
		l_Environment.m_CollisionMap = new Texture2D(4, 4);
		l_Environment.m_HeightMapData = new float[4, 4];
		TowerNode_Building l_Tower = UnitsKit.Building(l_Game, 1, new Vector3(1f, -15f, 0f));
		l_Tower.m_TowerNodeFlinger = l_Tower.gameObject.AddComponent<TowerNode_Flinger>();
		l_Tower.m_TowerNodeFlinger.enabled = false;
		l_Tower.gameObject.SetActive(true);
		TowerNode_Building l_Own = UnitsKit.Building(l_Game, 2, new Vector3(-1f, -15f, 0f));
		UnitAI l_Unit = UnitsKit.Unit<UnitAI>("Walker", 1, new Point(128, 129));
		l_Unit.transform.position += Vector3.down * 15f;
		float l_Walk = l_Unit.m_WalkSpeed;
		BaseBuffNode l_Node = new GameObject("CurseNode").AddComponent<BaseBuffNode>();
		GameDKit.Set(l_Node, "m_Type", a_Type);
		GameDKit.Set(l_Node, "m_Radius", 3f);
		GameDKit.Set(l_Node, "m_DurationRealTime", 1f);
		GameDKit.Set(l_Node, "m_RequiresCreator", false);
		GameDKit.Set(l_Node, "m_TargetEnemies", true);

		l_Node.Init(2, null);

		Assert.Equal(a_Cooldown, l_Tower.CooldownMod, 4);
		Assert.Equal(a_Strength, l_Tower.m_TowerNodeFlinger.ShotStrengthMod, 4);
		Assert.Equal(l_Walk + a_Speed, l_Unit.m_WalkSpeed, 4);
		Assert.Empty(l_Own.m_Buffs);
		Assert.True(EngineHost.RunUntil(() => l_Node == null, 200));
		l_Tower.m_Buffs[0].CheckBuff();
		EngineHost.RunFrame();
		Assert.Equal(0f, l_Tower.CooldownMod, 4);
		Assert.Equal(0f, l_Tower.m_TowerNodeFlinger.ShotStrengthMod, 4);
		Assert.Equal(l_Walk, l_Unit.m_WalkSpeed, 4);
		Assert.Empty(l_Unit.TowerNode_Building.m_Buffs);
	}
}
