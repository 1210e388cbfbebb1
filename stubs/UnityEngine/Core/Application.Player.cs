// Stand-in for Unity's UnityEngine.Application (engine host), the running and quitting part; paths and platform are in Values.
namespace UnityEngine
{
	/// <summary>The running application.</summary>
	public static partial class Application
	{
		/// <summary>Always true: the game runs in the player.</summary>
		public static bool isPlaying { get { return true; } }

		/// <summary>Asks the player to quit: OnApplicationQuit is sent at the end of the frame and EngineHost.IsQuitRequested turns true.</summary>
		public static void Quit() { EngineLoop.s_QuitRequested = true; }
	}
}
