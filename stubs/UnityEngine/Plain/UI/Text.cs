// Stand-in for Unity's UnityEngine.UI.Text (engine host): keeps its text; draws nothing.
namespace UnityEngine.UI
{
	/// <summary>A uGUI text label.</summary>
	public class Text : Graphic
	{
		/// <summary>The text shown.</summary>
		public virtual string text { get; set; } = "";
	}
}
