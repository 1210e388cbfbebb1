/*
 * Runs a flying unit attached to a TowerNode_Building. Start registers it with the owning player
 * and starts a coroutine that, every 0.2 seconds, samples the ground height under it and checks
 * for collisions. A building ahead makes it pick a Hitpoints target nearby, stop the coroutine and
 * start the attack animation. DamageTarget then applies explosive damage and spawns an explosion,
 * and contact on a second layer mask destroys the unit.
 */
using UnityEngine;
using System.Collections;

public class DragonBehaviour : MonoBehaviour
{
	protected Transform m_Transform;

	public GameObject m_ExplodePrefab;

	protected float m_Altitude;

	public float m_MovementSpeed = 2.0f;

	public float m_Damage = 1.0f;
	public float m_DamageRadius = 4.0f;

	protected TowerNode_Building m_MyTowerNode_Building;
	public Hitpoints m_Target;

	public UnitAnimator m_UnitAnimator;

	protected void Start()
	{
		m_Transform = transform;
		m_MyTowerNode_Building = gameObject.GetComponent<TowerNode_Building>();
		StartCoroutine( "CheckAltitude" );
		int t_PlayerID = m_MyTowerNode_Building.m_HitPoints.PlayerID;
		// PlayerID is 1-based, so PlayerID - 1 indexes the player list; the UnitAI is given the
		// same ID.
		GameManager.GetInstance().m_PlayerList[( t_PlayerID - 1 )].AddUnit( m_Transform, gameObject.GetComponent<UnitAI>() );
		gameObject.GetComponent<UnitAI>().m_PlayerID = t_PlayerID;
	}

	protected void Update()
	{
	}

	protected void OnDestroy()
	{
		StopCoroutine( "CheckAltitude" );
	}

	private IEnumerator CheckAltitude()
	{
		do
		{
			RaycastHit hit;
			// The ray starts 10 units up and is 20 long, so it finds ground within 10 units above
			// or below. On a miss the default hit point is zero, so m_Altitude becomes 0.
			Physics.Raycast( m_Transform.position + ( Vector3.up * 10 ), Vector3.down, out hit, 20, 32768 );

			m_Altitude = hit.point.y;

			yield return new WaitForSeconds( 0.2f );

			// The collision check runs after the wait, so the first check comes 0.2 seconds after
			// Start; the loop ends once the component is disabled.
			CollisionCheck();
		}
		while ( enabled );
	}

	protected void CollisionCheck()
	{
		RaycastHit hit;

		if ( Physics.SphereCast( m_Transform.position, 0.5f, m_Transform.forward, out hit, 0.5f, 131072 ) ) // hit a building
		{
			if ( hit.transform.GetComponent<TowerNode_Building>() != null )
			{
				Collider[ ] cols = Physics.OverlapSphere( m_Transform.position, m_DamageRadius, 131072 );

				// Every Hitpoints within m_DamageRadius overwrites m_Target, so the last one found
				// wins, and the stop and the attack are issued for each match.
				foreach ( Collider col in cols )
				{
					Hitpoints hp = col.GetComponent<Hitpoints>();
					if ( hp != null )
					{
						m_Target = hp;
						StopCoroutine( "CheckAltitude" );
						m_UnitAnimator.BeginAttack();
					}
				}
			}
		}

		// This second cast runs whether or not a building was hit, and any contact on this mask
		// destroys the unit immediately.
		if ( Physics.SphereCast( new Ray( m_Transform.position, m_Transform.forward ), 0.5f, 0.5f, 65536 ) )
		{
			Destroy( gameObject );
		}
	}

	public void DestroySelf()
	{
		Destroy( gameObject );
	}

	public void DamageTarget()
	{
		// Does nothing once the target has been destroyed, because a destroyed Unity object
		// compares equal to null.
		if ( m_Target != null )
		{
			m_Target.ApplyDamage( (m_MyTowerNode_Building.m_HitPoints.PlayerID - 1), m_Damage, DamageType.EXPLOSIVE );

			GameObject expl = Instantiate( m_ExplodePrefab, m_Target.transform.position, Quaternion.identity ) as GameObject;
		}
	}
}
