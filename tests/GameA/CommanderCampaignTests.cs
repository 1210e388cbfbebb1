/*
 * Tests commander progression: gaining experience raises the level and the free trait points,
 * spending points on a trait lowers them, and resetting refunds them. Level-ups that are locked,
 * over the cap or short of points must leave the points and the branch levels as they were.
 */
using Xunit;

/// <summary>Commander profiles: experience, levels and trait points.</summary>
public class CommanderCampaignTests
{
	[Fact]
	public void CommanderGainsLevelsAndSpendsAndRefundsTraitPoints()
	{
		CommanderData l_Commander = CommanderInfoHelper.GenerateBaseCommander(CommanderCharacter.HUMAN_KNIGHT);
		Assert.Equal(Race.RaceType.Human, l_Commander.Race);
		Assert.Equal(1, l_Commander.FreeTraitPoints);

		// 5000 experience reaches level 3, and points go from 1 to 4, one more per level.
		l_Commander.AddExperience(5000);
		Assert.Equal(3, l_Commander.Level);
		Assert.Equal(4, l_Commander.FreeTraitPoints);

		// Three levels on branch 0 at depth 0 cost three points (4 becomes 1) and set
		// Hastey_Tactics to 3.
		l_Commander.LevelUpTrait(0, 0, 3);
		Assert.Equal(1, l_Commander.FreeTraitPoints);
		Assert.Equal(3, l_Commander.TraitList.GetTrait(TraitID.Hastey_Tactics).Level);

		l_Commander.ResetTraits();
		Assert.Equal(4, l_Commander.FreeTraitPoints);
		Assert.Equal(0, l_Commander.TraitList.GetTrait(TraitID.Hastey_Tactics).Level);
	}

	/// <summary>
	/// 16130 experience gives enough points, so the first two cases are refused only for the lock
	/// and the cap; the third is refused for its cost.
	/// </summary>
	[Theory]
	[InlineData(16130, 1, 1)]
	[InlineData(16130, 0, 6)]
	[InlineData(0, 0, 2)]
	public void TraitLevelUpIsRefusedWhenLockedOverCapOrShortOfPoints(int a_Experience, int a_Depth, int a_Levels)
	{
		// Depth 1 stays locked until its parent reaches 5; more than the cap (5) is refused; level 0 has one point.
		CommanderData l_Commander = CommanderInfoHelper.GenerateBaseCommander(CommanderCharacter.LIZARD_SHAMAN);
		l_Commander.AddExperience(a_Experience);
		int l_Before = l_Commander.FreeTraitPoints;

		l_Commander.LevelUpTrait(0, a_Depth, a_Levels);

		// A refused level-up spends nothing and adds no level.
		Assert.Equal(l_Before, l_Commander.FreeTraitPoints);
		Assert.Equal(0, l_Commander.TraitList.DefensiveBranch.BranchLevelSum);
	}
}
