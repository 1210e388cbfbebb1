/*
 * Makes this object a mine that checks every 0.4 seconds for an enemy tower or unit within its
 * trigger radius and explodes when it finds one. The owner is the TowerNode_Building on the same
 * object, and its 1-based PlayerID decides who counts as an enemy and which player index (PlayerID
 * - 1) gets the credit. Explode damages everything in the damage radius and throws ragdolls. It
 * then spawns the explosion prefab and destroys the object. OnDestroy may then leave a burning
 * flame effect if the owner's commander has the Napalm_Mines trait.
 */
using UnityEngine;
using System.Collections;
using JsonFx.Json;


public class LandmineBehaviour : MonoBehaviour
{
	#region Variables
	protected Transform m_Transform = null;
	[SerializeField]
	private float m_TriggerRadius = 3f;
	public float m_Damage = 3f;
	/// <summary>
	/// Serves the same two roles as m_TriggerRadius when damage is applied, and is also the radius
	/// of the ragdoll overlap sphere and the explosive force.
	/// </summary>
	public float m_DamageRadius = 4f;
	public GameObject m_ExplodePrefab = null;

	//If Landmine is double-mines (Napalm-rigged), also spawn a this effect
	public GameObject m_FlameEffect = null;

	/// <summary>
	/// Found once in Start; every ownership check and damage credit reads its hit points, so the
	/// mine needs this component beside it.
	/// </summary>
	protected TowerNode_Building m_MyTowerNode_Building = null;
	#endregion

	#region Private
	/// <summary>
	/// Scratch value overwritten for each candidate in both CollisionCheck and Explode.
	/// </summary>
	private float _Distance = 99f;
	#endregion

	#region Privates
	private UnitAI _CurUnit=null;
	//Use this for initialization
	protected void Start()
	{
		m_Transform = transform;
		m_MyTowerNode_Building = gameObject.GetComponent<TowerNode_Building>();
		StartCoroutine(CollisionCheck());
	}

	private TowerNode_Building _CurTower=null;
	private IEnumerator CollisionCheck()
	{
			do{
			// The wait comes before the first check, so a fresh mine cannot fire during its first
			// 0.4 seconds.
			yield return new WaitForSeconds(.4f);

			for (int i = 0; i < GameManager.Instance.m_TowerList.Count; i++)
			{
				if (GameManager.Instance.m_TowerList[i] == null) continue;
				if (GameManager.Instance.m_TowerList[i].m_HitPoints.PlayerID == m_MyTowerNode_Building.m_HitPoints.PlayerID)
					continue;
				// Measured to the tower's edge rather than its centre: a tower 5 units away with
				// collide radius 2.5 scores 2.5, inside the default trigger radius of 3.
				_Distance = (transform.position).HeightlessDistance(GameManager.Instance.m_TowerList[i].transform.position) -
							GameManager.Instance.m_TowerList[i].m_CollideRadius;
				if (_Distance<m_TriggerRadius)
				{
					// Passes if either the tower's base or its top (base plus m_TowerHeight) lies
					// in the band; mine at y 0, radius 3, base -10 and height 11 gives a top at 1,
					// so it counts.
					if ((GameManager.Instance.m_TowerList[i].transform.position.y < transform.position.y + m_TriggerRadius &&
						GameManager.Instance.m_TowerList[i].transform.position.y > transform.position.y - m_TriggerRadius) ||
						(GameManager.Instance.m_TowerList[i].transform.position.y + GameManager.Instance.m_TowerList[i].m_TowerHeight < transform.position.y + m_TriggerRadius &&
						GameManager.Instance.m_TowerList[i].transform.position.y + GameManager.Instance.m_TowerList[i].m_TowerHeight > transform.position.y - m_TriggerRadius))
					{
						Explode();
						// Ending the coroutine here keeps the unit loop below from calling
						// Explode a second time in the same pass.
						yield break;
					}
				}
			}
			// Units without a TowerNode_Building are skipped, because their owner is read from it.
			for (int i = 0; i < GameManager.Instance.m_UnitList.Count; i++)
			{
				if (GameManager.Instance.m_UnitList[i] == null || GameManager.Instance.m_UnitList[i].TowerNode_Building == null)
					continue;
				if (GameManager.Instance.m_UnitList[i].TowerNode_Building.m_HitPoints.PlayerID == m_MyTowerNode_Building.m_HitPoints.PlayerID)
					continue;
				// Units are measured to their centre, with no collide radius subtracted.
				_Distance = (transform.position).HeightlessDistance(GameManager.Instance.m_UnitList[i].transform.position);

				if (_Distance < m_TriggerRadius)
				{
				
					if(GameManager.Instance.m_UnitList[i].transform.position.y < transform.position.y+m_TriggerRadius)
					{
						if(GameManager.Instance.m_UnitList[i].transform.position.y > transform.position.y-m_TriggerRadius)
						{
							if(GameManager.Instance.m_UnitList[i].TowerNode_Building==null)
							{
								Debug.LogError("TowerNode Null");
							}
							else
							{
								Explode();
								// Leaves the unit loop; the object is destroyed by Explode, which
								// ends the coroutine.
								break;
							}
						}
					}
				}
			}
			} while(enabled);
	}
	
