// Stand-in for Unity's UnityEngine.CombineInstance (engine host): one mesh and its matrix for Mesh.CombineMeshes.
namespace UnityEngine
{
	/// <summary>A mesh to combine, with the matrix that places it.</summary>
	public struct CombineInstance
	{
		/// <summary>The mesh.</summary>
		public Mesh mesh { get; set; }
		/// <summary>Where it goes.</summary>
		public Matrix4x4 transform { get; set; }
	}
}
