/*
 * Runs a campaign quest with two objectives that can finish in either order. Steps 1 and 2 each
 * set their own flag, and whichever arrives second jumps to step 3 instead of playing its own
 * message. A tower landing inside the collider of the first occupy-objective waypoint jumps to
 * step 4, and step 5 completes the quest. Step 6 plays an optional side line only while
 * m_AirbaseDestroyed is still false. Activation advances a step unless the quest was loaded.
 */
using UnityEngine;

public class Campaign_Human04 : CampaignQuest
{
    #region VARIABLES
    /// <summary>
    /// These flags are set only by the step 1 and step 2 events and are never cleared, so each
    /// records that its step has fired at least once.
    /// </summary>
    private bool m_AirbaseDestroyed = false;
    private bool m_LizardVillageDestroyed = false;
    #endregion

    #region PROPERTIES
    #endregion

    #region FUNCTIONS
    public override void ActivateQuest()
    {
        base.ActivateQuest();

        // base.ActivateQuest always runs first; only a quest that was not loaded advances a step
        // here.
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
        {
            ProceedToStep(4);
        }
    }

    protected override void TriggerQuestStepEvent()
    {
        Debug.LogError("[" + this.name + "] Triggering quest step [" + m_QuestStepIndex + "]", this.gameObject);

        switch (m_QuestStepIndex)
        {
        case 0:
            m_IntroCutsceneFinished = true;

            BroadcastFungusMessage("04Main_1");
            break;
        case 1:
            m_AirbaseDestroyed = true;
            // Example: step 2 fires first, sets m_LizardVillageDestroyed and plays 04Main_3. When
            // step 1 fires later, both flags are true and it goes to step 3 without playing
            // 04Main_2.
            if (m_LizardVillageDestroyed == true)
                ProceedToStep(3);
            else
                BroadcastFungusMessage("04Main_2");
            break;
        case 2:
            m_LizardVillageDestroyed = true;
            if (m_AirbaseDestroyed == true)
                ProceedToStep(3);
            else
                BroadcastFungusMessage("04Main_3");
            break;

        //Occupy Reminder
        case 4:
            BroadcastFungusMessage("04Main_5");
            break;

        case 5:
            CompleteQuest();
            break;

        //Optional Officer Dialogue
        case 6:
            // Once step 1 has fired, step 6 does nothing.
            if(m_AirbaseDestroyed == false)
                BroadcastFungusMessage("04MSide_1");
            break;

        default:
            break;
        }
    }

    protected override void OnQuestSuccess()
    {
    }

    protected override void OnQuestFailure()
    {
    }
    #endregion
}
