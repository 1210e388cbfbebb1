/*
 * Static entry points that credit game achievements: each method looks up an AchievementData
 * record by a fixed id in the AchievementsDatabase singleton and passes it, the primary console
 * user and a progress step of 1 to the AchievementsManager singleton. GetData scans the loaded
 * list linearly and returns null for an unknown id, so the ids here must match the id column of
 * the achievements CSV. The database must have loaded its list before any of these run, since
 * GetData reads it directly.
 */
using UnityEngine;

public static class GameAchievements
{
	#region Platform Achievement IDs
	/// <summary>
	/// Resolves the user whose progress is updated; yields null when no ConsoleUserManager instance
	/// exists, and that null is passed on to the manager unchanged.
	/// </summary>
	private static IConsoleUser PrimaryConsoleUser
	{
		get
		{
			if(MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance != null)
				return MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.PrimaryUser;
			else
				return null;
		}
	}
	#endregion // Platform Achievement IDs
	
	#region Achievement Methods
	/// <summary>
	/// Credits the record with id 9999; if the CSV has no row with that id, GetData returns null
	/// and that null is what the manager receives.
	/// </summary>
	[ContextMenu("Test")]
	public static void TestAchievement()
	{
		MonoBehaviourSingletonPersistent<AchievementsManager>.Instance.UpdateAchievementProgress(PrimaryConsoleUser, MonoBehaviourSingletonPersistent<AchievementsDatabase>.Instance.GetData(9999), 1);
	}

	/// <summary>
	/// Ids 0 to 12 are used once each by the methods from here on; every call adds exactly 1, so
	/// repeated events are counted by calling the same method again.
	/// </summary>
	public static void SiegecraftMaster()
	{
		MonoBehaviourSingletonPersistent<AchievementsManager>.Instance.UpdateAchievementProgress(PrimaryConsoleUser, MonoBehaviourSingletonPersistent<AchievementsDatabase>.Instance.GetData(0), 1);
	}

	public static void MidAirCollision()
	{
		MonoBehaviourSingletonPersistent<AchievementsManager>.Instance.UpdateAchievementProgress(PrimaryConsoleUser, MonoBehaviourSingletonPersistent<AchievementsDatabase>.Instance.GetData(1), 1);
	}

	public static void ShootAirUnitWithKeg()
	{
		MonoBehaviourSingletonPersistent<AchievementsManager>.Instance.UpdateAchievementProgress(PrimaryConsoleUser, MonoBehaviourSingletonPersistent<AchievementsDatabase>.Instance.GetData(2), 1);
	}

	public static void KillTowerWithFullPowerTrebuchet()
	{
		MonoBehaviourSingletonPersistent<AchievementsManager>.Instance.UpdateAchievementProgress(PrimaryConsoleUser, MonoBehaviourSingletonPersistent<AchievementsDatabase>.Instance.GetData(3), 1);
	}

	public static void CatchCowWithDragon()
	{
		MonoBehaviourSingletonPersistent<AchievementsManager>.Instance.UpdateAchievementProgress(PrimaryConsoleUser, MonoBehaviourSingletonPersistent<AchievementsDatabase>.Instance.GetData(4), 1);
	}

	public static void Destroy10UnitsWithSingleKeg()
	{
		MonoBehaviourSingletonPersistent<AchievementsManager>.Instance.UpdateAchievementProgress(PrimaryConsoleUser, MonoBehaviourSingletonPersistent<AchievementsDatabase>.Instance.GetData(5), 1);
	}

	public static void DestroyTowerWithBuildingProjectile()
	{
		MonoBehaviourSingletonPersistent<AchievementsManager>.Instance.UpdateAchievementProgress(PrimaryConsoleUser, MonoBehaviourSingletonPersistent<AchievementsDatabase>.Instance.GetData(6), 1);
	}

	public static void DestroyTowerAsTowerIsBeingDestroyed()
	{
		MonoBehaviourSingletonPersistent<AchievementsManager>.Instance.UpdateAchievementProgress(PrimaryConsoleUser, MonoBehaviourSingletonPersistent<AchievementsDatabase>.Instance.GetData(7), 1);
	}

	public static void Destroy5LinkedTowers()
	{
		MonoBehaviourSingletonPersistent<AchievementsManager>.Instance.UpdateAchievementProgress(PrimaryConsoleUser, MonoBehaviourSingletonPersistent<AchievementsDatabase>.Instance.GetData(8), 1);
	}

	public static void ChangeCowIntoMadCow()
	{
		MonoBehaviourSingletonPersistent<AchievementsManager>.Instance.UpdateAchievementProgress(PrimaryConsoleUser, MonoBehaviourSingletonPersistent<AchievementsDatabase>.Instance.GetData(9), 1);
	}

	public static void Chain4TowersWithSingleHexCurse()
	{
		MonoBehaviourSingletonPersistent<AchievementsManager>.Instance.UpdateAchievementProgress(PrimaryConsoleUser, MonoBehaviourSingletonPersistent<AchievementsDatabase>.Instance.GetData(10), 1);
	}

	public static void Haste8FriendlyUnits()
	{
		MonoBehaviourSingletonPersistent<AchievementsManager>.Instance.UpdateAchievementProgress(PrimaryConsoleUser, MonoBehaviourSingletonPersistent<AchievementsDatabase>.Instance.GetData(11), 1);
	}

	/// <summary>
	/// Highest id in use is 12; a new achievement needs a CSV row with a new matching id and its
	/// own method following this pattern.
	/// </summary>
	public static void Freeze10EnemyUnits()
	{
		MonoBehaviourSingletonPersistent<AchievementsManager>.Instance.UpdateAchievementProgress(PrimaryConsoleUser, MonoBehaviourSingletonPersistent<AchievementsDatabase>.Instance.GetData(12), 1);
	}
	#endregion // Methods
}
