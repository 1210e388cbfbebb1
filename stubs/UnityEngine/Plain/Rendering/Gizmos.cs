// Stand-in for Unity's UnityEngine.Gizmos (engine host): editor drawing; nothing is drawn.
namespace UnityEngine
{
	/// <summary>Editor debug drawing (no-ops).</summary>
	public static class Gizmos
	{
		/// <summary>Drawing colour (kept only).</summary>
		public static Color color { get; set; } = Color.white;

		/// <summary>Draws nothing.</summary>
		public static void DrawLine(Vector3 a_From, Vector3 a_To) { }
		/// <summary>Draws nothing.</summary>
		public static void DrawRay(Vector3 a_From, Vector3 a_Direction) { }
		/// <summary>Draws nothing.</summary>
		public static void DrawSphere(Vector3 a_Center, float a_Radius) { }
		/// <summary>Draws nothing.</summary>
		public static void DrawWireSphere(Vector3 a_Center, float a_Radius) { }
		/// <summary>Draws nothing.</summary>
		public static void DrawWireCube(Vector3 a_Center, Vector3 a_Size) { }
	}
}
