// Stand-in for Unity's UnityEngine.MeshFilter (engine host): holds a Mesh.
namespace UnityEngine
{
	/// <summary>Holds the Mesh a MeshRenderer would draw.</summary>
	public class MeshFilter : Component
	{
		/// <summary>The shared mesh.</summary>
		public Mesh sharedMesh { get; set; }
		/// <summary>The mesh (the stand-in does not copy it).</summary>
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}
}
