/*
 * Runs a campaign quest that reacts once to a tower being bogged by the swamp. OnTowerBogged
 * matches m_SwampBehaviour's m_TowerEffectedEvent. It pans to the first tower of player ID 1 that
 * receives BOGGED, jumps to step 1, and unsubscribes itself. A tower landing inside the collider
 * of the first occupy-objective waypoint jumps to step 4, and steps 5 and 6 complete or fail the
 * quest.
 */
using UnityEngine;

public class Campaign_Lizard04 : CampaignQuest
{
	public SwampBehaviour m_SwampBehaviour;

    /// <summary>
    /// One-shot guard, exposed read-only through BoggedEvent, that stops a second bogged tower from
    /// repeating step 1.
    /// </summary>
    private bool m_BoggedEvent = false;
    public bool BoggedEvent { get { return m_BoggedEvent; } }

	#region FUNCTIONS
	public override void ActivateQuest()
	{
		base.ActivateQuest();
		// A loaded quest does not replay its opening step; only a fresh start advances to step 0.
		if (m_QuestWasLoaded == false)
			ProceedToNextStep();
	}

	public override void OnProjectileLaunched(Projectile a_Projectile)
	{
	}

	public override void OnProjectileLanded(TowerNode_Building a_LandedTower)
	{
		bool l_ProjectileLandedInOccupyObjective = false;

        if (m_Mission.m_OccupyObjectiveWaypoints.Count == 0)
            return;

        if (m_Mission.m_OccupyObjectiveWaypoints[0] == null)
            return;

        if (m_Mission != null &&
            m_Mission.m_OccupyObjectiveWaypoints.Count > 0 &&
			a_LandedTower != null)
		{
			Collider l_LandedObjectiveCollider = m_Mission.m_OccupyObjectiveWaypoints[0].GetComponent <Collider>();

			//Heights may be slightly different, set the tower height to the waypoint height
			Vector3 l_TowerPosition = a_LandedTower.transform.position;
			l_TowerPosition.y = l_LandedObjectiveCollider.transform.position.y;

			if (l_LandedObjectiveCollider.bounds.Contains(l_TowerPosition))
			{
				l_ProjectileLandedInOccupyObjective = true;
			}
		}

		if (l_ProjectileLandedInOccupyObjective == true)
			ProceedToStep(4);
	}

	public void OnTowerBogged(TowerNode_Building a_Tower, BuffType a_Type)
	{
		// Towers of any other PlayerID and buffs other than BOGGED are ignored and leave the
		// handler attached.
		if (a_Tower.m_HitPoints.PlayerID == 1)
			if (a_Type == BuffType.BOGGED && m_BoggedEvent == false)
			{
				InstantPan(a_Tower.transform, 0);
				ProceedToStep(1);
				m_BoggedEvent = true;
				m_SwampBehaviour.m_TowerEffectedEvent -= OnTowerBogged;
			}
	}

	protected override void TriggerQuestStepEvent()
	{
		Debug.LogError("[" + this.name + "] Triggering quest step [" + m_QuestStepIndex + "]", this.gameObject);

		switch (m_QuestStepIndex)
		{
			case 0:
                m_IntroCutsceneFinished = true;

                BroadcastFungusMessage("Intro1_4");
                break;

			case 1:
				BroadcastFungusMessage("On_Bogged");
				break;

			case 2:
				// Step 2 is reached only through calls from outside this class, since nothing here
				// moves to it.
				BroadcastFungusMessage("On_Airships");
				break;

			case 4:
				BroadcastFungusMessage("Outro1_4");
				break;

			case 5:
				CompleteQuest();
				break;

			case 6:
				FailQuest();
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// Always false, so failure in this quest comes through step 6 calling FailQuest rather than
	/// through this check.
	/// </summary>
	protected override bool FailConditionsMet()
	{
		return false;
	}

	protected override void OnQuestSuccess()
	{
	}

	protected override void OnQuestFailure()
	{
	}
	#endregion
}
