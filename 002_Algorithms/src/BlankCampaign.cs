/*
 * A campaign quest that never fails: on activation it pans the camera and ends the cinematic, with
 * no per-step, success or failure behaviour.
 */
using UnityEngine;

public class BlankCampaign : CampaignQuest
{
	public override void ActivateQuest()
	{
		base.ActivateQuest();
		CameraPan(0, 23f, 0f);
		EndCinematic();
	}

	protected override bool FailConditionsMet()
	{
		return false;
	}

	protected override void TriggerQuestStepEvent()
	{
	}

	protected override void OnQuestSuccess()
	{
	}

	protected override void OnQuestFailure()
	{
	}
}
