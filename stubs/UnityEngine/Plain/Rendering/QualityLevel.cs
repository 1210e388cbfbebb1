// Stand-in for Unity's UnityEngine.QualityLevel (engine host): the old names of the default quality levels.
namespace UnityEngine
{
	/// <summary>The default quality levels, by index.</summary>
	public enum QualityLevel
	{
		/// <summary>Level 0.</summary>
		Fastest = 0,
		/// <summary>Level 1.</summary>
		Fast = 1,
		/// <summary>Level 2.</summary>
		Simple = 2,
		/// <summary>Level 3.</summary>
		Good = 3,
		/// <summary>Level 4.</summary>
		Beautiful = 4,
		/// <summary>Level 5.</summary>
		Fantastic = 5,
	}
}
