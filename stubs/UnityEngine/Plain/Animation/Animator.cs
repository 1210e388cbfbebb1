// Stand-in for Unity's UnityEngine.Animator (engine host): a state-machine animator; nothing plays.
namespace UnityEngine
{
	/// <summary>Mecanim animator (no state machine runs here).</summary>
	public class Animator : Behaviour
	{
	}
}
