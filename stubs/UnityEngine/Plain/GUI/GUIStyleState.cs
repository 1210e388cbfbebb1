// Stand-in for Unity's UnityEngine.GUIStyleState (engine host): one state's look, kept only.
namespace UnityEngine
{
	/// <summary>The look of a GUI element in one state.</summary>
	public class GUIStyleState
	{
		/// <summary>Background image.</summary>
		public Texture2D background { get; set; }
	}
}
