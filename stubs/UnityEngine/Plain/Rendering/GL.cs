// Stand-in for Unity's UnityEngine.GL (engine host): low-level drawing state, kept only.
namespace UnityEngine
{
	/// <summary>Low-level graphics state.</summary>
	public static class GL
	{
		/// <summary>Whether culling is inverted (kept only).</summary>
		public static bool invertCulling { get; set; }
	}
}
