// Stand-in for Unity's UnityEngine.Light (engine host): keeps its settings; lights nothing.
namespace UnityEngine
{
	/// <summary>A light source.</summary>
	public class Light : Behaviour
	{
		/// <summary>Colour.</summary>
		public Color color { get; set; } = Color.white;
	}
}
