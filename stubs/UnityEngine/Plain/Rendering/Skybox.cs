// Stand-in for Unity's UnityEngine.Skybox (engine host): a camera's own sky material, kept only.
namespace UnityEngine
{
	/// <summary>A camera's own sky.</summary>
	public class Skybox : Behaviour
	{
		/// <summary>The sky material.</summary>
		public Material material { get; set; }
	}
}
