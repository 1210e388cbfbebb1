// Stand-in for Unity's UnityEngine.YieldInstruction (engine host): base of the things a coroutine waits on.
namespace UnityEngine
{
	/// <summary>Base of the engine's yield instructions.</summary>
	public class YieldInstruction
	{
	}
}
