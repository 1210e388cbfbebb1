// Stand-in for Unity's UnityEngine.QualitySettings (engine host): the six default quality levels; settings are kept only.
namespace UnityEngine
{
	/// <summary>Graphics quality settings.</summary>
	public static class QualitySettings
	{
		private static int s_Level = names.Length - 1;

		/// <summary>Names of the quality levels (Unity's default set).</summary>
		public static string[] names { get { return new string[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }

		/// <summary>The current level's index.</summary>
		public static int GetQualityLevel() { return s_Level; }

		/// <summary>Selects a level (clamped to the known ones).</summary>
		public static void SetQualityLevel(int a_Index, bool a_ApplyExpensiveChanges = true) { s_Level = Mathf.Clamp(a_Index, 0, names.Length - 1); }

		/// <summary>The current level (old API).</summary>
		public static QualityLevel currentLevel { get { return (QualityLevel)s_Level; } set { SetQualityLevel((int)value); } }

		/// <summary>Frames between buffer swaps (kept only).</summary>
		public static int vSyncCount { get; set; } = 1;
		/// <summary>Multisampling count (kept only).</summary>
		public static int antiAliasing { get; set; }
		/// <summary>Shadow distance (kept only).</summary>
		public static float shadowDistance { get; set; } = 150f;
		/// <summary>Shadow cascades (kept only).</summary>
		public static int shadowCascades { get; set; } = 4;
		/// <summary>Shadow map resolution (kept only).</summary>
		public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.High;
		/// <summary>Per-pixel lights (kept only).</summary>
		public static int pixelLightCount { get; set; } = 4;
		/// <summary>Anisotropic filtering (kept only).</summary>
		public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.ForceEnable;
		/// <summary>Bone weights per vertex (kept only).</summary>
		public static BlendWeights blendWeights { get; set; } = BlendWeights.FourBones;
		/// <summary>Level-of-detail bias (kept only).</summary>
		public static float lodBias { get; set; } = 2f;
		/// <summary>Particle raycast budget (kept only).</summary>
		public static int particleRaycastBudget { get; set; } = 4096;
		/// <summary>Realtime reflection probes (kept only).</summary>
		public static bool realtimeReflectionProbes { get; set; } = true;
		/// <summary>Billboards face the camera position (kept only).</summary>
		public static bool billboardsFaceCameraPosition { get; set; } = true;
	}
}