	/// <summary>
	/// Towers are filtered only by being the mine itself, not by player, so any other tower in
	/// range is damaged, and so is every unit in range.
	/// </summary>
	private void Explode()
	{	
		for (int i = 0; i < GameManager.Instance.m_TowerList.Count; i++)
		{
			if (GameManager.Instance.m_TowerList[i] == null || GameManager.Instance.m_TowerList[i] == m_MyTowerNode_Building)
				continue;
			_Distance = (transform.position).HeightlessDistance(GameManager.Instance.m_TowerList[i].transform.position) -
						GameManager.Instance.m_TowerList[i].m_CollideRadius;
			if (_Distance < m_DamageRadius)
			{
				if ((GameManager.Instance.m_TowerList[i].transform.position.y < transform.position.y + m_DamageRadius &&
					GameManager.Instance.m_TowerList[i].transform.position.y > transform.position.y - m_DamageRadius) ||
					(GameManager.Instance.m_TowerList[i].transform.position.y + GameManager.Instance.m_TowerList[i].m_TowerHeight < transform.position.y + m_DamageRadius &&
					GameManager.Instance.m_TowerList[i].transform.position.y + GameManager.Instance.m_TowerList[i].m_TowerHeight > transform.position.y - m_DamageRadius))
				{
					// Online, only the owner's local client sends the hit, with 0-based player
					// indices and the tower ID, so each hit goes out from a single machine.
					if (GameManager.Instance.m_GameRules.m_GameMode == GameConditions.GameModeType.Online_Skirmish)
					{
						if (GameManager.Instance.m_PlayerList[m_MyTowerNode_Building.m_HitPoints.PlayerID - 1].m_IsLocalPlayer &&
							i>=0 && GameManager.Instance.m_TowerList != null && i<GameManager.Instance.m_TowerList.Count &&
							GameManager.Instance.m_TowerList[i] != null)
							NetworkManager.DamageEntity(m_MyTowerNode_Building.m_HitPoints.PlayerID - 1, GameManager.Instance.m_TowerList[i].m_HitPoints.PlayerID - 1, GameManager.Instance.m_TowerList[i].m_TowerID, m_Damage);
					}
					else
					{
						// Offline, damage goes straight to the tower's hit points and is credited
						// to the owner's index.
						GameManager.Instance.m_TowerList[i].m_HitPoints.ApplyDamage(m_MyTowerNode_Building.m_HitPoints.PlayerID - 1, m_Damage, DamageType.EXPLOSIVE);
					}
				}
			}
		}

		for (int i = 0; i < GameManager.Instance.m_UnitList.Count; i++)
		{
			if (GameManager.Instance.m_UnitList[i] == null) continue;
			_Distance = (transform.position).HeightlessDistance(GameManager.Instance.m_UnitList[i].transform.position);
			if (_Distance < m_DamageRadius)
			{

				if(GameManager.Instance.m_UnitList[i].transform.position.y < transform.position.y+m_DamageRadius && 
					GameManager.Instance.m_UnitList[i].transform.position.y > transform.position.y-m_DamageRadius)
				{
					if(GameManager.Instance.m_UnitList[i].TowerNode_Building==null)
					{
						Debug.LogError("TowerNode Null");
					}
					else
					{
						// Force is applied in both modes and scales with damage: the default
						// damage of 3 gives 900.
						GameManager.Instance.m_UnitList[i].TowerNode_Building.m_HitPoints.ApplyExplosiveForce(m_Transform.position, m_DamageRadius, m_Damage*300f, false);
						if (GameManager.Instance.m_GameRules.m_GameMode == GameConditions.GameModeType.Online_Skirmish)
						{
							if (GameManager.Instance.m_PlayerList[m_MyTowerNode_Building.m_HitPoints.PlayerID - 1].m_IsLocalPlayer)
								NetworkManager.DamageEntity(m_MyTowerNode_Building.m_HitPoints.PlayerID - 1, GameManager.Instance.m_UnitList[i].m_PlayerID - 1, GameManager.Instance.m_UnitList[i].TowerNode_Building.m_TowerID, m_Damage);
						}
						else
						{
							GameManager.Instance.m_UnitList[i].TowerNode_Building.m_HitPoints.ApplyDamage(m_MyTowerNode_Building.m_HitPoints.PlayerID - 1, m_Damage, DamageType.EXPLOSIVE);
						}
					}
				}
			}
		}

		// Ragdoll bodies found in the sphere on this layer mask are thrown with the same scaled
		// force.
		Collider[] allTheseThings = Physics.OverlapSphere(m_Transform.position, m_DamageRadius, 4194304);
		foreach (Collider collie in allTheseThings)
		{
			if(m_DamageRadius > 0)
			{
				RagdollUnitBody body = collie.gameObject.GetComponent<RagdollUnitBody>();
				if (body != null && body.m_RagDoll!=null) 
				{
					body.m_RagDoll.Throw(m_Transform.position, m_Damage * 300f);
				}	
			}
		}
			
		GameObject go = Instantiate(m_ExplodePrefab, m_Transform.position, Quaternion.identity) as GameObject;
		// Destroying the object triggers OnDestroy, where the napalm follow-up happens.
		Destroy(gameObject);
	}

