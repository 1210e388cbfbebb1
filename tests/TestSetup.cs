using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;
using Xunit.Sdk;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
// Each test plays on a new machine: its own data folder and a fixed random seed.
[assembly: TestSetup.NewMachine]

/// <summary>Points the engine's data folders at a fresh temporary folder before each test.</summary>
internal static class TestSetup
{
	static int s_Tests;

	[ModuleInitializer]
	internal static void Init()
	{
		NewDataFolder();
	}

	/// <summary>A new data folder for this process's next test (prefs, storage, saves start empty, as on a new machine).</summary>
	static void NewDataFolder()
	{
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId, (s_Tests++).ToString()));
		typeof(Application).GetField("s_base", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(LocalPlayerPrefs).GetField("m_Prefs", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	/// <summary>Gives each test a new data folder and the same random numbers.</summary>
	[AttributeUsage(AttributeTargets.Assembly)]
	internal sealed class NewMachineAttribute : BeforeAfterTestAttribute
	{
		public override void Before(MethodInfo a_Test)
		{
			NewDataFolder();
			UnityEngine.Random.InitState(1);
		}
	}
}
