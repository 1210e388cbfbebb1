/*
 * Runs a scripted campaign quest as a numbered step sequence. TriggerQuestStepEvent switches on
 * the inherited m_QuestStepIndex to play that step's dialogue message or complete the quest.
 * Activation advances into the sequence unless the quest was loaded. A tower landing inside the
 * collider of the first occupy-objective waypoint jumps straight to step 5. Step 3 picks one of
 * two side messages by counting how many serialized shields are already destroyed, and
 * DamageShieldEffect is a public hook that hits every remaining shield twice.
 */
using UnityEngine;

public class Campaign_Human02 : CampaignQuest
{
    #region VARIABLES
    private Coroutine m_Coroutine_WaitForTowerProjectileDestroy = null;
    private Coroutine m_Coroutine_WaitForBarracksBuilt = null;

    private bool m_ProjectileDestroyedByEnemyAgent = false;
    /// <summary>
    /// Shields counted at step 3 and hit by DamageShieldEffect. A destroyed Unity object compares
    /// equal to null, so slots that read as null count as broken.
    /// </summary>
    [SerializeField] private AAShield[]  m_ShieldsToDamage;
    #endregion

    #region PROPERTIES
    #endregion

    #region FUNCTIONS
    public override void ActivateQuest()
    {
        base.ActivateQuest();

        // base.ActivateQuest always runs first; only a quest whose m_QuestWasLoaded is false
        // advances a step here.
        if (m_QuestWasLoaded == false)
            ProceedToNextStep();
    }

    public override void OnProjectileLaunched(Projectile a_Projectile)
    {
    }

    public override void OnProjectileLanded(TowerNode_Building a_LandedTower)
    {
        bool l_ProjectileLandedInOccupyObjective = false;

        // Both guards return before the collider is touched, so with no waypoints or an unset
        // first waypoint a landing cannot move the quest.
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
            // Bounds.Contains still tests all three axes, so x and z decide the result only when
            // the collider transform's height lies inside its own bounds.
            l_TowerPosition.y = l_LandedObjectiveCollider.transform.position.y;
            
            if (l_LandedObjectiveCollider.bounds.Contains(l_TowerPosition))
            {
                l_ProjectileLandedInOccupyObjective = true;
            }
        }

        if (l_ProjectileLandedInOccupyObjective == true)
        {
            // Jumps to step 5 from whatever step is current; step 6 then completes the quest.
            ProceedToStep(5);
        }
    }

    protected override void TriggerQuestStepEvent()
    {
        // Logged at error level with the GameObject as context, so every step change shows in the
        // Unity console and can select its object.
        Debug.LogError("[" + this.name + "] Triggering quest step [" + m_QuestStepIndex + "]", this.gameObject);
        
        switch (m_QuestStepIndex)
        {
        case 0:
            m_IntroCutsceneFinished = true;

            BroadcastFungusMessage("02Main_1");
            break;
        case 1:
            BroadcastFungusMessage("02Main_2");
            break;
        case 2:
            BroadcastFungusMessage("02Main_3");
            break;
        case 3:

            //Check if two of the shields are already destroyed
            bool l_BrokenShieldsMatch = false;
            int l_BrokenShields = 0;
            // Example: [null, null, shield] reaches 2 at i = 1 and sets the flag. Three nulls also
            // pass through 2 and the flag stays set, so the test means at least two broken. Fewer
            // than two entries always gives 02Side_1a.
            for (int i = 0; i < m_ShieldsToDamage.Length; i++)
            {
                if (m_ShieldsToDamage[i] == null)
                {
                    l_BrokenShields++;
                }

                if (l_BrokenShields == 2)
                {
                    l_BrokenShieldsMatch = true;
                }
            }

            if (l_BrokenShieldsMatch)
            {
                BroadcastFungusMessage("02Side_1b");
            }
            else
            {
                BroadcastFungusMessage("02Side_1a");
            }

            break;

        case 5:
            BroadcastFungusMessage("02Main_5");
            break;

        case 6:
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
    
    /// <summary>
    /// Hits each shield that still exists twice through TakeShieldDamage; destroyed slots are
    /// skipped.
    /// </summary>
    public void DamageShieldEffect()
    {
        for (int i = 0; i < m_ShieldsToDamage.Length; i++)
        {
            if (m_ShieldsToDamage[i] != null)
            {
                m_ShieldsToDamage[i].TakeShieldDamage();
                m_ShieldsToDamage[i].TakeShieldDamage();
            }
        }
    }
    #endregion
}
