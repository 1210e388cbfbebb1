// Stand-in for Unity's UnityEngine.MeshRenderer (engine host): keeps its materials; draws nothing.
namespace UnityEngine
{
	/// <summary>A renderer that would draw the Mesh of a MeshFilter.</summary>
	public class MeshRenderer : Renderer
	{
	}
}
