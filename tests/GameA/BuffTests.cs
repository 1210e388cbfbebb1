using UnityEngine;
using Xunit;

/// <summary>Area buff nodes: which towers they reach, how long they last (real time, per turn) and the commander trait on duration.</summary>
public class BuffTests
{
	private static BaseBuffNode MakeNode(BuffType a_Type, float a_Radius, float a_Seconds, float a_Turns)
	{
		BaseBuffNode l_Node = new GameObject("BuffNode").AddComponent<BaseBuffNode>();
		GameAScene.Set(l_Node, "m_Type", a_Type);
		GameAScene.Set(l_Node, "m_Radius", a_Radius);
		GameAScene.Set(l_Node, "m_DurationRealTime", a_Seconds);
		GameAScene.Set(l_Node, "m_DurationTurnBased", a_Turns);
		GameAScene.Set(l_Node, "m_RequiresCreator", false);
		GameAScene.Set(l_Node, "m_TargetFriendly", true);
		return l_Node;
	}

	[Fact]
	public void DamageNodeBuffsFriendlyTowersInRangeUntilItExpires()
	{
		GameManager l_Manager = GameAScene.MakeMatch(false);
		TowerNode_Building l_Near = GameAScene.MakeTower(l_Manager, 1, new Vector3(3f, -15f, 0f));
		TowerNode_Building l_Far = GameAScene.MakeTower(l_Manager, 1, new Vector3(40f, -15f, 0f));
		TowerNode_Building l_Enemy = GameAScene.MakeTower(l_Manager, 2, new Vector3(0f, -15f, 3f));
		BaseBuffNode l_Node = MakeNode(BuffType.DAMAGE, 10f, 1f, 0f);

		l_Node.Init(1, null);

		Assert.Single(l_Near.m_Buffs);
		Assert.Equal(0.3f, l_Near.m_TowerNodeFlinger.DamageMod, 4);
		Assert.Empty(l_Far.m_Buffs);
		Assert.Empty(l_Enemy.m_Buffs);
		Assert.Contains(l_Node, l_Manager.m_PlayerList[0].m_BuffNodes);

		Assert.True(EngineHost.RunUntil(() => l_Node == null, 200));
		Assert.DoesNotContain(l_Node, l_Manager.m_BuffNodes);
		l_Near.m_Buffs[0].CheckBuff();
		Assert.Empty(l_Near.m_Buffs);
		Assert.Equal(0f, l_Near.m_TowerNodeFlinger.DamageMod, 4);
	}

	[Fact]
	public void TurnBasedNodeLastsItsTurnsAndDoesNotTickInRealTime()
	{
		GameManager l_Manager = GameAScene.MakeMatch(true);
		BaseBuffNode l_Node = MakeNode(BuffType.HASTE, 10f, 0.1f, 2f);
		l_Node.Init(1, null);
		TowerNode_Building l_Late = GameAScene.MakeTower(l_Manager, 1, new Vector3(1f, -15f, 0f));

		EngineHost.RunFrames(60);
		Assert.Empty(l_Late.m_Buffs);
		l_Node.TurnBasedTick();
		Assert.Single(l_Late.m_Buffs);
		l_Node.TurnBasedTick();
		l_Node.TurnBasedTick();
		EngineHost.RunFrame();
		Assert.True(l_Node == null);
	}

	[Fact]
	public void PyroExpertLengthensTheOwnersAuraDuration()
	{
		GameManager l_Manager = GameAScene.MakeMatch(false);
		CommanderData l_Commander = CommanderInfoHelper.GenerateBaseCommander(CommanderCharacter.HUMAN_PEON);
		l_Commander.SetTrait(TraitID.PyroExpert, 2);
		l_Manager.m_PlayerList[0].m_Commander = l_Commander;
		BaseBuffNode l_Node = MakeNode(BuffType.DAMAGE, 10f, 10f, 0f);

		l_Node.Init(1, null);

		Assert.Equal(10.5f, l_Node.DurationRealTime, 4);
	}
}
