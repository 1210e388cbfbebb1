// Stand-in for Unity's UnityEngine.Application, paths and platform part (engine host): folders on this machine.
using System;
using System.IO;

namespace UnityEngine
{
	/// <summary>Application paths, platform and settings (level loading is in the Core part).</summary>
	public static partial class Application
	{
		static string s_base;

		/// <summary>Base data folder: environment variable UNITY_DATA_PATH, else "GameData" under the current directory.</summary>
		static string BaseFolder
		{
			get
			{
				if (s_base == null)
				{
					string l_env = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
					s_base = Path.GetFullPath(string.IsNullOrEmpty(l_env) ? Path.Combine(Directory.GetCurrentDirectory(), "GameData") : l_env);
				}
				return s_base;
			}
		}

		static string Folder(string a_sub)
		{
			string l_p = Path.Combine(BaseFolder, a_sub);
			Directory.CreateDirectory(l_p);
			return l_p.Replace('\\', '/');
		}

		/// <summary>The game's data folder.</summary>
		public static string dataPath { get { return Folder("Data"); } }
		/// <summary>Folder for saved data.</summary>
		public static string persistentDataPath { get { return Folder("Persistent"); } }
		/// <summary>Folder of shipped raw files: StreamingAssets beside the program, as the build ships it.</summary>
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets").Replace('\\', '/'); } }

#if UNITY_ANDROID
		/// <summary>An Android player (the Android device build).</summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
#else
		/// <summary>A desktop Linux player.</summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
#endif
		/// <summary>Not the editor.</summary>
		public static bool isEditor { get { return false; } }
		/// <summary>Frame rate target (kept value).</summary>
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>Network reachability (local network: the stand-in's servers are on this machine).</summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
	}
}
