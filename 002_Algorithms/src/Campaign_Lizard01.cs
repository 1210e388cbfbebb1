/*
 * Runs a campaign quest in which two camps can each be saved or destroyed. Steps 3 and 4 mark the
 * small and big camps destroyed. CheckBarracksState, called from outside this class, jumps to step
 * 5 once both flags are set. A tower landing inside the collider of the first occupy-objective
 * waypoint jumps to step 7, step 8 completes the quest, and step 9 fails it.
 */
using UnityEngine;

public class Campaign_Lizard01 : CampaignQuest
{
	/// <summary>
	/// Both flags are set only by their step events and are never cleared.
	/// </summary>
	private bool m_SmallCampDestroyed = false;
	private bool m_BigCampDestroyed = false;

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
        {
			// A landing jumps to step 7 from any earlier step, whatever the camp flags hold.
			ProceedToStep(7);
        }
	}

	public void CheckBarracksState()
	{
		// Has no effect until both steps 3 and 4 have fired; calling it earlier leaves the step
		// unchanged.
		if(m_BigCampDestroyed == true &&
		   m_SmallCampDestroyed == true)
			ProceedToStep(5);
	}

	protected override void TriggerQuestStepEvent()
	{
		Debug.LogError("[" + this.name + "] Triggering quest step [" + m_QuestStepIndex + "]", this.gameObject);

		switch (m_QuestStepIndex)
		{
			case 0:
                m_IntroCutsceneFinished = true;
                
                BroadcastFungusMessage("Intro1_1");
                break;

			case 1:
                BroadcastFungusMessage("Barracks1_Saved");
                break;
			case 2:
                BroadcastFungusMessage("Barracks2_Saved");
                break;
			case 3:
				BroadcastFungusMessage("Barracks1_Destroyed");
				m_SmallCampDestroyed = true;
				break;
			case 4:
				BroadcastFungusMessage("Barracks2_Destroyed");
				m_BigCampDestroyed = true;
				break;
			case 5:
				BroadcastFungusMessage("BarracksAll_Destroyed");
				break;

			//Occupy Reminder
			case 7:
				BroadcastFungusMessage("Outro1_1");
				break;

			case 8:
				CompleteQuest();
				break;

			case 9:
				FailQuest();
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// Always false, so failure in this quest comes through step 9 calling FailQuest rather than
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
