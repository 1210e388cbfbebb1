/*
 * Projectile behaviour that builds a tower where a throw lands, optionally laying a chain of
 * pooled drop walls along the flight path first. SetupWall is called to add each wall and link it
 * behind the previous one, or behind the creator for the first wall. HandlePathPointReached starts
 * each wall falling as its path point is passed. On landing, HandleProjectileFinishedFlight kills
 * mobile land units under a tower landing spot. It then either spawns the tower, attaches it after
 * the last wall and registers it with the game, or shows an illegal-placement marker and tears
 * down the last wall.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BuilderEffect : Projectile_Base
{
	public TowerNode_Building m_TowerToBuildPrefab;

	public GameObject m_BuildParticlesPrefab;

	public GameObject m_BuildExplosionPrefab;

	public bool m_BuildMisc;

	public bool m_BuildWalls = true;

	public bool m_DealCollisionDamage = true;

	public Race.RaceType m_Race = Race.RaceType.Human;

	public Dictionary<int, GameObject> m_WallFaller = new Dictionary<int, GameObject>();

	public Dictionary<int, GameObject> m_WallPiece = new Dictionary<int, GameObject>();

	public List<DropWallManager> m_DropWalls = new List<DropWallManager>();

	protected override void Start()
	{
		base.Start();
		// In a tutorial campaign, collision damage is switched off at every quest step except 21.
		if (MonoBehaviourSingleton<CampaignQuest>.Instance != null && CampaignQuest.CampaignActive && MonoBehaviourSingleton<CampaignQuest>.Instance is TutorialHelpers && MonoBehaviourSingleton<CampaignQuest>.Instance.QuestStepIndex != 21)
		{
			m_DealCollisionDamage = false;
		}
	}

	/// <summary>
	/// Takes a wall from the pool, rotated about Y only. If a_Failed is true, the wall destroys
	/// itself on landing. From the second wall on, it is linked both ways to the wall before it,
	/// and its tower node is parented to that wall's node. The first wall links to the creator in
	/// the same way, but only when the throw did not fail; otherwise it has no m_Prev.
	/// </summary>
	public void SetupWall(Vector3 a_PathPoint, float a_Rotation, bool a_Failed)
	{
		m_DropWalls.Add(E3CrappyPoolManager.GetWall(m_Race, a_PathPoint, Quaternion.Euler(0f, a_Rotation, 0f)).GetComponent<DropWallManager>());
		m_DropWalls[m_DropWalls.Count - 1].m_DestroyOnLanding = a_Failed;
		if (m_DropWalls.Count > 1)
		{
			m_DropWalls[m_DropWalls.Count - 1].m_Prev = m_DropWalls[m_DropWalls.Count - 2];
			m_DropWalls[m_DropWalls.Count - 1].m_Wall.m_ThisTowerNode.m_ParentNode = m_DropWalls[m_DropWalls.Count - 2].m_Wall.m_ThisTowerNode;
			m_DropWalls[m_DropWalls.Count - 2].m_NextNodes.Add(m_DropWalls[m_DropWalls.Count - 1]);
		}
		else if (!m_MyProjectile.m_FailedThrow)
		{
			m_MyProjectile.m_Creator.m_NextNodes.Add(m_DropWalls[m_DropWalls.Count - 1]);
			m_DropWalls[0].m_Prev = m_MyProjectile.m_Creator;
			m_DropWalls[0].m_Wall.m_ThisTowerNode.m_ParentNode = m_MyProjectile.m_Creator.m_ThisTowerNode;
		}
	}

	protected override void HandleProjectileFinishedFlight(Vector3 a_PathPoint, bool a_Successful, float a_Rotation, string a_RegisteredID)
	{
		// Sphere-casts down from 10 units above the landing point, radius 1.5 and length 15, to
		// find buildings in the given layer mask under the impact.
		Ray ray = new Ray(base.transform.position + Vector3.up * 10f, Vector3.down);
		RaycastHit[] array = Physics.SphereCastAll(ray, 1.5f, 15f, 131072);
		bool flag = false;
		if (array != null && array.Length > 0)
		{
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i].collider == null)
				{
					continue;
				}
				TowerNode_Building component = array[i].collider.GetComponent<TowerNode_Building>();
				// Skips non-buildings, this object itself and buildings with no tower node. In a
				// tutorial campaign it also skips buildings owned by the creator's player.
				if (component == null || component.gameObject == base.gameObject || component.m_ThisTowerNode == null || (MonoBehaviourSingleton<CampaignQuest>.Instance != null && CampaignQuest.CampaignActive && MonoBehaviourSingleton<CampaignQuest>.Instance is TutorialHelpers && component.m_HitPoints.PlayerID == m_MyProjectile.m_Creator.m_HitPoints.PlayerID))
				{
					continue;
				}
				// A tower landing on a mobile land unit destroys it. Damage is max HP + 0.01
				// online, or current HP + 0.01 offline, so the hit is always just above what the
				// unit has left.
				if (m_TowerToBuildPrefab.m_eUnitCategory == EUnitCategory.eTower && component.m_eUnitCategory == EUnitCategory.eMobileLandUnit && component.m_HitPoints != null)
				{
					if (GameManager.Instance.m_GameRules.m_GameMode == GameConditions.GameModeType.Online_Skirmish)
					{
						// Online, only the owning local player sends the damage over the network,
						// so it is applied once.
						if (GameManager.Instance.m_PlayerList[m_MyProjectile.m_OwnerID - 1].m_IsLocalPlayer)
						{
							NetworkManager.DamageEntity(m_MyProjectile.m_OwnerID - 1, component.m_HitPoints.PlayerID - 1, component.m_TowerID, component.m_HitPoints.m_MaximumHP + 0.01f);
						}
					}
					else
					{
						Debug.LogError("attempting to inflict damage on mobile land unit");
						component.TakeHit(m_MyProjectile.m_OwnerID - 1, component.m_HitPoints.m_CurrentHP + 0.01f, DamageType.EXPLOSIVE);
					}
				}
				if (!flag && component.m_eUnitCategory != EUnitCategory.eMobileLandUnit && component.m_eUnitCategory != EUnitCategory.eMobileAirUnit)
				{
					flag = true;
				}
			}
		}
		// Shot statistics are recorded only for real tech types, i.e. not enum value 0 and not
		// eCOUNT.
		if (m_TowerToBuildPrefab.m_eTechType != 0 && m_TowerToBuildPrefab.m_eTechType != TowerType.eCOUNT)
		{
			MonoBehaviourSingleton<GameStatisticsManager>.Instance.ShotFired(m_MyProjectile.m_Creator.m_HitPoints.PlayerID - 1, m_TowerToBuildPrefab.m_eTechType, a_Successful);
		}
		// Reduces to: fail when unsuccessful, or when successful but walls are expected, none
		// exist and m_BuildMisc is false. Example: successful, m_BuildWalls true, no walls,
		// m_BuildMisc true gives a build.
		if ((!a_Successful || (m_BuildWalls && m_DropWalls.Count <= 0)) && (!a_Successful || !m_BuildMisc))
		{
			UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(m_TowerToBuildPrefab.m_IllegalPlacementHitMarkerPrefab, a_PathPoint, Quaternion.identity), 2.5f);
			if (m_TowerToBuildPrefab.m_DestroyParticleEffect != null)
			{
				UnityEngine.Object.Instantiate(m_TowerToBuildPrefab.m_DestroyParticleEffect, m_Transform.position, Quaternion.identity);
			}
			// Sets a small splash damage on this projectile before the base handler runs at the
			// end.
			if (m_DealCollisionDamage)
			{
				m_Damage = 0.3f;
				m_SplashRadius = 2f;
			}
			// Removes only the newest wall, the one the tower would have attached to.
			if (m_BuildWalls && m_DropWalls.Count > 0 && m_DropWalls[m_DropWalls.Count - 1] != null)
			{
				m_DropWalls[m_DropWalls.Count - 1].DestroySelf(null);
			}
			if (GameManager.GetInstance().m_Mission.m_Type == Mission.MissionType.Campaign && MonoBehaviourSingleton<CampaignQuest>.Instance != null)
			{
				// Campaign listeners get null to signal that nothing was built.
				MonoBehaviourSingleton<CampaignQuest>.Instance.OnProjectileLanded(null);
			}
		}
		else if (m_TowerToBuildPrefab != null)
		{
			if (m_BuildParticlesPrefab != null)
			{
				UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(m_BuildParticlesPrefab, a_PathPoint, Quaternion.identity) as GameObject, 5f);
			}
			if (m_MyProjectile.m_Creator != null)
			{
				// The tower is placed at the landing point with the throw's yaw, gets a fresh
				// tower node parented to the creator's node, and takes the creator's colour.
				TowerNode_Building component2 = (UnityEngine.Object.Instantiate(m_TowerToBuildPrefab.gameObject, a_PathPoint, Quaternion.Euler(0f, a_Rotation, 0f)) as GameObject).GetComponent<TowerNode_Building>();
				component2.m_ThisTowerNode = TowerNode.NewTowerNode(component2.gameObject);
				component2.m_ThisTowerNode.SetParentNode(m_MyProjectile.m_Creator.m_ThisTowerNode);
				component2.SetColor(m_MyProjectile.m_Creator.m_PieceColor);
				Spawner component3 = component2.GetComponent<Spawner>();
				if (component3 != null)
				{
					// The spawner reuses the projectile's seed, so its random output follows the
					// shot.
					component3.m_RandomSeed = m_MyProjectile.m_RandSeed;
				}
				if (component2.m_NeedsCollider && m_MyProjectile.m_CollisionMaps != null)
				{
					// The last collision map in the list belongs to the final landing point, which
					// is where the tower stands.
					component2.m_CollisionMapPoints = m_MyProjectile.m_CollisionMaps[m_MyProjectile.m_CollisionMaps.Count - 1];
					component2.PaintCollisionMap();
				}
				if (m_BuildWalls)
				{
					// When walls exist, the tower becomes the tail of the wall chain, and its
					// parent node is moved from the creator to the last wall.
					if (m_DropWalls.Count > 0)
					{
						m_DropWalls[m_DropWalls.Count - 1].m_NextNodes.Add(component2);
						component2.m_Prev = m_DropWalls[m_DropWalls.Count - 1];
						component2.m_ThisTowerNode.m_ParentNode = m_DropWalls[m_DropWalls.Count - 1].m_Wall.m_ThisTowerNode;
						component2.m_ThisTowerNode.m_Creator = m_MyProjectile.m_Creator;
					}
					else
					{
						Debug.LogError("Count = 0");
					}
				}
				Hitpoints component4 = component2.gameObject.GetComponent<Hitpoints>();
				if (component4 != null)
				{
					component4.PlayerID = m_MyProjectile.m_Creator.m_HitPoints.PlayerID;
				}
				// Cleared once a tower is spawned, before the base completion handler runs.
				m_RecycleOnCompletion = false;
				if (component2.m_TowerNodeFlinger != null && m_MyProjectile.m_Creator != null)
				{
					component2.m_TowerNodeFlinger.m_AIClusterGroup = m_MyProjectile.m_Creator.m_TowerNodeFlinger.m_AIClusterGroup;
				}
				// a_RegisteredID is passed through, so the tower is tracked under the ID assigned
				// to this landing.
				GameManager.GetInstance().RegisterNewTower(component2, a_RegisteredID);
				if (CampaignQuest.CampaignActive)
				{
					MonoBehaviourSingleton<CampaignQuest>.Instance.NewTowerBuilt(component2);
				}
				// Airships are excluded from the built-tower count.
				if (component2.m_eTechType != TowerType.eHuman_Unit_Airship && component2.m_eTechType != TowerType.eLizardmen_Unit_Airship)
				{
					MonoBehaviourSingleton<GameStatisticsManager>.Instance.TowerBuilt(m_MyProjectile.m_Creator.m_HitPoints.PlayerID - 1);
				}
				if (GameManager.Instance.m_GameRules.m_GameMode != GameConditions.GameModeType.Online_Skirmish)
				{
					bool flag2 = false;
					// If the player index lookup throws, the warning is logged and flag2 stays
					// false, so the event is still sent as for a human player.
					try
					{
						flag2 = GameManager.Instance.m_PlayerList[m_MyProjectile.m_Creator.m_HitPoints.PlayerID - 1].m_isAIController;
					}
					catch (Exception ex)
					{
						Debug.LogWarning("Exception checking if player is AI [" + ex + "].");
					}
					if (!flag2)
					{
						// A platform event reporting one tower of this tech type is sent for
						// non-AI players in games that are not online skirmish.
						SCCXboxEventsHelper.SendTowersBuilt(MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.PrimaryUser, (int)component2.m_eTechType, 1);
					}
				}
				if (GameManager.GetInstance().m_Mission.m_Type == Mission.MissionType.Campaign && MonoBehaviourSingleton<CampaignQuest>.Instance != null)
				{
					MonoBehaviourSingleton<CampaignQuest>.Instance.OnProjectileLanded(component2);
				}
			}
			else
			{
				// No creator to attach to, so this follows the same failure handling as the
				// illegal-placement branch above.
				UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(m_TowerToBuildPrefab.m_IllegalPlacementHitMarkerPrefab, a_PathPoint, Quaternion.identity), 2.5f);
				if (m_TowerToBuildPrefab.m_DestroyParticleEffect != null)
				{
					UnityEngine.Object.Instantiate(m_TowerToBuildPrefab.m_DestroyParticleEffect, m_Transform.position, Quaternion.identity);
				}
				if (m_DealCollisionDamage)
				{
					m_Damage = 0.3f;
					m_SplashRadius = 2f;
				}
				if (m_BuildWalls && m_DropWalls.Count > 0 && m_DropWalls[m_DropWalls.Count - 1] != null)
				{
					m_DropWalls[m_DropWalls.Count - 1].DestroySelf(null);
				}
				if (GameManager.GetInstance().m_Mission.m_Type == Mission.MissionType.Campaign && MonoBehaviourSingleton<CampaignQuest>.Instance != null)
				{
					MonoBehaviourSingleton<CampaignQuest>.Instance.OnProjectileLanded(null);
				}
			}
		}
		else
		{
			Debug.LogWarning("No tower found to build");
		}
		// The base handler runs after every branch, including after the damage values set above.
		base.HandleProjectileFinishedFlight(a_PathPoint, a_Successful, a_Rotation, a_RegisteredID);
	}

	public void MergeWalls()
	{
	}

	protected override void HandlePathPointReached(KeyValuePair<Vector3, Vector3> a_PathPoints, int a_PointID, int a_TotalPoints, float a_Rotation)
	{
		// Point IDs start at 1, so point N drives wall N-1. The final point is skipped because the
		// tower lands there, and so is the race enum's zero value. The bounds check guards against
		// points that have no wall set up.
		if (m_BuildWalls && a_PointID != a_TotalPoints && m_Race != 0 && m_DropWalls.Count > a_PointID - 1 && m_DropWalls[a_PointID - 1] != null)
		{
			m_DropWalls[a_PointID - 1].BeginFall(a_PathPoints.Key, m_MyProjectile.m_Creator.m_PieceColor, m_MyProjectile.m_Creator.m_RaceType, a_PathPoints.Value, m_MyProjectile.m_OwnerID);
			TowerNode_Building component = m_DropWalls[a_PointID - 1].GetComponent<TowerNode_Building>();
			if (component != null)
			{
				component.SetColor(m_MyProjectile.m_Creator.m_PieceColor);
			}
			if (!m_MyProjectile.m_FailedThrow && m_MyProjectile.m_CollisionMaps != null)
			{
				// Collision maps are indexed like the walls, one per path point, and are assigned
				// only for throws that did not fail.
				m_DropWalls[a_PointID - 1].m_Wall.m_CollisionMapPoints = m_MyProjectile.m_CollisionMaps[a_PointID - 1];
			}
		}
		base.HandlePathPointReached(a_PathPoints, a_PointID, a_TotalPoints, a_Rotation);
	}
}
