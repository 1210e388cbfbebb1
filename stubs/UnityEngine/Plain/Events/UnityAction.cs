// Stand-in for Unity's UnityEngine.Events.UnityAction (engine host): a listener with no arguments.
namespace UnityEngine.Events
{
	/// <summary>A listener of a UnityEvent.</summary>
	public delegate void UnityAction();
}
