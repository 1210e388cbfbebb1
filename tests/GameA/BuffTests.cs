using UnityEngine;
using Xunit;

/// <summary>The buff shot's node on the start's map: how many turns it lasts, and the commander trait on its duration.</summary>
public class BuffTests
{
	/// <summary>Fires the first player's buff shot beside their keep and runs to the second turn; gives the node it left.</summary>
	private static BaseBuffNode FireBuff(GameManager a_Manager)
	{
		Player l_Player = a_Manager.m_PlayerList[0];
		Assert.True(MatchKeys.FireAt(l_Player, MatchTowers.BUFF, MatchScene.SPAWNS[0] + new Vector3(6f, 0f, 6f)));
		Assert.True(MatchScene.RunToTurn(a_Manager, 2));
		return Assert.Single(l_Player.m_BuffNodes);
	}

	[Fact]
	public void TurnBasedNodeBuffsItsOwnersKeepForItsTurns()
	{
		GameManager l_Manager = MatchScene.Start(true);
		BaseBuffNode l_Node = FireBuff(l_Manager);
		TowerNode_Flinger l_Keep = l_Manager.m_PlayerList[0].m_Towers[0].m_TowerNodeFlinger;

		int l_Turns = 0;
		while (l_Node != null && l_Turns < 10)
		{
			Assert.Equal(0.3f, l_Keep.DamageMod, 3);
			Assert.True(MatchKeys.EndTurn(l_Manager, new Vector3(0f, 0f, 30f)));
			l_Turns++;
		}

		// Three rounds: the node ticks once a round.
		Assert.Equal(6, l_Turns);
	}

	[Fact]
	public void PyroExpertLengthensTheOwnersAuraDuration()
	{
		GameManager l_Manager = MatchScene.Start(true);
		l_Manager.m_PlayerList[0].m_Commander = CommanderInfoHelper.GenerateBaseCommander(CommanderCharacter.HUMAN_PEON);
		l_Manager.m_PlayerList[0].m_Commander.SetTrait(TraitID.PyroExpert, 2);

		BaseBuffNode l_Node = FireBuff(l_Manager);

		Assert.Equal(21f, l_Node.DurationRealTime, 4);
	}
}
