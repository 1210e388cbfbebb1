/*
 * Moves a ground unit forward each frame, steers it toward the nearest enemy that has Hitpoints,
 * and keeps it at ground height. Start caches the transform, scales speed in real-time games and
 * launches the CheckAltitude coroutine. That coroutine samples the ground every 0.2 seconds into
 * m_Altitude and then runs CollisionCheck. Update moves the unit whenever it may act and sets
 * m_FindTarget. It aims at a target only once movement stops, or every frame in real-time mode,
 * and then eases the height toward m_Altitude.
 */
using UnityEngine;
using System.Collections;

public class BasicWalkerBehaviour : MonoBehaviour 
{
	protected Transform m_Transform;
	
	public float m_MovementSpeed  = 2;
	public float m_Damage = 1;
	public float m_DamageRadius = 4;
	
	public GameObject m_ExplodePrefab;
	
	protected TowerNode_Building m_MyTowerNode_Building;
	
	// Altitude
	protected float m_Altitude;
	
	protected bool m_FindTarget = false;

	protected void Start () 
	{
		m_Transform = transform;
		m_MyTowerNode_Building = gameObject.GetComponent<TowerNode_Building>();
		//start the CheckAltitude coroutine
		StartCoroutine("CheckAltitude");
		
		// In real-time games the inspector speed is scaled by the rule's unit speed, for example 2
		// * 1.5 = 3; turn-based games keep the inspector value.
		if(!GameManager.GetInstance().m_GameRules.m_TurnBased)
		{
			m_MovementSpeed = m_MovementSpeed * GameManager.GetInstance().m_GameRules.m_UnitSpeed;
		}
	}
	
	protected void Update ()
	{
		// Because && binds tighter than ||, the unit moves either in real-time mode or when it is
		// the movement turn, it is not stunned and its owner matches the current turn.
		if(UnitMovementTurnDemo.m_isUnitMovementTurn && !m_MyTowerNode_Building.isStunned && gameObject.GetComponent<Hitpoints>().PlayerID == GameManager.GetInstance().m_Turn || !GameManager.GetInstance().m_GameRules.m_TurnBased )
		{
			m_FindTarget = true;
			m_Transform.Translate(m_Transform.forward * (Time.deltaTime * m_MovementSpeed), Space.World);
		}

		// Retargeting happens once per move in turn-based play: the m_FindTarget set while moving
		// is consumed here after the movement turn ends, or every frame in real-time mode.
		if(!UnitMovementTurnDemo.m_isUnitMovementTurn || !GameManager.GetInstance().m_GameRules.m_TurnBased )
		{
			if(m_FindTarget)
			{
				m_FindTarget = false;
				// Searches layer 17 within 10 units; squared distances are compared, so the 9999
				// starting value accepts any collider in that radius (at most 100).
				Collider[] colliders = Physics.OverlapSphere(m_Transform.position, 10f, (1<<17));
				
				Transform l_NearestTarget = null;
				float l_NeartestDistance = 9999f;
				
				foreach(Collider col in colliders)
				{
					if(col.GetComponent<Hitpoints>())
					{
						float l_tempDistance = (m_Transform.position - col.transform.position).sqrMagnitude;
					
						if(col.GetComponent<Hitpoints>().PlayerID != gameObject.GetComponent<Hitpoints>().PlayerID && col.GetComponent<Hitpoints>() != null && l_tempDistance < l_NeartestDistance)
						{
							l_NeartestDistance = l_tempDistance;
							l_NearestTarget = col.transform;
						}
					}
				}
				
				if(l_NearestTarget != null)
				{
					// The target is flattened to the walker's own height so LookAt turns it only
					// around the vertical axis.
					Vector3 sameHeightTarget = new Vector3(l_NearestTarget.position.x, m_Transform.position.y, l_NearestTarget.position.z);
					m_Transform.LookAt(sameHeightTarget);
				}
			}
		}
		
		// Setting the walkers altitude
		m_Transform.position = Vector3.Lerp(m_Transform.position, new Vector3(m_Transform.position.x, m_Altitude, m_Transform.position.z), Time.deltaTime * 5);
	}
	
	protected void OnDestroy()
	{
		//Stop the CheckAltitude coroutine if destroyed
		StopCoroutine("CheckAltitude");
	}
	
	IEnumerator CheckAltitude()
	{
		do{
			//Cast a ray downwards from 10 units above to find the altitude
			RaycastHit hit;
	        // The ray starts 10 units above the walker and runs 20 down on layer 15, so ground up
	        // to 10 units below is found.
	        Physics.Raycast(m_Transform.position + Vector3.up * 10, -Vector3.up , out hit, 20, (1<<15));
			//use the height of the hit point as the altitude
			m_Altitude = hit.point.y;
	        //wait .2 seconds before next check
	        yield return new WaitForSeconds(.2f);
			// Collisions are polled after each wait, at the altitude rate rather than every frame;
			// the loop ends once the component is disabled.
			CollisionCheck();
		}while(this.enabled);
	}
	
	protected void CollisionCheck()
	{
		RaycastHit hit;
		// An explosion needs a layer-17 hit within 0.5 units ahead whose object carries a
		// TowerNode_Building.
		if(Physics.SphereCast(m_Transform.position, 1f, m_Transform.forward, out hit, 0.5f, (1<<17)) && hit.transform.GetComponent<TowerNode_Building>() != null)
		{
			Collider[] colliders = Physics.OverlapSphere(m_Transform.position, m_DamageRadius, (1<<17));
			foreach(Collider col in colliders)
			{
				if(col.GetComponent<Hitpoints>())
				{
					// A same-owner barracks anywhere in the blast radius returns at once, so
					// colliders listed after it get no damage.
					if(col.name.StartsWith("Node_Barracks") && col.GetComponent<Hitpoints>().PlayerID == gameObject.GetComponent<Hitpoints>().PlayerID)
					{
						return;
					}
					if(col.GetComponent<Hitpoints>().PlayerID != gameObject.GetComponent<Hitpoints>().PlayerID)
					{
						Hitpoints l_TowerData = col.GetComponent<Hitpoints>();
						if( l_TowerData != null && col.GetComponent<Hitpoints>().PlayerID != gameObject.GetComponent<Hitpoints>().PlayerID)
						{
							// The attacker is passed as the owner's PlayerID minus 1, matching the
							// zero-based player list.
							l_TowerData.ApplyDamage(m_MyTowerNode_Building.m_HitPoints.PlayerID - 1, m_Damage, DamageType.EXPLOSIVE);
						}
						GameObject l_Tempobject = Instantiate(m_ExplodePrefab, m_Transform.position, Quaternion.identity) as GameObject;
						
						UnitMovementTurnDemo.UnitCameraTrackRequest(m_MyTowerNode_Building.m_HitPoints.PlayerID, l_Tempobject.transform, true);
						Destroy(gameObject);
					}
				}
			}
		}
		// A layer-16 hit ahead removes the walker with no damage and no explosion effect.
		if(Physics.SphereCast(new Ray(m_Transform.position, m_Transform.forward), 0.5f, 0.5f, (1<<16)))
		{
			Destroy(gameObject);
		}
    }
}
