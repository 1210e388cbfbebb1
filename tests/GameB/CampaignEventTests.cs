using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>Campaign scene triggers and their effects, run through the game's own classes with an active quest.</summary>
public class CampaignEventTests
{
	/// <summary>The scene's GameManager, and a quest that the campaign has activated.</summary>
	static CampaignQuest NewCampaignScene(bool a_Active = true)
	{
		GameObject l_Object = new GameObject("GameManager");
		GameManager l_Manager = l_Object.AddComponent<GameManager>();
		l_Manager.m_GameRules = l_Object.AddComponent<GameConditions>();
		l_Manager.m_GameRules.m_GameMode = GameConditions.GameModeType.Campaign;
		CampaignQuest l_Quest = new GameObject("Quest").AddComponent<BlankCampaign>();
		typeof(CampaignQuest).GetField("m_CampaignActive", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(l_Quest, a_Active);
		return l_Quest;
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
	public void DestroyingATrackedTargetFiresTheEffectOnce()
	{
		EngineHost.Reset();
		NewCampaignScene();
		int[] l_Count = new int[1];
		Hitpoints l_Target = NewTarget();
		Event_OnTargetDestroyed l_Trigger = NewDeathTrigger(new[] { l_Target, null }, NewCountingEffect(l_Count), false, 0f);
		EngineHost.RunFrame();

		l_Target.ApplyDamage(0, 5f);
		EngineHost.RunFrames(3);

		Assert.Equal(1, l_Count[0]);
		Assert.True(l_Trigger == null);
	}

	[Fact]
	public void MustDestroyAllWaitsForEveryTargetThenTheDelay()
	{
		EngineHost.Reset();
		NewCampaignScene();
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
		EngineHost.Reset();
		NewCampaignScene(false);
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
	public void TimedTriggerRegistersForSavingAndRepeatsItsEffects()
	{
		EngineHost.Reset();
		CampaignQuest l_Quest = NewCampaignScene();
		int[] l_Count = new int[1];
		Event_TimedTrigger l_Timer = new GameObject("Timer").AddComponent<Event_TimedTrigger>();
		l_Timer.m_TriggerEffect = new CampaignCustomEvent[] { NewCountingEffect(l_Count) };
		l_Timer.m_BaseCooldown = 1f;
		l_Timer.m_IntervalCooldown = 0.5f;
		EngineHost.RunFrame();

		EngineHost.RunFrames(80);
		Assert.Equal(0, l_Count[0]);
		EngineHost.RunFrames(120);

		Assert.Equal(2, l_Count[0]);
		Assert.Equal(new[] { 0, 2 }, SavedCounts(l_Quest));
	}

	[Fact]
	public void TriggerSavedAsFiredIsRemovedOnLoad()
	{
		EngineHost.Reset();
		CampaignQuest l_Quest = NewCampaignScene();
		Event_OnTargetDestroyed l_Trigger = NewDeathTrigger(new[] { NewTarget() }, NewCountingEffect(new int[1]), false, 0f);
		l_Trigger.TriggerID = 4;
		EngineHost.RunFrame();

		l_Quest.LoadTrigger(4, true, new[] { 1 }, new[] { "destroyed" });
		EngineHost.RunFrame();

		Assert.True(l_Trigger == null);
	}

	[Fact]
	public void UnitGoingMadFiresTheEffectAndSavesInTheLoadersLayout()
	{
		EngineHost.Reset();
		CampaignQuest l_Quest = NewCampaignScene();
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
