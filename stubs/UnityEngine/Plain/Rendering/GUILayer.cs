// Stand-in for Unity's UnityEngine.GUILayer (engine host): lets a camera draw the old GUI; draws nothing.
namespace UnityEngine
{
	/// <summary>Old-GUI layer of a camera.</summary>
	public class GUILayer : Behaviour
	{
	}
}
