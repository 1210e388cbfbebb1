// Stand-in for Unity's UnityEngine.UI.Graphic (engine host): a uGUI element with a colour; draws nothing.
namespace UnityEngine.UI
{
	/// <summary>Base of the uGUI elements that would draw.</summary>
	public class Graphic : MonoBehaviour
	{
		/// <summary>Tint colour.</summary>
		public virtual Color color { get; set; } = Color.white;
	}
}
