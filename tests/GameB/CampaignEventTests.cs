using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>Campaign triggers and their effects in a level of the start with its active quest (none in a match on MP_1).</summary>
public class CampaignEventTests
{
	/// <summary>The start's second human level played from its button until its quest is active; gives the quest.</summary>
	static CampaignQuest PlayLevel()
	{
		CampaignKit.Boot(2, new List<string>());
		Assert.True(CampaignKit.PlayLevel("SP_Knight_1_2"));
		return CampaignQuest.Instance;
	}

	static Hitpoints NewTarget()
	{
		Hitpoints l_HP = new GameObject("Target").AddComponent<Hitpoints>();
		l_HP.m_isGroundUnit = true;
		l_HP.m_NoHealthPlate = true;
		return l_HP;
	}

	/// <summary>An Event_InvokeMethod whose scene-wired UnityEvent counts its calls into a_Count[0].</summary>
	static Event_InvokeMethod NewCountingEffect(int[] a_Count)
	{
		Event_InvokeMethod l_Effect = new GameObject("Effect").AddComponent<Event_InvokeMethod>();
		l_Effect.myUnityEvent = new UnityEvent();
		l_Effect.myUnityEvent.AddListener(() => a_Count[0]++);
		return l_Effect;
	}

	static Event_OnTargetDestroyed NewDeathTrigger(Hitpoints[] a_Targets, CampaignCustomEvent a_Effect, bool a_All, float a_Delay)
	{
		Event_OnTargetDestroyed l_Trigger = new GameObject("OnDestroyed").AddComponent<Event_OnTargetDestroyed>();
		l_Trigger.m_ObjectsToTrack = a_Targets;
		l_Trigger.m_EventsToTrigger = new CampaignCustomEvent[] { a_Effect };
		l_Trigger.m_MustDestroyAll = a_All;
		l_Trigger.m_Delay = a_Delay;
		l_Trigger.m_DestroyOnTrigger = true;
		return l_Trigger;
	}

	/// <summary>The trigger and event counts of SerializeQuest's output, read in the layout SaveLoadManager reads (no home tower).</summary>
	static int[] SavedCounts(CampaignQuest a_Quest)
	{
		UnitySerializer l_Out = new UnitySerializer();
		a_Quest.SerializeQuest(l_Out);
		UnitySerializer l_In = new UnitySerializer(l_Out.ByteArray);
		l_In.DeserializeBool();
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
		Hitpoints l_First = NewTarget();
		Hitpoints l_Second = NewTarget();
		NewDeathTrigger(new[] { l_First, l_Second }, NewCountingEffect(l_Count), true, 1f);
		EngineHost.RunFrame();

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
	public void DeathsWhileTheCampaignIsInactiveFireNothing()
	{
		MatchScene.Start(true);
		int[] l_Count = new int[1];
		Hitpoints l_Target = NewTarget();
		Event_OnTargetDestroyed l_Trigger = NewDeathTrigger(new[] { l_Target }, NewCountingEffect(l_Count), false, 0f);
		EngineHost.RunFrame();

		l_Target.ForceDestroy();
		EngineHost.RunFrames(3);

		Assert.Equal(0, l_Count[0]);
		Assert.True(l_Trigger != null);
	}

	[Fact]
	public void UnitGoingMadFiresTheEffectAndSavesInTheLoadersLayout()
	{
		CampaignQuest l_Quest = PlayLevel();
		int[] l_Count = new int[1];
		Hitpoints l_Target = NewTarget();
		Event_OnUnitGoneMad l_Trigger = new GameObject("OnMad").AddComponent<Event_OnUnitGoneMad>();
		l_Trigger.m_ObjectsToTrack = new[] { l_Target };
		l_Trigger.m_EventsToTrigger = new CampaignCustomEvent[] { NewCountingEffect(l_Count) };
		EngineHost.RunFrame();

		l_Target.ApplyMadness(true);

		Assert.Equal(1, l_Count[0]);
		Assert.Equal(new[] { 1, 1 }, SavedCounts(l_Quest));
	}
}
