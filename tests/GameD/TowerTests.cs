using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Towers on MP_1: trait modifiers, stun per turn, timed effects.</summary>
public class TowerTests
{
	[Fact]
	public void TheReloadTraitSpeedsTheBallistasCooldownAndItsStunCountsDownOnlyOnItsOwnersTurns()
	{
		GameManager l_Game = MatchScene.Start(true);
		Player l_Player = l_Game.m_PlayerList[0];
		l_Player.m_Commander = CommanderInfoHelper.GenerateBaseCommander(CommanderCharacter.HUMAN_PEON);
		l_Player.m_Commander.SetTrait(TraitID.Fast_Reload, 2);
		Assert.True(MatchKeys.FireAt(l_Player, MatchTowers.BALLISTA, MatchScene.SPAWNS[0] + new Vector3(7f, 0f, 0f)));
		Assert.True(EngineHost.RunUntil(() => l_Player.m_Towers.Count == 2, 600));
		TowerNode_Building l_Ballista = l_Player.m_Towers[1];
		List<bool> l_Stuns = new List<bool>();
		l_Ballista.OnCooldownChange += (a_Stunned, a_Turns) => l_Stuns.Add(a_Stunned);
		Assert.True(MatchScene.RunToTurn(l_Game, 2));

		Assert.True(MatchKeys.EndTurn(l_Game, MatchScene.SPAWNS[0]));
		float l_OnOwnersTurn = l_Ballista.CooldownRemaining;
		Assert.True(MatchKeys.EndTurn(l_Game, new Vector3(-20f, 0f, 30f)));
		float l_OnOtherTurn = l_Ballista.CooldownRemaining;
		bool l_StunnedOnOtherTurn = l_Ballista.isStunned;
		Assert.True(MatchKeys.EndTurn(l_Game, new Vector3(20f, 0f, 30f)));

		Assert.Equal(0.02f, l_Ballista.CooldownMod, 4);
		Assert.Equal(0f, l_Player.m_Towers[0].CooldownMod);
		// The shot it stopped stunned it for one turn (two counted); its owner's turn start took off 1.02.
		Assert.Equal((2f - 1.02f) / 1.02f, l_OnOwnersTurn, 4);
		Assert.Equal(l_OnOwnersTurn, l_OnOtherTurn);
		Assert.True(l_StunnedOnOtherTurn);
		Assert.False(l_Ballista.isStunned);
		Assert.Equal(new[] { true, true, true, false }, l_Stuns);
	}

	[Fact]
	public void InARealTimeMatchTheIceShotsStunExpiresAfterItsTime()
	{
		GameManager l_Game = MatchScene.Start(false, GameConditions.GameModeType.Local_Splitscreen);
		TowerNode_Building l_Enemy = l_Game.m_PlayerList[1].m_Towers[0];

		MatchScene.FireAt(l_Game, l_Game.m_PlayerList[0], MatchTowers.ICE, l_Enemy.transform.position);
		Assert.True(EngineHost.RunUntil(() => l_Enemy.HasEffect(default(TowerEffects)), 600));
		Assert.True(l_Enemy.isStunned);
		EngineHost.RunFrames(60 * 8);
		bool l_StillOn = l_Enemy.HasEffect(default(TowerEffects));
		EngineHost.RunFrames(60 * 4);

		Assert.True(l_StillOn);
		Assert.False(l_Enemy.HasEffect(default(TowerEffects)));
	}
}
