using UnityEngine;
using Xunit;

/// <summary>Fog of war on MP_1: when the rules turn fog on, the enemy's keep stays hidden while the player's side is clear.</summary>
public class FogTests
{
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TheFogHidesTheEnemysKeepWhenTheRulesTurnItOn(bool a_FogOfWar)
	{
		GameManager l_Manager = MatchScene.Start(true, GameConditions.GameModeType.Local_Hotseat, a_FogOfWar);

		Assert.NotEqual(a_FogOfWar, l_Manager.m_PlayerList[1].m_Towers[0].GetComponentInChildren<Renderer>().enabled);
		Assert.True(l_Manager.m_PlayerList[0].m_Towers[0].GetComponentInChildren<Renderer>().enabled);
	}
}
