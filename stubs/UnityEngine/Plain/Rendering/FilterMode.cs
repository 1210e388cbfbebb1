// Stand-in for Unity's UnityEngine.FilterMode (engine host).
namespace UnityEngine
{
	/// <summary>Texture sampling filter.</summary>
	public enum FilterMode
	{
		/// <summary>Nearest pixel.</summary>
		Point = 0,
		/// <summary>Bilinear.</summary>
		Bilinear = 1,
		/// <summary>Trilinear.</summary>
		Trilinear = 2,
	}
}
