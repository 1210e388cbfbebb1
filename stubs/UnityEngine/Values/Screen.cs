// Stand-in for Unity's UnityEngine.Screen (engine host): keeps the values set (1920x1080 full screen by default).
namespace UnityEngine
{
	/// <summary>Display size and mode, as Unity's Screen.</summary>
	public static class Screen
	{
		static int s_width = 1920, s_height = 1080, s_refresh = 60;
		static readonly Resolution[] s_resolutions =
		{
			new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1366, height = 768, refreshRate = 60 }, new Resolution { width = 1600, height = 900, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 }
		};

		/// <summary>Width in pixels.</summary>
		public static int width { get { return s_width; } }
		/// <summary>Height in pixels.</summary>
		public static int height { get { return s_height; } }
		/// <summary>Full screen (kept value).</summary>
		public static bool fullScreen { get; set; } = true;
		/// <summary>Supported resolutions (a copy).</summary>
		public static Resolution[] resolutions { get { return (Resolution[])s_resolutions.Clone(); } }
		/// <summary>Current resolution.</summary>
		public static Resolution currentResolution { get { return new Resolution { width = s_width, height = s_height, refreshRate = s_refresh }; } }
		/// <summary>Sets the size and mode.</summary>
		public static void SetResolution(int a_width, int a_height, bool a_fullScreen, int a_refreshRate)
		{
			s_width = a_width;
			s_height = a_height;
			if (a_refreshRate > 0) { s_refresh = a_refreshRate; }
			fullScreen = a_fullScreen;
		}
	}
}
