/*
 * Runs a campaign quest that reacts once to a tower being hexed. OnTowerEffected matches the buff
 * nodes' m_TowerEffectedEvent. On the first HEX buff it jumps to step 7, pans to the tower, and
 * detaches itself from every buff node of player index 1. Other steps broadcast dialogue, and a
 * tower landing inside the collider of the first occupy-objective waypoint jumps to step 3. Steps
 * 4 and 5 complete or fail the quest.
 */
using UnityEngine;

public class Campaign_Lizard02 : CampaignQuest
{
    /// <summary>
    /// One-shot guard: once it is true, later HEX events are ignored even from nodes that still
    /// hold the handler. HexEvent exposes it read-only.
    /// </summary>
    private bool m_HexEvent = false;
    public bool HexEvent { get { return m_HexEvent; } }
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

		// Only a landing inside the first waypoint's bounds advances, and it always goes to step
		// 3.
		if (l_ProjectileLandedInOccupyObjective == true)
			ProceedToStep(3);
	}

	public void OnTowerEffected(TowerNode_Building a_EffectedTower, BuffType a_Type)
	{
		// Buff types other than HEX, and every event after the first hex, pass through without
		// effect.
		if (m_HexEvent == false && a_Type == BuffType.HEX)
		{
			ProceedToStep(7);

			InstantPan(a_EffectedTower.transform, 0);
			m_HexEvent = true;
            // Detaches from every buff node currently listed for m_PlayerList[1]; m_HexEvent still
            // blocks any event that arrives from a node not in that list.
            for (int i = 0; i < GameManager.Instance.m_PlayerList[1].m_BuffNodes.Count; i++)
            {
                GameManager.Instance.m_PlayerList[1].m_BuffNodes[i].m_TowerEffectedEvent -= OnTowerEffected;
            }
        }
    }

    protected override void TriggerQuestStepEvent()
	{
		Debug.LogError("[" + this.name + "] Triggering quest step [" + m_QuestStepIndex + "]", this.gameObject);

		switch (m_QuestStepIndex)
		{
			case 0:
                m_IntroCutsceneFinished = true;

                BroadcastFungusMessage("Intro1_2");
                break;
            case 1:
                BroadcastFungusMessage("Barracks1_Saved");
                break;

            case 3:
				BroadcastFungusMessage("Outro1_2");
				break;

			case 4:
				CompleteQuest();
				break;

			case 5:
				FailQuest();
				break;

			case 6:
				BroadcastFungusMessage("Workshop_Saved");
				break;
			case 7:
				BroadcastFungusMessage("Tower_Hexed");
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// Always false, so failure in this quest comes through step 5 calling FailQuest rather than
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
