/*
 * Quest script for one mission: activation plays the intro, and a projectile landing in the first
 * occupy waypoint's collider moves the quest to its outro step. TriggerQuestStepEvent maps each
 * step index to its effect, and steps with no case do nothing.
 */
using UnityEngine;

public class Campaign_Lizard05 : CampaignQuest
{
	public Campaign_Lizard05()
	{
	}

	public override void ActivateQuest()
	{
		base.ActivateQuest();
		// A fresh quest moves off the initial step so step 0's intro dialogue is triggered as soon as
		// the quest activates; a loaded quest does not replay it.
		if (m_QuestWasLoaded == false)
			ProceedToNextStep();
	}

	public override void OnProjectileLaunched(Projectile a_Projectile)
	{
		if (a_Projectile == null)
		{
			return;
		}
	}

	public override void OnProjectileLanded(TowerNode_Building a_LandedTower)
	{
		// Flattens the tower position to the collider's height, so only the horizontal position is
		// tested against the bounds.
		bool _Success = false;
		if (m_Mission.m_OccupyObjectiveWaypoints.Count == 0 || m_Mission.m_OccupyObjectiveWaypoints[0] == null)
		{
			return;
		}

		if (m_Mission != null && m_Mission.m_OccupyObjectiveWaypoints.Count > 0 && a_LandedTower != null)
		{
			Collider _Col = m_Mission.m_OccupyObjectiveWaypoints[0].GetComponent<Collider>();
			Vector3 _Position = a_LandedTower.transform.position;
			_Position.y = _Col.transform.position.y;
			if (_Col.bounds.Contains(_Position))
			{
				_Success = true;
			}
		}


		if (_Success)
		{
			// A landing in the zone skips straight to step 2, the outro, from whatever step is
			// current.
			ProceedToStep(2);
		}
	}

	protected override void TriggerQuestStepEvent()
	{
		Debug.LogError("[" + name + "] Triggering quest step [" + m_QuestStepIndex + "]", gameObject);
		// Step 0 plays the intro, 2 the outro, 3 completes, 4 fails and 5 plays a gag message;
		// step 1 has no event.
		switch (m_QuestStepIndex)
		{
			case 0:
			{
				m_IntroCutsceneFinished = true;
				BroadcastFungusMessage("Intro1_5");
				return;
			}
			case 2:
			{
				BroadcastFungusMessage("Outro1_5");
				return;
			}
			case 3:
			{
				CompleteQuest();
				return;
			}
			case 4:
			{
				FailQuest();
				return;
			}
			case 5:
			{
				BroadcastFungusMessage("WrongWay_Gag");
				return;
			}
		}
	}

	/// <summary>
	/// The quest is never failed by this check; failing only comes from reaching step 4.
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
}
