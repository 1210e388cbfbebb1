using UnityEngine;

/// <summary>
/// Mission script whose zone landing jumps to step 2, the outro; step 3 completes and step 4 fails.
/// </summary>
public class Campaign_Lizard06 : CampaignQuest
{
	public Campaign_Lizard06()
	{
	}

	public override void ActivateQuest()
	{
		base.ActivateQuest();
		// A loaded quest does not replay its opening step; only a fresh start advances to step 0.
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
			// A landing in the capture zone leads to the outro, as in Lizard05.
			ProceedToStep(2);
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
				BroadcastFungusMessage("Intro1_6");
				return;
			}
			case 2:
			{
				BroadcastFungusMessage("Outro1_6");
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
}
