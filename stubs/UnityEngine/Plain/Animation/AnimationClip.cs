// Stand-in for Unity's UnityEngine.AnimationClip (engine host): a named clip with a length; holds no curves.
namespace UnityEngine
{
	/// <summary>An animation asset.</summary>
	public sealed class AnimationClip : Object
	{
		/// <summary>Length in seconds (0 unless the start or a test sets it).</summary>
		public float length { get; set; }
		/// <summary>What the clip does at its end.</summary>
		public WrapMode wrapMode { get; set; }
	}
}
