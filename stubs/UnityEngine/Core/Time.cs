// Stand-in for Unity's UnityEngine.Time (engine host): clocks advanced by a fixed step per frame.
namespace UnityEngine
{
	/// <summary>The engine clocks. One frame lasts FrameStep unscaled seconds.</summary>
	public static class Time
	{
		internal static float s_FrameStep = 1f / 60f;
		internal static double s_Time, s_UnscaledTime, s_FixedTime;
		internal static float s_DeltaTime, s_SmoothDeltaTime = s_FrameStep;
		internal static bool s_InFixed;
		private static float s_TimeScale = 1f;

		/// <summary>Game time of this frame (fixed time inside FixedUpdate).</summary>
		public static float time { get { return (float)(s_InFixed ? s_FixedTime : s_Time); } }

		/// <summary>Game seconds since the last frame (the fixed step inside FixedUpdate).</summary>
		public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_DeltaTime; } }

		/// <summary>Game seconds per fixed step.</summary>
		public static float fixedDeltaTime { get; set; } = 0.02f;

		/// <summary>Unscaled time of this frame.</summary>
		public static float unscaledTime { get { return (float)s_UnscaledTime; } }

		/// <summary>Unscaled seconds since the last frame.</summary>
		public static float unscaledDeltaTime { get { return s_FrameStep; } }

		/// <summary>Unscaled seconds since start (advances with the frames).</summary>
		public static float realtimeSinceStartup { get { return (float)s_UnscaledTime; } }

		/// <summary>Smoothed deltaTime.</summary>
		public static float smoothDeltaTime { get { return s_SmoothDeltaTime; } }

		/// <summary>Speed of game time (0 pauses it).</summary>
		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value < 0f ? 0f : value; } }

		/// <summary>Frames run so far.</summary>
		public static int frameCount { get; internal set; }

		internal static void BeginFrame()
		{
			frameCount++;
			s_DeltaTime = s_FrameStep * s_TimeScale;
			s_Time += s_DeltaTime;
			s_UnscaledTime += s_FrameStep;
			s_SmoothDeltaTime += (s_DeltaTime - s_SmoothDeltaTime) * 0.2f;
		}

		internal static void Reset()
		{
			s_Time = s_UnscaledTime = s_FixedTime = 0.0;
			s_DeltaTime = 0f;
			s_SmoothDeltaTime = s_FrameStep;
			s_InFixed = false;
			s_TimeScale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}
}
