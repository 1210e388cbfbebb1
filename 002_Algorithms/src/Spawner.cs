/*
 * Spawns units from a building, either in real time once enough time builds up, on the owner's
 * turn in turn-based play, or from a list of tracked IDs in online skirmish. Every route ends in
 * Spawn, which checks the building's state and the grid cell, creates the unit, gives it the
 * building's player ID and a tracked ID, and may turn it into a hero. Start must run first: it
 * caches the transform, starts the pending-spawn loop in online skirmish and applies commander
 * trait cooldown mods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Spawner : MonoBehaviour
{
	public bool m_SpawnerDisabled;
	public GameObject m_UnitToSpawn;
	public int m_TurnsToSpawn;
	public ParticleSystem m_SleepParticles;
	protected Vector3 m_SpawnPosition;
	protected Point m_SpawnPoint;
	protected Transform m_Transform;
	protected TowerNode_Building m_MyBuilding;
	protected UnitAI m_LastSpawnedUnit;
	/// <summary>
	/// Seconds built up by AddSpawnTime; a spawn is tried and the timer reset once it passes
	/// m_RealTimeSpawnCooldown.
	/// </summary>
	protected float m_SpawnTimer;
	public float m_RealTimeSpawnCooldown = 2.5f;
	/// <summary>
	/// Tracked IDs waiting to spawn in online skirmish; an ID leaves the list only when Spawn gets
	/// past its early returns.
	/// </summary>
	private List<string> m_PendingSpawns = new List<string>();
	private bool m_SummonSuperSoldier;
	private const float SUPER_SOLDIER_CHANCE = 1f;
	/// <summary>
	/// Added to the seed for the hero roll, so spawners with different seeds roll differently for
	/// the same ID.
	/// </summary>
	public int m_RandomSeed;

	private void Awake()
	{
		this.m_MyBuilding = base.GetComponent<TowerNode_Building>();
	}

	protected virtual void Start()
	{
		this.m_Transform = base.transform;
		if (GameManager.Instance.m_GameRules.m_GameMode == GameConditions.GameModeType.Online_Skirmish)
		{
			base.StartCoroutine(this.PendingSpawnCoroutine());
		}
		if (!CampaignQuest.CampaignActive)
		{
			SetupTraitMods();
		}
		if (this.m_SpawnerDisabled)
		{
			this.m_SleepParticles.Play();
		}
	}

	/// <summary>
	/// Adds to the building's CooldownMod, so each call stacks again. Example: increment 5 and
	/// trait level 2 gives 5 / 100 * 2 = 0.1. Player IDs are 1-based, hence PlayerID - 1.
	/// </summary>
	public void SetupTraitMods()
	{
		if (this.m_MyBuilding != null && GameManager.Instance.m_PlayerList.Count > 0 && GameManager.Instance.m_PlayerList[this.m_MyBuilding.m_HitPoints.PlayerID - 1].m_Commander != null)
		{
			TraitData trait = GameManager.Instance.m_PlayerList[this.m_MyBuilding.m_HitPoints.PlayerID - 1].m_Commander.TraitList.GetTrait(TraitID.Motivated_Warriors);
			if (trait != null && trait.Level > 0)
			{
				this.m_MyBuilding.CooldownMod += CommanderInfoHelper.GetTraitIncrement(TraitID.Motivated_Warriors) / 100f * trait.Level;
			}
		}
	}

	public virtual void Spawn(string a_TrackedID = "")
	{
		if (this.m_SpawnerDisabled)
		{
			return;
		}
		// Real-time and online skirmish games always allow a spawn; other turn-based games allow
		// it only on the owning player's turn.
		bool flag = false;
		if (!GameManager.GetInstance().m_GameRules.m_TurnBased)
		{
			flag = true;
		}
		else if (GameManager.Instance.m_GameRules.m_GameMode == GameConditions.GameModeType.Online_Skirmish)
		{
			flag = true;
		}
		else
		{
			flag = (base.gameObject.GetComponent<Hitpoints>().PlayerID == GameManager.GetInstance().m_Turn);
		}
		if (flag)
		{
			Player player = GameManager.Instance.m_PlayerList[this.m_MyBuilding.m_HitPoints.PlayerID - 1];
			if ((!this.m_MyBuilding.m_LandedSafely && !this.m_MyBuilding.m_SkipSafeLandingCheck) || this.m_MyBuilding.isStunned)
			{
				return;
			}
			// The grid is stored flat as X + Y * GridX. Example: X = 3, Y = 2, GridX = 10 reads
			// cell 23; a zero there stops the spawn.
			if (PathingManager.m_Instance.m_PathingMatrixGround1D[this.m_SpawnPoint.X + this.m_SpawnPoint.Y * PathingManager.m_Instance.m_GridX] == 0)
			{
				return;
			}
			if (!player.m_isAIController)
			{
				// The queue count goes up only once the landing, stun and pathing checks pass.
				player.m_NumInSpawnQueue++;
			}
			if (this.m_PendingSpawns.Contains(a_TrackedID))
			{
				this.m_PendingSpawns.Remove(a_TrackedID);
			}
			GameObject gameObject = UnityEngine.Object.Instantiate(this.m_UnitToSpawn, this.m_SpawnPosition, Quaternion.identity) as GameObject;
			if (string.IsNullOrEmpty(a_TrackedID))
			{
				a_TrackedID = GameManager.Instance.GetTrackedID(true);
			}
			UnitAI component = gameObject.GetComponent<UnitAI>();
			gameObject.transform.parent = UnitMovementTurnDemo.m_UnitsParent;
			gameObject.GetComponent<Hitpoints>().PlayerID = base.gameObject.GetComponent<Hitpoints>().PlayerID;
			component.m_PlayerID = base.gameObject.GetComponent<Hitpoints>().PlayerID;
			gameObject.GetComponent<TowerNode_Building>().m_TowerID = a_TrackedID;
			component.Initialize(true);
			component.MySpawner = this;
			// Only non-CombatAI units undo the queue increment here, clamped at zero; CombatAI
			// units go through AddToWariorCount instead.
			if (component is CombatAI)
			{
				(component as CombatAI).AddToWariorCount();
			}
			else if (!player.m_isAIController)
			{
				player.m_NumInSpawnQueue = Mathf.Max(player.m_NumInSpawnQueue - 1, 0);
			}
			if (this.m_MyBuilding != null)
			{
				if (!CampaignQuest.CampaignActive && GameManager.Instance.m_PlayerList.Count > 0 && GameManager.Instance.m_PlayerList[this.m_MyBuilding.m_HitPoints.PlayerID - 1].m_Commander != null)
				{
					TraitData trait = GameManager.Instance.m_PlayerList[this.m_MyBuilding.m_HitPoints.PlayerID - 1].m_Commander.TraitList.GetTrait(TraitID.Hero_Unit);
					// The seed is the numeric value of the ID's first character (-1 if it is not a
					// digit) plus m_RandomSeed; a roll of 1 or less out of the 0 to 100 range
					// makes a hero.
					if (trait != null && trait.Level > 0 && this.DeterministicRandom((int)char.GetNumericValue(a_TrackedID, 0) + this.m_RandomSeed, 100f) <= 1f)
					{
						CombatAI component2 = gameObject.GetComponent<CombatAI>();
						if (component2 != null)
						{
							// Hero stats: damage and maximum HP times 1.5 (for example 100 HP
							// becomes 150, and current HP is set to it), speeds times 1.2, first
							// child scaled to 1.1.
							component2.m_Damage *= 1.5f;
							component2.m_WalkSpeed *= 1.2f;
							component2.m_RunSpeed *= 1.2f;
							component2.GetComponent<Hitpoints>().m_CurrentHP = (component2.GetComponent<Hitpoints>().m_MaximumHP *= 1.5f);
							component2.gameObject.transform.GetChild(0).localScale = Vector3.one * 1.1f;
						}
					}
				}
				if (!player.m_isAIController && (this.m_MyBuilding.m_eTechType == TowerType.eHuman_Building_Barracks || this.m_MyBuilding.m_eTechType == TowerType.eLizardmen_Building_Barracks))
				{
					this.OnUnitCountChanged();
				}
			}
			this.m_LastSpawnedUnit = gameObject.GetComponent<UnitAI>();
		}
	}

	/// <summary>
	/// Same seed always gives the same result: XOR with a constant, then the float remainder by
	/// a_Range.
	/// </summary>
	private float DeterministicRandom(int a_Seed, float a_Range)
	{
		float result = (float)(66554367 ^ a_Seed) % a_Range;
		return result;
	}

	public void SpawnTurn()
	{
		if (this.MeetsSpawnConditions() && GameManager.Instance.m_GameRules.m_GameMode != GameConditions.GameModeType.Online_Skirmish)
		{
			this.Spawn(string.Empty);
		}
	}

	protected virtual bool MeetsSpawnConditions()
	{
		return true;
	}

	public void WakeSpawner()
	{
		this.m_SleepParticles.Stop();
		this.m_SleepParticles.gameObject.SetActive(false);
		this.m_SpawnerDisabled = false;
	}

	public void SleepSpawner()
	{
		this.m_SleepParticles.gameObject.SetActive(true);
		this.m_SleepParticles.Play();
		this.m_SpawnerDisabled = true;
	}

	/// <summary>
	/// The timer resets to zero after a spawn attempt, even if Spawn returned early. Example: with
	/// 1.0 added per call, the third call reaches 3.0 &gt; 2.5 and spawns.
	/// </summary>
	public void AddSpawnTime(float a_SpawnTime)
	{
		if (!GameManager.GetInstance().m_GameRules.m_TurnBased)
		{
			this.m_SpawnTimer += a_SpawnTime;
			if (this.m_SpawnTimer > this.m_RealTimeSpawnCooldown && this.MeetsSpawnConditions() && GameManager.Instance.m_GameRules.m_GameMode != GameConditions.GameModeType.Online_Skirmish)
			{
				this.Spawn(string.Empty);
				this.m_SpawnTimer = 0f;
			}
		}
	}

	public void AddPendingSpawn(string a_ID)
	{
		this.m_PendingSpawns.Add(a_ID);
	}

	/// <summary>
	/// Retries every pending ID each frame, so IDs blocked by a disabled spawner or a failed check
	/// stay queued for the next frame.
	/// </summary>
	private IEnumerator PendingSpawnCoroutine()
	{
		for (;;)
		{
			for (int i = 0; i < this.m_PendingSpawns.Count; i++)
			{
				this.Spawn(this.m_PendingSpawns[i]);
			}
			yield return null;
		}
	}

	private IEnumerator SpawnRoutine()
	{
		if (GameManager.GetInstance().m_CurrentState == GameManager.GameState.Running)
		{
			this.Spawn(string.Empty);
		}
		while (base.enabled)
		{
			yield return new WaitForSeconds(this.m_RealTimeSpawnCooldown);
			if (GameManager.GetInstance().m_CurrentState == GameManager.GameState.Running && this.MeetsSpawnConditions())
			{
				this.Spawn(string.Empty);
			}
		}
		yield break;
	}

	/// <summary>
	/// Writes the tower ID and player ID only while the spawner is disabled; nothing is written
	/// otherwise.
	/// </summary>
	public void SerializeSpawner(UnitySerializer a_US)
	{
		if (this.m_SpawnerDisabled)
		{
			a_US.Serialize(base.GetComponent<TowerNode_Building>().m_TowerID);
			a_US.Serialize(base.GetComponent<TowerNode_Building>().m_HitPoints.PlayerID);
		}
	}

	public void OnUnitCountChanged()
	{
		TowerNode_Building component = base.GetComponent<TowerNode_Building>();
		if (component != null)
		{
			component.m_HitPoints.NotifyBarracksOfUnitCountChange();
		}
	}
}
