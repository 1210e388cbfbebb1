// Stand-in for Unity's UnityEngine.WaitForFixedUpdate (engine host).
namespace UnityEngine
{
	/// <summary>Waits until after the next fixed step.</summary>
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}
}
