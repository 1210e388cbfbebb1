// Stand-in for Unity's UnityEngine.CameraClearFlags (engine host).
namespace UnityEngine
{
	/// <summary>How a camera clears its view.</summary>
	public enum CameraClearFlags
	{
		/// <summary>Skybox.</summary>
		Skybox = 1,
		/// <summary>Solid colour.</summary>
		SolidColor = 2,
		/// <summary>Depth only.</summary>
		Depth = 3,
		/// <summary>Nothing.</summary>
		Nothing = 4,
	}
}
