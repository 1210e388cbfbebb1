// The start: the Unity player's part (load the first scene, run the frame loop); the game does the rest.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Boots the game: `dotnet run --project Start -- [frames]` runs that many frames (default 600, ten seconds of game
/// time), or fewer if the game calls Application.Quit. The player's steps (Steps), from a file named after the frames
/// or from redirected input, are played instead (within the frames when given). The prefs are written when it ends.
/// </summary>
public static class Program
{
	const int DEFAULT_FRAMES = 600;
	const string RESOURCES_PATH_VARIABLE = "UNITY_RESOURCES_PATH";

	/// <summary>
	/// Runs the boot; exits 0, or 2 on a bad argument. The process ends as the player's does, with the threads the
	/// game started (the network modules' ping threads).
	/// </summary>
	public static int Main(string[] a_Args)
	{
		int l_Frames = DEFAULT_FRAMES;
		if (a_Args.Length > 2 || (a_Args.Length > 0 && (!int.TryParse(a_Args[0], out l_Frames) || l_Frames < 0)))
		{
			Console.Error.WriteLine("Usage: dotnet run --project Start -- [frames [steps-file]] (or steps on redirected input)");
			return 2;
		}

		// The game's data files ship beside the start (Start.csproj copies 002_Algorithms/Resources), unless the
		// variable points Resources.Load elsewhere.
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(RESOURCES_PATH_VARIABLE)))
		{
			Environment.SetEnvironmentVariable(RESOURCES_PATH_VARIABLE, Path.Combine(AppContext.BaseDirectory, "Resources"));
		}

		SceneManager.sceneLoaded += OnSceneLoaded;
		Scenes.RegisterAll();
		Scenes.LoadFirstScene();

		Steps.m_RealTime = true;
		Play(Steps.Open(a_Args.Length > 1 ? a_Args[1] : null), a_Args.Length > 0 ? l_Frames : int.MaxValue, l_Frames, Console.Out);
		Environment.Exit(0);
		return 0;
	}

	/// <summary>
	/// Plays a_Steps within a_MaxFrames frames (with no steps, runs a_Frames frames), stopping early on
	/// Application.Quit, and reports the frames run to a_Out; then writes the prefs once, as the player does when the
	/// program ends.
	/// </summary>
	public static void Play(TextReader a_Steps, int a_MaxFrames, int a_Frames, TextWriter a_Out)
	{
		int l_Ran = Steps.Run(a_Steps, a_Out, a_MaxFrames);
		bool l_NoSteps = l_Ran < 0;
		l_Ran = Math.Max(l_Ran, 0);
		while (l_NoSteps && l_Ran < a_Frames && !EngineHost.IsQuitRequested)
		{
			Steps.RunFrame();
			l_Ran++;
		}
		a_Out.WriteLine("Ran " + l_Ran + " frames" + (EngineHost.IsQuitRequested ? " (Application.Quit)" : "") + "; active level [" + SceneManager.GetActiveScene().name + "].");
		LocalPlayerPrefs.Save();
	}

	/// <summary>
	/// Reports each level load, and once the first scene is in, each console user sign-in.
	/// </summary>
	static void OnSceneLoaded(Scene a_Scene, LoadSceneMode a_Mode)
	{
		Console.WriteLine("Loaded level [" + a_Scene.name + "] (" + a_Mode + ") at frame " + Time.frameCount + ".");
		if (a_Scene.name == Scenes.FIRST_SCENE)
		{
			ConsoleUserManager.Instance.OnConsoleUserSignedIn += a_User => Console.WriteLine("Console user [" + a_User.UserUniqueID + "] (" + a_User.UserDisplayName + ") signed in at frame " + Time.frameCount + ".");
		}
	}
}
