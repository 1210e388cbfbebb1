using UnityEngine;
using Xunit;

/// <summary>Melee units: what each blow takes off a unit.</summary>
public class CombatUnitTests
{
	[Fact]
	public void BlowsAgainstAUnitDoAQuarterRoundedToHundredths()
	{
		GameManager l_Game = UnitsKit.Match(false);
		UnitsKit.Tower(l_Game, 2, new Point(170, 128));
		UnitAI l_Enemy = UnitsKit.Unit<UnitAI>("E1", 2, new Point(130, 128));
		UnitsKit.Unit<CombatAI>("W1", 1, new Point(128, 128));
		Hitpoints l_Health = l_Enemy.GetComponent<Hitpoints>();
		// The cells around it, as its first step paints them.
		l_Enemy.TowerNode_Building.m_SurroundingPathSlots.AddRange(new[] { new Point(129, 128), new Point(131, 128) });

		Assert.True(EngineHost.RunUntil(() => l_Health.m_CurrentHP < 1f, 300));

		Assert.Equal(0.97f, l_Health.m_CurrentHP, 4);
	}
}
