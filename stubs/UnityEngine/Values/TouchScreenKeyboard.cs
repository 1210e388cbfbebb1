// Stand-in for Unity's UnityEngine.TouchScreenKeyboard (engine host): the game uses only its type, as a controller kind.
namespace UnityEngine
{
	/// <summary>On-screen keyboard type, as Unity's TouchScreenKeyboard (used only as a controller kind).</summary>
	public class TouchScreenKeyboard
	{
	}
}
