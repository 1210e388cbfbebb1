/*
 * Quest script for a wave mission: steps 0 to 3 play the intro and three wave messages, and step 3
 * also sets up the next waypoint. A projectile landing in the first occupy waypoint's collider
 * jumps to step 4, the outro; step 5 completes the quest and step 6 fails it.
 */
using UnityEngine;

public class Campaign_Lizard07 : CampaignQuest
{
	public Campaign_Lizard07()
	{
	}

	public override void ActivateQuest()
	{
		base.ActivateQuest();
		// Advances on every activation, including one from a loaded save, so step 0 runs each
		// time.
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
		bool _Success = false;
		if (m_Mission.m_OccupyObjectiveWaypoints.Count == 0 || m_Mission.m_OccupyObjectiveWaypoints[0] == null)
		{
			return;
		}

		if (m_Mission != null && m_Mission.m_OccupyObjectiveWaypoints.Count > 0 && a_LandedTower != null)
		{
			Collider _Col = m_Mission.m_OccupyObjectiveWaypoints[0].GetComponent<Collider>();
			Vector3 _Position = a_LandedTower.transform.position;
			// Uses the collider's own height so the tower is tested only by its horizontal
			// position.
			_Position.y = _Col.transform.position.y;
			if (_Col.bounds.Contains(_Position))
			{
				_Success = true;
			}
		}


		if (_Success)
		{
			// Jumps to the outro at step 4 even if the wave steps have not all run.
			ProceedToStep(4);
		}
	}

	protected override void TriggerQuestStepEvent()
	{
		Debug.LogError("[" + name + "] Triggering quest step [" + m_QuestStepIndex + "]", gameObject);
		switch (m_QuestStepIndex)
		{
			case 0:
			{
				m_IntroCutsceneFinished = true;
				BroadcastFungusMessage("Intro1_7");
				return;
			}
			case 1:
			{
				BroadcastFungusMessage("Wave_One");
				return;
			}
			case 2:
			{
				BroadcastFungusMessage("Wave_Two");
				return;
			}
			case 3:
			{
				BroadcastFungusMessage("Wave_Three");
				// The third wave also calls SetupNextWaypoint with (0, -1).
				SetupNextWaypoint(0, -1);
				return;
			}
			case 4:
			{
				BroadcastFungusMessage("Outro1_7");
				return;
			}
			case 5:
			{
				CompleteQuest();
				return;
			}
			case 6:
			{
				FailQuest();
				return;
			}
		}
	}

	/// <summary>
	/// Always false, so failure only comes from reaching step 6.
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
