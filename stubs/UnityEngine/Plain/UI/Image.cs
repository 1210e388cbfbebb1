// Stand-in for Unity's UnityEngine.UI.Image (engine host): keeps its sprite and fill; draws nothing.
namespace UnityEngine.UI
{
	/// <summary>A uGUI image.</summary>
	public class Image : Graphic
	{
		/// <summary>The sprite shown.</summary>
		public Sprite sprite { get; set; }
		/// <summary>Filled part 0..1.</summary>
		public float fillAmount { get; set; } = 1f;
	}
}
