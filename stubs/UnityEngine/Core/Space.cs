// Stand-in for Unity's UnityEngine.Space (engine host).
namespace UnityEngine
{
	/// <summary>Local or world axes.</summary>
	public enum Space
	{
		/// <summary>World axes.</summary>
		World = 0,
		/// <summary>Local axes.</summary>
		Self = 1
	}
}
