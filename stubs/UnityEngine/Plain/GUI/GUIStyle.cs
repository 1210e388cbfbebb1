// Stand-in for Unity's UnityEngine.GUIStyle (engine host): look of an immediate-mode GUI element, kept only.
namespace UnityEngine
{
	/// <summary>The look of a GUI element.</summary>
	public class GUIStyle
	{
		/// <summary>The look in the normal state.</summary>
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}
}
