/*
 * Runs a short campaign quest whose steps are driven by the inherited m_QuestStepIndex. Step 0
 * plays the intro message, step 2 the occupy reminder, and step 3 completes the quest. Step 2 is
 * reached when a tower lands inside the collider of the first occupy-objective waypoint.
 * Activation advances a step only for a quest that was not loaded.
 */
using UnityEngine;

public class Campaign_Human06 : CampaignQuest
{
    #region VARIABLES
    #endregion

    #region PROPERTIES
    #endregion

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

        // These early returns guard the indexing and GetComponent call below when the waypoint
        // list is empty or its first entry is unset.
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
            // Bounds.Contains still tests y, so the flattened point passes only if the collider
            // transform's height sits within the collider's vertical extent.
            l_TowerPosition.y = l_LandedObjectiveCollider.transform.position.y;

            if (l_LandedObjectiveCollider.bounds.Contains(l_TowerPosition))
            {
                l_ProjectileLandedInOccupyObjective = true;
            }
        }

        if (l_ProjectileLandedInOccupyObjective == true)
        {
            // A landing during step 0 or 1 skips directly to the reminder.
            ProceedToStep(2);
        }
    }

    protected override void TriggerQuestStepEvent()
    {
        Debug.LogError("[" + this.name + "] Triggering quest step [" + m_QuestStepIndex + "]", this.gameObject);

        // Index 1 and any index above 3 fall to default, so they change nothing in this quest.
        switch (m_QuestStepIndex)
        {
        //Intro
        case 0:
            m_IntroCutsceneFinished = true;

            BroadcastFungusMessage("06Main_1");
            break;

        //Occupy Reminder
        case 2:
            BroadcastFungusMessage("06Main_3");
            break;

        case 3:
            CompleteQuest();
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
