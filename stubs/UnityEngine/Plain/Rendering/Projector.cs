// Stand-in for Unity's UnityEngine.Projector (engine host): keeps its settings; projects nothing.
namespace UnityEngine
{
	/// <summary>Projects a material onto the scene.</summary>
	public class Projector : Behaviour
	{
		/// <summary>The projected material.</summary>
		public Material material { get; set; }
	}
}
