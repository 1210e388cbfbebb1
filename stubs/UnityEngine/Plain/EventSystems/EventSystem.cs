// Stand-in for Unity's UnityEngine.EventSystems.EventSystem (engine host): the uGUI input router; routes nothing here.
namespace UnityEngine.EventSystems
{
	/// <summary>Routes pointer and keyboard events to uGUI (no events here).</summary>
	public class EventSystem : MonoBehaviour
	{
		/// <summary>The active event system (kept only).</summary>
		public static EventSystem current { get; set; }
	}
}
