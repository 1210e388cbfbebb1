// Stand-in for Unity's UnityEngine.SkinnedMeshRenderer (engine host): keeps its materials; draws nothing.
namespace UnityEngine
{
	/// <summary>A renderer that would draw a skinned mesh.</summary>
	public class SkinnedMeshRenderer : Renderer
	{
	}
}
