// Stand-in for Unity's UnityEngine.WaitForEndOfFrame (engine host).
namespace UnityEngine
{
	/// <summary>Waits until the end of the frame.</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
