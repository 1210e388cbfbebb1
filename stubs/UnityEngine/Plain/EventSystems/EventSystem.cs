// Stand-in for Unity's UnityEngine.EventSystems.EventSystem (engine host): the uGUI input router; routes nothing here.
namespace UnityEngine.EventSystems
{
	/// <summary>Routes pointer and keyboard events to uGUI (no events here).</summary>
	public class EventSystem : MonoBehaviour
	{
	}
}
