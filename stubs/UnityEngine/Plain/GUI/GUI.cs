// Stand-in for Unity's UnityEngine.GUI (engine host): immediate-mode GUI; nothing is drawn.
namespace UnityEngine
{
	/// <summary>Immediate-mode GUI calls (no-ops).</summary>
	public static class GUI
	{
		/// <summary>Draw order of OnGUI scripts (kept only).</summary>
		public static int depth { get; set; }

		/// <summary>Draws nothing.</summary>
		public static void Label(Rect a_Position, Texture a_Image, GUIStyle a_Style) { }
	}
}
