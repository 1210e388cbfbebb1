/*
 * Drives a worker unit as a small state machine. WorkerStateRoll picks a state, DoRoam turns a
 * state into a grid target and an idle limit and starts local pathing, and the FindTarget override
 * watches arrival and idle time so it can roll again. Repair workers are bound to a RepairNode
 * through RepairTower or SetupRepairNode, heal their target in DoAction, and shrink away through
 * DespawnWorkerSlow when the target is healed or dies. m_PlayerID is a 1-based index into
 * GameManager's player list; the worker adds itself to that player's worker list once the game is
 * ready and removes itself in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WorkerAI : UnitAI
{
	/// <summary>
	/// Values start at 1 so that Random.Range(1, 6) in WorkerStateRoll maps straight onto TREECUT
	/// through SPOOKED; OVERRIDE is never rolled.
	/// </summary>
	private enum WorkerStates
	{
		TREECUT = 1,
		BASEROAM,
		RESOURCEMINE,
		REPAIRING,
		SPOOKED,
		FREEROAM,
		OVERRIDE
	}

	public float m_RepairRate = 0;
	public ParticleSystem m_WorkingParticle;

	/// <summary>
	/// Seconds a worker may stand idle before FindTarget rolls a new state; DoRoam, RepairTower and
	/// DelayedMoveToPoint overwrite it per state.
	/// </summary>
	float m_IdleLimit = 15;	
	/// <summary>
	/// Counts local repaths toward the current target; Repath gives up and roams elsewhere after
	/// four, and DoRoam resets it.
	/// </summary>
	int m_RepathAttempt = 0;
	
	public string m_NormalWalkAnimation = string.Empty;
	public string m_CarryWalkAnimation = string.Empty;

	bool m_Roaming = false;
	/// <summary>
	/// Set while standing at a resource target, and chooses the carry walk animation and slower
	/// speed in MovementEffect.
	/// </summary>
	bool m_CarryingResource = false;

	float m_IdleTimer = 0;
	/// <summary>
	/// Grid cell from the previous FindTarget call, used to notice a roaming worker that has
	/// stopped moving.
	/// </summary>
	Point m_PreviousPoint = new Point(0, 0);
	Transform m_RoamTarget = null;

	RepairNode m_RepairNode = null;
	public RepairNode RepairNode { get { return m_RepairNode; } }

	WorkerStates m_CurrentWorkerState;

	protected override void Start ( )
	{
		base.Start();
	}

	protected override void InitialiseAfterGameIsReady() {
		base.InitialiseAfterGameIsReady();

		// Registers only when the 1-based player id maps to an existing entry in the player list.
		if (m_PlayerID > 0 && m_PlayerID <= GameManager.Instance.m_PlayerList.Count) {
			GameManager.GetInstance().m_PlayerList[m_PlayerID - 1].m_WorkerList.Add( this );
		}
	}

	protected override void GoMad ( bool a_Apply )
	{
		base.GoMad( a_Apply );

		// Madness always scares the worker, unless it is already repairing or spooked (see Scare).
		Scare();
	}

	/// <summary>
	/// Run at 1.8 when spooked or ordered to move, walk at 1.2 normally, and walk at 1.0 with the
	/// carry animation while carrying.
	/// </summary>
	protected override void MovementEffect ( )
	{
		if (m_CurrentWorkerState == WorkerStates.SPOOKED || m_CurrentWorkerState == WorkerStates.OVERRIDE) {
			m_Animator.BeginRun();
			m_MovementSpeed = 1.8f;
		}
		else if (!m_CarryingResource) {
			m_Animator.BeginWalk();
			m_MovementSpeed = 1.2f;
			m_Animator.m_WalkAnimation = m_NormalWalkAnimation;
		}
		else {
			m_Animator.m_WalkAnimation = m_CarryWalkAnimation;
			m_Animator.BeginWalk();
			m_MovementSpeed = 1.0f;
		}
	}

	protected override void Repath ( )
	{
		// A closed target cell cannot be reached, so the worker picks a new roam target at once
		// instead of repathing.
		if (PathingManager.m_Instance.CheckClosedState( m_TargetPoint ) || m_RepathAttempt > 3) {
			DoRoam( (int)m_CurrentWorkerState );
		}
		else {
			m_RepathAttempt++;
			RepathLocal();
		}
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy();

		base.StopAllCoroutines();

		if (GameManager.GetInstance() != null) {
			// Returns early for an out-of-range player id, which also skips the repair-node and
			// death-event cleanup below.
			if (m_PlayerID <= 0 || GameManager.GetInstance().m_PlayerList.Count <= m_PlayerID - 1) {
				return;
			}

			if (GameManager.GetInstance().m_PlayerList[m_PlayerID - 1] != null) {
				GameManager.GetInstance().m_PlayerList[m_PlayerID - 1].m_WorkerList.Remove( this );
			}
		}

		if (m_RepairNode != null) {
			m_RepairNode.RemoveWorker( this );
		}

		if (m_CurrentTarget != null) {
			// Unhooks from the tower's death event so a dead worker is not asked to despawn later.
			m_CurrentTarget.m_HitPoints.OnDeathEvent -= DespawnWorker;
		}
	}

	protected override void FindTarget ( )
	{
		// Counts as arrived when roaming, no longer moving and within one cell of the target on
		// both axes, or when idle time has run past the limit.
		if ((m_TargetPoint != null && m_Roaming && Mathf.Abs(m_CurrentPoint.X - m_TargetPoint.X) <= 1 && Mathf.Abs(m_CurrentPoint.Y - m_TargetPoint.Y ) <= 1 && !m_Moving) || m_IdleTimer > m_IdleLimit) {
			if (!m_TargetReached) {
				m_TargetReached = true;
			}

			if (m_IdleTimer > m_IdleLimit) {
				// A spooked worker next to a building with madness keeps fleeing instead of
				// rolling a calmer state.
				if (m_CurrentWorkerState == WorkerStates.SPOOKED && m_TowerNodeBuilding.HasBuffType( BuffType.MADNESS )) {
					DoRoam( (int)m_CurrentWorkerState );
					return;
				}
				// A worker that has just stood at a resource heads back to base; repair workers
				// keep their REPAIRING state.
				if (m_CarryingResource) {
					m_CurrentWorkerState = WorkerStates.BASEROAM;
				}
				else if (m_RepairNode == null) {
					WorkerStateRoll();
				}
				
				DoRoam( (int)m_CurrentWorkerState );
				return;
			}

			// A resource target means working it: face it on the horizontal plane only, play the
			// attack animation and mark the worker as carrying.
			if (m_RoamTarget != null) {
				m_Transform.LookAt( m_RoamTarget.position );
				m_Transform.rotation = Quaternion.Euler( 0, m_Transform.rotation.eulerAngles.y, 0 );

				m_Animator.BeginAttack();
				m_CarryingResource = true;
			}
			else {
				m_Animator.BeginWait();
				m_CarryingResource = false;
			}

			// Idle time only grows while the worker stands at its target or is stuck in the same
			// cell; any movement resets it.
			m_IdleTimer += Time.deltaTime;
		}
		else if (m_Roaming && m_CurrentPoint.X == m_PreviousPoint.X && m_CurrentPoint.Y == m_PreviousPoint.Y) {
			m_IdleTimer += Time.deltaTime;
		}
		else {
			m_IdleTimer = 0f;
		}
		
		if (m_Recalculate && !m_TempHaltCalculations) {
			if (m_UsePathing) {
				if (m_CurrentTarget != null && m_TargetPoint == null) {
					m_CurrentTarget = null;
				}
				
				if (m_Path != null) {
					// Checks the path's last two entries (indices Count-1 and Count-2, never index
					// 0); e.g. with Count 5 it checks 4 and 3, with Count 1 it checks none.
					for (int i = m_Path.Count - 1; i > Mathf.Max( 0, m_Path.Count - 3 ); i--) {
						if (PathingManager.m_Instance.CheckClosedState( m_Path[i] ) && m_Path[i] != m_CurrentPoint) {
							Repath();
							
							// Pauses recalculation for one second so the fresh repath is not
							// thrown away by the next check.
							StartCoroutine( TempIgnore( 1f, true ) );
							
							m_Path.Clear();
							
							return;
						}
					}
				}

				if (m_CurrentTarget != null) {
					// Only a newly assigned target is resolved to a grid cell; the same target is
					// not recomputed every call.
					if (m_OldTarget != m_CurrentTarget) {
						m_IgnoreTarget = null;
						
						m_OldTarget = m_CurrentTarget;
						Point tempPoint = m_CurrentTarget.getClosestOpenPositionFromPoint( m_CurrentPoint );
						// Already beside the target's nearest open cell, so no path is needed.
						if (Mathf.Abs(m_CurrentPoint.X - tempPoint.X) <= 1 && Mathf.Abs(m_CurrentPoint.Y - tempPoint.Y) <= 1) {
							m_TargetReached = true;
						}
						else {
							// Assigns the nearest vacant cell and paths there unless a repath is
							// already in progress.
							if ((m_TargetPoint = m_CurrentTarget.getClosestVacantPositionFromPoint( m_CurrentPoint )) != null && !m_Repathing) {
								m_Repathing = true;
								
								SetTarget( m_TargetPoint );
							}
						}
					}
				}
				else if (!m_Roaming) {
					// With no target and no roam in progress, an idle worker chooses a new
					// activity.
					WorkerStateRoll();
					DoRoam( (int)m_CurrentWorkerState );
				}
			}
			
			m_Recalculate = false;
		}

		m_PreviousPoint = m_CurrentPoint;
	}

	/// <summary>
	/// Clears arrival, stops the work effect and picks a random state; a worker bound to a repair
	/// node despawns instead.
	/// </summary>
	void WorkerStateRoll ( )
	{
		m_TargetReached = false;
		if (m_WorkingParticle != null) {
			m_WorkingParticle.Stop();
		}
		if (m_RepairNode != null) {
			DespawnWorker();
			return;
		}

		// Range gives 1 to 5; SPOOKED (5) becomes FREEROAM, so FREEROAM comes up 2 times in 5.
		int workerState = Random.Range( 1, 6 );
		m_CurrentWorkerState = (WorkerStates)workerState;
		if (m_CurrentWorkerState == WorkerStates.SPOOKED) {
			m_CurrentWorkerState = WorkerStates.FREEROAM;
		}
		// Mining is pointless when the player holds no gold and no gems, so the worker free-roams
		// instead.
		if (m_CurrentWorkerState == WorkerStates.RESOURCEMINE && (GameManager.GetInstance().m_PlayerList[m_PlayerID - 1].m_GoldCount + GameManager.GetInstance().m_PlayerList[m_PlayerID - 1].m_GemCount) == 0) {
			m_CurrentWorkerState = WorkerStates.FREEROAM;
		}
	}
	
	public void RepairTower ( TowerNode_Building a_Tower, RepairNode a_RepairNode )
	{
		m_RepairNode = a_RepairNode;
		m_CurrentWorkerState = WorkerStates.REPAIRING;
		
		m_CurrentTarget = a_Tower;
		// The target cell is set to the worker's own cell and marked reached, so DoAction can heal
		// without walking first.
		m_TargetPoint = EnvironmentHelper.ConvertWorldPointToMatrix( transform.position );
		m_TargetReached = true;

		// If the tower dies, the worker despawns through DespawnWorker.
		m_CurrentTarget.m_HitPoints.OnDeathEvent += DespawnWorker;

		m_IdleLimit = 100f;

		if (m_WorkingParticle != null) {
			m_WorkingParticle.Play();
		}
	}

	/// <summary>
	/// Turns a state into a roam cell, resource target and idle limit, falling back between states:
	/// TREECUT without a manager goes to FREEROAM, and without a resource to BASEROAM; RESOURCEMINE
	/// without a mine goes to TREECUT; REPAIRING without a node goes to FREEROAM.
	/// </summary>
	void DoRoam ( int a_Type )
	{
		Point roamPoint = null;

		m_Roaming = true;

		// A player with no towers has nothing to roam around, so every state becomes SPOOKED; this
		// also keeps the BASEROAM tower index in range.
		if (GameManager.GetInstance().m_PlayerList[m_PlayerID - 1].m_Towers.Count == 0) {
			a_Type = (int)WorkerStates.SPOOKED;
		}
		switch (a_Type) {
		case (int)WorkerStates.TREECUT:
			if (WorkerManager.m_Instance == null) {
				m_CurrentWorkerState = WorkerStates.FREEROAM;
				DoRoam( (int)m_CurrentWorkerState );
				
				return;
			}

			KeyValuePair<Point, Transform> resourcePoint = WorkerManager.m_Instance.GetVariedResourcePointFromPoint( m_CurrentPoint );
			
			if (resourcePoint.Key == null) {
				m_CurrentWorkerState = WorkerStates.BASEROAM;
				DoRoam( (int)m_CurrentWorkerState );
				
				return;
			}
			
			roamPoint = resourcePoint.Key;
			m_IdleLimit = Random.Range( 15f, 45f );
			m_RoamTarget = resourcePoint.Value;
			
			break;

		case (int)WorkerStates.BASEROAM:
			// Picks a random tower of the player and a valid cell within 8 of it, or within 8 of
			// the worker's own cell if that entry is null.
			TowerNode_Building tempTower = GameManager.GetInstance().m_PlayerList[m_PlayerID - 1].m_Towers[Random.Range( 0, GameManager.GetInstance().m_PlayerList[m_PlayerID - 1].m_Towers.Count )];
			if (tempTower != null) {
				roamPoint = EnvironmentHelper.ConvertWorldPointToMatrix( tempTower.transform.position );
			}
			else {
				roamPoint = m_CurrentPoint;
			}
			
			roamPoint = EnvironmentHelper.GetRandomValidPointAroundPoint( roamPoint, m_CurrentPoint, 8 );
			m_IdleLimit = Random.Range( 10f, 15f );
			m_RoamTarget = null;
			break;
		
		case (int)WorkerStates.RESOURCEMINE:
			if (WorkerManager.m_Instance == null) {
				m_CurrentWorkerState = WorkerStates.FREEROAM;
				DoRoam( (int)m_CurrentWorkerState );
				return;
			}

			KeyValuePair<Point, Transform> randomMine = WorkerManager.m_Instance.GetRandomMineUnderPlayerControl( m_PlayerID );
			if (randomMine.Value == null) {
				m_CurrentWorkerState = WorkerStates.TREECUT;
				DoRoam( (int)m_CurrentWorkerState );
				
				return;
			}
			
			roamPoint = EnvironmentHelper.GetRandomValidPointAroundPoint( randomMine.Key, m_CurrentPoint, 3 );
			m_RoamTarget = randomMine.Value;
			m_IdleLimit = Random.Range( 15f, 45f );
			break;
		
		case (int)WorkerStates.REPAIRING:
			if (m_RepairNode == null) {
				m_CurrentWorkerState = WorkerStates.FREEROAM;
				DoRoam( (int)m_CurrentWorkerState );
				
				return;
			}
			
			roamPoint = EnvironmentHelper.GetRandomValidPointAroundPoint( m_RepairNode.m_CurrentPoint, m_CurrentPoint, 5 );
			m_RoamTarget = null;
			m_IdleLimit = Random.Range( 1f, 5f );
			break;
		
		// Flees to a random cell within 8 and re-rolls after only 0.5 to 1 second idle.
		case (int)WorkerStates.SPOOKED:
			roamPoint = m_CurrentPoint;

			roamPoint = EnvironmentHelper.GetRandomValidPointAroundPoint( roamPoint, m_CurrentPoint, 8 );
			m_IdleLimit = Random.Range( 0.5f, 1f );
			m_RoamTarget = null;
			break;
		case (int)WorkerStates.OVERRIDE:
		case (int)WorkerStates.FREEROAM:
			roamPoint = EnvironmentHelper.GetRandomValidPointAroundPoint( m_CurrentPoint, m_CurrentPoint, 6 );
			m_IdleLimit = Random.Range( 8f, 12f );
			m_RoamTarget = null;
			break;
		}
		
		// Resets idle time and repath attempts so the new target starts fresh.
		m_IdleTimer = 0;
		m_TargetPoint = roamPoint;
		m_TargetReached = false;
		m_RepathAttempt = 0;
		
		RepathLocal();
	}

	public void Scare ( )
	{
		// Repairing workers ignore scares, and an already spooked worker does not restart its
		// flight.
		if (m_CurrentWorkerState == WorkerStates.REPAIRING || m_CurrentWorkerState == WorkerStates.SPOOKED) {
			return;
		}

		m_CurrentWorkerState = WorkerStates.SPOOKED;
		DoRoam( (int)m_CurrentWorkerState );
	}

	public void SetupRepairNode ( RepairNode a_Node )
	{
		m_RepairNode = a_Node;
		m_CurrentWorkerState = WorkerStates.REPAIRING;

		if (m_WorkingParticle != null) {
			m_WorkingParticle.Play();
		}
		DoRoam( (int)m_CurrentWorkerState );
	}

	/// <summary>
	/// Heals the current target by m_RepairRate for each call; a worker with no repair node
	/// despawns instead.
	/// </summary>
	protected override void DoAction ( )
	{
		if (m_Roaming) {
			m_Roaming = false;
		}

		if (m_RepairNode == null) {
			DespawnWorker();
			return;
		}
		
		if (m_CurrentTarget != null) {
			if (GameManager.Instance.IsOnlineGame) {
				// In an online game only the owning local player sends the heal over the network,
				// so it is applied once.
				if (GameManager.Instance.m_PlayerList[m_PlayerID - 1].m_IsLocalPlayer) {
					NetworkManager.HealEntity( m_CurrentTarget.m_HitPoints.PlayerID, m_CurrentTarget.m_TowerID, m_RepairRate );
				}
			}
			else {
				m_CurrentTarget.m_HitPoints.ApplyHeal( m_RepairRate );
			}

			// Once the target is at full HP, the worker unhooks from it, roams and despawns.
			if (m_CurrentTarget.m_HitPoints.m_MaximumHP == m_CurrentTarget.m_HitPoints.m_CurrentHP) {
				m_CurrentTarget.m_HitPoints.OnDeathEvent -= DespawnWorker;
				m_CurrentTarget = null;

				m_Recalculate = true;

				DoRoam( (int)m_CurrentWorkerState );

				DespawnWorker();
			}
		}
	}

	void DespawnWorker ( )
	{
		if (this != null) {
			StartCoroutine( DespawnWorkerSlow() );
		}
	}

	public void MoveToLocation ( Vector3 a_Point )
	{
		StartCoroutine( DelayedMoveToPoint( a_Point ) );
	}

	/// <summary>
	/// Waits one second, then sends the worker to a valid cell within 10 of the world point with a
	/// 100 second idle limit.
	/// </summary>
	IEnumerator DelayedMoveToPoint ( Vector3 a_Point )
	{
		yield return new WaitForSeconds( 1 );
		m_CurrentWorkerState = WorkerStates.OVERRIDE;
		m_TargetPoint = EnvironmentHelper.GetRandomValidPointAroundPoint( EnvironmentHelper.ConvertWorldPointToMatrix( a_Point ), m_CurrentPoint, 10 );
		m_IdleTimer = 0;
		m_IdleLimit = 100f;
		m_TargetReached = false;
		RepathLocal();
	}

	IEnumerator DespawnWorkerSlow ( )
	{
		// Shrinks the worker to zero over two seconds before the destroy call.
		TweenScale.Begin( m_Transform.gameObject, 2f, Vector3.zero );
		yield return new WaitForSeconds( 2 );
		TowerNode_Building.m_ThisTowerNode.DestroyThisNode();
	}
}
