/*
 * Runs a campaign quest that ends with a prison escape and has its own two-plate tutorial. When a
 * tower lands inside the collider of the first occupy-objective waypoint, the quest jumps to step
 * 4. Step 4 sends every WorkerAI in the game's unit list toward m_EscapePosition and plays the
 * outro. Step 7 schedules NextHelpBox after a delay. The first plate re-enters NextHelpBox when
 * the player selects a tower; the second has no callback and a forced close. Steps 5 and 6
 * complete or fail the quest.
 */
using UnityEngine;
using System.Collections.Generic;

public class Campaign_Lizard03 : CampaignQuest
{
    /// <summary>
    /// Target of PrisonEscapeScene; its position is read once for each worker, so it must be
    /// assigned before step 4.
    /// </summary>
    [SerializeField] private Transform m_EscapePosition;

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
			Collider l_LandedObjectiveCollider = m_Mission.m_OccupyObjectiveWaypoints[0].GetComponent<Collider>();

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

	protected override void TriggerQuestStepEvent()
	{
		Debug.LogError("[" + this.name + "] Triggering quest step [" + m_QuestStepIndex + "]", this.gameObject);

		switch (m_QuestStepIndex)
		{
			case 0:
                m_IntroCutsceneFinished = true;
                
                BroadcastFungusMessage("Intro1_3");
                break;
			case 1:
                BroadcastFungusMessage("Rocks_Breached");
                break;

			case 2:
                BroadcastFungusMessage("Keep_Repaired");
                break;

			case 4:
                // Workers are sent off before the outro message is broadcast.
                PrisonEscapeScene();

				BroadcastFungusMessage("Outro1_3");
				break;

			case 5:
				CompleteQuest();
				break;

			case 6:
				FailQuest();
				break;
			case 7:
				// NextHelpBox is deferred rather than called directly, so the first plate appears
				// after the delay.
				HelperFunctions.CallFunctionDelayedTime(NextHelpBox, 1);
				break;

			default:
				break;
		}
	}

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

    public override void NextHelpBox()
    {
        Transform l_DefaultTower = null;

        // If player 0 or its first tower is absent, the exception is logged and l_DefaultTower
        // stays null, which is then passed as the plate's target.
        try
        {
            l_DefaultTower = GameManager.Instance.m_PlayerList[0].m_Towers[0].transform; //Needs Help01 and Help02
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }
        // Indexes other than 0 and 1 create no plate but still reach base.NextHelpBox.
        switch (m_HelpBoxIndex)
        {
            //Help01 - Doesn't involve power select screen
            case 0:
                // Closes on tower selection and passes NextHelpBox as its callback, so closing it
                // re-enters this method.
                m_CurrentTutorialHelpPlate = ScreenManager.m_Instance.NewTutorialPlate(l_DefaultTower, "Lizard03.Help.01.Diag_1", "icon-lizard-totem", 1, NextHelpBox, TutorialInfoPlate2D.CloseCondition.SELECTTOWER);
                break;
            //Help02 - Plate 1
            case 1:
                // No callback and a FORCED close, so this plate does not re-enter NextHelpBox.
                m_CurrentTutorialHelpPlate = ScreenManager.m_Instance.NewTutorialPlate(l_DefaultTower, "Lizard03.Help.01.Diag_2", "icon-lizard-madness", 1, null, TutorialInfoPlate2D.CloseCondition.FORCED);
                break;
        }
        base.NextHelpBox();
    }

	public void PrisonEscapeScene()
	{
		List<UnitAI> l_Units = GameManager.Instance.m_UnitList;
		for(int i = 0; i < l_Units.Count; i++)
		{
			// Only WorkerAI units move; every other UnitAI in the list is left where it is.
			if(l_Units[i] is WorkerAI)
			{
                (l_Units[i] as WorkerAI).MoveToLocation(m_EscapePosition.position);
			}
		}
	}
    #endregion
}
