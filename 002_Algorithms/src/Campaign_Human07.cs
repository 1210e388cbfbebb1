/*
 * Runs a campaign quest that has an animated gate alongside the usual step sequence.
 * PlayLeftGateAnimation and PlayRightGateAnimation each cross-fade to their clip, remove that
 * side's gate object after a second and count a destroyed totem. Once the count reaches two, the
 * centre animation is scheduled 2.5 seconds later. DestroyGate removes the gate's tower node. A
 * tower landing inside the collider of the first occupy-objective waypoint jumps to step 3, and
 * step 4 completes the quest.
 */
using UnityEngine;

public class Campaign_Human07 : CampaignQuest
{
    #region VARIABLES
    [SerializeField] private TowerNode_Building m_GateTowerNode;
    [SerializeField] private GameObject m_RuinGate;

    [SerializeField] private Animation m_GateAnimation;
    [SerializeField] private AnimationClip m_RightAnimationClip;
    [SerializeField] private AnimationClip m_LeftAnimationClip;
    [SerializeField] private AnimationClip m_CentreAnimationClip;

    [SerializeField] private GameObject m_LeftGate;
    [SerializeField] private GameObject m_RightGate;

    /// <summary>
    /// Shared counter incremented by both side-gate methods; the second call, in either order, is
    /// the first to schedule the centre animation.
    /// </summary>
    private int m_TotemsDestroyed = 0;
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

    public void PlayRightGateAnimation()
    {
        // The clip is played by name, so it must also be registered on m_GateAnimation. The
        // cross-fade takes 0.3 seconds, and the gate object is destroyed 1 second after this call.
        m_GateAnimation.CrossFade(m_RightAnimationClip.name, 0.3f);
        Destroy(m_RightGate, 1.0f);
        m_TotemsDestroyed++;

        if (m_TotemsDestroyed >= 2)
        {
            // Example: the left totem then the right totem gives counts 1 then 2, so the right
            // call schedules PlayCentreGateAnimation 2.5 seconds after it runs.
            HelperFunctions.CallFunctionDelayedTime(PlayCentreGateAnimation, 2.5F);
        }
    }

    public void PlayLeftGateAnimation()
    {
        m_GateAnimation.CrossFade(m_LeftAnimationClip.name, 0.3f);
        // Same sequence as the right side, mirrored onto m_LeftClip's animation and m_LeftGate.
        Destroy(m_LeftGate, 1.0f);
        m_TotemsDestroyed++;

        if (m_TotemsDestroyed >= 2)
        {
            HelperFunctions.CallFunctionDelayedTime(PlayCentreGateAnimation, 2.5F);
        }
    }

    public void PlayCentreGateAnimation()
    {
        m_GateAnimation.CrossFade(m_CentreAnimationClip.name, 0.3f);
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
            // Step 2 has no case, so a landing moves the quest from step 1 or 2 straight to the
            // reminder at step 3.
            ProceedToStep(3);
        }
    }

    public void DestroyGate()
    {
        // Reaches the node through m_ThisTowerNode on the serialized m_GateTowerNode, so both
        // references must be set in the scene before this is called.
        m_GateTowerNode.m_ThisTowerNode.DestroyThisNode();
    }

    protected override void TriggerQuestStepEvent()
    {
        Debug.LogError("[" + this.name + "] Triggering quest step [" + m_QuestStepIndex + "]", this.gameObject);

        switch (m_QuestStepIndex)
        {
        case 0:
            m_IntroCutsceneFinished = true;

            BroadcastFungusMessage("07Main_1");
            break;
        case 1:
            BroadcastFungusMessage("07Main_2");
            break;

            //Optional Occupy Reminder dialogue
        case 3:
            BroadcastFungusMessage("07Main_4");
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