	/// <summary>
	/// Red marks the damage radius and yellow the trigger radius, in the scene view.
	/// </summary>
	private void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, m_DamageRadius);

		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, m_TriggerRadius);
	}


	/// <summary>
	/// Runs on any destruction of the mine. It does nothing during campaigns or when the owner's
	/// player entry or commander is missing. A flame needs a trait level above zero and a flame
	/// prefab.
	/// </summary>
	private void OnDestroy()
	{
		if(GameManager.Instance != null &&
			!CampaignQuest.CampaignActive && GameManager.Instance.m_PlayerList.Count > m_MyTowerNode_Building.m_HitPoints.PlayerID - 1 &&
			GameManager.Instance.m_PlayerList[m_MyTowerNode_Building.m_HitPoints.PlayerID - 1].m_Commander != null)
		{
			TraitData napalmTrait = GameManager.Instance.m_PlayerList[m_MyTowerNode_Building.m_HitPoints.PlayerID - 1].m_Commander.TraitList.GetTrait(TraitID.Napalm_Mines);
			if (napalmTrait == null || napalmTrait.Level <= 0 || m_FlameEffect==null)
				return;
		
			// The flame prefab needs a FlammableSubstance component, which is ignited at once.
			FlammableSubstance fe = (Instantiate(m_FlameEffect, transform.position, Quaternion.identity) as GameObject).GetComponent<FlammableSubstance>();
			fe.Ignite();
		}
	}

	#endregion
}
