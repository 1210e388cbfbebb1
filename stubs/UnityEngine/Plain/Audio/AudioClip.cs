// Stand-in for Unity's UnityEngine.AudioClip (engine host): a named sound with a length; holds no samples.
namespace UnityEngine
{
	/// <summary>A sound asset.</summary>
	public sealed class AudioClip : Object
	{
		/// <summary>Length in seconds (0 unless the start or a test sets it).</summary>
		public float length { get; set; }
	}
}
