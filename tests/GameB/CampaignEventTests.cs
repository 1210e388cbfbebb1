using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Campaign triggers and their effects in a level of the start with its active quest: the level's own trigger and step, the map's cows.</summary>
public class CampaignEventTests
{
	/// <summary>The start's second human level played from its button until its quest is active; gives the quest.</summary>
	static CampaignQuest PlayLevel()
	{
		CampaignKit.Boot(2, new List<string>());
		Assert.True(CampaignKit.PlayLevel("SP_Knight_1_2"));
		return CampaignQuest.Instance;
	}

	/// <summary>The level's step effect (the target's fall moves the quest on a step), its calls counted into a_Count[0].</summary>
	static Event_InvokeMethod CountedStep(int[] a_Count)
	{
		Event_InvokeMethod l_Step = CampaignKit.Find(CampaignQuest.Instance.gameObject, "Event_NextStep").GetComponent<Event_InvokeMethod>();
		l_Step.myUnityEvent.AddListener(() => a_Count[0]++);
		return l_Step;
	}

	/// <summary>The trigger and event counts of SerializeQuest's output, read in the layout SaveLoadManager reads.</summary>
	static int[] SavedCounts(CampaignQuest a_Quest)
	{
		UnitySerializer l_Out = new UnitySerializer();
		a_Quest.SerializeQuest(l_Out);
		UnitySerializer l_In = new UnitySerializer(l_Out.ByteArray);
		if (l_In.DeserializeBool())
		{
			l_In.DeserializeString();
		}
		int l_Triggers = l_In.DeserializeInt();
		for (int i = 0; i < l_Triggers; i++)
		{
			EventTriggerBase.TriggerType l_Type = (EventTriggerBase.TriggerType)l_In.DeserializeInt();
			l_In.DeserializeInt();
			l_In.DeserializeBool();
			for (int j = l_Type == EventTriggerBase.TriggerType.ONTARGETDESTROYED ? l_In.DeserializeInt() : 0; j > 0; j--)
			{
				l_In.DeserializeInt();
				l_In.DeserializeString();
			}
		}
		return new[] { l_Triggers, l_In.DeserializeInt() };
	}

	[Fact]
	public void MustDestroyAllWaitsForEveryTargetThenTheDelay()
	{
		PlayLevel();
		int[] l_Count = new int[1];
		CountedStep(l_Count);
		Event_OnTargetDestroyed l_Trigger = Object.FindObjectOfType<Event_OnTargetDestroyed>();
		l_Trigger.m_MustDestroyAll = true;
		l_Trigger.m_Delay = 1f;
		Hitpoints l_First = l_Trigger.m_ObjectsToTrack[0];
		Hitpoints l_Second = GameManager.Instance.m_CowList[0].GetComponent<Hitpoints>();
		l_Trigger.RegisterNewTower(l_Second);

		l_First.ForceDestroy();
		EngineHost.RunFrames(90);
		Assert.Equal(0, l_Count[0]);
		l_Second.ForceDestroy();
		EngineHost.RunFrames(30);
		Assert.Equal(0, l_Count[0]);
		EngineHost.RunFrames(40);

		Assert.Equal(1, l_Count[0]);
	}

	[Fact]
	public void UnitGoingMadFiresTheEffectAndSavesInTheLoadersLayout()
	{
		CampaignQuest l_Quest = PlayLevel();
		int[] l_Count = new int[1];
		Hitpoints l_Cow = GameManager.Instance.m_CowList[0].GetComponent<Hitpoints>();
		Event_OnUnitGoneMad l_Trigger = new GameObject("OnMad").AddComponent<Event_OnUnitGoneMad>();
		l_Trigger.m_ObjectsToTrack = new[] { l_Cow };
		l_Trigger.m_EventsToTrigger = new CampaignCustomEvent[] { CountedStep(l_Count) };
		EngineHost.RunFrame();

		l_Cow.ApplyMadness(true);

		Assert.Equal(1, l_Count[0]);
		Assert.Equal(new[] { 2, 1 }, SavedCounts(l_Quest));
	}
}
