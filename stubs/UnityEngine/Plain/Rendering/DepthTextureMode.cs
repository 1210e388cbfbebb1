// Stand-in for Unity's UnityEngine.DepthTextureMode (engine host).
namespace UnityEngine
{
	/// <summary>Depth textures a camera makes (flags).</summary>
	[System.Flags]
	public enum DepthTextureMode
	{
		/// <summary>None.</summary>
		None = 0,
		/// <summary>Depth.</summary>
		Depth = 1,
		/// <summary>Depth and normals.</summary>
		DepthNormals = 2,
		/// <summary>Motion vectors.</summary>
		MotionVectors = 4,
	}
}
