// Stand-in for Unity's UnityEngine.TextureWrapMode (engine host).
namespace UnityEngine
{
	/// <summary>How texture coordinates outside 0..1 wrap.</summary>
	public enum TextureWrapMode
	{
		/// <summary>Tile.</summary>
		Repeat = 0,
		/// <summary>Clamp to the edge.</summary>
		Clamp = 1,
	}
}
