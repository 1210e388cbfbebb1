/*
 * Runs a campaign quest with a large shield whose radius shrinks in stages. ReduceShieldRadius
 * steps through the serialized m_ShieldRadiusLevels and applies each new radius to m_BigShield.
 * The step sequence plays dialogue, sets up a waypoint at step 1, jumps to step 3 when a tower
 * lands inside the collider of the first occupy-objective waypoint, and completes the quest at
 * step 4.
 */
using UnityEngine;

public class Campaign_Human08 : CampaignQuest
{
    #region VARIABLES
    public SpecialAAShield m_BigShield;
    [SerializeField] private float[] m_ShieldRadiusLevels;
    /// <summary>
    /// Starts at 0 and is incremented before use, so ReduceShieldRadius never applies level 0.
    /// </summary>
    private int m_ShieldRadiusIndex = 0;
    #endregion

    #region PROPERTIES
    #endregion

    #region FUNCTIONS
    public override void ActivateQuest()
    {
        base.ActivateQuest();

        // Advances a step on every activation, whether or not m_QuestWasLoaded is set.
        ProceedToNextStep();
    }

    public override void OnProjectileLaunched(Projectile a_Projectile)
    {
    }

    public override void OnProjectileLanded(TowerNode_Building a_LandedTower)
    {
        bool l_ProjectileLandedInOccupyObjective = false;

        // With no waypoints, or a null first one, a landing returns here and cannot reach step 3.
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
            ProceedToStep(3);
        }
    }

    public void ReduceShieldRadius()
    {
        m_ShieldRadiusIndex++;
        // Example: with three levels, the first two calls apply levels[1] and levels[2]. The third
        // call makes the index 3 and does nothing, as does every later call.
        if (m_ShieldRadiusIndex < m_ShieldRadiusLevels.Length)
        {
            m_BigShield.ChangeShieldRadius(m_ShieldRadiusLevels[m_ShieldRadiusIndex]);
        }
    }

    protected override void TriggerQuestStepEvent()
    {
        Debug.LogError("[" + this.name + "] Triggering quest step [" + m_QuestStepIndex + "]", this.gameObject);

        switch (m_QuestStepIndex)
        {
        case 0:
            m_IntroCutsceneFinished = true;

            BroadcastFungusMessage("08Main_1");
            break;

        case 1:
            BroadcastFungusMessage("08Main_2");
            // The waypoint is set up together with the step 1 message, so this happens each time
            // step 1 fires.
            SetupNextWaypoint(0, -1);
            break;

        //Occupy Reminder
        case 3:
            BroadcastFungusMessage("08Main_4");
            break;

        case 4:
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
